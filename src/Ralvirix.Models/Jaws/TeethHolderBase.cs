using Ralvirix.Environment.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ralvirix.Models.Jaws
{
    /// <summary>
    /// A part of the jaw that is printed as one piece; its counts run over all the spots it holds.
    /// </summary>
    public abstract class TeethHolderBase : NamedBase, IManufacturable
    {
        /// <summary>
        /// Marks the print that comes first in an order.
        /// </summary>
        public bool IsFirst { get; set; }

        public abstract Job JobDefault { get; }

        public bool IsTeethModified => _ToothSpots.Any(t => t.Modifier != null);

        public bool IsGingivaModified => GingivaModificationCount() > 0;

        public int ModifierCount<T>() where T : ToothSpotModifierBase
        {
            return _ToothSpots.Count(t => t.Modifier is T);
        }

        public int StumpOrNeighbouringCount => ModifierCount<Stump>() + ModifierCount<Neighbouring>();

        public int GingivaModificationCount()
        {
            return _ToothSpots.Count(t => t.CutGingiva);
        }

        protected TeethHolderBase(string pName, IEnumerable<ToothSpot> pToothSpots)
        {
            Name = pName;
            _ToothSpots = pToothSpots.ToList().AsReadOnly();
        }

        internal readonly ReadOnlyCollection<ToothSpot> _ToothSpots;
    }
}
