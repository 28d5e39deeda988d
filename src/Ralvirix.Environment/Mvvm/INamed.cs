/*
 * Declares a settable Name for objects that carry one.
 */
namespace Ralvirix.Environment.Mvvm
{
  public interface INamed
  {
    string Name { get; set; }
  }
}
