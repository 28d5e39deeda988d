using Ralvirix.Environment.Models;
using System.Runtime.Serialization;

namespace Ralvirix.Models.Jaws
{
    /// <summary>
    /// What is made at a tooth spot. Modifiers are stored inline in the order; the catalogue holds
    /// one prefab per type, which spots get clones of.
    /// </summary>
    [DataContract]
    public abstract class ToothSpotModifierBase : ModelValidatableBase
    {
        /// <summary>
        /// Given by the type, so it is not serialized.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// A new instance of the same type and settings; catalogue items it refers to stay shared.
        /// </summary>
        public abstract ToothSpotModifierBase Clone();

        protected ToothSpotModifierBase(string pName)
        {
            Name = pName;
        }
    }
}
