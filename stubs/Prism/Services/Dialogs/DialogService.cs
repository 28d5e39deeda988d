// Stand-in for Prism 8 (not served): the dialog service, showing a registered view modally with its view model.
using Prism.Ioc;
using Prism.Mvvm;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Prism.Services.Dialogs
{
  public interface IDialogService
  {
    /// <summary>Modal: the callback has run, exactly once, when this returns.</summary>
    void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback);
  }

  public class DialogService : IDialogService
  {
    private readonly IContainerProvider _Container;

    public DialogService(IContainerProvider container)
    {
      _Container = container;
    }

    public void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback)
    {
      var view = (FrameworkElement)_Container.Resolve(typeof(object), name);
      // The view may have auto-wired its view model already; otherwise the registered one is created.
      Type viewModelType = ViewModelLocator.ViewModelTypeFor(view.GetType());
      if (viewModelType != null && view.DataContext?.GetType() != viewModelType)
        view.DataContext = _Container.Resolve(viewModelType);
      if (!(view.DataContext is IDialogAware dialog))
        throw new InvalidOperationException($"The view model of the dialog '{name}' does not implement IDialogAware.");

      Window window = null;
      IDialogResult result = null;
      bool closing = false;
      Action<IDialogResult> requestClose = requested => view.Dispatcher.Invoke(() =>
      {
        if (closing || !dialog.CanCloseDialog())
          return;
        result = requested;
        closing = true;
        window?.Close();
      });

      dialog.RequestClose += requestClose;
      try
      {
        dialog.OnDialogOpened(parameters ?? new DialogParameters());
        // A request to close granted while opening means the window is never shown.
        if (!closing)
        {
          window = new Window { Content = view, DataContext = dialog, SizeToContent = SizeToContent.WidthAndHeight, ShowInTaskbar = false };
          window.SetBinding(Window.TitleProperty, new Binding(nameof(IDialogAware.Title)) { Mode = BindingMode.OneWay });
          Window owner = Application.Current?.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive) ?? Application.Current?.MainWindow;
          if (owner != null && owner != window && owner.IsVisible)
            window.Owner = owner;
          window.WindowStartupLocation = window.Owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
          // Closing by the window's X (or Alt+F4) must be granted by the view model as well.
          window.Closing += (sender, e) =>
          {
            if (!closing && !dialog.CanCloseDialog())
              e.Cancel = true;
            else
              closing = true;
          };
          window.ShowDialog();
        }
      }
      finally
      {
        dialog.RequestClose -= requestClose;
      }
      dialog.OnDialogClosed();
      callback?.Invoke(result ?? new DialogResult(ButtonResult.None));
    }
  }
}
