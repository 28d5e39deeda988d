// Stand-in for Prism 8 (not served): DelegateCommand and DelegateCommand<T>, ICommands running delegates.
using System;
using System.Windows.Input;

namespace Prism.Commands
{
  public abstract class DelegateCommandBase : ICommand
  {
    /// <summary>
    /// Prism raises this event through the synchronization context captured when the command is
    /// created; this stub invokes the handlers directly.
    /// </summary>
    public event EventHandler CanExecuteChanged;

    /// <summary>Raises CanExecuteChanged on the calling thread.</summary>
    public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);

    bool ICommand.CanExecute(object parameter) => CanExecute(parameter);

    void ICommand.Execute(object parameter) => Execute(parameter);

    protected abstract bool CanExecute(object parameter);

    protected abstract void Execute(object parameter);
  }

  public class DelegateCommand : DelegateCommandBase
  {
    private readonly Action _Execute;
    private readonly Func<bool> _CanExecute;

    public DelegateCommand(Action executeMethod)
      : this(executeMethod, () => true)
    {
    }

    public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
    {
      _Execute = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
      _CanExecute = canExecuteMethod ?? throw new ArgumentNullException(nameof(canExecuteMethod));
    }

    public void Execute() => _Execute();

    public bool CanExecute() => _CanExecute();

    protected override void Execute(object parameter) => Execute();

    protected override bool CanExecute(object parameter) => CanExecute();
  }

  public class DelegateCommand<T> : DelegateCommandBase
  {
    private readonly Action<T> _Execute;
    private readonly Func<T, bool> _CanExecute;

    /// <summary>
    /// Prism's DelegateCommand&lt;T&gt; constructor throws InvalidCastException when T is a value
    /// type that is not Nullable; this stub accepts any T.
    /// </summary>
    public DelegateCommand(Action<T> executeMethod)
      : this(executeMethod, _ => true)
    {
    }

    public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
    {
      _Execute = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
      _CanExecute = canExecuteMethod ?? throw new ArgumentNullException(nameof(canExecuteMethod));
    }

    public void Execute(T parameter) => _Execute(parameter);

    public bool CanExecute(T parameter) => _CanExecute(parameter);

    // The parameter must already be a T (or null); a wrong type throws InvalidCastException.
    protected override void Execute(object parameter) => Execute((T)parameter);

    protected override bool CanExecute(object parameter) => CanExecute((T)parameter);
  }
}
