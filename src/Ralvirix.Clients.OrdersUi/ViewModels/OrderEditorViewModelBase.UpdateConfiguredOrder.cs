namespace Ralvirix.Clients.OrdersUi.ViewModels
{
	public partial class OrderEditorViewModelBase<RequiredOrderType>
	{
		/// <summary>
		/// The active process's order when it is of the required type, otherwise null.
		/// </summary>
		protected void UpdateConfiguredOrder()
		{
			ConfiguredOrder = _FocusService.OrderEditingInfo.ActiveProcess?.Order as RequiredOrderType;
		}
	}
}
