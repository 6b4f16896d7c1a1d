/*
 * Lists the states a battle actor can be in.
 */
using System.Windows.Forms;
using Tao.OpenGl;

namespace Battle
{
  public enum ActorAction
  {
    Idle,
    Moving,
    Striking,
    Blocking,
    Dying
  }
}
