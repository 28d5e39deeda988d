/*
 * Lets the user add, remove and preview the scan files of the order being configured. It also
 * shows a file-merge notice while the order has too many jaws. All three commands can execute only
 * while ConfiguredOrder is set. The notice's visibility is not driven by change events. Instead it
 * is re-evaluated by a 100 ms tick that is registered in the constructor and removed in Destroy.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using Ralvirix.Environment.DotNetExtensions;
using Ralvirix.Models.IO;
using Ralvirix.Models.Orders;
using Ralvirix.Modules.PushyInteractions;
using Ralvirix.Services.Catalogue.Services;
using Ralvirix.Services.Editing;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace Ralvirix.Clients.OrdersUi.ViewModels
{
    public class FilesViewModel : OrderEditorViewModelBase<OrderMinimum>
    {
        #region --- PROPERTIES -----

        #region --UI RELATED
        DelegateCommand _CmdAddFiles = null;
        /// <summary>
        /// The parameterless CanManipulateFileCollection serves as the can-execute check here. The
        /// file commands use the overload that takes a File argument.
        /// </summary>
        public DelegateCommand CmdAddFiles { get => _CmdAddFiles ?? (_CmdAddFiles = new DelegateCommand(ExecCmdAddFiles, CanManipulateFileCollection)); }

        DelegateCommand<Ralvirix.Models.IO.File> _CmdRemoveFile = null;
        public DelegateCommand<Ralvirix.Models.IO.File> CmdRemoveFile { get => _CmdRemoveFile ?? (_CmdRemoveFile = new DelegateCommand<Ralvirix.Models.IO.File>(ExecCmdRemoveFile, CanManipulateFileCollection)); }

        DelegateCommand<Ralvirix.Models.IO.File> _CmdPreviewFile = null;
        /// <summary>
        /// The chosen file becomes the active process's previewed file, which the configurator
        /// shows.
        /// </summary>
        public DelegateCommand<Ralvirix.Models.IO.File> CmdPreviewFile { get => _CmdPreviewFile ?? (_CmdPreviewFile = new DelegateCommand<Ralvirix.Models.IO.File>(ExecCmdPreviewFile, CanManipulateFileCollection)); }
        #endregion

        #region --GETTERS/SETTERS _-----
        private ObservableCollection<Ralvirix.Models.IO.ScanType> _SupportedScanTypes;
        public ObservableCollection<Ralvirix.Models.IO.ScanType> SupportedScanTypes
        {
            get
            {
                return _SupportedScanTypes;
            }
            set
            {
                SetProperty(ref _SupportedScanTypes, value);
            }
        }
        #endregion
        #region--SERVICE
        protected IFileInteractionService _FileService;
        #endregion
        #region --DYNAMIC
        /// <summary>
        /// Starts as Visible and stays that way until the first tick sees a configured order.
        /// </summary>
        private Visibility _FileMergeNotificationVisibility = Visibility.Visible;
        public Visibility FileMergeNotificationVisibility
        {
            get
            {
                return _FileMergeNotificationVisibility;
            }
            protected set
            {
                SetProperty(ref _FileMergeNotificationVisibility, value);
            }
        }
        #endregion
        #endregion
        #region --- CONSTRUCTION -----
        public FilesViewModel(IRegionManager regionManager, IUserFocusService userFocusService, IFileInteractionService fileService, ICatalogueService catalogueService, IEventAggregator eventAggregator)
            : base(regionManager,userFocusService, catalogueService, eventAggregator)
        {
            _FileService = fileService;
            // Polls every 100 ms. Destroy must remove this same handler and interval, or the
            // provider keeps calling this view model after it is destroyed.
            TickProvider.Instance.Add(OnTick, TickProvider.INTERVAL_100_MS);
        }

        /// <summary>
        /// With no configured order the last visibility is kept. An order that is not an
        /// OrderConfigurable counts as not having too many jaws, so the notice is collapsed.
        /// </summary>
        protected virtual void OnTick(object sender, EventArgs e)
        {
            if (ConfiguredOrder == null)
            {
                return;
            }
            OrderConfigurable tConfigurable = ConfiguredOrder as OrderConfigurable;
            if (tConfigurable?.HasTooManyJaws == true)
            {
                FileMergeNotificationVisibility = Visibility.Visible;
            }
            else
            {
                FileMergeNotificationVisibility = Visibility.Collapsed;
            }
        }

        public override void Destroy()
        {
            TickProvider.Instance.Remove(OnTick, TickProvider.INTERVAL_100_MS);
            base.Destroy();
        }
        #endregion
        #region --- UI RELATED  METHODS ------

        private void ExecCmdRemoveFile(Ralvirix.Models.IO.File obj)
        {
            // The file is removed from the order's own Files collection, so the change is made to
            // the order model itself.
            ConfiguredOrder.Files.Remove(obj);
        }


        private void ExecCmdPreviewFile(Ralvirix.Models.IO.File obj)
        {
            // The preview is set on the active process of the editing session held by the focus
            // service, not on this view model.
            _FocusService.OrderEditingInfo.ActiveProcess.PreviewedFile = obj;
        }

        private void ExecCmdAddFiles()
        {
            // Opens the file picker and blocks until the user finishes. Every picked file is
            // treated as a Scan.
            ICollection<Ralvirix.Models.IO.Scan> tItemsSelected = _FileService.SelectFilesSynchronous<Ralvirix.Models.IO.Scan>();
            ConfiguredOrder.Files.AddRange(tItemsSelected);
        }

        protected bool CanManipulateFileCollection()
        {
            if (ConfiguredOrder == null)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Adapts the check to the signature DelegateCommand&lt;File&gt; needs. The file argument
        /// is ignored.
        /// </summary>
        private bool CanManipulateFileCollection(Ralvirix.Models.IO.File arg)
        {
            return CanManipulateFileCollection();
        }
        #endregion
    }
}
