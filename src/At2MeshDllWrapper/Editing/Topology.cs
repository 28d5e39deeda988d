/*
 * Wraps native mesh editing calls that delete vertices, triangles or artifacts and fill holes,
 * each addressing the mesh through an opaque handle carried as IntPtr. Index selections are pinned
 * and passed as Array_int with dimension 1, so item_count equals the array length. The vertex and
 * triangle deletes share one pin-and-call path through DeleteComponents, with the native routine
 * picked by a delegate. Exceptions raised by the calls are passed to
 * ExceptionErrorHandling.DealMessageError.
 */
using At2MeshDllWrapper.CommonTypes;
using Ralvirix.Environment.DotNetExtensions;
using System;

namespace At2MeshDllWrapper.Editing
{
    /// <summary>
    /// Class for all topology editing functionalities.
    /// </summary>
    public class Topology
    {
        /// <summary>
        /// Matches the signature of the native delete imports, so either import can be handed to
        /// DeleteComponents.
        /// </summary>
        protected unsafe delegate void DeleteFunction(void* pMeshHandle, Array_int pSelection);

        #region PINVOKE

        [System.Runtime.InteropServices.DllImport(Constants.LIBRARY_NAME, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl,
            EntryPoint = "?DeleteTriangleMeshVertices@at2mdll@@YAXPEAXU?$Array@H@1@@Z")]
        public static extern unsafe void DeleteTriangleMeshVertices(void* pMeshHandle, Array_int pSelection);

        [System.Runtime.InteropServices.DllImport(Constants.LIBRARY_NAME, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl,
            EntryPoint = "?DeleteTriangleMeshTriangles@at2mdll@@YAXPEAXU?$Array@H@1@@Z")]
        public static extern unsafe void DeleteTriangleMeshTriangles(void* pMeshHandle, Array_int pSelection);

        [System.Runtime.InteropServices.DllImport(Constants.LIBRARY_NAME, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl,
            EntryPoint = "?DeleteTriangleMeshArtifacts@at2mdll@@YAXPEAXH@Z")]
        public static extern unsafe void DeleteTriangleMeshArtifacts(void* pMeshHandle, int pArtifactDefinition);

        [System.Runtime.InteropServices.DllImport(Constants.LIBRARY_NAME, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl,
            EntryPoint = "?RepairTriangleMeshFillHole@at2mdll@@YAXPEAXU?$Array@H@1@@Z")]
        public static extern unsafe void RepairTriangleMeshFillHole(void* pMeshHandle, Array_int pSelection);

        #endregion PINVOKE

        #region API functions

        /// <summary>
        /// The artifact definition integer is passed through unchanged; its meaning is set by the
        /// native library.
        /// </summary>
        public static unsafe void DeleteTriangleMeshArtifacts(IntPtr pMeshHandle, int pArtifactDefinition)
        {
            try
            {
                DeleteTriangleMeshArtifacts(pMeshHandle.ToPointer(), pArtifactDefinition);
            }
            catch (Exception e)
            {
                ExceptionErrorHandling.DealMessageError(e);
            }
        }

        /// <summary>
        /// Passes the selected vertex indices to the native hole-fill routine; the array stays
        /// pinned only for the duration of the call.
        /// </summary>
        public static unsafe void RepairTriangleMeshFillHole(IntPtr pMeshHandle, int[] pVertexSelection)
        {
            fixed (int* vptr = pVertexSelection)
            {
                RepairTriangleMeshFillHole(pMeshHandle.ToPointer(), new Array_int(vptr, pVertexSelection.Length, 1));
            }
        }

        public static unsafe void DeleteTriangleMeshVertices(IntPtr pMeshHandle, int[] pVertexSelection)
        {
            // Because the parameter type is DeleteFunction, the method group binds to the void*
            // import overload, not to this IntPtr wrapper.
            DeleteComponents(pMeshHandle, pVertexSelection, DeleteTriangleMeshVertices);
        }

        public static unsafe void DeleteTriangleMeshTriangles(IntPtr pMeshHandle, int[] pTriangleSelection)
        {
            DeleteComponents(pMeshHandle, pTriangleSelection, DeleteTriangleMeshTriangles);
        }

        /// <summary>
        /// Pins the selection, wraps it as a one-wide Array_int (e.g. 5 indices give item_count 5)
        /// and invokes the chosen native routine inside the pinned region so the pointer stays
        /// valid throughout.
        /// </summary>
        protected static unsafe void DeleteComponents(IntPtr pMeshHandle, int[] pSelection, DeleteFunction pFunction)
        {
            fixed (int* vptr = pSelection)
            {
                try
                {
                    pFunction(pMeshHandle.ToPointer(), new Array_int(vptr, pSelection.Length, 1));
                }
                catch (Exception e)
                {
                    ExceptionErrorHandling.DealMessageError(e);
                }
            }
        }

        #endregion API functions
    }
}
