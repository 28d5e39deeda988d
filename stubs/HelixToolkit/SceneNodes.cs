// Stand-in for HelixToolkit.SharpDX (not served): the scene-node tree.
using System;
using System.Collections.Generic;
using HelixToolkit.Wpf.SharpDX;

namespace HelixToolkit.SharpDX.Core.Model.Scene
{
    public abstract class SceneNode
    {
        /// <summary>
        /// No class in this stub adds to this list, so Items stays empty; HelixToolkit's group
        /// nodes fill it through AddChildNode.
        /// </summary>
        private protected readonly List<SceneNode> ChildNodes = new List<SceneNode>();

        protected SceneNode() { Items = ChildNodes.AsReadOnly(); }

        public string Name { get; set; } = "Node";
        public IReadOnlyList<SceneNode> Items { get; }
        public int ItemsCount => ChildNodes.Count;
    }

    public abstract class GroupNodeBase : SceneNode
    {
        public sealed class OnChildNodeChangedArgs : EventArgs
        {
        }

        /// <summary>Nothing adds child nodes here, so this never fires.</summary>
        public event EventHandler<OnChildNodeChangedArgs> ChildNodeAdded { add { } remove { } }
    }

    public class GroupNode : GroupNodeBase { }

    public abstract class MaterialGeometryNode : SceneNode
    {
        public Material Material { get; set; }
    }

    public class MeshNode : MaterialGeometryNode { }
}
