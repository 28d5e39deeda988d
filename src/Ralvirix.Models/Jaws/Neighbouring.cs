using Ralvirix.Models.Localization;
using System.Runtime.Serialization;

namespace Ralvirix.Models.Jaws
{
    /// <summary>
    /// The class name is the catalogue address of the prefab, so it must stay "Neighbouring".
    /// </summary>
    [DataContract]
    public class Neighbouring : ToothSpotModifierBase
    {
        public override ToothSpotModifierBase Clone()
        {
            return new Neighbouring();
        }

        public Neighbouring()
            : base(Strings.Catalogue_ToothSpotModifier_Neighbouring)
        {
        }
    }
}
