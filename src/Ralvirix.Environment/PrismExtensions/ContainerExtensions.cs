/*
 * Returns the running Prism application's dependency container; Application.Current must be a
 * Prism application.
 */
using Prism.Ioc;
using System;
using System.Windows;

namespace Ralvirix.Environment.PrismExtensions
{
  public static class ContainerExtensions
  {
    public static IContainerProvider Current
    {
      get => ((Application.Current) as Prism.PrismApplicationBase).Container;
    }
  }
}
