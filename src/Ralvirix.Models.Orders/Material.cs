using Ralvirix.Environment.Models;

namespace Ralvirix.Models.Orders
{
    /// <summary>
    /// A print material, addressed by its name in the catalogue.
    /// </summary>
    public class Material : NamedBase
    {
    }
}
