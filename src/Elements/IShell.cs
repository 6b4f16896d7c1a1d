/*
 * The game core uses this to send messages, ask questions, change plans and signal the end of a
 * game or battle.
 */
using System;

namespace Elements
{
  public interface IShell
  {
    void Message(string message);
    
    /// <summary>
    /// Presents the reply choices and returns an int, presumably the index of the chosen reply.
    /// </summary>
    int Message(string message, string[] replyVariants);
    
    void StoryMessage(string message);
    
    void AlterPlan(Action[] actions);
    
    void EndGame(bool win);
    
    void BattleStarted();
    void BattleEnded();
  }
}
