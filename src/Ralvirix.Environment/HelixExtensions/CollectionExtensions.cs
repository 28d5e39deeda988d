using HelixToolkit.SharpDX.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Ralvirix.Environment.HelixExtensions
{
  public static class CollectionExtensions
  {
    ///<returns>array with values { p[0], p[1], p[2], p[3], p[4], p[5], ... } </returns>
    public static float[] ToFloatArray(this HelixToolkit.SharpDX.Core.Vector3Collection p)
    {
      // Three floats per vector: vector 2 lands at indices 6, 7 and 8.
      float[] tArray = new float[p.Count * 3];
      for (int tI = 0; tI < p.Count; tI++)
      {
        tArray[tI * 3 + 0] = p[tI].X;
        tArray[tI * 3 + 1] = p[tI].Y;
        tArray[tI * 3 + 2] = p[tI].Z;
      }
      return tArray;
    }


    /// <summary>
    /// Sets the collection values, with a passed array of float_values = float p[count_of_values_in_array]
    /// where it assumes to have p[i*3+0] as X values, p[i*3+1] as Y and p[i*3+2] as Z values of the 3DVector-list.
    /// </summary>
    public static void SetFromFloatArray(this HelixToolkit.SharpDX.Core.Vector3Collection p, float[] pArray)
    {
      // Count is Length / 3 rounded down; with 7 floats two vectors are set and the last float is
      // ignored.
      if (p.Count != pArray.Length / 3)
        p.Resize(pArray.Length / 3);

      int tI = 0;
      for (int tJ = 0; tJ < p.Count; tJ++)
      {
        // Vector3 is a struct, so the element is copied, changed and written back.
        var tValueCopy = p[tJ];
        tValueCopy.X = pArray[tI++];
        tValueCopy.Y = pArray[tI++];
        tValueCopy.Z = pArray[tI++];
        p[tJ] = tValueCopy;
      }
    }


    public static int[] ToIntArray(this HelixToolkit.SharpDX.Core.IntCollection p)
    {
      return p.ToArray();
    }


    public static void SetFromIntArray(this HelixToolkit.SharpDX.Core.IntCollection p, int[] pArray)
    {
      // Resized only when lengths differ; every element is then overwritten.
      if (p.Count != pArray.Length)
        p.Resize(pArray.Length);

      int tI = 0;
      for (int tJ = 0; tJ < p.Count; tJ++)
      {
        p[tJ] = pArray[tI++];
      }
    }
  }
}
