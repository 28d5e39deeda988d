// Stand-in for HelixToolkit.SharpDX (not served): materials, plain data (no WPF base) so scene nodes stay WPF-free.
using SharpDX;

namespace HelixToolkit.Wpf.SharpDX
{
    public abstract class Material { }

    public class PhongMaterial : Material
    {
        public double VertexColorBlendingFactor { get; set; }
        public Color4 AmbientColor { get; set; }
        public Color4 DiffuseColor { get; set; }
        public Color4 SpecularColor { get; set; }
        public float SpecularShininess { get; set; }
    }

    public class DiffuseMaterial : Material
    {
        public Color4 DiffuseColor { get; set; }
    }
}
