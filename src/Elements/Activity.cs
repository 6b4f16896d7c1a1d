/*
 * Lists the kinds of work a manor can do through the year.
 */
namespace Elements
{
  public enum Activity
  {
    None,
    SpringPlanting = 1,
    SpringHarvesting = 2,
    AutumnPlanting = 3,
    AutumnHarvesting = 4,
    Working = 5
  }
}
