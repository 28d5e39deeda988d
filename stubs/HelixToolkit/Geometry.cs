// Stand-in for HelixToolkit.SharpDX (not served): mesh geometry, the sphere builder and hit results.
using System;
using SharpDX;

namespace HelixToolkit.SharpDX.Core
{
    public abstract class Geometry3D { }

    /// <summary>Triangle mesh. Setting Positions recomputes BoundingSphere (null or empty gives a zero sphere).</summary>
    public class MeshGeometry3D : Geometry3D
    {
        private Vector3Collection _Positions = new Vector3Collection();
        public Vector3Collection Positions
        {
            get => _Positions;
            set
            {
                _Positions = value;
                BoundingSphere = new BoundingSphere();
                if (value == null || value.Count == 0) return;
                // Centre of the axis-aligned box, radius to the farthest position.
                var tBox = BoundingBox.FromPoints(value.ToArray());
                var tCenter = (tBox.Minimum + tBox.Maximum) * 0.5f;
                float tR2 = 0;
                foreach (var tV in value) tR2 = Math.Max(tR2, Vector3.DistanceSquared(tV, tCenter));
                BoundingSphere = new BoundingSphere(tCenter, (float)Math.Sqrt(tR2));
            }
        }
        public IntCollection Indices { get; set; } = new IntCollection();
        public Vector3Collection Normals { get; set; } = new Vector3Collection();
        public Color4Collection Colors { get; set; } = new Color4Collection();
        public BoundingSphere BoundingSphere { get; private set; }
    }

    /// <summary>Collects triangles; ToMeshGeometry3D hands the collected lists to a new mesh.</summary>
    public class MeshBuilder
    {
        private readonly Vector3Collection _Positions = new Vector3Collection();
        private readonly Vector3Collection _Normals = new Vector3Collection();
        private readonly IntCollection _Indices = new IntCollection();

        /// <summary>UV sphere, y up: (phiDiv + 1) rings of (thetaDiv + 1) vertices, counter-clockwise seen from outside.</summary>
        public void AddSphere(Vector3 center, double radius, int thetaDiv, int phiDiv)
        {
            int tStart = _Positions.Count, tRow = thetaDiv + 1;
            for (int i = 0; i <= phiDiv; i++)
            {
                double tPhi = Math.PI * i / phiDiv;
                for (int j = 0; j <= thetaDiv; j++)
                {
                    double tTheta = 2 * Math.PI * j / thetaDiv;
                    var tN = new Vector3((float)(Math.Sin(tPhi) * Math.Cos(tTheta)), (float)Math.Cos(tPhi), (float)(Math.Sin(tPhi) * Math.Sin(tTheta)));
                    _Normals.Add(tN);
                    _Positions.Add(center + tN * (float)radius);
                }
            }
            for (int i = 0; i < phiDiv; i++)
            {
                for (int j = 0; j < thetaDiv; j++)
                {
                    int a = tStart + i * tRow + j, b = a + tRow;
                    // The first ring row meets at the north pole, the last at the south pole: skip the flat triangles there.
                    if (i > 0) _Indices.AddRange(new[] { a, a + 1, b });
                    if (i < phiDiv - 1) _Indices.AddRange(new[] { a + 1, b + 1, b });
                }
            }
        }

        public MeshGeometry3D ToMeshGeometry3D()
        {
            return new MeshGeometry3D { Positions = _Positions, Normals = _Normals, Indices = _Indices };
        }
    }

    public class HitTestResult
    {
        public Geometry3D Geometry { get; set; }
        public Vector3 PointHit { get; set; }
    }
}
