/*
 * Weather conditions: clear, snowing or storming.
 */
namespace Elements
{
  public enum WeatherState
  {
    Clear,
    Snowing,
    Storming
  }
}
