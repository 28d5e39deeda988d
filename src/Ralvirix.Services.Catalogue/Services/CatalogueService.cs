/*
 * Builds and holds the application's default catalogue. The constructor registers two order types
 * in the shared PersistentPageTable, then calls CreateDefaultCatalogue once and keeps the result,
 * which CatalogueDefault returns. CreateDefaultCatalogue fills the fixed lists in code, reads
 * implant manufacturers and their systems from an embedded CSV resource, appends a catch-all
 * manufacturer, and finally registers every item under the "catalogue.default" prefix.
 */
using Ralvirix.Environment.DotNetExtensions;
using Ralvirix.Environment.Models;
using Ralvirix.Models.IO;
using Ralvirix.Models.Jaws;
using Ralvirix.Models.Localization;
using Ralvirix.Models.Orders;
using Ralvirix.Services.Catalogue.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;

namespace Ralvirix.Services.Catalogue.Services {
	public class CatalogueService : ICatalogueService {

		public CatalogueService() {
			PersistentPageTable.Instance.Establish("ordertypes.dp", OrderTypes.DesignPending);
			PersistentPageTable.Instance.Establish("ordertypes.df", OrderTypes.Designed);

			// Built once per service instance; every read of CatalogueDefault returns this same
			// object.
			_CatalogueDefault = CreateDefaultCatalogue();
		}

