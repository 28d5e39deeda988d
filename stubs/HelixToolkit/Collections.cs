// Stand-in for HelixToolkit.SharpDX (not served): the list types that hold mesh data.
using System.Collections.Generic;
using SharpDX;

namespace HelixToolkit.SharpDX.Core
{
    /// <summary>List with the one-argument Resize the project calls.</summary>
    public class FastList<T> : List<T>
    {
        /// <summary>Growing appends default values; shrinking drops the tail.</summary>
        public void Resize(int newSize)
        {
            if (newSize < Count) { RemoveRange(newSize, Count - newSize); return; }
            if (Capacity < newSize) Capacity = newSize;
            while (Count < newSize) Add(default);
        }
    }

    public sealed class Vector3Collection : FastList<Vector3> { }

    public sealed class IntCollection : FastList<int> { }

    public sealed class Color4Collection : FastList<Color4> { }
}
