namespace Ralvirix.Environment.Mvvm
{
  /// <summary>
  /// A view model that shows one model, handed to it from outside.
  /// </summary>
  public interface IExposesModel<ModelT>
  {
    ModelT Model { get; set; }
  }
}
