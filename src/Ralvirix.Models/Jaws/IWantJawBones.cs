using System.Collections.ObjectModel;

namespace Ralvirix.Models.Jaws
{
    /// <summary>
    /// A tool that works on the jaw bones of the order being edited; it gets null when that order
    /// has no jaw.
    /// </summary>
    public interface IWantJawBones
    {
        ReadOnlyCollection<JawBone> JawBones { set; }
    }
}
