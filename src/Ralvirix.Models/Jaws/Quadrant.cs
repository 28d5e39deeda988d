using Ralvirix.Environment.Models;
using System.Linq;

namespace Ralvirix.Models.Jaws
{
    /// <summary>
    /// One of the four FDI quadrants "1" to "4", holding the spots of its eight teeth: quadrant "2"
    /// holds "21" to "28".
    /// </summary>
    public class Quadrant : TeethHolderBase
    {
        /// <summary>
        /// The print of one quadrant.
        /// </summary>
        private static readonly Job _JobDefault = new Job { Name = "200 200" };

        public override Job JobDefault => _JobDefault;

        public Quadrant(string pName)
            : base(pName, Enumerable.Range(1, 8).Select(t => new ToothSpot { Name = pName + t }))
        {
        }
    }
}
