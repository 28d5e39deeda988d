using HelixToolkit.SharpDX.Core;
using Ralvirix.Environment.Models;

namespace Ralvirix.Models.PrintCreation
{
    /// <summary>
    /// A jaw under print creation; its mesh is exported as the print's input.
    /// </summary>
    public class JawObject : ModelBase
    {
        public MeshGeometry3D Geometry
        {
            get => _Geometry;
            set => SetProperty(ref _Geometry, value);
        }
        private MeshGeometry3D _Geometry;
    }
}
