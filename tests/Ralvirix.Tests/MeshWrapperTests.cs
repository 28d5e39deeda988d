/*
 * Tests the managed wrapper over the native mesh library, using a five-vertex pyramid without a
 * base. xUnit builds a new instance per test, so each test gets its own native mesh from the field
 * initializer, and Dispose deletes it. Each Take overload copies a native output array into a
 * managed array and then frees the native buffer. Every read therefore returns independent data,
 * and its native memory is released.
 */
using System;
using System.Linq;
using At2MeshDllWrapper;
using At2MeshDllWrapper.CommonTypes;
using At2MeshDllWrapper.Editing;
using At2MeshDllWrapper.Special;
using Xunit;

namespace Ralvirix.Tests
{
    /// <summary>
    /// The wrapper against the native library beside it: a square pyramid without its base
    /// (apex 4 above the centre), border 0..3.
    /// </summary>
    public class MeshWrapperTests : IDisposable
    {
        /// <summary>
        /// There are three floats per vertex. The apex, vertex 4, occupies indices 12 to 14, so
        /// index 14 is its height.
        /// </summary>
        static readonly float[] Pyramid = { 0, 0, 0, 1, 0, 0, 1, 1, 0, 0, 1, 0, 0.5f, 0.5f, 1 };
        /// <summary>
        /// Four triangles of three indices each, every one ending at the apex.
        /// </summary>
        static readonly int[] Sides = { 0, 1, 4, 1, 2, 4, 2, 3, 4, 3, 0, 4 };
        readonly IntPtr _Mesh = Exchange.CreateTriangleMesh(Pyramid, Sides);

        public void Dispose() { Exchange.DeleteTriangleMesh(_Mesh); }

        static unsafe float[] Take(Array_float p)
        {
            // The length is count times dimension; for example, 5 vertex positions of 3 floats
            // give 15. The copy must be made before the delete, because the span points into the
            // buffer freed on the next line.
            float[] tCopy = new ReadOnlySpan<float>(p.item_data, p.item_count * p.item_dimension).ToArray();
            Exchange.DeleteOutputArrayFloat(p);
            return tCopy;
        }

        static unsafe int[] Take(Array_int p)
        {
            int[] tCopy = new ReadOnlySpan<int>(p.item_data, p.item_count * p.item_dimension).ToArray();
            Exchange.DeleteOutputArrayInt(p);
            return tCopy;
        }

        float[] Positions() => Take(Exchange.ReadTriangleMeshVertexPosition(_Mesh));

        [Fact]
        public void CreateReadBackAndUpdate()
        {
            Assert.NotEqual(IntPtr.Zero, _Mesh);
            Assert.Equal(Pyramid, Positions());
            Assert.Equal(Sides, Take(Exchange.ReadTriangleMeshTriangleIndices(_Mesh)));
            // Normals also use three floats per vertex, so skipping 12 leaves the apex normal.
            // Rounded to four places, it is expected to point straight up.
            float[] tApexNormal = Take(Exchange.ReadTriangleMeshVertexNormals(_Mesh)).Skip(12).ToArray();
            Assert.Equal(new[] { 0f, 0f, 1f }, tApexNormal.Select(v => MathF.Round(v, 4)));

            float[] tMoved = (float[])Pyramid.Clone();
            tMoved[14] = 3;
            // Only the first six indices are passed, which are the first two triangles. Reading
            // back must then give six indices and the raised apex height 3.
            Exchange.UpdateTriangleMesh(_Mesh, tMoved, Sides[..6]);
            Assert.Equal(3, Positions()[14]);
            Assert.Equal(6, Take(Exchange.ReadTriangleMeshTriangleIndices(_Mesh)).Length);
        }

        [Fact]
        public void BorderAndSelection()
        {
            // The four base corners form the border in order, and the apex is interior.
            Assert.Equal(new[] { 0, 1, 2, 3 }, Exchange.ReadTriangleMeshVertexBorder(_Mesh));
            // Strict conversion keeps a triangle only when all three of its vertices are selected.
            // {1,2,4} covers exactly triangle 1, while {0,2,4} covers none, because triangle 0
            // needs vertex 1 and triangle 3 needs vertex 3.
            Assert.Equal(new[] { 1 }, Selection.TriangleMeshSelectionVertexToFaceStrict(_Mesh, new[] { 1, 2, 4 }));
            Assert.Empty(Selection.TriangleMeshSelectionVertexToFaceStrict(_Mesh, new[] { 0, 2, 4 }));
        }

        [Fact]
        public void SculptMovesTheSelection()
        {
            // The apex moves along its upward normal: expanding by 0.5 takes its height from 1 to
            // 1.5, and contracting by 1 brings it to 0.5, with a tolerance of four places.
            SculptShape.ExpandTriangleMeshAccumulateNormals(_Mesh, new[] { 4 }, new[] { 0.5f });
            Assert.Equal(1.5f, Positions()[14], 4);
            SculptShape.ContractTriangleMeshAccumulateNormals(_Mesh, new[] { 4 }, new[] { 1f });
            Assert.Equal(0.5f, Positions()[14], 4);
            // The mean of the apex's four base neighbours is (0.5, 0.5, 0), which is the expected
            // smoothed position.
            SculptShape.SmoothTriangleMesh(_Mesh, new[] { 4 }, new[] { 1f });
            Assert.Equal(new[] { 0.5f, 0.5f, 0f }, Positions()[12..]);
            Assert.Equal(0f, Positions()[0]);   // unselected vertices stay
        }

        [Fact]
        public void TopologyDeletions()
        {
            // Deleting triangle 0 keeps the other nine indices in order. Every triangle uses
            // vertex 4, so deleting that vertex leaves no triangles and 12 floats for the four
            // remaining vertices.
            Topology.DeleteTriangleMeshTriangles(_Mesh, new[] { 0 });
            Assert.Equal(new[] { 1, 2, 4, 2, 3, 4, 3, 0, 4 }, Take(Exchange.ReadTriangleMeshTriangleIndices(_Mesh)));
            Topology.DeleteTriangleMeshVertices(_Mesh, new[] { 4 });
            Assert.Empty(Take(Exchange.ReadTriangleMeshTriangleIndices(_Mesh)));
            Assert.Equal(12, Positions().Length);
        }

        [Fact]
        public void SegmentationSplitsConnectedPieces()
        {
            // A separate triangle of vertices 5, 6 and 7, sharing none of the pyramid's vertices,
            // is added beside it. The indices are passed as unsigned integers. Two segments are
            // expected: the five pyramid vertices typed Gum and the three new ones typed FDI_18.
            float[] tVertices = Pyramid.Concat(new float[] { 5, 0, 0, 6, 0, 0, 5, 1, 0 }).ToArray();
            uint[] tTriangles = Sides.Concat(new[] { 5, 6, 7 }).Select(i => (uint)i).ToArray();
            var tResult = ToothSegmentation.PerformSegmentationSafe(ToothSegmentation.eToothDirection.Up, null, tVertices, tTriangles);
            Assert.Equal(2, tResult.segmentcount);
            Assert.Equal(8, tResult.vertexcount);
            Assert.All(tResult.segmenttype[..5], t => Assert.Equal(ToothSegmentation.eSegmentType.Gum, t));
            Assert.All(tResult.segmenttype[5..], t => Assert.Equal(ToothSegmentation.eSegmentType.FDI_18, t));
        }
    }
}
