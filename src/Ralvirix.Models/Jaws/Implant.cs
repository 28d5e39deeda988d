using Ralvirix.Environment.DotNetExtensions;
using Ralvirix.Environment.Models;
using Ralvirix.Models.Localization;
using System.Runtime.Serialization;

namespace Ralvirix.Models.Jaws
{
    /// <summary>
    /// The class name is the catalogue address of the prefab, so it must stay "Implant". Maker and
    /// system are catalogue items, held through persistent references.
    /// </summary>
    [DataContract]
    public class Implant : ToothSpotModifierBase
    {
        /// <summary>
        /// The job for each implant that a print's default job does not cover.
        /// </summary>
        public static Job StaticJobDefault { get; } = new Job { Name = "200 160" };

        public ImplantManufacturer Manufacturer
        {
            get => _ManufacturerRef.Data;
            set
            {
                _ManufacturerRef.Data = value;
                RaisePropertyChanged(nameof(Manufacturer));
            }
        }
        [DataMember(Name = "manufacturer-ref")]
        private PersistentReference<ImplantManufacturer> _ManufacturerRef = new PersistentReference<ImplantManufacturer>();

        public ImplantSystem System
        {
            get => _SystemRef.Data;
            set
            {
                _SystemRef.Data = value;
                RaisePropertyChanged(nameof(System));
            }
        }
        [DataMember(Name = "system-ref")]
        private PersistentReference<ImplantSystem> _SystemRef = new PersistentReference<ImplantSystem>();

        /// <summary>
        /// Describes the system when the maker is AnyOtherManufacturer, which lists no systems.
        /// </summary>
        [DataMember(Name = "custom-system-description")]
        public string CustomSystemDescription
        {
            get => _CustomSystemDescription;
            set => SetProperty(ref _CustomSystemDescription, value);
        }
        private string _CustomSystemDescription = "";

        public override ToothSpotModifierBase Clone()
        {
            return new Implant { Manufacturer = Manufacturer, System = System, CustomSystemDescription = CustomSystemDescription };
        }

        /// <summary>
        /// Valid with a maker and, for AnyOtherManufacturer, a description, for every other maker
        /// a system.
        /// </summary>
        public Implant()
            : base(Strings.Catalogue_ToothSpotModifier_Implant)
        {
            RegisterValidatableProperty(nameof(Manufacturer), () => Manufacturer != null);
            RegisterValidatableProperty(nameof(System), () => Manufacturer is AnyOtherManufacturer || System != null);
            RegisterValidatableProperty(nameof(CustomSystemDescription),
                () => !(Manufacturer is AnyOtherManufacturer) || !string.IsNullOrWhiteSpace(CustomSystemDescription));
        }
    }
}
