// Stand-in for HelixToolkit.SharpDX (not served): effects manager, texture, scene-node search, Shaders namespace.
using System.Collections.Generic;
using System.IO;
using HelixToolkit.SharpDX.Core.Model.Scene;

namespace HelixToolkit.SharpDX.Core
{
    public class EffectsManager { }

    public class DefaultEffectsManager : EffectsManager { }

    /// <summary>Texture source; nothing is rendered, so the stream is not read.</summary>
    public sealed class TextureModel
    {
        public TextureModel(Stream stream) { }
    }

    public static class SceneNodeExtensions
    {
        /// <summary>Depth first, pre-order, root included: every node that is a T.</summary>
        public static IList<T> GetSceneNodeByType<T>(this SceneNode root) where T : SceneNode
        {
            var tFound = new List<T>();
            var tStack = new Stack<SceneNode>();
            tStack.Push(root);
            while (tStack.Count > 0)
            {
                var tNode = tStack.Pop();
                if (tNode is T tHit) tFound.Add(tHit);
                for (int i = tNode.Items.Count - 1; i >= 0; i--) tStack.Push(tNode.Items[i]);
            }
            return tFound;
        }
    }
}

namespace HelixToolkit.SharpDX.Core.Shaders
{
    // Imported by the project but nothing in it is used; a namespace needs a type to exist.
    internal static class Placeholder { }
}
