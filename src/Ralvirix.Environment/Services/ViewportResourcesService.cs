/*
 * Creates rendering resources once per instance: a default effects manager and a Phong material
 * for showing per-vertex colours.
 */
using System;
using System.Windows;

using HelixToolkit.Wpf.SharpDX;
using HelixToolkit.SharpDX.Core;
using Prism.Commands;
using SharpDX;

namespace Ralvirix.Environment.Services
{
  public class ViewportResourcesService : IViewportResourcesService
  {
    public EffectsManager EffectsManagerDefault { get; }

    public Material MaterialPhongVertexColors { get; }

    public ViewportResourcesService()
    {
      EffectsManagerDefault = new DefaultEffectsManager();

      PhongMaterial tMaterial = new PhongMaterial();
      // A factor of 1 gives vertex colours full weight in blending, and white ambient and diffuse
      // colours leave them untinted.
      tMaterial.VertexColorBlendingFactor = 1;
      tMaterial.AmbientColor = Color4.White;
      tMaterial.DiffuseColor = Color4.White;
      tMaterial.SpecularColor = new Color4(0.25f, 0.25f, 0.25f, 1f);
      tMaterial.SpecularShininess = 64;
      MaterialPhongVertexColors = tMaterial;
    }
  }
}
