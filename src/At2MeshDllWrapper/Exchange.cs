/*
 * Moves mesh data between managed arrays and the native library: it creates, updates and deletes
 * meshes addressed by an opaque handle and reads vertex positions, normals, triangle indices and
 * border vertices back out. Inputs are pinned and described as flat arrays of 3-component items,
 * while outputs are structs the native side fills through a pointer. Reads go through two helpers
 * that take the native routine as a delegate, and OutputArrayToSafeAndDelete turns a filled output
 * struct into a managed copy before passing it to the native delete routine. Exceptions from
 * native calls go to ExceptionErrorHandling.DealMessageError.
 */
using System;
using Ralvirix.Environment.DotNetExtensions;
using At2MeshDllWrapper.CommonTypes;

namespace At2MeshDllWrapper
{
    /// <summary>
    /// Class for all exchange functionalities.
    /// </summary>
    public unsafe class Exchange
    {
        /// <summary>
        /// Shared shapes of the native read imports that take a handle and an out-struct pointer,
        /// letting one helper serve every float or int read.
        /// </summary>
        protected unsafe delegate void ReadFloatsDelegate(void* pMeshHandle, Array_float* pOutVectors);
        protected unsafe delegate void ReadIntsDelegate(void* pMeshHandle, Array_int* pOutVectors);

        #region PINVOKE

        [System.Runtime.InteropServices.DllImport(Constants.LIBRARY_NAME, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl,
            EntryPoint = "?CreateTriangleMesh@at2mdll@@YAXU?$Array@M@1@U?$Array@H@1@PEAPEAX@Z")]
        public static extern unsafe void CreateTriangleMesh(Array_float pVertices, Array_int pTriangles, void** pMeshHandlePointer);

        [System.Runtime.InteropServices.DllImport(Constants.LIBRARY_NAME, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl,
            EntryPoint = "?DeleteTriangleMesh@at2mdll@@YAXPEAX@Z")]
        public static extern unsafe void DeleteTriangleMesh(void* pMeshHandle);

        [System.Runtime.InteropServices.DllImport(Constants.LIBRARY_NAME, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl,
            EntryPoint = "?UpdateTriangleMesh@at2mdll@@YAXPEAXU?$Array@M@1@U?$Array@H@1@@Z")]
        public static extern unsafe void UpdateTriangleMesh(void* pMeshHandle, Array_float pVertices, Array_int pTriangles);

        [System.Runtime.InteropServices.DllImport(Constants.LIBRARY_NAME, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl,
            EntryPoint = "?ReadTriangleMeshVertexPosition@at2mdll@@YAXPEAXPEAU?$Array@M@1@@Z")]
        public static extern unsafe void ReadTriangleMeshVertexPosition(void* pMeshHandle, Array_float* pOutPositions);

        [System.Runtime.InteropServices.DllImport(Constants.LIBRARY_NAME, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl,
            EntryPoint = "?ReadTriangleMeshVertexNormals@at2mdll@@YAXPEAXPEAU?$Array@M@1@@Z")]
        public static extern unsafe void ReadTriangleMeshVertexNormals(void* pMeshHandle, Array_float* pOutNormals);

        [System.Runtime.InteropServices.DllImport(Constants.LIBRARY_NAME, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl,
            EntryPoint = "?ReadTriangleMeshTriangleIndices@at2mdll@@YAXPEAXPEAU?$Array@H@1@@Z")]
        public static extern unsafe void ReadTriangleMeshTriangleIndices(void* pMeshHandle, Array_int* pOutIndices);

        [System.Runtime.InteropServices.DllImport(Constants.LIBRARY_NAME, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl,
            EntryPoint = "?ReadTriangleMeshVertexBorder@at2mdll@@YAXPEAXPEAU?$OutputArray@H@1@@Z")]
        public static extern unsafe void ReadTriangleMeshVertexBorder(void* pMeshHandle, Array_int* pOutIndices);

        [System.Runtime.InteropServices.DllImport(Constants.LIBRARY_NAME, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl,
            EntryPoint = "?DeleteOutputArrayFloat32@at2mdll@@YAXU?$OutputArray@M@1@@Z")]
        public static extern void DeleteOutputArrayFloat(Array_float p);

        [System.Runtime.InteropServices.DllImport(Constants.LIBRARY_NAME, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl,
            EntryPoint = "?DeleteOutputArrayInt32@at2mdll@@YAXU?$OutputArray@H@1@@Z")]
        public static extern void DeleteOutputArrayInt(Array_int p);

        #endregion PINVOKE

        #region API functions

        /// <summary>
        /// Returns the filled struct as is: its item_data still points at native memory and no
        /// managed copy or delete happens here.
        /// </summary>
        public static unsafe Array_float ReadTriangleMeshVertexNormals(IntPtr pMeshHandle)
        {
            return ReadTriangleMesh_Floats(pMeshHandle, ReadTriangleMeshVertexNormals);
        }

        public static unsafe Array_float ReadTriangleMeshVertexPosition(IntPtr pMeshHandle)
        {
            return ReadTriangleMesh_Floats(pMeshHandle, ReadTriangleMeshVertexPosition);
        }

