/*
 * Holds a position and a rotation, built from either those parts or a matrix, and converts back to
 * an affine matrix with unit scale.
 */
using HelixToolkit.SharpDX.Core;
using System;
using System.Windows;

namespace Ralvirix.Environment.HelixExtensions
{
  public struct Pose
  {
    public Pose(SharpDX.Vector3      pPosition,
                SharpDX.Quaternion   pRotation)
    {
      Position = pPosition;
      Rotation = pRotation;
    }

    public Pose(SharpDX.Matrix pMatrix)
    {
      // Scale is discarded here, so a matrix with scale 2 comes back from ToMatrix at scale 1.
      pMatrix.Decompose(out SharpDX.Vector3 _, out Rotation, out Position);
    }

    public SharpDX.Matrix ToMatrix()
    {
      return SharpDX.Matrix.AffineTransformation(1f, Rotation, Position);
    }
    
    public SharpDX.Vector3     Position;
    public SharpDX.Quaternion  Rotation;
  }
}
