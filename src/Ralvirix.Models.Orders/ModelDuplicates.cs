using Ralvirix.Environment.DotNetExtensions;
using Ralvirix.Environment.Models;

namespace Ralvirix.Models.Orders
{
    /// <summary>
    /// Which jaws get an additional model.
    /// </summary>
    public class ModelDuplicates : NamedBase, IProposesPersistentAdress
    {
        public bool DuplicateMaxilla { get; set; }
        public bool DuplicateMandible { get; set; }

        /// <summary>
        /// The number of duplicated jaws, 0 to 2.
        /// </summary>
        public int PieceCount => (DuplicateMaxilla ? 1 : 0) + (DuplicateMandible ? 1 : 0);

        public string ProposedPersistentAdress { get; set; }
    }
}
