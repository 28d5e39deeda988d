using Ralvirix.Environment.Models;
using Ralvirix.Models.Localization;
using System.Runtime.Serialization;

namespace Ralvirix.Models.Jaws
{
    /// <summary>
    /// The class name is the catalogue address of the prefab, so it must stay "Stump".
    /// </summary>
    [DataContract]
    public class Stump : ToothSpotModifierBase
    {
        /// <summary>
        /// The job for each stump or neighbour that a print's default job does not cover.
        /// </summary>
        public static Job StaticJobDefault { get; } = new Job { Name = "200 165" };

        public override ToothSpotModifierBase Clone()
        {
            return new Stump();
        }

        public Stump()
            : base(Strings.Catalogue_ToothSpotModifier_Stump)
        {
        }
    }
}
