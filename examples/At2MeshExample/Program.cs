// Example for At2MeshDllWrapper. Off Windows it runs against the stand-in for the native mesh
// library at2meshdll (not available here), built from stubs/at2meshdll.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using At2MeshDllWrapper.CommonTypes;
using At2MeshDllWrapper.Editing;
using At2MeshDllWrapper.Special;

namespace At2MeshDllWrapper.Example
{
    internal static class Program
    {
        /// <summary>
        /// Main returns 0 on success, or 1 through Fail on a bad argument, a file that cannot be
        /// read, or a mesh the native library did not create. It reads the OFF file, passes the
        /// mesh to the native library and reads it back, edits the border vertices, deletes vertex
        /// 0, and finally segments the arrays it first read.
        /// </summary>
        private static int Main(string[] args)
        {
            if (args.Length != 1)
                return Fail("usage: At2MeshExample MESH.off");
            float[] vertices;
            int[] triangles;
            try
            {
                (vertices, triangles) = ReadOff(args[0]);
            }
            catch (Exception e)
            {
                return Fail($"{args[0]}: {e.Message}");
            }
            // Both counts are array lengths divided by 3, because a vertex is three floats and a
            // triangle is three indices; for example, 12 floats give 4 vertices.
            Console.WriteLine($"{args[0]}: {vertices.Length / 3} vertices, {triangles.Length / 3} triangles");

            // A zero handle means creation failed. Any other handle is released in the finally
            // block, so it is freed even when a later step throws.
            IntPtr mesh = Exchange.CreateTriangleMesh(vertices, triangles);
            if (mesh == IntPtr.Zero)
                return Fail("the mesh library did not create the mesh");
            try
            {
                // Each native read goes through its own Take, which copies the array and then
                // frees the native one.
                float[] positions = Take(Exchange.ReadTriangleMeshVertexPosition(mesh));
                int[] indices = Take(Exchange.ReadTriangleMeshTriangleIndices(mesh));
                Console.WriteLine($"read back: {positions.Length / 3} vertices, {indices.Length / 3} triangles, first vertex {Point(positions, 0)}");

                int[] border = Exchange.ReadTriangleMeshVertexBorder(mesh);
                Console.WriteLine($"border vertices: {List(border)}");

                // This takes up to the first three vertex indices; a mesh with two vertices gives
                // Range(0, 2), which is {0, 1}.
                int[] firstThree = Enumerable.Range(0, Math.Min(3, positions.Length / 3)).ToArray();
                Console.WriteLine($"triangles on vertices {List(firstThree)}: {List(Selection.TriangleMeshSelectionVertexToFaceStrict(mesh, firstThree))}");

                // There is one weight of 0.5 per border vertex, so weights[i] belongs to border[i]
                // in both sculpt calls.
                float[] weights = border.Select(_ => 0.5f).ToArray();
                SculptShape.SmoothTriangleMesh(mesh, border, weights);
                PrintMoved("smoothed border by 0.5", mesh, border);
                SculptShape.ExpandTriangleMeshAccumulateNormals(mesh, border, weights);
                PrintMoved("expanded border by 0.5", mesh, border);

                // After the deletion, both counts are read again from the native mesh rather than
                // computed here.
                Topology.DeleteTriangleMeshVertices(mesh, new[] { 0 });
                Console.WriteLine($"after deleting vertex 0: {Take(Exchange.ReadTriangleMeshVertexPosition(mesh)).Length / 3} vertices, "
                    + $"{Take(Exchange.ReadTriangleMeshTriangleIndices(mesh)).Length / 3} triangles");
            }
            finally
            {
                Exchange.DeleteTriangleMesh(mesh);
            }

            // The segmentation uses the managed arrays from ReadOff, not the edited native mesh.
            // ReadOff has already rejected negative indices, so the cast to uint keeps every
            // value.
            var segmentation = ToothSegmentation.PerformSegmentationSafe(ToothSegmentation.eToothDirection.Up, null,
                vertices, triangles.Select(i => (uint)i).ToArray());
            // This groups the segment type of every vertex by its numeric value and prints the
            // count for each, in ascending order of that value.
            Console.WriteLine($"segmentation (upper jaw): {segmentation.segmentcount} segments; vertices per type: "
                + string.Join(", ", segmentation.segmenttype.GroupBy(t => (uint)t).OrderBy(g => g.Key).Select(g => $"{g.Key}: {g.Count()}")));
            return 0;
        }

