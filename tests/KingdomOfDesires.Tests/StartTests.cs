/*
 * Drives the program's windows through the Game helper. It checks the windows set at start, the
 * credits window and the way back from it, and the OpenAL sources that buttons, messages and the
 * new year's plan play. It also checks the load window's list of save files. Sound checks rewind
 * each source to AL_INITIAL first, so any later state other than that shows the sound was played.
 * The load test runs in its own temporary working directory, so the save folder it sees is empty
 * at first.
 */
using System;
using System.IO;
using ELBEFEN;
using Tao.OpenAl;
using Xunit;

namespace KingdomOfDesires.Tests
{
	/// <summary>
	/// Jobs 1, 11 and 15: the start on the main menu, the credits and the sounds.
	/// </summary>
	public class StartTests
	{
		[Fact]
		public void TheProgramStartsOnTheMainMenu()
		{
			Game.Start();
			Assert.IsType<MainMenu>(Game.AtStart[0]);
			// Index 2 holds the window whose buttons the other tests click, such as destCredits,
			// destLoad and destQuit.
			Assert.IsType<NewGameW>(Game.AtStart[2]);
		}

		[Fact]
		public void CreditsOpenAndBackReturnsToTheMainMenu()
		{
			Game.ToMainMenu();
			Game.Click(Game.Slot(2), "destCredits");
			CreditsW credits = Assert.IsType<CreditsW>(Game.Slot(2));
			Game.Click(credits, "destButton");
			Assert.IsType<NewGameW>(Game.Slot(2));
			Assert.IsType<MainMenu>(Game.Slot(0));
		}

		[Fact]
		public void ButtonsMessagesAndTheNewYearsPlanPlayTheirSounds()
		{
			Game.ToMainMenu();
			foreach (string name in new string[] { "Click", "Message", "Plan" })
				Al.alSourceRewind(Source(name));

			Game.Click(Game.Slot(2), "destGame");
			Assert.NotEqual(Al.AL_INITIAL, State("Click"));
			// The click alone must not have set off the message sound.
			Assert.Equal(Al.AL_INITIAL, State("Message"));

			Game.Type("\r");        // no name: a message
			Assert.NotEqual(Al.AL_INITIAL, State("Message"));

			// A twelve-entry plan, one entry per month, is enough to play the plan sound. The
			// alterplan window is closed afterwards so that it does not stay open for later tests.
			Game.On(() => GUI.Current.AddAlterplan(new Elements.Action[12]));
			Assert.NotEqual(Al.AL_INITIAL, State("Plan"));
			Game.Click(GUI.Current.Alterplan.DestClose);
		}

		private static int Source(string sound)
		{
			// Reads the AudioEngine's sounds table, keyed by sound name, through Game.Field, and
			// then the OpenAL source id held by that entry.
			System.Collections.Hashtable sounds = Game.Field<System.Collections.Hashtable>(typeof(Elements.AudioEngine), "sounds");
			return Game.Field<int>(sounds[sound], "source");
		}

		private static int State(string sound)
		{
			int state;
			Al.alGetSourcei(Source(sound), Al.AL_SOURCE_STATE, out state);
			return state;
		}

		[Fact]
		public void TheLoadWindowListsTheSavedGamesOfTheSaveFolder()
		{
			Game.ToMainMenu();
			string home = Environment.CurrentDirectory;
			string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(folder);
			try
			{
				// The load window works with a relative save folder, so moving the current
				// directory points it at the temporary folder. The finally block restores the
				// directory and deletes the folder.
				Environment.CurrentDirectory = folder;
				Game.Click(Game.Slot(2), "destLoad");
				Assert.Empty(Game.Field<string[]>(Game.Slot(2), "fileList"));
				// Opening the load window creates the save folder when it is missing.
				Assert.True(Directory.Exists("save"));
				Game.Click(Game.Slot(2), "destButton2");     // cancel

				File.WriteAllText("save/b.sav", "");
				File.WriteAllText("save/a.sav", "");
				File.WriteAllText("save/notes.txt", "");
				Game.Click(Game.Slot(2), "destLoad");
				// Only .sav files are listed, and in name order: b.sav was written first but a.sav
				// comes first, and notes.txt is left out.
				Assert.Equal(new string[] { "a.sav", "b.sav" }, Game.Field<string[]>(Game.Slot(2), "fileList"));
				Game.Click(Game.Slot(2), "destButton2");
			}
			finally
			{
				Environment.CurrentDirectory = home;
				Directory.Delete(folder, true);
			}
		}
	}

	/// <summary>
	/// Job 12: quitting ends the program, so it runs after every other test (see QuitLast).
	/// </summary>
	public class QuitTests
	{
		[Fact]
		public void QuitOnTheMainMenuEndsTheProgram()
		{
			Game.ToMainMenu();
			Game.Click(Game.Slot(2), "destQuit");
			Assert.True(Game.Ended(20));
		}
	}
}
