// Stand-in for HelixToolkit.SharpDX (not served): the scene-node tree.
using System;
using System.Collections.Generic;
using HelixToolkit.Wpf.SharpDX;

namespace HelixToolkit.SharpDX.Core.Model.Scene
{
    public abstract class SceneNode
    {
        private protected readonly List<SceneNode> ChildNodes = new List<SceneNode>();
        internal SceneNode Parent;

        protected SceneNode() { Items = ChildNodes.AsReadOnly(); }

        public string Name { get; set; } = "Node";
        public IReadOnlyList<SceneNode> Items { get; }
        public int ItemsCount => ChildNodes.Count;
    }

    public abstract class GroupNodeBase : SceneNode
    {
        public sealed class OnChildNodeChangedArgs : EventArgs
        {
            public OnChildNodeChangedArgs(SceneNode node) { Node = node; }
            public SceneNode Node { get; }
        }

        public event EventHandler<OnChildNodeChangedArgs> ChildNodeAdded;

        /// <summary>Appends the node and raises ChildNodeAdded; false for null, this, or a node that already has a parent.</summary>
        public bool AddChildNode(SceneNode node)
        {
            if (node == null || node == this || node.Parent != null) return false;
            node.Parent = this;
            ChildNodes.Add(node);
            ChildNodeAdded?.Invoke(this, new OnChildNodeChangedArgs(node));
            return true;
        }
    }

    public class GroupNode : GroupNodeBase { }

    public abstract class MaterialGeometryNode : SceneNode
    {
        public Material Material { get; set; }
    }

    public class MeshNode : MaterialGeometryNode { }
}
