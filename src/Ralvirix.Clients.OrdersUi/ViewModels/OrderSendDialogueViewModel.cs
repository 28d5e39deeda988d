/*
 * Runs the dialog that uploads one order. Prism opens it with the order under a parameter key,
 * OnDialogOpened reads the order and starts a send job from the outbox service, and the job's
 * property changes drive the dialog's texts, progress and state. State moves from UPLOADING to
 * either FAILED or SUCCEEDED, and only the first outcome is applied. Success also marks the order
 * as sent. The dialog cannot close while uploading, and the confirm command asks the host to close
 * it.
 */
using FTPUploader;
using Prism.Commands;
using Prism.Services.Dialogs;
using Ralvirix.Environment.DotNetExtensions;
using Ralvirix.Environment.Mvvm;
using Ralvirix.Models.Orders;
using Ralvirix.Services.SolsaLix;
using System;
using System.ComponentModel;

namespace Ralvirix.Clients.OrdersUi.ViewModels
{
    public class OrderSendDialogueViewModel : ViewModelBase, IDialogAware
    {
        public const string PARAMETER_SUCCESS_BOOL = "success";
        /// <summary>
        /// OrderSenderViewModelBase passes the order to send under this key.
        /// </summary>
        public const string PARAMETER_ORDER_TO_SEND = "order";

		//-------------------------------------------------------------------------------------------------------------
		public OrderSendDialogueViewModel(IOutboxService outboxService)
        {
            _OutboxService = outboxService;
        }

		//-------------------------------------------------------------------------------------------------------------
		public DelegateCommand CmdConfirm { get => _CmdConfirm ?? (_CmdConfirm = new DelegateCommand(ExecCmdConfirm)); }

		//-------------------------------------------------------------------------------------------------------------
		public string Title { get => _Title; protected set => SetProperty(ref _Title, value); }
        public string Header { get => _Header; protected set => SetProperty(ref _Header, value); }
        public string Info { get => _Info; protected set => SetProperty(ref _Info, value); }
        /// <summary>
        /// Progress mirrors the job's progress while uploading, then is set to 0 on failure and 100
        /// on success.
        /// </summary>
        public double Progress { get => _Progress; protected set => SetProperty(ref _Progress, value); }

        //-------------------------------------------------------------------------------------------------------------
        public enum eState { UPLOADING, FAILED, SUCCEEDED }
        /// <summary>
        /// UPLOADING is the first enum member and so the default of _State. Before any send starts,
        /// the dialog therefore already counts as uploading.
        /// </summary>
        public eState State { get => _State; protected set => SetProperty(ref _State, value); }

		//-------------------------------------------------------------------------------------------------------------
        // Implements IDialogAware
        public event Action<IDialogResult> RequestClose;
        public bool CanCloseDialog()
        {
            // Because of that default, the dialog also refuses to close until a job has failed or
            // succeeded.
            return (State != eState.UPLOADING);
        }

		//-------------------------------------------------------------------------------------------------------------
		// Implements IDialogAware
        public void OnDialogClosed()
        {

        }

        //-------------------------------------------------------------------------------------------------------------
        // Implements IDialogAware
        public void OnDialogOpened(IDialogParameters parameters)
        {
            try
            {
                // A missing order key is reported through the message error handler. StartSend
                // runs afterwards in either case.
                ExceptionErrorHandling.Require(parameters.TryGetValue(PARAMETER_ORDER_TO_SEND, out _OrderToSend), "TryGetValue(PARAMETER_SUCCESS_BOOL)");
            }
            catch (Exception e)
            {
                ExceptionErrorHandling.DealMessageError(e);
            }
            StartSend();
        }

        //-------------------------------------------------------------------------------------------------------------
        private void OnSendJobPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Job state changes other than FAILED and COMPLETED are ignored here. Fail and Success
            // ignore any outcome after the first.
            if (e.PropertyName == nameof(FTPUploader.Job.State))
            {
                if (_CurrentSendJob.State == Job.FTPJobState.FAILED)
                {
                    Fail();
                }
                if (_CurrentSendJob.State == Job.FTPJobState.COMPLETED)
                {
                    Success();
                }
            }
            if (e.PropertyName == nameof(FTPUploader.Job.Progress))
            {
                Progress = _CurrentSendJob.Progress;
            }
        }

        //-------------------------------------------------------------------------------------------------------------
        protected virtual void ExecCmdConfirm()
        {
            // The close request carries a null result. OrderSenderViewModelBase ignores the result
            // anyway.
            RequestClose?.Invoke(null);
        }

		//-------------------------------------------------------------------------------------------------------------
		protected void StartSend()
		{
			// These guards start at most one job per dialog instance. Once succeeded, or once a
			// job exists, further calls do nothing.
			if (State == eState.SUCCEEDED)
				return;
			if (_CurrentSendJob != null)
				return;
			State = eState.UPLOADING;
			Title = Models.Localization.Strings.OrderSent_SendingTitle;
			Header = Models.Localization.Strings.OrderSent_SendingHeader;
			Info = Models.Localization.Strings.OrderSent_SendingDescription;
			_CurrentSendJob = _OutboxService.SendOrder(_OrderToSend);
			// The job is kept in a field so the handler can read its State and Progress when it
			// reports a change.
			_CurrentSendJob.PropertyChanged += OnSendJobPropertyChanged;
		}
		protected void Fail()
		{
			// Only the first outcome counts. A later FAILED or COMPLETED from the job leaves the
			// shown result unchanged.
			if (State != eState.UPLOADING)
				return;
			State = eState.FAILED;
			Title = Models.Localization.Strings.OrderSent_FailTitle;
			Header = Models.Localization.Strings.OrderSent_FailHeader;
			Info = Models.Localization.Strings.OrderSent_FailDescription;
			Progress = 0;
		}
		protected void Success()
		{
			if (State != eState.UPLOADING)
				return;
			State = eState.SUCCEEDED;
			Title = Models.Localization.Strings.OrderSent_SuccessTitle;
			Header = Models.Localization.Strings.OrderSent_SuccessHeader;
			Info = Models.Localization.Strings.OrderSent_SuccessDescription;
			Progress = 100;
			// Only the success path sets IsSent on the order. A failure leaves the flag as it was.
			_OrderToSend.IsSent = true;
		}

		//-------------------------------------------------------------------------------------------------------------
		private double _Progress = 0;

		//-------------------------------------------------------------------------------------------------------------
		private DelegateCommand _CmdConfirm;
		private string _Title;
		private string _Header;
		private string _Info;
		private eState _State;
		protected OrderMinimum _OrderToSend;
		private IOutboxService _OutboxService;
		protected Job _CurrentSendJob;
	}
}
