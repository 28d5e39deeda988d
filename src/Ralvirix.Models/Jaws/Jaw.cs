using Ralvirix.Environment.Models;
using Ralvirix.Models.Localization;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;

namespace Ralvirix.Models.Jaws
{
    /// <summary>
    /// Both jaws in FDI notation: Bones[0] is the maxilla with quadrants "1" and "2", Bones[1] the
    /// mandible with "3" and "4", and quadrant "1" holds the spots "11" to "18". The layout is built
    /// by the constructor; only the spots' state is serialized.
    /// </summary>
    [DataContract]
    public class Jaw : ModelBase
    {
        public ReadOnlyCollection<JawBone> Bones { get; }

        /// <summary>
        /// The spots of all four quadrants, "11" first.
        /// </summary>
        public ReadOnlyCollection<ToothSpot> ToothSpots { get; }

        /// <summary>
        /// Attaches the modifier to the spot, replacing the one it had.
        /// </summary>
        public void AddToothSpotModifier(ToothSpotModifierBase pModifier, ToothSpot pSpot)
        {
            pSpot.Modifier = pModifier;
        }

        /// <summary>
        /// Detaches the spot's modifier; callers pass the modifier the spot holds.
        /// </summary>
        public void RemoveToothSpotModifier(ToothSpotModifierBase pModifier, ToothSpot pSpot)
        {
            pSpot.Modifier = null;
        }

        /// <summary>
        /// Read back onto the spots of the same name; unknown names are skipped.
        /// </summary>
        [DataMember(Name = "tooth-spots")]
        private ToothSpot[] _ToothSpotStates
        {
            get => ToothSpots.ToArray();
            set
            {
                foreach (ToothSpot tStored in value)
                {
                    ToothSpot tSpot = ToothSpots.FirstOrDefault(t => t.Name == tStored.Name);
                    if (tSpot == null)
                        continue;
                    tSpot.CutGingiva = tStored.CutGingiva;
                    tSpot.Modifier = tStored.Modifier;
                }
            }
        }

        public Jaw()
        {
            Quadrant[] tQuadrants = Enumerable.Range(1, 4).Select(t => new Quadrant(t.ToString())).ToArray();
            Bones = Array.AsReadOnly(new[] {
                new JawBone(Strings.OrderConfigurator_Dental_Jaw_Upper, tQuadrants[0], tQuadrants[1]),
                new JawBone(Strings.OrderConfigurator_Dental_Jaw_Lower, tQuadrants[2], tQuadrants[3]) });
            ToothSpots = tQuadrants.SelectMany(t => t._ToothSpots).ToList().AsReadOnly();
        }
    }
}
