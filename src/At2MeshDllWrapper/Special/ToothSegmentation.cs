/*
 * Runs a native tooth segmentation on a triangle mesh given as flat float coordinates and flat
 * uint triangle indices, along with a direction and a selection of uint indices. The blittable
 * structs mirror the native parameter layouts and carry raw pointers into pinned managed arrays.
 * PerformSegmentationSafe fills those structs and calls StartSegmentation to get a native
 * SegmentationInfo. It copies the per-vertex segment types into a managed SegmentationInfoSafe and
 * then passes the native result to DeleteSegmentationInfo. The eSegmentType values are the labels
 * read back from native memory.
 */
namespace At2MeshDllWrapper.Special
{
    public class ToothSegmentation
    {
        /// <summary>
        /// The uint base type keeps the field size fixed inside MeshInfo, and Down takes the next
        /// value, 1.
        /// </summary>
        public enum eToothDirection : uint { Up = 0, Down };

        /// <summary>
        /// A managed copy that holds arrays instead of pointers, so it stays usable after the
        /// native result is freed.
        /// </summary>
        public struct SegmentationInfoSafe
        {
            public int[] segmentnumber;
            public eSegmentType[] segmenttype;
            public int vertexcount;
            public int segmentcount;
            public float[] segmentmatrix;
        }

        /// <summary>
        /// Holds three floats per vertex, so vertexcount is the float count divided by three.
        /// </summary>
        public struct VertexInfo
        {
            public unsafe float* vertexdata;
            public uint vertexcount;
        }

        /// <summary>
        /// Holds three indices per triangle, so trianglecount is the index count divided by three.
        /// </summary>
        public struct TriangleInfo
        {
            public unsafe uint* indexdata;
            public uint trianglecount;
        }

        public struct MeshInfo
        {
            public eToothDirection direction;
            public uint selectioncount;
            public unsafe uint* selection;
        }

        public struct ProgressInfo
        {
            public float progress;
            public unsafe char* message;
            public int size;
        }

        /// <summary>
        /// The native side fills this struct through a pointer, so field order and types must match
        /// its layout. The pointers refer to native memory that is valid only until
        /// DeleteSegmentationInfo runs.
        /// </summary>
        public struct SegmentationInfo
        {
            unsafe public int* segmentnumber;
            unsafe public eSegmentType* segmenttype;
            public int vertexcount;
            public int segmentcount;
            public unsafe float* segmentmatrix;
        }

        #region PINVOKE

