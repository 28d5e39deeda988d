/*
 * Extension methods on a mesh. One yields the indices of positions that lie inside a sphere. The
 * other replaces the per-vertex colour list with a single colour.
 */
using HelixToolkit.SharpDX.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using SharpDX;

namespace Ralvirix.Environment.HelixExtensions
{
  public static class MeshGeometry3DExtensions
  {

    public static IEnumerable<int> FindAllVerticesInSphere(this MeshGeometry3D pMesh, BoundingSphere pSphere)
    {
      float   tDist   = pSphere.Radius;     // Dist is like a half-edge of a cube, that is inscribed within a sphere to find vertices not in the sphere, to filter out quicker.
      float   tDistSq = pSphere.Radius * pSphere.Radius;

      SharpDX.Vector3 tVertexRelative = new SharpDX.Vector3();

      SharpDX.Vector3 tCenter = pSphere.Center;
      for (int tI = 0; tI < pMesh.Positions.Count; tI++)
      {
        var tV = pMesh.Positions[tI];

        tVertexRelative.X = (tV.X - tCenter.X);
        // A component offset above the radius puts the vertex outside the sphere, so it is skipped
        // before the squared length is computed.
        if (tVertexRelative.X > tDist)  continue;
        tVertexRelative.Y = (tV.Y - tCenter.Y);
        if (tVertexRelative.Y > tDist)  continue;
        tVertexRelative.Z = (tV.Z - tCenter.Z);
        if (tVertexRelative.Z > tDist)  continue;

        // Squared lengths are compared to avoid a square root, and a vertex on the surface counts
        // as inside: radius 2 and offset (1,1,1) give 3 ≤ 4, so the index is yielded.
        if (tVertexRelative.LengthSquared() <= tDistSq)
          yield return tI;
      }
    }


    public static void Paint(this MeshGeometry3D pMesh,
                             SharpDX.Color4      pColor)
    {
      // A fresh collection replaces any existing colours and is sized to the position count, one
      // entry per vertex.
      pMesh.Colors = new Color4Collection();
      pMesh.Colors.Resize(pMesh.Positions.Count);
      
      for (int tI = 0; tI < pMesh.Colors.Count; tI++)
        pMesh.Colors[tI] = pColor;
    }
  }
}
