using Ralvirix.Models.Localization;

namespace Ralvirix.Models.Jaws
{
    /// <summary>
    /// The catch-all maker: it lists no systems, so its implants describe theirs in free text.
    /// </summary>
    public class AnyOtherManufacturer : ImplantManufacturer
    {
        public AnyOtherManufacturer()
        {
            Name = Strings.OrderConfigurator_ImplantDialogue_AnyOtherManufacturerMore;
        }
    }
}
