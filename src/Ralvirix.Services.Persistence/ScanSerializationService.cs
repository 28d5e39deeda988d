/*
 * Reads STL scans into indexed meshes with vertex normals, and writes meshes back out as binary
 * STL. ImportAsync checks the extension, then on a worker task ReadCorners collects every triangle
 * corner in file order, trying the binary layout first and falling back to ReadAsciiCorners.
 * ToMesh then merges equal corners into shared positions and sums area-weighted face normals per
 * position. Export writes each indexed triangle with a face normal taken from its winding. One
 * cancellation token runs through both import stages and is checked every few thousand triangles.
 */
using HelixToolkit.SharpDX.Core;
using Ralvirix.Environment.DotNetExtensions;
using Ralvirix.Models.IO;
using SharpDX;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Ralvirix.Services.Persistence
{
    /// <summary>
    /// STL: binary is 80 header bytes, a triangle count and 50 bytes per triangle (normal, three
    /// corners, attribute); ASCII lists "vertex x y z" lines. Imported corners that coincide are
    /// merged into one position, so the mesh is connected.
    /// </summary>
    public class ScanSerializationService : IScanSerializationService
    {
        /// <summary>
        /// Covers the 80 free header bytes plus the 4-byte triangle count, so the count sits at
        /// offset 84 - 4 = 80.
        /// </summary>
        protected const int BINARY_HEADER_SIZE = 84;
        /// <summary>
        /// Twelve 4-byte floats (normal and three corners, 48 bytes) plus the 2-byte attribute.
        /// </summary>
        protected const int BINARY_TRIANGLE_SIZE = 50;
        /// <summary>
        /// Cancellation is polled once per this many triangles rather than per triangle.
        /// </summary>
        protected const int TRIANGLES_PER_TOKEN_CHECK = 4096;

        public Task<MeshGeometry3D> ImportAsync(Scan pScan, CancellationToken pToken)
        {
            ExceptionErrorHandling.Require(string.Equals(pScan.Extension, "stl", StringComparison.OrdinalIgnoreCase), "scan " + pScan.FileName + " is an STL file");
            string tPath = pScan.PathAbsolute;
            // The token also goes to Task.Run, so a token that is already cancelled stops the work
            // before reading starts.
            return Task.Run(() => ToMesh(ReadCorners(tPath, pToken), pToken), pToken);
        }

        public void Export(MeshGeometry3D pGeometry, Models.IO.File pTo)
        {
            using (BinaryWriter tWriter = new BinaryWriter(new FileStream(pTo.PathAbsolute, FileMode.Create)))
            {
                // Zero-filled 80-byte header with the name text at its start.
                byte[] tHeader = new byte[BINARY_HEADER_SIZE - 4];
                Encoding.ASCII.GetBytes("Ralvirix").CopyTo(tHeader, 0);
                tWriter.Write(tHeader);
                // Integer division, and the loop below writes the same number of triangles: 10
                // indices give a count of 3, and the tenth index is skipped. The file length then
                // equals 84 + 3 * 50, which ReadCorners needs in order to detect binary.
                tWriter.Write((uint)(pGeometry.Indices.Count / 3));
                for (int tI = 0; tI + 2 < pGeometry.Indices.Count; tI += 3)
                {
                    Vector3 tA = pGeometry.Positions[pGeometry.Indices[tI]];
                    Vector3 tB = pGeometry.Positions[pGeometry.Indices[tI + 1]];
                    Vector3 tC = pGeometry.Positions[pGeometry.Indices[tI + 2]];
                    // The face normal follows the corner order B - A cross C - A, so the winding
                    // decides its direction.
                    Vector3 tNormal = Vector3.Cross(tB - tA, tC - tA);
                    tNormal.Normalize();
                    // 4 vectors * 3 floats * 4 bytes = 48 bytes; the ushort below completes the
                    // 50.
                    foreach (Vector3 tV in new[] { tNormal, tA, tB, tC })
                    {
                        tWriter.Write(tV.X);
                        tWriter.Write(tV.Y);
                        tWriter.Write(tV.Z);
                    }
                    tWriter.Write((ushort)0);
                }
            }
        }

        /// <summary>
        /// The triangles' corners in file order. A file is binary when its length matches the
        /// count in its header, since binary headers may start with "solid" as well.
        /// </summary>
        protected static List<Vector3> ReadCorners(string pPath, CancellationToken pToken)
        {
            List<Vector3> tCorners = new List<Vector3>();
            using (FileStream tStream = new FileStream(pPath, FileMode.Open, FileAccess.Read))
            using (BinaryReader tReader = new BinaryReader(tStream))
            {
                // Files shorter than a binary header can only be ASCII.
                if (tStream.Length >= BINARY_HEADER_SIZE)
                {
                    tStream.Position = BINARY_HEADER_SIZE - 4;
                    // Held as a long so that tCount * 50 cannot overflow: a count near the uint
                    // maximum of about 4.29e9 gives about 2.1e11.
                    long tCount = tReader.ReadUInt32();
                    // Two triangles, for example, need exactly 84 + 2 * 50 = 184 bytes; any other
                    // length falls through to the ASCII reader.
                    if (tStream.Length == BINARY_HEADER_SIZE + tCount * BINARY_TRIANGLE_SIZE)
                    {
                        for (long tT = 0; tT < tCount; tT++)
                        {
                            // True for triangles 0, 4096, 8192 and so on.
                            if (tT % TRIANGLES_PER_TOKEN_CHECK == 0)
                                pToken.ThrowIfCancellationRequested();
                            tReader.ReadBytes(12); // the file's normal; normals are computed instead
                            for (int tV = 0; tV < 3; tV++)
                                tCorners.Add(new Vector3(tReader.ReadSingle(), tReader.ReadSingle(), tReader.ReadSingle()));
                            tReader.ReadUInt16();
                        }
                        // Binary input returns here, so the whole-triangle check below applies
                        // only to ASCII input.
                        return tCorners;
                    }
                }
                // Rewinds past the count read above, so the text reader starts at the first byte.
                tStream.Position = 0;
                ReadAsciiCorners(new StreamReader(tStream), tCorners, pToken);
            }
            // Seven vertex lines, for example, fail this check because 7 % 3 != 0.
            ExceptionErrorHandling.Require(tCorners.Count > 0 && tCorners.Count % 3 == 0, pPath + " holds whole STL triangles");
            return tCorners;
        }

        protected static void ReadAsciiCorners(StreamReader pReader, List<Vector3> pCorners, CancellationToken pToken)
        {
            string tLine;
            while ((tLine = pReader.ReadLine()) != null)
            {
                // A null separator array splits on any whitespace, and RemoveEmptyEntries drops
                // the gaps left by indentation and repeated spaces.
                string[] tParts = tLine.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                // Lines such as "facet normal", "outer loop" and "endloop" are skipped; the
                // keyword is compared case-sensitively.
                if (tParts.Length != 4 || tParts[0] != "vertex")
                    continue;
                // Polls before corners 0, 12288, 24576 and so on, which matches the binary
                // reader's rate of one poll per 4096 triangles.
                if (pCorners.Count % (3 * TRIANGLES_PER_TOKEN_CHECK) == 0)
                    pToken.ThrowIfCancellationRequested();
                pCorners.Add(new Vector3(ParseFloat(tParts[1]), ParseFloat(tParts[2]), ParseFloat(tParts[3])));
            }
        }

        /// <summary>
        /// The invariant culture makes "1.5" parse the same whatever the system locale is;
        /// NumberStyles.Float also accepts exponents such as "1e-3".
        /// </summary>
        protected static float ParseFloat(string p) => float.Parse(p, NumberStyles.Float, CultureInfo.InvariantCulture);

        /// <summary>
        /// Each vertex normal sums the normals of its triangles weighted by their areas.
        /// </summary>
        protected static MeshGeometry3D ToMesh(List<Vector3> pCorners, CancellationToken pToken)
        {
            // Each distinct corner gets the next index on first sight. Corners A B C, C B D give
            // positions A, B, C, D and indices 0 1 2 2 1 3.
            Dictionary<Vector3, int> tIndexOf = new Dictionary<Vector3, int>();
            Vector3Collection tPositions = new Vector3Collection();
            IntCollection tIndices = new IntCollection();
            foreach (Vector3 tCorner in pCorners)
            {
                int tIndex;
                if (!tIndexOf.TryGetValue(tCorner, out tIndex))
                {
                    tIndex = tPositions.Count;
                    tIndexOf.Add(tCorner, tIndex);
                    tPositions.Add(tCorner);
                }
                tIndices.Add(tIndex);
            }
            pToken.ThrowIfCancellationRequested();

            Vector3Collection tNormals = new Vector3Collection();
            // One accumulator per merged position.
            tNormals.Resize(tPositions.Count);
            for (int tI = 0; tI < tIndices.Count; tI += 3)
            {
                Vector3 tA = tPositions[tIndices[tI]];
                // The cross product's length is twice the triangle's area (legs of 1 and 1 give
                // length 1 for area 0.5), so larger faces pull harder on their corners' normals.
                Vector3 tWeighted = Vector3.Cross(tPositions[tIndices[tI + 1]] - tA, tPositions[tIndices[tI + 2]] - tA);
                // All three corners receive the same face vector, so a position shared by several
                // triangles sums all of their vectors.
                for (int tK = 0; tK < 3; tK++)
                    tNormals[tIndices[tI + tK]] += tWeighted;
            }
            // Normalizing removes the common factor of 2 and the summed magnitude, which leaves
            // only the direction.
            for (int tI = 0; tI < tNormals.Count; tI++)
                tNormals[tI] = Vector3.Normalize(tNormals[tI]);

            return new MeshGeometry3D { Positions = tPositions, Indices = tIndices, Normals = tNormals };
        }
    }
}