        public static unsafe Array_int ReadTriangleMeshTriangleIndices(IntPtr pMeshHandle)
        {
            return ReadTriangleMesh_Ints(pMeshHandle, ReadTriangleMeshTriangleIndices);
        }

        /// <summary>
        /// Unlike the other reads, the border result is copied into a managed array and the native
        /// buffer is passed to the delete routine before returning.
        /// </summary>
        public static unsafe int[] ReadTriangleMeshVertexBorder(IntPtr pMeshHandle)
        {
            return OutputArrayToSafeAndDelete(ReadTriangleMesh_Ints(pMeshHandle, ReadTriangleMeshVertexBorder));
        }

        public static unsafe void DeleteTriangleMesh(IntPtr pMeshHandle)
        {
            try
            {
                // Casting the IntPtr to void* yields the same pointer as ToPointer() in the other
                // wrappers.
                DeleteTriangleMesh((void*)pMeshHandle);
            }
            catch (Exception e)
            {
                ExceptionErrorHandling.DealMessageError(e);
            }
        }

        public static unsafe IntPtr CreateTriangleMesh(float[] pVertices, int[] pTriangles)
        {
            // Starts null so that, if the native call throws and the handler returns, IntPtr.Zero
            // is returned rather than an unset value.
            void* handle = null;
            fixed (float* pv = pVertices)
                fixed (int* pt = pTriangles)
                    try
                    {
                        // Both arrays are flat with 3 values per item: 12 floats give 4 xyz
                        // vertices and 6 ints give 2 triangles; a length not divisible by 3 drops
                        // the remainder from item_count.
                        CreateTriangleMesh(new Array_float(pv, pVertices.Length, 3), new Array_int(pt, pTriangles.Length, 3), &handle);
                    }
                    catch (Exception e)
                    {
                        ExceptionErrorHandling.DealMessageError(e);
                    }
            return new IntPtr(handle);
        }

        public static unsafe void UpdateTriangleMesh(IntPtr pMeshHandle, float[] pVertices, int[] pTriangles)
        {
            fixed (float* pv = pVertices)
                fixed (int* pt = pTriangles)
                    try
                    {
                        // Same flat 3-per-item packing as CreateTriangleMesh, applied to an
                        // existing mesh handle.
                        UpdateTriangleMesh(pMeshHandle.ToPointer(), new Array_float(pv, pVertices.Length, 3), new Array_int(pt, pTriangles.Length, 3));
                    }
                    catch (Exception e)
                    {
                        ExceptionErrorHandling.DealMessageError(e);
                    }
        }

        protected static unsafe Array_float ReadTriangleMesh_Floats(IntPtr pMeshHandle, ReadFloatsDelegate pFunctionCall)
        {
            // Zero-initialized, so a failed call leaves item_data null with both counts 0; taking
            // its address needs no fixed statement because it is a local.
            Array_float output = new Array_float();

            try
            {
                pFunctionCall(pMeshHandle.ToPointer(), &output);
            }
            catch (Exception e)
            {
                ExceptionErrorHandling.DealMessageError(e);
            }
            return output;
        }

        protected static unsafe Array_int ReadTriangleMesh_Ints(IntPtr pMeshHandle, ReadIntsDelegate pFunctionCall)
        {
            // Same pattern as the float reader, for int outputs.
            Array_int output = new Array_int();

            try
            {
                pFunctionCall(pMeshHandle.ToPointer(), &output);
            }
            catch (Exception e)
            {
                ExceptionErrorHandling.DealMessageError(e);
            }
            return output;
        }

        internal static unsafe int[] OutputArrayToSafeAndDelete(Array_int p)
        {
            // The element total is items times components, e.g. 4 triangles of dimension 3 give 12
            // ints; a default struct gives 0 and an empty result.
            int dataItems = p.item_count * p.item_dimension;
            int[] output = new int[dataItems];
            // The copy has to finish before the delete below, since item_data is not read again
            // once the struct is handed to the native delete routine.
            for (int i = 0; i < dataItems; i++)
            {
                output[i] = p.item_data[i];
            }
            try
            {
                // Passes the struct to the native delete routine for its buffer; this also runs
                // for an empty, zero-count struct.
                DeleteOutputArrayInt(p);
            }
            catch (Exception e)
            {
                ExceptionErrorHandling.DealMessageError(e);
            }
            return output;
        }

        /// <summary>
        /// Float counterpart of the int overload, with the same element count, copy-then-delete
        /// order and handling of an empty struct.
        /// </summary>
        internal static unsafe float[] OutputArrayToSafeAndDelete(Array_float p)
        {
            int dataItems = p.item_count * p.item_dimension;
            float[] output = new float[dataItems];
            for (int i = 0; i < dataItems; i++)
            {
                output[i] = p.item_data[i];
            }
            try
            {
                DeleteOutputArrayFloat(p);
            }
            catch (Exception e)
            {
                ExceptionErrorHandling.DealMessageError(e);
            }
            return output;
        }

        #endregion API functions
    }
}
