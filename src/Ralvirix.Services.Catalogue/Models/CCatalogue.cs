/*
 * Holds the catalogue's option lists as observable collections and gives each entry a persistent
 * address in a PersistentPageTable. EstablishPersistentAddresses walks each collection once and
 * registers each item under the given prefix, a short per-collection segment and a per-item key,
 * so it only covers items present at the moment it is called.
 */
using Ralvirix.Environment.DotNetExtensions;
using Ralvirix.Environment.Models;
using Ralvirix.Models.IO;
using Ralvirix.Models.Jaws;
using Ralvirix.Models.Orders;
using System.Collections.ObjectModel;

namespace Ralvirix.Services.Catalogue.Models {
	public class CCatalogue : ModelBase {

		/// <summary>
		/// Keys are built as prefix, segment and item key; for example prefix "catalogue.default"
		/// and material "Grey" give "catalogue.default.pm.Grey".
		/// </summary>
		public void EstablishPersistentAddresses(PersistentPageTable pTable, string pAddressPrefix) {
			foreach (var mat in PrintMaterials) {
				// Materials are keyed by Name, while the next four lists use
				// ProposedPersistentAdress.
				pTable.Establish(pAddressPrefix + ".pm." + mat.Name, mat);
			}
			foreach (var mdp in ModelDuplicatesPossibilities) {
				pTable.Establish(pAddressPrefix + ".mdp." + mdp.ProposedPersistentAdress, mdp);
			}
			foreach (var st in ScanTypes) {
				pTable.Establish(pAddressPrefix + ".st." + st.ProposedPersistentAdress, st);
			}
			foreach (var st in ScanTypesUnconfigurable) {
				pTable.Establish(pAddressPrefix + ".stu." + st.ProposedPersistentAdress, st);
			}
			foreach (var ms in ModelShapes) {
				pTable.Establish(pAddressPrefix + ".ms." + ms.ProposedPersistentAdress, ms);
			}
			foreach (var tsmp in ToothSpotModifierPrefabs) {
				// Prefabs have no proposed address here, so the runtime type name serves as the
				// key.
				pTable.Establish(pAddressPrefix + ".tsmp." + tsmp.GetType().Name, tsmp);
			}

			foreach (var man in ImplantManufacturers) {
				if (man is AnyOtherManufacturer) {
					pTable.Establish(pAddressPrefix + ".im.other", man);
				} else {
					pTable.Establish(pAddressPrefix + ".im." + man.Name, man);
				}
				foreach (var sys in man.ImplantSystems) {
					// Systems are keyed under the manufacturer's Name even for
					// AnyOtherManufacturer, whose own entry above uses the fixed key "other".
					pTable.Establish(pAddressPrefix + ".is." + man.Name + "." + sys.Name, sys);
				}
			}
		}

		public ObservableCollection<Material> PrintMaterials { get; } = new ObservableCollection<Material>();

		public ObservableCollection<ModelDuplicates> ModelDuplicatesPossibilities { get; } = new ObservableCollection<ModelDuplicates>();

		public ObservableCollection<ScanType> ScanTypes { get; } = new ObservableCollection<ScanType>();
		public ObservableCollection<ScanType> ScanTypesUnconfigurable { get; } = new ObservableCollection<ScanType>();

		public ObservableCollection<ModelShape> ModelShapes { get; } = new ObservableCollection<ModelShape>();

		public ObservableCollection<ToothSpotModifierBase> ToothSpotModifierPrefabs { get; } = new ObservableCollection<ToothSpotModifierBase>();

		public ObservableCollection<ImplantManufacturer> ImplantManufacturers { get; } = new ObservableCollection<ImplantManufacturer>();
	}
}