        /// <summary>
        /// The three input structs are passed by value, and only the result is written back through
        /// the pointer.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(Constants.LIBRARY_NAME, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl,
            EntryPoint = "?StartSegmentation@@YAXUMeshInfo@@UVertexInfo@@UTriangleInfo@@PEAUSegmentationInfo@@@Z")]
        public static extern unsafe void StartSegmentation(MeshInfo in_mesh, VertexInfo in_params, TriangleInfo in_geometry, SegmentationInfo* out_segmentation);

        /// <summary>
        /// After this call, the pointers inside the struct must not be read.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(Constants.LIBRARY_NAME, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl,
            EntryPoint = "?DeleteSegmentationInfo@@YAXUSegmentationInfo@@@Z")]
        public static extern unsafe void DeleteSegmentationInfo(SegmentationInfo* out_segmentation);

        #endregion PINVOKE

        #region API functions
        public struct IntersectionInfo
        {
            public unsafe uint* triangles;
            public uint trianglecount;
        }

        /// <summary>
        /// A null selection becomes an empty array, so the native side receives a count of zero.
        /// </summary>
        public static unsafe SegmentationInfoSafe PerformSegmentationSafe(eToothDirection pToothDirection, uint[] pSelection, float[] pVertices, uint[] pTriangles)
        {
            if (pSelection == null)
                pSelection = new uint[0];
            // All inputs stay pinned until segmentation ends and the result has been copied.
            fixed (uint* s = pSelection, t = pTriangles)
            {
                fixed (float* v = pVertices)
                {
                    MeshInfo mi = new MeshInfo()
                    {
                        direction = pToothDirection,
                        selectioncount = (uint)pSelection.Length,
                        selection = s
                    };

                    // The cast happens before the division, so the division is unsigned integer
                    // division: 30 floats give 10 vertices, and 31 floats also give 10 because the
                    // remainder is dropped.
                    VertexInfo vi = new VertexInfo()
                    {
                        vertexcount = (uint)pVertices.Length / 3,
                        vertexdata = v
                    };

                    // For example, 12 indices give 4 triangles.
                    TriangleInfo ti = new TriangleInfo()
                    {
                        trianglecount = (uint)pTriangles.Length / 3,
                        indexdata = t
                    };

                    // A new struct starts with every pointer null and both counts zero until
                    // StartSegmentation writes to it.
                    SegmentationInfo si = new SegmentationInfo();
                    StartSegmentation(mi, vi, ti, &si);
                    // Only segmentcount, vertexcount and segmenttype are copied; segmentnumber and
                    // segmentmatrix stay unset.
                    SegmentationInfoSafe sis = new SegmentationInfoSafe();
                    sis.segmentcount = si.segmentcount;
                    sis.vertexcount = si.vertexcount;

                    // One segment type per vertex, read from native memory before it is freed.
                    sis.segmenttype = new eSegmentType[sis.vertexcount];
                    // This reads vertexcount entries starting at si.segmenttype, so the native
                    // array must hold at least that many. For example, a vertexcount of 10 reads
                    // offsets 0 through 9.
                    for (int index = 0; index < sis.segmenttype.Length; index++)
                        sis.segmenttype[index] = *(si.segmenttype + index);

                    // Frees the native result, so every read from si must come before this line.
                    DeleteSegmentationInfo(&si);
                    // The returned value holds only managed arrays and counts, so it does not
                    // depend on the memory freed above.
                    return sis;
                }
            }
        }

        /// <summary>
        /// Values must match the native numbering, with 0 for unknown, 1 for gum and 2 to 33 for
        /// teeth in order.
        /// </summary>
        public enum eSegmentType : uint
        {
            Unknown = 0,
            Gum = 1,
            /// <summary>
            /// The upper teeth run from FDI_18 down to FDI_11 (values 2 to 9) and then from FDI_21
            /// up to FDI_28 (values 10 to 17).
            /// </summary>
            FDI_18 = 2,
            FDI_17 = 3,
            FDI_16 = 4,
            FDI_15 = 5,
            FDI_14 = 6,
            FDI_13 = 7,
            FDI_12 = 8,
            FDI_11 = 9,
            FDI_21 = 10,
            FDI_22 = 11,
            FDI_23 = 12,
            FDI_24 = 13,
            FDI_25 = 14,
            FDI_26 = 15,
            FDI_27 = 16,
            FDI_28 = 17,
            /// <summary>
            /// The lower teeth run from FDI_48 down to FDI_41 (values 18 to 25) and then from
            /// FDI_31 up to FDI_38 (values 26 to 33).
            /// </summary>
            FDI_48 = 18,
            FDI_47 = 19,
            FDI_46 = 20,
            FDI_45 = 21,
            FDI_44 = 22,
            FDI_43 = 23,
            FDI_42 = 24,
            FDI_41 = 25,
            FDI_31 = 26,
            FDI_32 = 27,
            FDI_33 = 28,
            FDI_34 = 29,
            FDI_35 = 30,
            FDI_36 = 31,
            FDI_37 = 32,
            FDI_38 = 33,

            /// <summary>
            /// Aliases that share values with the FDI members, so converting a value back to a name
            /// may yield either spelling.
            /// </summary>
            UNS_1 = FDI_18,
            UNS_2 = FDI_17,
            UNS_3 = FDI_16,
            UNS_4 = FDI_15,
            UNS_5 = FDI_14,
            UNS_6 = FDI_13,
            UNS_7 = FDI_12,
            UNS_8 = FDI_11,
            UNS_9 = FDI_21,
            UNS_10 = FDI_22,
            UNS_11 = FDI_23,
            UNS_12 = FDI_24,
            UNS_13 = FDI_25,
            UNS_14 = FDI_26,
            UNS_15 = FDI_27,
            UNS_16 = FDI_28,
            /// <summary>
            /// From here the alias numbers run backwards: UNS_32 shares value 18, and UNS_17 shares
            /// value 33 with FDI_38.
            /// </summary>
            UNS_32 = FDI_48,
            UNS_31 = FDI_47,
            UNS_30 = FDI_46,
            UNS_29 = FDI_45,
            UNS_28 = FDI_44,
            UNS_27 = FDI_43,
            UNS_26 = FDI_42,
            UNS_25 = FDI_41,
            UNS_24 = FDI_31,
            UNS_23 = FDI_32,
            UNS_22 = FDI_33,
            UNS_21 = FDI_34,
            UNS_20 = FDI_35,
            UNS_19 = FDI_36,
            UNS_18 = FDI_37,
            UNS_17 = FDI_38

        }

        #endregion API functions
    }
}
