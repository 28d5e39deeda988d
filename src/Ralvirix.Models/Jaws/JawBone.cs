using Ralvirix.Environment.Models;
using Ralvirix.Models.PrintCreation;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ralvirix.Models.Jaws
{
    /// <summary>
    /// A whole jaw of two quadrants; its counts run over the spots of both.
    /// </summary>
    public class JawBone : TeethHolderBase
    {
        /// <summary>
        /// The print of a whole jaw.
        /// </summary>
        private static readonly Job _JobDefault = new Job { Name = "200 201" };

        public override Job JobDefault => _JobDefault;

        public ReadOnlyCollection<Quadrant> Quadrants { get; }

        /// <summary>
        /// The jaw under print creation; null until one is made from the jaw's scan.
        /// </summary>
        public JawObject Physical
        {
            get => _Physical;
            set => SetProperty(ref _Physical, value);
        }
        private JawObject _Physical;

        public JawBone(string pName, Quadrant pFirst, Quadrant pSecond)
            : base(pName, pFirst._ToothSpots.Concat(pSecond._ToothSpots))
        {
            Quadrants = Array.AsReadOnly(new[] { pFirst, pSecond });
        }
    }
}
