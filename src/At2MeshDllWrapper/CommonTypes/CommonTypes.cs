namespace At2MeshDllWrapper.CommonTypes
{
    public struct Array_float
    {
        /// <summary>
        /// Pointer to mesh data.
        /// </summary>
        public unsafe float* item_data;

        /// <summary>
        /// Number of data packets.
        /// </summary>
        public int item_count;

        /// <summary>
        /// Dimension of data packet.
        /// </summary>
        public int item_dimension;

        /// <summary>
        /// Item count is the length divided by the dimension, for example 9 floats of dimension 3
        /// give 3 items.
        /// </summary>
        public unsafe Array_float(float* pDataFixed, int pDataLength, int pItemDimension)
        {
            item_data = pDataFixed;
            item_dimension = pItemDimension;
            // Integer division drops a trailing partial item; a dimension of zero throws.
            item_count = pDataLength / pItemDimension;
        }
    }

    public struct Array_int
    {
        /// <summary>
        /// Pointer to mesh data.
        /// </summary>
        public unsafe int* item_data;

        /// <summary>
        /// Number of data packets.
        /// </summary>
        public int item_count;

        /// <summary>
        /// Dimension of data packet.
        /// </summary>
        public int item_dimension;

        /// <summary>
        /// Same layout as Array_float, so a count of 12 ints with dimension 3 gives 4 items.
        /// </summary>
        unsafe public Array_int(int* pDataFixed, int pDataLength, int pItemDimension)
        {
            item_data = pDataFixed;
            item_dimension = pItemDimension;
            item_count = pDataLength / pItemDimension;
        }
    }
}
