/*
 * The four seasons, starting with spring.
 */
namespace Elements
{
  public enum Season
  {
    Spring,
    Summer,
    Autumn,
    Winter
  }
}
