/*
 * Converts a vertex selection into a face selection through the native mesh library: the input
 * indices are pinned and passed as a one-wide int array, the native side fills an output array
 * struct through a pointer, and Exchange.OutputArrayToSafeAndDelete copies that result into a
 * managed array before passing the native buffer to the native delete routine.
 */
using At2MeshDllWrapper.CommonTypes;
using Ralvirix.Environment.DotNetExtensions;
using System;

namespace At2MeshDllWrapper.Editing
{
    /// <summary>
    /// Class for all selection functions.
    /// </summary>
    public class Selection
    {
        #region PINVOKE

        [System.Runtime.InteropServices.DllImport(Constants.LIBRARY_NAME, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl,
            EntryPoint = "?TriangleMeshSelectionVertexToFaceStrict@at2mdll@@YAXPEAXU?$Array@H@1@PEAU?$OutputArray@H@1@@Z")]
        public static extern unsafe void TriangleMeshSelectionVertexToFaceStrict(void* pMeshHandle, Array_int pInSelection, Array_int* pOutSelection);

        #endregion PINVOKE

        #region API functions

        public static unsafe int[] TriangleMeshSelectionVertexToFaceStrict(IntPtr pMeshHandle, int[] pInSelection)
        {
            Array_int output = new Array_int();

            try
            {
                // Pinning keeps the GC from moving the array during the call; an empty array pins
                // as a null pointer with item_count 0.
                fixed (int* p = pInSelection)
                    TriangleMeshSelectionVertexToFaceStrict(pMeshHandle.ToPointer(), new Array_int(p, pInSelection.Length, 1), &output);
            }
            catch (Exception e)
            {
                ExceptionErrorHandling.DealMessageError(e);
            }

            return Exchange.OutputArrayToSafeAndDelete(output);
        }

        #endregion API functions
    }
}
