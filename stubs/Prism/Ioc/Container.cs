// Stand-in for Prism 8 (not served): the container abstraction, its static locator and the implementation on Unity.
using Prism.Mvvm;
using Prism.Services.Dialogs;
using System;
using Unity;

namespace Prism.Ioc
{
  public interface IContainerProvider
  {
    object Resolve(Type type);

    object Resolve(Type type, string name);
  }

  public interface IContainerRegistry
  {
    IContainerRegistry RegisterInstance<T>(T instance);

    IContainerRegistry RegisterSingleton<TFrom, TTo>() where TTo : TFrom;

    /// <summary>Makes the view a navigation target named by the view's type name.</summary>
    IContainerRegistry RegisterForNavigation<TView>();

    /// <summary>Makes the view a dialog named by the view's type name, shown with that view model.</summary>
    IContainerRegistry RegisterDialog<TView, TViewModel>() where TViewModel : IDialogAware;
  }

  public static class ContainerProviderExtensions
  {
    public static T Resolve<T>(this IContainerProvider containerProvider) => (T)containerProvider.Resolve(typeof(T));
  }

  /// <summary>The application's container, set by PrismApplicationBase at startup.</summary>
  public static class ContainerLocator
  {
    public static IContainerProvider Container { get; internal set; }
  }

  /// <summary>Hands everything on to a Unity container, which also builds unregistered concrete classes.</summary>
  public class UnityContainerExtension : IContainerProvider, IContainerRegistry
  {
    private readonly IUnityContainer _Unity = new UnityContainer();

    public object Resolve(Type type) => _Unity.Resolve(type);

    // Unity would build a plain object for an unknown name; a missing view registration must fail loudly.
    public object Resolve(Type type, string name) => _Unity.IsRegistered(type, name)
      ? _Unity.Resolve(type, name)
      : throw new InvalidOperationException($"Nothing is registered as {type} under the name '{name}'.");

    public IContainerRegistry RegisterInstance<T>(T instance)
    {
      _Unity.RegisterInstance(instance);
      return this;
    }

    public IContainerRegistry RegisterSingleton<TFrom, TTo>() where TTo : TFrom
    {
      _Unity.RegisterSingleton<TFrom, TTo>();
      return this;
    }

    public IContainerRegistry RegisterForNavigation<TView>()
    {
      _Unity.RegisterType(typeof(object), typeof(TView), typeof(TView).Name);
      return this;
    }

    public IContainerRegistry RegisterDialog<TView, TViewModel>() where TViewModel : IDialogAware
    {
      _Unity.RegisterType(typeof(object), typeof(TView), typeof(TView).Name);
      ViewModelLocator.Register(typeof(TView), typeof(TViewModel));
      return this;
    }
  }
}
