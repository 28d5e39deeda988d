/*
 * Exposes a default HelixToolkit SharpDX EffectsManager and a Material, both read-only.
 */
using HelixToolkit.SharpDX.Core;
using HelixToolkit.Wpf.SharpDX;

namespace Ralvirix.Environment.Services
{
  public interface IViewportResourcesService
  {
    EffectsManager EffectsManagerDefault { get; }

    Material MaterialPhongVertexColors { get; }
  }
}
