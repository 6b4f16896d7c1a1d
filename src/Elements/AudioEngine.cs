/*
 * Plays named sounds through OpenAL. AudioEngine keeps a static table from names to Sound objects;
 * Init opens the device and context and must succeed before LoadSound or Play do anything. Each
 * Sound pairs one buffer with one source, and Close deletes them all before tearing down the
 * context and device.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Tao.OpenAl;

namespace Elements
{
  public class Sound
  {
    private int buffer;
    
    private int source;

    private Sound()
    {
    }
    
    /// <summary>
    /// Returns null if the file cannot be loaded. If no source can be created, the buffer is
    /// deleted first so it is not leaked.
    /// </summary>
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
    
    /// <summary>
    /// Each sound has a single source, so replaying it while it is still playing restarts it. Any
    /// OpenAL error code is shown in a message box.
    /// </summary>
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
  }
  
  public class AudioEngine
  {
    static bool running = false;
    
    static Hashtable sounds;
    
    public static void Init()
    {
      // Repeated calls return early. A failure leaves running false, which turns every later call
      // into a no-op.
      if(running) return;
      
      try
      {
        IntPtr device = Alc.alcOpenDevice( string.Empty );
        
        if( device == IntPtr.Zero )
        {
          MessageBox.Show("Failed to open sound device");
          return;
        }
      
        IntPtr context = Alc.alcCreateContext( device, IntPtr.Zero );
        
        Alc.alcMakeContextCurrent( context );
        
        Alut.alutInitWithoutContext( null, null );
        
        sounds = new Hashtable();
        
        running = true;
      }
      catch(Exception)
      {
        running = false;
        MessageBox.Show("Failed to initialize OpenAL");
      }
    }
    
    public static void LoadSound(string name, string fileName)
    {
      if(!running) return;
      
      // Registering a name twice throws. A file that fails to load leaves the name unregistered,
      // and Play then ignores it.
      if(sounds.ContainsKey(name))
      {
        throw new Exception("Sound is already registered");
      }
      
      Sound sound = Sound.FromFile(fileName);

      if(sound != null) sounds[name] = sound;
    }

    private static void ShowAlcError(IntPtr pointer)
    {
      MessageBox.Show(Alc.alcGetError(pointer).ToString());
    }
    private static void ShowAlutError()
    {
      MessageBox.Show(Alut.alutGetErrorString(Alut.alutGetError()));
    }

    public static void Play(string name)
    {
      if(!running) return;
      
      // A missing key makes the Hashtable indexer return null, so unknown names are skipped
      // quietly.
      if(sounds[name] != null) (sounds[name] as Sound).Play();
    }
    
    public static void Close()
    {
      if(!running) return;

      foreach(Sound sound in sounds.Values)
      {
        sound.Delete();
      }
      sounds.Clear();
      
      Alut.alutExit();
      
      // The device is read from the current context before that context is unbound. The context is
      // unbound before it is destroyed, and the device is closed last.
      IntPtr context = Alc.alcGetCurrentContext();
      IntPtr device = Alc.alcGetContextsDevice(context);

      Alc.alcMakeContextCurrent(IntPtr.Zero);
      Alc.alcDestroyContext(context);
      Alc.alcCloseDevice(device);

      running = false;      
    }
  }
}
