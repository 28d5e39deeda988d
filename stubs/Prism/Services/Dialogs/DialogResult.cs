// Stand-in for Prism 8 (not served): the result a dialog hands to its caller.
namespace Prism.Services.Dialogs
{
  public enum ButtonResult
  {
    None = 0,
    OK = 1,
    Ignore = 5,
    Yes = 6,
  }

  public interface IDialogResult
  {
    ButtonResult Result { get; }

    IDialogParameters Parameters { get; }
  }

  public class DialogResult : IDialogResult
  {
    public DialogResult(ButtonResult result)
    {
      Result = result;
    }

    public ButtonResult Result { get; }

    public IDialogParameters Parameters { get; } = new DialogParameters();
  }
}
