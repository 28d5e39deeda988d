// Stand-in for Prism 8 (not served): IDialogAware, the contract of a dialog's view model.
using System;

namespace Prism.Services.Dialogs
{
  public interface IDialogAware
  {
    string Title { get; }

    /// <summary>Raised by the view model to close the dialog; the result may be null.</summary>
    event Action<IDialogResult> RequestClose;

    bool CanCloseDialog();

    void OnDialogClosed();

    void OnDialogOpened(IDialogParameters parameters);
  }
}
