/*
 * Delegate signatures for GUI callbacks and shell messages, taking nothing, a character, number,
 * string, action list or reply choices.
 */
using System;

namespace ELBEFEN
{
  internal delegate void alterplanDelegate(Elements.Action[] arg);

  public delegate void guiCharHandler(char arg);

  public delegate void guiEmptyHandler();

  public delegate void guiIntHandler(int arg);

  public delegate void guiStringHandler(string arg);

  internal delegate void messageDelegate(string arg);

  internal delegate void messageReplyDelegate(string arg, string[] arg2);
}
