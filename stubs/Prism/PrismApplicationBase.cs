// Stand-in for Prism 8 (not served): PrismApplicationBase, the WPF application that sets up container, modules and shell.
using Prism.Events;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using Prism.Services.Dialogs;
using System.Windows;

namespace Prism
{
  public abstract class PrismApplicationBase : Application
  {
    public IContainerProvider Container { get; private set; }

    /// <summary>Container and Prism services, RegisterTypes, ConfigureModuleCatalog, CreateShell, modules, OnInitialized.</summary>
    protected override void OnStartup(StartupEventArgs e)
    {
      base.OnStartup(e);
      var container = new UnityContainerExtension();
      Container = ContainerLocator.Container = container;
      var catalog = new ModuleCatalog();
      container.RegisterInstance<IContainerProvider>(container)
               .RegisterInstance<IContainerRegistry>(container)
               .RegisterInstance<IModuleCatalog>(catalog)
               .RegisterInstance<IModuleManager>(new ModuleManager(catalog, container))
               .RegisterSingleton<IEventAggregator, EventAggregator>()
               .RegisterSingleton<IRegionManager, RegionManager>()
               .RegisterSingleton<IDialogService, DialogService>();
      RegisterTypes(container);
      ConfigureModuleCatalog(catalog);
      // Prism also attaches the region manager to the shell and updates its regions before the
      // modules run; this stub only sets MainWindow.
      Window shell = CreateShell();
      if (shell != null)
        MainWindow = shell;
      Container.Resolve<IModuleManager>().Run();
      OnInitialized();
    }

    protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

    protected virtual void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
    {
    }

    protected abstract Window CreateShell();

    /// <summary>Shows the shell.</summary>
    protected virtual void OnInitialized()
    {
      MainWindow?.Show();
    }
  }
}
