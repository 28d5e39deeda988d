using HelixToolkit.SharpDX.Core;
using Ralvirix.Models.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Ralvirix.Services.Persistence
{
    /// <summary>
    /// Reads scans into meshes and writes meshes out, both as STL.
    /// </summary>
    public interface IScanSerializationService
    {
        /// <summary>
        /// Reads a binary or ASCII STL scan off the calling thread; throws an
        /// OperationCanceledException once the token is cancelled.
        /// </summary>
        Task<MeshGeometry3D> ImportAsync(Scan pScan, CancellationToken pToken);

        /// <summary>
        /// Writes the mesh as binary STL, overwriting the file.
        /// </summary>
        void Export(MeshGeometry3D pGeometry, Models.IO.File pTo);
    }
}
