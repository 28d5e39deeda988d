/*
 * A named implant maker holding an observable list of its implant systems.
 */
using Ralvirix.Environment.Models;
using System.Collections.ObjectModel;

namespace Ralvirix.Models.Jaws
{
    public class ImplantManufacturer : NamedBase
    {
        /// <summary>
        /// AnyOtherManufacturer adds none here; its implants need CustomSystemDescription instead
        /// of System.
        /// </summary>
        public ObservableCollection<ImplantSystem> ImplantSystems { get; } = new ObservableCollection<ImplantSystem>();
    }
}
