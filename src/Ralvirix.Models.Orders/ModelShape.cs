using Ralvirix.Environment.DotNetExtensions;
using Ralvirix.Environment.Models;

namespace Ralvirix.Models.Orders
{
    /// <summary>
    /// What the print models take in: whole jaws, the modified quadrants, or diagnostic models.
    /// </summary>
    public class ModelShape : NamedBase, IProposesPersistentAdress
    {
        public bool IsQuadrant { get; set; }
        public bool IsOrthodontist { get; set; }

        public string ProposedPersistentAdress { get; set; }
    }
}