        /// <summary>
        /// The message goes to standard error, and the returned 1 becomes the process exit code
        /// when Main returns it.
        /// </summary>
        private static int Fail(string message)
        {
            Console.Error.WriteLine(message);
            return 1;
        }

        /// <summary>
        /// OFF with triangles only: "OFF", then vertex, face and edge counts, "x y z" per vertex and
        /// "3 a b c" per face; '#' starts a comment.
        /// </summary>
        private static (float[], int[]) ReadOff(string path)
        {
            // Everything after '#' on a line is dropped, the rest is split on any whitespace, and
            // empty entries are removed; so "3 0 1 2 # face" yields 3, 0, 1 and 2.
            string[] tokens = File.ReadAllLines(path).SelectMany(l => l.Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries)).ToArray();
            // The file must hold "OFF" and at least three counts.
            if (tokens.Length < 4 || tokens[0] != "OFF")
                throw new FormatException("not an OFF file");
            int next = 1;
            // Token advances the shared cursor next, and it throws a FormatException instead of an
            // index error when the tokens run out.
            string Token() => next < tokens.Length ? tokens[next++] : throw new FormatException("unexpected end of file");
            int Int() => int.Parse(Token(), NumberStyles.Integer, CultureInfo.InvariantCulture);
            int vertexCount = Int(), faceCount = Int();
            // The edge count is read but ignored.
            Int();
            // A vertex needs 3 tokens and a face needs 4. For example, 4 vertices and 2 faces need
            // 20 tokens left. The sum is computed in long so large counts cannot overflow, and
            // extra trailing tokens are allowed.
            if (vertexCount < 0 || faceCount < 0 || 3L * vertexCount + 4L * faceCount > tokens.Length - next)
                throw new FormatException("vertex or face count does not match the file");
            float[] vertices = new float[3 * vertexCount];
            for (int i = 0; i < vertices.Length; i++)
                vertices[i] = float.Parse(Token(), NumberStyles.Float, CultureInfo.InvariantCulture);
            int[] triangles = new int[3 * faceCount];
            for (int f = 0; f < faceCount; f++)
            {
                if (Int() != 3)
                    throw new FormatException($"face {f} is not a triangle");
                for (int k = 0; k < 3; k++)
                    if ((triangles[3 * f + k] = Int()) < 0 || triangles[3 * f + k] >= vertexCount)
                        throw new FormatException($"face {f} has a vertex index out of range");
            }
            return (vertices, triangles);
        }

        // Copies a native output array, then frees it, as the wrapper leaves that to the caller.
        private static unsafe float[] Take(Array_float a)
        {
            // The span covers item_count * item_dimension floats at the native pointer; for
            // example, 5 items of dimension 3 give 15 floats. They are copied before the native
            // array is freed.
            float[] copy = new ReadOnlySpan<float>(a.item_data, a.item_count * a.item_dimension).ToArray();
            Exchange.DeleteOutputArrayFloat(a);
            return copy;
        }

        private static unsafe int[] Take(Array_int a)
        {
            int[] copy = new ReadOnlySpan<int>(a.item_data, a.item_count * a.item_dimension).ToArray();
            Exchange.DeleteOutputArrayInt(a);
            return copy;
        }

        private static void PrintMoved(string what, IntPtr mesh, int[] selection)
        {
            // All positions are read again after each edit, but only the selected vertices are
            // printed.
            float[] positions = Take(Exchange.ReadTriangleMeshVertexPosition(mesh));
            Console.WriteLine($"{what}: " + string.Join(" ", selection.Select(v => $"{v}{Point(positions, v)}")));
        }

        /// <summary>
        /// Vertex v needs index 3v+2, so v = 4 with 12 floats yields "()". Otherwise the
        /// coordinates are printed with invariant culture and up to three decimals.
        /// </summary>
        private static string Point(float[] p, int v) =>
            p.Length < 3 * v + 3 ? "()" : string.Format(CultureInfo.InvariantCulture, "({0:0.###}, {1:0.###}, {2:0.###})", p[3 * v], p[3 * v + 1], p[3 * v + 2]);

        /// <summary>
        /// An empty array prints as "none" instead of an empty string.
        /// </summary>
        private static string List(int[] items) => items.Length == 0 ? "none" : string.Join(" ", items);
    }
}
