/*
 * Converts a WPF 3D point to a single-precision SharpDX vector by narrowing each double, and a
 * SharpDX 2D vector to a WPF point.
 */
using System.Windows;

namespace Ralvirix.Environment.HelixExtensions
{
  public static class VectorExtensions
  {
    public static SharpDX.Vector3 ToSharpDXVector(this System.Windows.Media.Media3D.Point3D p)
    {
      return new SharpDX.Vector3((float)p.X, (float)p.Y, (float)p.Z);
    }


    public static Point ToWindowsPoint(this SharpDX.Vector2 p)
    {
      return new Point(p.X, p.Y);
    }
  }
}
