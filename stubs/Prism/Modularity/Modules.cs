// Stand-in for Prism 8 (not served): modules, the module catalog and the manager that initializes them.
using Prism.Ioc;
using System;
using System.Collections.Generic;

namespace Prism.Modularity
{
  public interface IModule
  {
    /// <summary>
    /// Unlike Prism's IModule, this stub has no RegisterTypes(IContainerRegistry), so a module run
    /// by this stub's manager only gets OnInitialized.
    /// </summary>
    void OnInitialized(IContainerProvider containerProvider);
  }

  public interface IModuleCatalog
  {
    IModuleCatalog AddModule<T>() where T : IModule;
  }

  public interface IModuleManager
  {
    /// <summary>Initializes, in catalog order, each module not yet initialized.</summary>
    void Run();
  }

  internal sealed class ModuleCatalog : IModuleCatalog
  {
    public readonly List<Type> ModuleTypes = new List<Type>();

    public IModuleCatalog AddModule<T>() where T : IModule
    {
      ModuleTypes.Add(typeof(T));
      return this;
    }
  }

  internal sealed class ModuleManager : IModuleManager
  {
    private readonly ModuleCatalog _Catalog;
    private readonly IContainerProvider _Container;
    private int _Initialized;

    public ModuleManager(ModuleCatalog catalog, IContainerProvider container)
    {
      _Catalog = catalog;
      _Container = container;
    }

    public void Run()
    {
      for (; _Initialized < _Catalog.ModuleTypes.Count; _Initialized++)
        ((IModule)_Container.Resolve(_Catalog.ModuleTypes[_Initialized])).OnInitialized(_Container);
    }
  }
}
