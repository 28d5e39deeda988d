/*
 * Shows a jaw's tooth spots and lets the user edit each spot's modifier and gingiva cut flag.
 * Setting a modifier takes two commands in order: CmdStartSetModifier remembers the target spot in
 * _SetModifierFor, then CmdSetModifier applies the chosen template modifier to that spot. Implant
 * templates go through a configurator dialog, while other modifiers are cloned directly. All
 * changes to the jaw's modifiers go through the Jaw's add and remove methods on Model. The
 * catalogue the view offers is taken once from the catalogue service at construction.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Ralvirix.Environment.DotNetExtensions;
using Ralvirix.Environment.Mvvm;
using Ralvirix.Models.Jaws;
using Ralvirix.Models.Orders;
using Ralvirix.Services.Catalogue.Models;
using Ralvirix.Services.Catalogue.Services;
using Ralvirix.Services.Editing;
using System;

namespace Ralvirix.Clients.OrdersUi.ViewModels
{
    public class DentalNotationViewModel : ViewModelBase, IExposesModel<Jaw>
    {
        #region--- PROPERTIES -----
        #region --UI RELATED

        /// <summary>
        /// Each command is created on first read of its property and reused after that; none of
        /// them has a can-execute check.
        /// </summary>
        private DelegateCommand<ToothSpot> _CmdStartSetModifier = null;
        public DelegateCommand<ToothSpot> CmdStartSetModifier { get => _CmdStartSetModifier ?? (_CmdStartSetModifier = new DelegateCommand<ToothSpot>(ExecCmdStartSetModifier)); }
        private DelegateCommand<ToothSpot> _CmdRemoveModifier = null;
        public DelegateCommand<ToothSpot> CmdRemoveModifier { get => _CmdRemoveModifier ?? (_CmdRemoveModifier = new DelegateCommand<ToothSpot>(ExecCmdRemoveModifier)); }
        private DelegateCommand<ToothSpot> _CmdCutGingiva = null;
        public DelegateCommand<ToothSpot> CmdCutGingiva { get => _CmdCutGingiva ?? (_CmdCutGingiva = new DelegateCommand<ToothSpot>(ExecCmdCutGingiva)); }
        private DelegateCommand<ToothSpot> _CmdKeepGingiva = null;
        public DelegateCommand<ToothSpot> CmdKeepGingiva { get => _CmdKeepGingiva ?? (_CmdKeepGingiva = new DelegateCommand<ToothSpot>(ExecCmdKeepGingiva)); }
        private DelegateCommand<ToothSpotModifierBase> _CmdSetModifier = null;
        public DelegateCommand<ToothSpotModifierBase> CmdSetModifier { get => _CmdSetModifier ?? (_CmdSetModifier = new DelegateCommand<ToothSpotModifierBase>(ExecCmdSetModifier)); }

        #endregion
        #region --GETTERS/SETTERS -----
        private Jaw _Data;
        public Jaw Model
        {
            get
            {
                return _Data;
            }
            set
            {
                SetProperty(ref _Data, value);
            }
        }
        private Ralvirix.Services.Catalogue.Models.CCatalogue _ProvidedCatalogue;
        public Ralvirix.Services.Catalogue.Models.CCatalogue ProvidedCatalogue
        {
            get
            {
                return _ProvidedCatalogue;
            }
            set
            {
                SetProperty(ref _ProvidedCatalogue, value);
            }
        }
        /// <summary>
        /// Target spot chosen by CmdStartSetModifier and read by CmdSetModifier and the implant
        /// dialog. It is cleared only after a modifier has been set successfully.
        /// </summary>
        private ToothSpot _SetModifierFor = null;
        protected IDialogService _DialogService; 
        #endregion
        #endregion
        #region --UI RELATED METHODS -----
        private void ExecCmdRemoveModifier(ToothSpot obj)
        {
            // Removes the spot's current modifier through the jaw, not by clearing the spot
            // directly.
            Model.RemoveToothSpotModifier(obj.Modifier, obj);
        }

        private void ExecCmdStartSetModifier(ToothSpot obj)
        {
            _SetModifierFor = obj;

        }
        private void ExecCmdCutGingiva(ToothSpot obj)
        {
            obj.CutGingiva = true;
        }
        private void ExecCmdKeepGingiva(ToothSpot obj)
        {
            obj.CutGingiva = false;
        }
        /// <summary>
        /// pPrefab is a template and is never attached itself. Either a clone of it or the implant
        /// returned by the dialog is added.
        /// </summary>
        private void ExecCmdSetModifier(ToothSpotModifierBase pPrefab)
        {
            try
            {
                // Throws when no spot was chosen first. The catch reports the error and leaves the
                // jaw unchanged.
                ExceptionErrorHandling.Require(_SetModifierFor, nameof(_SetModifierFor));
                // The old modifier is captured before removal so an existing implant can be edited
                // in the dialog rather than replaced by a fresh template copy.
                ToothSpotModifierBase tCurrent = _SetModifierFor.Modifier;
                if (tCurrent != null)
                {
                    // The old modifier is removed before the new one is built, so the spot has no
                    // modifier while the implant dialog is open.
                    Model.RemoveToothSpotModifier(_SetModifierFor.Modifier, _SetModifierFor);
                }
                ToothSpotModifierBase tModifierInEditions = null;
                if (pPrefab is Implant)
                {
                    tModifierInEditions = RunImplantDialogue(tCurrent as Implant, pPrefab);
                }
                else
                {
                    tModifierInEditions = pPrefab.Clone();
                }
                // A null result means no modifier is added, and the spot stays empty because its
                // old modifier was already removed.
                if (tModifierInEditions != null)
                {
                    Model.AddToothSpotModifier(tModifierInEditions, _SetModifierFor);
                }
                _SetModifierFor = null;
            }
            catch (Exception e)
            {
                e.DealMessageError();
            }

        }
        /// <summary>
        /// Returns the implant to attach. If pCurrent is null, this is a fresh clone of the
        /// template. If the dialog closes with OK, it is the implant the dialog passed back. On any
        /// other close, the unchanged input is returned.
        /// </summary>
        protected Implant RunImplantDialogue(Implant pCurrent, ToothSpotModifierBase pPrefab)
        {
            try
            {
                // Guards the cast below. A non-implant template is reported as an error and
                // pCurrent is returned as given.
                ExceptionErrorHandling.Require(pPrefab is Implant, $"{nameof(pPrefab)} is {nameof(Implant)}");
                if (pCurrent == null)
                {
                    pCurrent = pPrefab.Clone() as Implant;
                }
                IDialogParameters tParameters = new DialogParameters();
                tParameters.Add(ImplantConfiguratorViewModel.PARAMETER_IMPLANT, pCurrent);
                tParameters.Add(ImplantConfiguratorViewModel.PARAMETER_TOOTH_SPOT, _SetModifierFor);
                // Prism's ShowDialog is modal, so this callback runs before the method returns.
                // The callback writes to pCurrent through the captured variable, which is why the
                // later return sees the dialog's result.
                _DialogService.ShowDialog("ImplantConfiguratorView", tParameters, delegate (IDialogResult pResult)
                {
                    if (pResult?.Result != ButtonResult.OK)
                    {
                        return;
                    }
                    try
                    {
                        // The out argument overwrites pCurrent, so the value returned is the one
                        // the dialog placed under PARAMETER_IMPLANT.
                        ExceptionErrorHandling.Require(pResult.Parameters.TryGetValue(ImplantConfiguratorViewModel.PARAMETER_IMPLANT, out pCurrent), "get PARAMETER_IMPLANT result");
                    }
                    catch (Exception e)
                    {
                        e.DealMessageError();
                    }
                });
            }
            catch (Exception e)
            {
                e.DealMessageError();
            }
            return pCurrent;
        }
        #endregion
        #region --CONSTRUCTION -----
        public DentalNotationViewModel(ICatalogueService catalogueService, IDialogService dialogService) : base()
        {
            ProvidedCatalogue = catalogueService.CatalogueDefault;
            _DialogService = dialogService;
        }
        #endregion
    }
}
