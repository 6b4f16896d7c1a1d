using System.Collections.Generic;
using Elements;

namespace KingdomOfDesires.Tests
{
	/// <summary>
	/// A shell that plays the player's part the way IShellThread hands it to the GUI:
	/// it keeps what the world says and gives the replies set in Replies (else the last one, "No").
	/// </summary>
	public class TestShell : IShell
	{
		public List<string> Messages = new List<string>();
		public List<string> Questions = new List<string>();
		public List<string> Letters = new List<string>();
		public Dictionary<string, int> Replies = new Dictionary<string, int>();
		public Action[] Plan;
		public System.Action<Action[]> AlterPlanWith;
		public bool? Result;
		public int Battles;

		public void Message(string message)
		{
			Messages.Add(message);
		}

		/// <summary>
		/// The first key of Replies found in the question wins. Questions are recorded whether they
		/// are answered or not.
		/// </summary>
		public int Message(string message, string[] replyVariants)
		{
			Questions.Add(message);
			foreach (KeyValuePair<string, int> reply in Replies)
				if (message.Contains(reply.Key))
					return reply.Value;
			// With no match, the last reply variant is given.
			return replyVariants.Length - 1;
		}

		public void StoryMessage(string message)
		{
			Letters.Add(message);
		}

		public void AlterPlan(Action[] actions)
		{
			// The array is kept, and AlterPlanWith edits it in place, so the world sees the same
			// array with the edits.
			Plan = actions;
			if (AlterPlanWith != null)
				AlterPlanWith(actions);
		}

		public void EndGame(bool win)
		{
			Result = win;
		}

		public void BattleStarted()
		{
			Battles++;
		}

		public void BattleEnded()
		{
		}

		/// <summary>Starts a new world on this shell, as a new game does.</summary>
		public static TestShell NewWorld()
		{
			TestShell shell = new TestShell();
			// World.Create makes the new world World.ActiveWorld, which the tests read afterwards.
			World.Create(shell);
			return shell;
		}

		public string AllMessages
		{
			get { return string.Join("\n", Messages); }
		}
	}
}
