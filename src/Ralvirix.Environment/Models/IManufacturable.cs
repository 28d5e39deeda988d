namespace Ralvirix.Environment.Models
{
  /// <summary>
  /// Something the lab produces, with the production job it gets by default.
  /// </summary>
  public interface IManufacturable
  {
    Job JobDefault { get; }
  }
}
