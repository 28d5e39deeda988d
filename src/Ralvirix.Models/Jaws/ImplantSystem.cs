using Ralvirix.Environment.Models;

namespace Ralvirix.Models.Jaws
{
    /// <summary>
    /// A system of one implant maker, listed in its ImplantSystems.
    /// </summary>
    public class ImplantSystem : NamedBase
    {
    }
}
