using HelixToolkit.SharpDX.Core;
using HelixToolkit.SharpDX.Core.Model.Scene;
using HelixToolkit.Wpf.SharpDX;
using System;
using System.Collections.Generic;

namespace Ralvirix.Environment.HelixExtensions
{
  public static class SceneNodeExtensions
  {
    /// <summary>
    /// Paints all MeshNodes of a SceneNode tree with the given material
    /// </summary>
    /// <param name="pSceneNode">SceneNode where all childs should assume the given material</param> 
    /// <param name="pMaterial">Material taken to colour the MeshNodes</param>
    public static void Paint(this SceneNode pSceneNode, Material pMaterial)
    {
      // Every MeshNode in the tree receives the same material instance.
      foreach (MeshNode tMeshNode in pSceneNode.GetSceneNodeByType<MeshNode>())
      {
        tMeshNode.Material = pMaterial;
      }
    }


    public static IList<T> GetSceneNodeByType<T>(this SceneNode pSceneNode) where T : SceneNode
    {
      // Full qualification calls Helix's own extension instead of recursing into this method.
      return HelixToolkit.SharpDX.Core.SceneNodeExtensions.GetSceneNodeByType<T>(pSceneNode);
    }


    public static void DoRecursive(this SceneNode pCurrent, Action<SceneNode> pAction)
    {
      // Depth first, pre-order: a node is visited before its children.
      pAction(pCurrent);
      foreach (var tChild in pCurrent.Items)
      {
        DoRecursive(tChild, pAction);
      }
    }


    public static SceneNode? FindNode(this SceneNode pRoot, string pName)
    {
      // The whole tree is walked without stopping, so with duplicate names the last pre-order
      // match wins; null if none.
      SceneNode? tOut = null;
      pRoot.DoRecursive(p => { if (p.Name == pName) { tOut = p; } });
      return tOut;
    }
  }
}
