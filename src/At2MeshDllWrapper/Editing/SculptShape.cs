/*
 * Wraps three native mesh-sculpting routines behind managed methods that take a mesh handle, an
 * array of selected indices and a matching array of weights. Each public method passes its native
 * counterpart as a delegate to one shared helper. The helper pins both arrays and wraps them as
 * native array views. It then calls the routine with a slot for an output vertex array and
 * releases that output through Exchange.DeleteOutputArrayFloat before returning. Nothing is
 * returned to the caller, and exceptions are handed to ExceptionErrorHandling.DealMessageError.
 */
using At2MeshDllWrapper.CommonTypes;
using Ralvirix.Environment.DotNetExtensions;
using System;

namespace At2MeshDllWrapper.Editing
{
    /// <summary>
    /// Class for for all mesh sculpting fucntions.
    /// </summary>
    public unsafe class SculptShape
    {
        /// <summary>
        /// Signature shared by the sculpt operations, which take one weight per selected vertex.
        /// </summary>
        protected unsafe delegate void SculptFunction(void* pMeshHandle, Array_int pSelection, Array_float pWeights, Array_float* pOutVertices);

        #region PINVOKE

        /// <summary>
        /// EntryPoint is the exact exported symbol string, so a change to the native function's
        /// name or parameter list needs a matching change here.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(Constants.LIBRARY_NAME, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl,
            EntryPoint = "?ExpandTriangleMeshAccumulateNormals@at2mdll@@YAXPEAXU?$Array@H@1@U?$Array@M@1@PEAU31@@Z")]
        public static extern unsafe void ExpandTriangleMeshAccumulateNormals(void* pMeshHandle, Array_int pSelection, Array_float pWeights, Array_float* pOutVertices);

        [System.Runtime.InteropServices.DllImport(Constants.LIBRARY_NAME, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl,
            EntryPoint = "?ContractTriangleMeshAccumulateNormals@at2mdll@@YAXPEAXU?$Array@H@1@U?$Array@M@1@PEAU31@@Z")]
        public static extern unsafe void ContractTriangleMeshAccumulateNormals(void* pMeshHandle, Array_int pSelection, Array_float pWeights, Array_float* pOutVertices);

        [System.Runtime.InteropServices.DllImport(Constants.LIBRARY_NAME, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl,
            EntryPoint = "?SmoothTriangleMesh@at2mdll@@YAXPEAXU?$Array@H@1@U?$Array@M@1@PEAU31@@Z")]
        public static extern unsafe void SmoothTriangleMesh(void* pMeshHandle, Array_int pSelection, Array_float pWeights, Array_float* pOutVertices);

        #endregion PINVOKE

        #region API functions

        /// <summary>
        /// The three public wrappers share one pipeline and differ only in the native routine they
        /// pass.
        /// </summary>
        public static unsafe void SmoothTriangleMesh(IntPtr pMeshHandle, int[] pSelection, float[] pWeights)
        {
            // The method group resolves to the extern overload, because only that overload matches
            // the SculptFunction signature (void*, Array_int, Array_float, Array_float*); the
            // IntPtr overload of the same name does not.
            SculptTriangleMeshShapeInternal(pMeshHandle, pSelection, pWeights, SmoothTriangleMesh);
        }

        public static unsafe void ExpandTriangleMeshAccumulateNormals(IntPtr pMeshHandle, int[] pSelection, float[] pWeights)
        {
            SculptTriangleMeshShapeInternal(pMeshHandle, pSelection, pWeights, ExpandTriangleMeshAccumulateNormals);
        }

        public static unsafe void ContractTriangleMeshAccumulateNormals(IntPtr pMeshHandle, int[] pSelection, float[] pWeights)
        {
            SculptTriangleMeshShapeInternal(pMeshHandle, pSelection, pWeights, ContractTriangleMeshAccumulateNormals);
        }

        /// <summary>
        /// The selection and weights are passed with dimension 1, so each element is one item.
        /// </summary>
        protected static unsafe void SculptTriangleMeshShapeInternal(IntPtr pMeshHandle, int[] pSelection, float[] pWeights, SculptFunction pFunction)
        {
            // Receives a native vertex array that this method frees after the call.
            Array_float output = new Array_float();

            // Pinned only for the native call; a null array pins as a null pointer.
            fixed (int* sptr = pSelection)
                fixed (float* wptr = pWeights)
                {
                    try
                    {
                        // The output struct is passed by address so the native routine can fill it
                        // in. Selection and weights each carry their own length, and no check ties
                        // the two lengths together here.
                        pFunction(pMeshHandle.ToPointer(), new Array_int(sptr, pSelection.Length, 1), new Array_float(wptr, pWeights.Length, 1), &output);
                        // The release must follow the call, because before the call the struct
                        // holds nothing for the native side to free.
                        Exchange.DeleteOutputArrayFloat(output);
                    }
                    catch (Exception e)
                    {
                        // This also catches failures from the release step, since both calls share
                        // the one try block.
                        ExceptionErrorHandling.DealMessageError(e);
                    }
                }
        }
        #endregion API functions
    }
}
