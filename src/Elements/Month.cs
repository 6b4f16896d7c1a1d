/*
 * Calendar months, from January to December.
 */
namespace Elements
{
  public enum Month
  {
    January,
    February,
    March,
    April,
    May,
    June,
    July,
    August,
    September,
    October,
    November,
    December
  }
}