		protected CCatalogue CreateDefaultCatalogue() {
			CCatalogue tCatalogue = new CCatalogue();

			tCatalogue.PrintMaterials.AddRange(new Material[] {
				new Material { Name="Smoky-white" },
				new Material { Name="Grey" },
				new Material { Name="Sand" }
			});

			tCatalogue.ModelDuplicatesPossibilities.AddRange(new ModelDuplicates[] {

				new ModelDuplicates {
					// Display names come from localized Strings, while ProposedPersistentAdress is
					// a fixed literal, so the registered address does not change with the
					// language.
					Name = Strings.OrderConfigurator_Dental_AdditionalModels_None,
					ProposedPersistentAdress = "none"
				},

				new ModelDuplicates {
					Name = Strings.OrderConfigurator_Dental_AdditionalModels_Maxilla,
					DuplicateMaxilla = true,
					ProposedPersistentAdress = "max"
				},

				new ModelDuplicates {
					Name = Strings.OrderConfigurator_Dental_AdditionalModels_Mandible,
					DuplicateMandible = true,
					ProposedPersistentAdress = "mand"
				},

				new ModelDuplicates {
					Name = Strings.OrderConfigurator_Dental_AdditionalModels_MaxillaAndMandible,
					DuplicateMaxilla = true,
					DuplicateMandible = true,
					ProposedPersistentAdress = "full"
				}

			});

			tCatalogue.ScanTypes.AddRange(new ScanType[] {

				new ScanType {
					Name = Strings.Catalogue_ScanType_Maxilla,
					IsMaxilla = true,
					ProposedPersistentAdress = "maxilla"
				},
				new ScanType {
					Name = Strings.Catalogue_ScanType_Mandible,
					IsMandible = true,
					ProposedPersistentAdress = "mandible"
				},
				new ScanType {
					Name = Strings.Catalogue_ScanType_Occlusion,
					ProposedPersistentAdress = "occlusion",
					IsAlignmentReference = true
				},
				new ScanType {
					Name = Strings.Catalogue_ScanType_Gingiva,
					IsGingiva = true,
					ProposedPersistentAdress = "gingiva"
				},
				new ScanType {
					Name = Strings.Catalogue_ScanType_Stump,
					ProposedPersistentAdress = "stump"
				},
				new ScanType {
					Name = Strings.Catalogue_ScanType_MaxillaAbutment,
					ProposedPersistentAdress = "maxilla-abutment"
				},
				new ScanType {
					Name = Strings.Catalogue_ScanType_MandibleAbutment,
					ProposedPersistentAdress = "mandible-abutment"
				}

			});

			// Each of these carries a default Job alongside its name; they go into
			// ScanTypesUnconfigurable and are registered under the "stu" segment.
			tCatalogue.ScanTypesUnconfigurable.AddRange(new ManufacturableScanType[] {
				new ManufacturableScanType { Name = Strings.Catalogue_ScanType_DrillingJig, JobDefault = new Job { Name = "200 130" }, ProposedPersistentAdress = "jig" },
				new ManufacturableScanType { Name = Strings.Catalogue_ScanType_Curette, JobDefault = new Job { Name = "200 141" }, ProposedPersistentAdress = "curette" },
				new ManufacturableScanType { Name = Strings.Catalogue_ScanType_Checkbite, JobDefault = new Job { Name = "200 142" }, ProposedPersistentAdress = "checkbite" },
				new ManufacturableScanType { Name = Strings.Catalogue_ScanType_Cast, JobDefault = new Job { Name = "200 150" }, ProposedPersistentAdress = "cast" },
				new ManufacturableScanType { Name = Strings.Catalogue_ScanType_Registration, JobDefault = new Job { Name = "200 145" }, ProposedPersistentAdress = "registr" }
			});

			tCatalogue.ModelShapes.AddRange(new ModelShape[] {
				new ModelShape { Name = Strings.OrderConfigurator_Dental_ModelShape_Full, ProposedPersistentAdress = "defaultbone" },
				new ModelShape { Name = Strings.OrderConfigurator_Dental_ModelShape_Quadrant, IsQuadrant = true, ProposedPersistentAdress = "quadrant" },
				new ModelShape { Name = Strings.OrderConfigurator_Dental_ModelShape_ForOrthodontist, IsOrthodontist = true, ProposedPersistentAdress = "orthodontist" }
			});

			// One instance per modifier type, since their addresses are taken from the runtime
			// type name.
			tCatalogue.ToothSpotModifierPrefabs.AddRange(new ToothSpotModifierBase[] {
				new Stump(),
				new Ralvirix.Models.Jaws.Neighbouring(),
				new Implant()
			});

			// implants
			IDictionary<string, ImplantManufacturer> dictImplantManufacturers = new Dictionary<string, ImplantManufacturer>();
			try {
				using (var myStream = new StreamReader(Application.GetResourceStream(Ralvirix.Environment.WpfExtensions.ResourceAccess.PackUri("Assets/Implants.csv")).Stream)) {

					string tLine = "";
					while ((tLine = myStream.ReadLine()) != null) {
						// A line such as "Maker $ SysOne" splits into two parts, trimmed to
						// manufacturer "Maker" and system "SysOne"; a line with no "$" or with
						// more than one gives a different part count and fails the Require
						// condition.
						string[] tArray = tLine.Split("$");
						ExceptionErrorHandling.Require(tArray.Length == 2, "Implants.csv Entry.Length == 2");
						string tManufacturerName = tArray[0].Trim();
						string tSystemName = tArray[1].Trim();
						ExceptionErrorHandling.Require(!String.IsNullOrWhiteSpace(tManufacturerName), "tManufacturerName filled");
						ExceptionErrorHandling.Require(!String.IsNullOrWhiteSpace(tSystemName), "tSystemName filled");
						// The first line naming a manufacturer creates it; later lines with the
						// same trimmed name only add systems to it, so each manufacturer's systems
						// keep their file order.
						if (!dictImplantManufacturers.ContainsKey(tManufacturerName)) {
							dictImplantManufacturers[tManufacturerName] = new ImplantManufacturer { Name = tManufacturerName };
						}
						dictImplantManufacturers[tManufacturerName].ImplantSystems.Add(new ImplantSystem {
							Name = tSystemName
						});
					}

				}

			} catch (System.Exception e) {
				// Any exception while reading is caught and handed to DealMessageError rather than
				// rethrown here; if that call returns, the steps below work with whatever
				// manufacturers were collected before the failure.
				ExceptionErrorHandling.DealMessageError(e);
			}

			foreach (var kvp in dictImplantManufacturers) {
				tCatalogue.ImplantManufacturers.Add(kvp.Value);
			}
			// The catch-all manufacturer is appended after all CSV manufacturers, so it is present
			// and last even when the file could not be read.
			tCatalogue.ImplantManufacturers.Add(new AnyOtherManufacturer());

			// Must run after every list is filled, because registration only covers items present
			// at this point.
			tCatalogue.EstablishPersistentAddresses(PersistentPageTable.Instance, "catalogue.default");

			return tCatalogue;
		}

		private CCatalogue _CatalogueDefault;

		public CCatalogue CatalogueDefault { get => _CatalogueDefault; }
	}
}
