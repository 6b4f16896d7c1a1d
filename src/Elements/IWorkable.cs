/*
 * Something that produces goods when it is worked.
 */
namespace Elements
{
  public interface IWorkable
  {
    Goods Work();
  }
}
