namespace Ralvirix.Environment.HelixExtensions
{
  /// <summary>
  /// The viewport a pointer event came from.
  /// </summary>
  public interface IViewportAccess
  {
  }
}
