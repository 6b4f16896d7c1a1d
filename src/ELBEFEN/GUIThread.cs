using System;
using Elements;
using System.Threading;
using System.Windows.Forms;

namespace ELBEFEN
{
	/// <summary>
	/// Class of thread for interacting of graphics on game interface
	/// </summary>
	public class IShellThread:IShell
	{
		#region Properties

		/// <summary>
		/// All state is static, so only one world thread is tracked at a time. The UI calls the
		/// static methods; the world calls back through the shell instance.
		/// </summary>
		private static bool active;
		private static bool endTurn;
		private static bool load;
		private static string name;
		private static string fileName;
		private static Thread currentThread;
		private static IShellThread ishell;
		#endregion


		#region Methods
		/// <summary>
		/// Specifies that battle was ended.
		/// </summary>
		public void BattleEnded()
		{
			if(!active)
				return;
			System.Windows.Forms.Control.FromHandle(GUI.Current.Handle).Invoke(new MethodInvoker(System.Windows.Forms.Control.FromHandle(GUI.Current.Handle).Show));	
		}

		/// <summary>
		/// Specifies that battle was started.
		/// </summary>
		public void BattleStarted()
		{
			if(!active)
				return;
			// Invoke runs Hide or Show on the UI thread. The main window is hidden during a
			// battle.
			System.Windows.Forms.Control.FromHandle(GUI.Current.Handle).Invoke(new MethodInvoker(System.Windows.Forms.Control.FromHandle(GUI.Current.Handle).Hide));	
		}

		/// <summary>
		/// Shows message for player.
		/// </summary>
		/// <param name="message">Text of message.</param>
		public void Message(string message)
		{
			if(!active)
				return;
			// Invoke returns once AddMessage has run on the UI thread. Sleep then suspends the
			// world thread until Resume is called.
			object[] par = {message};
			System.Windows.Forms.Control.FromHandle(GUI.Current.Handle).Invoke(new messageDelegate(GUI.Current.AddMessage), par);
			Sleep();
		}

		/// <summary>
		/// Invokes Message box GUI element with selected text and reply variants for player and 
		/// waits until player make desision by choose of variant.
		/// </summary>
		/// <param name="message">A message which will show for users.</param>
		/// <param name="replyVariants">An array of variants to choose for help player's decision.</param>
		/// <returns></returns>
		public int Message(string message, string[] replyVariants)
		{
			if(!active)
				return 0;
			object[] par = {message, replyVariants};
			System.Windows.Forms.Control.FromHandle(GUI.Current.Handle).Invoke(new messageReplyDelegate(GUI.Current.AddMessage), par);	
			Sleep();
			// Read after Sleep returns, that is, after Resume. When inactive, 0 is returned and
			// nothing is shown.
			return GUI.Current.MessageResult;
		}

		/// <summary>
		/// Shows story message for player.
		/// </summary>
		/// <param name="message">Text of message.</param>
		public void StoryMessage(string message)
		{
			if(!active)
				return;
			object[] par = {message};
			System.Windows.Forms.Control.FromHandle(GUI.Current.Handle).Invoke(new messageDelegate(GUI.Current.AddStoryMessage), par);
			Sleep();
		}

		/// <summary>
		/// Invokes Alter plan GUI element and waits until player will select new array of actions.
		/// </summary>
		/// <param name="actions">Actions for selecting and using by player.</param>
		public void AlterPlan(Elements.Action[] actions)
		{
			if(!active)
				return;
			object[] par = {actions};
			System.Windows.Forms.Control.FromHandle(GUI.Current.Handle).Invoke(new alterplanDelegate(GUI.Current.AddAlterplan), par);	
			Sleep();
		}

		/// <summary>
		/// Invokes Main menu GUI element for player when world is ended.
		/// </summary>
		/// <param name="result">Result of game for player.</param>
		public void EndGame(bool result)
		{
			if(!active)
				return;
			System.Windows.Forms.Control.FromHandle(GUI.Current.Handle).Invoke(new MethodInvoker(GUI.Current.AddMainMenu));
			// Once the main menu is shown, the world thread is told to stop.
			Kill();
		}
		#endregion

