using Ralvirix.Environment.Models;

namespace Ralvirix.Models.PrintCreation
{
    /// <summary>
    /// A tool of print creation. The order editing calls the hooks when the active tool changes:
    /// the old tool becomes inactive before the new one becomes active.
    /// </summary>
    public abstract class EditToolBase : ModelBase
    {
        public abstract void OnBecameActive();

        public abstract void OnBecameInactive();
    }
}
