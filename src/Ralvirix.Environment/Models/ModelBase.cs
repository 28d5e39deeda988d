/*
 * Abstract base that gives models Prism property-change notification.
 */
using Prism.Mvvm;
using System;

namespace Ralvirix.Environment.Models
{
  public abstract class ModelBase : BindableBase
  {
    protected ModelBase()
    {
    }
  }
}
