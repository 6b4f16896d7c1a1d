/*
 * Levels of an order's standing, from suspicion through favour to trust.
 */
namespace Elements
{
  public enum OrderRelation
  {
    Suspicion,
    Favour,
    Trust
  }
}
