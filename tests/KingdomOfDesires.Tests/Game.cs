using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ELBEFEN;
using Xunit;
using Xunit.Abstractions;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("KingdomOfDesires.Tests.QuitLast", "KingdomOfDesires.Tests")]

namespace KingdomOfDesires.Tests
{
	/// <summary>Runs the tests of quitting the program after all the others.</summary>
	public class QuitLast : ITestCollectionOrderer
	{
		public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> collections)
		{
			// OrderBy is stable: the other collections keep their order, and QuitTests, keyed 1,
			// goes last because it ends the one program that every test shares.
			return collections.OrderBy(collection => collection.DisplayName.EndsWith(".QuitTests") ? 1 : 0);
		}
	}

	/// <summary>
	/// Starts the program once, as its entry point does, and plays it as a player would:
	/// clicks and keys go through the main window's own mouse and key events.
	/// </summary>
	public static class Game
	{
		/// <summary>
		/// The program's own thread. It is null until Start, and there is only one for the whole
		/// run.
		/// </summary>
		private static Thread thread;

		/// <summary>The gui store as the program showed it right after its start.</summary>
		public static object[] AtStart;

		public static void Start()
		{
			// Start runs only once; later calls find the program already running.
			if (thread != null)
				return;
			// This must come before Main, because the game opens data/ relative to the current
			// directory.
			Home();
			// Main is non-public and static, and it is invoked with no arguments.
			MethodInfo main = typeof(GUI).Assembly.GetType("ELBEFEN.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
			thread = new Thread(() => main.Invoke(null, null));
			// A background thread, so the test host can exit while the program's message loop is
			// still running.
			thread.IsBackground = true;
			thread.Start();
			Until(() => GUI.Current != null);
			// The copy is made on the window's thread, so later changes to the store don't reach
			// AtStart. The copy is shallow: only the array is new.
			On(() => AtStart = (object[])GUI.Current.GuiStore.Clone());
		}

		/// <summary>Goes to the folder that holds data/: the game opens its files relative to it.</summary>
		public static void Home()
		{
			string home = Path.GetDirectoryName(typeof(Game).Assembly.Location);
			// Walks up one parent at a time. With no data/ anywhere, GetDirectoryName returns null
			// at the root and Path.Combine throws.
			while (!Directory.Exists(Path.Combine(home, "data")))
				home = Path.GetDirectoryName(home);
			Environment.CurrentDirectory = home;
		}

		/// <summary>Whether the program's entry point has returned.</summary>
		public static bool Ended(int seconds)
		{
			// False if the thread is still running after the wait. Start must have run first.
			return thread.Join(seconds * 1000);
		}

		public static Control Window
		{
			get { return Control.FromHandle(GUI.Current.Handle); }
		}

		public static object Slot(int index)
		{
			return GUI.Current.GuiStore[index];
		}

		/// <summary>Runs an action on the window's thread.</summary>
		public static void On(Action action)
		{
			// Invoke blocks until the action has run. WinForms controls may only be touched on
			// their own thread.
			Window.Invoke(action);
		}

		public static void Until(Func<bool> condition, int seconds = 30)
		{
			// Polls every 20 ms and throws after the given seconds (30 by default).
			DateTime end = DateTime.Now.AddSeconds(seconds);
			while (!condition())
			{
				if (DateTime.Now > end)
					throw new TimeoutException("The game did not get there in time.");
				Thread.Sleep(20);
			}
		}

		public static void Click(Point point)
		{
			// Calls OnMouseDown directly instead of sending real input, so neither focus nor the
			// window's position on screen matters.
			Raise("OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, point.X, point.Y, 0));
		}

		public static void Click(Rectangle area)
		{
			// Integer halves: an area at (10, 20) sized 100 x 40 is clicked at (60, 40).
			Click(new Point(area.X + area.Width / 2, area.Y + area.Height / 2));
		}

		/// <summary>Clicks the middle of a window's area that it keeps in a field of its own.</summary>
		public static void Click(object window, string area)
		{
			Click(Field<Rectangle>(window, area));
		}

		public static void Key(char key)
		{
			Raise("OnKeyPress", new KeyPressEventArgs(key));
		}

		public static void Type(string text)
		{
			foreach (char key in text)
				Key(key);
		}

		public static T Field<T>(object owner, string name)
		{
			// A Type as owner means a static field, read with a null target.
			return (T)FieldOf(owner, name).GetValue(owner is Type ? null : owner);
		}

		/// <summary>Sets a field of the game's own, to lay out a state a test starts from.</summary>
		public static void SetField(object owner, string name, object value)
		{
			FieldOf(owner, name).SetValue(owner, value);
		}

		private static FieldInfo FieldOf(object owner, string name)
		{
			Type type = owner as Type ?? owner.GetType();
			// GetField searches only the runtime type, so a private field declared on a base class
			// is not found.
			return type.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
		}

		private static void Raise(string name, EventArgs args)
		{
			// Looked up by the exact argument type, so MouseEventArgs picks
			// OnMouseDown(MouseEventArgs).
			MethodInfo method = typeof(Control).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { args.GetType() }, null);
			On(() => method.Invoke(Window, new object[] { args }));
		}

		/// <summary>Waits for a message, then closes it, with the reply given where it asks a question;
		/// returns its text.</summary>
		public static string CloseMessage(int reply = 0)
		{
			Until(() => GUI.Current.Message != null);
			MessageW message = GUI.Current.Message;
			// The text is read before closing, while the message is still current.
			string text = Field<string>(message, "message");
			WaitForTheWorld();
			if (message.DestReply != null)
				Click(message.DestReply[reply]);
			else
				Click(message.DestClose);
			// Waits for a change rather than for null, because another message may replace this
			// one at once.
			Until(() => GUI.Current.Message != message);
			return text;
		}

		/// <summary>A message from the world's thread is answered once that thread has stopped for it:
		/// it shows the message first and then suspends itself (or is suspended by the window's thread).</summary>
		public static void WaitForTheWorld()
		{
			Until(() =>
			{
				Thread world = IShellThread.CurrentThread;
				if (world == null)
					return true;
				ThreadState state = world.ThreadState;
				// A suspend has been requested but has not happened yet, so a reply now could
				// arrive before the world waits for it.
				if ((state & ThreadState.SuspendRequested) != 0)
					return false;
				return !IShellThread.IsEndTurn || (state & ThreadState.Suspended) != 0;
			});
		}

		/// <summary>Ends the turn with the key 'e' and closes its messages until the month is over
		/// or the yearly plan is shown; returns the messages' texts.</summary>
		public static List<string> EndTurn(int reply = 0)
		{
			Key('e');
			// The key is handled asynchronously, so the turn must have begun before its messages
			// are read.
			Until(() => IShellThread.IsEndTurn);
			return FinishTurn(reply);
		}

		public static List<string> FinishTurn(int reply = 0)
		{
			List<string> texts = new List<string>();
			// Stops once the turn is over or the plan is up. The caller must close the plan.
			while (IShellThread.IsEndTurn && GUI.Current.Alterplan == null)
			{
				if (GUI.Current.Message != null)
					texts.Add(CloseMessage(reply));
				Thread.Sleep(20);
			}
			return texts;
		}

		/// <summary>Starts a new game from the main menu with the name given and closes its letter.</summary>
		public static void NewGame(string name)
		{
			ToMainMenu();
			Click(Slot(2), "destGame");
			// "\r" accepts the name, just as the accept button does.
			Type(name + "\r");
			Until(() => GUI.Current.Message != null);
			CloseMessage();
			Until(() => GUI.Current.Hud != null);
		}

		/// <summary>Leaves a game through the menu's Quit and waits for its world's thread to end.</summary>
		public static void ToMainMenu()
		{
			Start();
			// Questions are closed with their second reply.
			while (GUI.Current.Message != null)
				CloseMessage(1);
			if (GUI.Current.Alterplan != null)
				Click(GUI.Current.Alterplan.DestClose);
			// Taken before quitting, so the old game's thread can be joined. That way no world is
			// left running when the next test starts.
			Thread world = IShellThread.CurrentThread;
			if (GUI.Current.Hud != null)
			{
				On(() => GUI.Current.AddMenu());
				// Button 3 of the menu is Quit.
				Click(GUI.Current.Menu.DestButton[3]);
			}
			else if (!(Slot(2) is NewGameW))
				On(() => GUI.Current.AddMainMenu());
			if (world != null)
				world.Join();
			Until(() => Slot(2) is NewGameW);
		}
	}
}
