using System;
using System.Collections;
using System.Windows.Forms;
using Tao.OpenAl;

namespace Elements
{
  public class Sound
  {
    #region S
    private int buffer;
    
    private int source;

    private Sound()
    {
    }
    
    public static Sound FromFile(string fileName)
    {
      Sound sound = new Sound();

      sound.buffer = Alut.alutCreateBufferFromFile(fileName);
      if(sound.buffer == 0) return null;

      Al.alGenSources(1, out sound.source);

      if(sound.source == 0)
      {
        Al.alDeleteBuffers(1, ref sound.buffer);
        return null;
      }
      
      Al.alSourcei(sound.source,Al.AL_BUFFER,sound.buffer);
      
      return sound;
    }
    
    public void Play()
    {
      Al.alSourcePlay(source);
      int error = Al.alGetError();
      if(error != Al.AL_NO_ERROR)
      {
        MessageBox.Show(error.ToString());
      }
    }
    
    public void Delete()
    {
      Al.alDeleteSources(1, ref source);
      Al.alDeleteBuffers(1, ref buffer);
    }
    #endregion
  }
  
  public class AudioEngine
  {
    static bool running = false;
    
    static Hashtable sounds;
    
    public static void Init()
    {
      #region I
      if(running) return;
      
      try
      {
        IntPtr devptr = Alc.alcOpenDevice( string.Empty );
        
        if( devptr == IntPtr.Zero )
        {
          MessageBox.Show("Failed to open sound device");
          return;
        }
      
        IntPtr devcon = Alc.alcCreateContext( devptr, IntPtr.Zero );
        
        Alc.alcMakeContextCurrent( devcon );
        
        Alut.alutInitWithoutContext( null, null );
        
        sounds = new Hashtable();
        
        running = true;
      }
      catch(Exception)
      {
        running = false;
        MessageBox.Show("Failed to initialize OpenAL");
      }
      #endregion
    }
    
    public static void LoadSound(string name, string fileName)
    {
      #region LS
      if(!running) return;
      
      if(sounds.ContainsKey(name))
      {
        throw new Exception("Sound is already registered");
      }
      
      Sound sound = Sound.FromFile(fileName);

      if(sound != null) sounds[name] = sound;
      #endregion
    }

    private static void ShowAlcError(IntPtr pointer)
    {
      #region SAE1
      MessageBox.Show(Alc.alcGetError(pointer).ToString());
      #endregion
    }
    private static void ShowAlutError()
    {
      #region SAE2
      MessageBox.Show(Alut.alutGetErrorString(Alut.alutGetError()));
      #endregion
    }

    public static void Play(string name)
    {
      #region P
      if(!running) return;
      
      if(sounds[name] != null) (sounds[name] as Sound).Play();
      #endregion
    }
    
    public static void Close()
    {
      #region C
      if(!running) return;

      foreach(Sound sound in sounds.Values)
      {
        sound.Delete();
      }
      sounds.Clear();
      
      Alut.alutExit();
      
      IntPtr context = Alc.alcGetCurrentContext();
      IntPtr device = Alc.alcGetContextsDevice(context);

      Alc.alcMakeContextCurrent(IntPtr.Zero);
      Alc.alcDestroyContext(context);
      Alc.alcCloseDevice(device);

      running = false;      
      #endregion
    }
  }
}