		#region Thread methods & properties
		/// <summary>
		/// Is it a end turn.
		/// </summary>
		public static bool IsEndTurn
		{
			get{return endTurn;}
		}

		/// <summary>
		/// Starts thread with new game.
		/// </summary>
		public static void StartWorld()
		{
			Thread th = new Thread(new ThreadStart(Run));
			// Background thread, so it does not keep the process alive after the UI exits.
			th.IsBackground = true;
			th.Start();
		}

		/// <summary>
		/// Starts thread with file controlling.
		/// </summary>
		/// <param name="fileName">The file name with world data.</param>
		public static void LoadWorld(string fileName)
		{
			if(currentThread != null)
			{
				// If a world thread already exists, the file is loaded on the caller's thread into
				// the existing shell, and that thread keeps running.
				World.Load(ishell, fileName);
				System.Windows.Forms.Control.FromHandle(GUI.Current.Handle).Invoke(new MethodInvoker(GUI.Current.Draw));	
			}
			else
			{
				Thread th = new Thread(new ThreadStart(Run));
				// fileName and load must be set before Start, because Run reads them immediately.
				IShellThread.fileName = fileName;
				load = true;
				th.IsBackground = true;
				th.Start();
			}
		}

		/// <summary>
		/// Runs the world until it is stopped.
		/// </summary>
		private static void Run()
		{
			currentThread = Thread.CurrentThread;
            IShellThread shell = new IShellThread();
			ishell = shell;
			if(!load)
			{
				World.Create(shell);
				if(name != null)
					World.ActiveWorld.SetPlayer(new Lord(name));
				System.Windows.Forms.Control.FromHandle(GUI.Current.Handle).Invoke(new MethodInvoker(GUI.Current.AddHUD));	
			}
			else
			{
				if(World.Load(shell, fileName))
				{
					System.Windows.Forms.Control.FromHandle(GUI.Current.Handle).Invoke(new MethodInvoker(GUI.Current.AddHUD));	
					load = false;
				}
				else
				{
					System.Windows.Forms.Control.FromHandle(GUI.Current.Handle).Invoke(new MethodInvoker(GUI.Current.AddNewGame));
					load = false;
					// A failed load clears active, so the loop below is skipped and the thread
					// ends.
					active = false;
				}
			}

            while (active)
			{
				if(endTurn)
				{
					// Redraws before and after AdvanceTime. endTurn is cleared only afterwards, so
					// an EndTurn during advancing does not queue another turn.
					System.Windows.Forms.Control.FromHandle(GUI.Current.Handle).Invoke(new MethodInvoker(GUI.Current.Draw));						
					World.ActiveWorld.AdvanceTime();
					endTurn = false;
					System.Windows.Forms.Control.FromHandle(GUI.Current.Handle).Invoke(new MethodInvoker(GUI.Current.Draw));	
				}
				// Polls for end-turn requests every 100 ms.
				Thread.Sleep(100);
			}
			currentThread = null;
			return;
		}

		private IShellThread():base()
		{
			// Constructing a shell re-arms the loop; Kill clears active to stop it.
			IShellThread.active = true;
			endTurn = false;
		}
			
		/// <summary>
		/// Name of player.
		/// </summary>
		public static string Name
		{
			get{return name;}
			set{name = value;}
		}

		/// <summary>
		/// Ends the turn.
		/// </summary>
		public static void EndTurn()
		{
			endTurn = true;
		}

		/// <summary>
		/// Suspends current thread.
		/// </summary>
		public static void Sleep()
		{
			currentThread.Suspend();
		}

		/// <summary>
		/// Resumes thread.
		/// </summary>
		public static void Resume()
		{
			// Does nothing unless the world thread exists and is currently suspended.
			if(currentThread != null && (currentThread.ThreadState & ThreadState.Suspended) == ThreadState.Suspended)
				currentThread.Resume();
		}
		/// <summary>
		/// Kills thread with current world.
		/// </summary>
		public static void Kill()
		{
			ishell = null;
			currentThread = null;
			// The loop sees active as false on its next check, within about 100 ms.
			active = false;
		}

		/// <summary>
		/// Current thread of graphics.
		/// </summary>
		public static Thread CurrentThread
		{
			get{return currentThread;}
		}

		#endregion
	}
}
