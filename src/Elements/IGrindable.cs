/*
 * An empty interface with no members, so implementing types gain nothing to implement.
 */
namespace Elements
{
  public interface IGrindable
  {
  }
}
