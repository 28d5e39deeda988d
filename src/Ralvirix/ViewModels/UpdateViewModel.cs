/*
 * Dialog view model that runs one update and then closes itself. The dialog service passes the
 * updater and target version as parameters when the dialog opens. Starting the update sets
 * UpdateRunning, which disables both commands and stops the dialog from closing. Progress reports
 * from the updater go to Progress and OperationName. When the update ends, successfully or not,
 * the dialog waits a second, clears the flag and closes with Yes; skipping closes with Ignore.
 */
using At2UpdateLib.Implementations;
using At2UpdateLib.Interfaces;
using Prism.Commands;
using Prism.Services.Dialogs;
using Ralvirix.Environment.DotNetExtensions;
using Ralvirix.Environment.Mvvm;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Ralvirix.ViewModels
{
	public class UpdateViewModel : ViewModelBase, IDialogAware
	{
		private DelegateCommand _CmdStartUpdate;

		public DelegateCommand CmdStartUpdate
		{
			get => _CmdStartUpdate ?? ( _CmdStartUpdate = new DelegateCommand( ExecCmdStartUpdate, UpdateNotRunning ) );
		}

		private DelegateCommand _CmdSkipUpdate;

		public DelegateCommand CmdSkipUpdate
		{
			get => _CmdSkipUpdate ?? ( _CmdSkipUpdate = new DelegateCommand( ExecCmdSkipUpdate, UpdateNotRunning ) );
		}

		private double _Progress;

		public double Progress
		{
			get => _Progress;
			protected set => SetProperty( ref _Progress, value );
		}

		private string _OperationName;

		public string OperationName
		{
			get => _OperationName;
			protected set => SetProperty( ref _OperationName, value );
		}

		private Version_UriAndPath _TargetVersion;

		public Version_UriAndPath TargetVersion
		{
			get => _TargetVersion;
			protected set => SetProperty( ref _TargetVersion, value );
		}

		private async void ExecCmdStartUpdate ()
		{
			// Setting the flag here disables both buttons before the first await.
			UpdateRunning = true;
			try
			{
				await Update();
			}
			catch(Exception ex)
			{
				// Exceptions are caught, so the flow below still runs and the dialog closes with
				// Yes even after a failed update.
				ExceptionErrorHandling.DealMessageError( ex );
			}
			await Task.Delay( 1000 ); // ダウンロード系の失敗時にチラツクと見た目が良くないので少し待つ
			UpdateRunning = false;
			RequestClose?.Invoke( new DialogResult( ButtonResult.Yes ) );
		}

		protected bool UpdateNotRunning ()
		{
			return !UpdateRunning;
		}

		private void ExecCmdSkipUpdate ()
		{
			// Ignore tells the caller that the user declined the update.
			RequestClose?.Invoke( new DialogResult( ButtonResult.Ignore ) );
		}

		#region IDialogAware

		public string Title => "Update";

		public event Action<IDialogResult> RequestClose;

		public bool CanCloseDialog ()
		{
			return UpdateNotRunning();
		}

		public void OnDialogClosed ()
		{
		}

		public const string PARAMETER_UPDATER = "updater";
		public const string PARAMETER_TARGET_VERSION = "version";

		public void OnDialogOpened ( IDialogParameters parameters )
		{
			try
			{
				// A missing or wrong parameter is caught here and handed to the error handler
				// instead of reaching the dialog service.
				_Updater = parameters.GetValue<IUpdater<Version_UriAndPath>>( PARAMETER_UPDATER );
				ExceptionErrorHandling.Require( _Updater, nameof( _Updater ) );

				TargetVersion = parameters.GetValue<Version_UriAndPath>( PARAMETER_TARGET_VERSION );
				ExceptionErrorHandling.Require( TargetVersion, nameof( TargetVersion ) );
			}
			catch(Exception ex)
			{
				ExceptionErrorHandling.DealMessageError( ex );
			}
		}

		#endregion

		#region Update

		protected HttpClient _HttpClient;
		protected IUpdater<Version_UriAndPath> _Updater;
		private bool _UpdateRunning;

		protected async Task Update ()
		{
			// Progress<T> posts its callback to the context it was created on, so when the command
			// starts it from the UI thread the bound properties are updated on that thread.
			var progress = new Progress<At2UpdateLib.OperationState>( pState =>
			{
				Progress = pState.Completion;
				OperationName = pState.Name;
			} );
			await _Updater.UpdateAsync( TargetVersion, progress );
		}

		public bool UpdateRunning
		{
			get => _UpdateRunning;
			set
			{
				// Both commands use UpdateNotRunning as CanExecute, so they must be told to check
				// again after each change.
				_UpdateRunning = value;
				CmdStartUpdate.RaiseCanExecuteChanged();
				CmdSkipUpdate.RaiseCanExecuteChanged();
			}
		}

		public UpdateViewModel () : base()
		{
		}

		#endregion
	}
}
