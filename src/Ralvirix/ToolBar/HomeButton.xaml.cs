using Ralvirix.UiShared.Controls;

namespace Ralvirix.ToolBar
{
	/// <summary>
	/// The tool bar's home button; it binds the main window's CmdHome through the DataContext it inherits.
	/// </summary>
	public partial class HomeButton : IconButton
	{
		public HomeButton ()
		{
			InitializeComponent();
		}
	}
}
