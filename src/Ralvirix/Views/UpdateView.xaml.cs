/*
 * Code-behind for the update dialog view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Ralvirix.Views
{
	/// <summary>
	/// UpdateView.xaml の相互作用ロジック
	/// </summary>
	public partial class UpdateView : UserControl
	{
		public UpdateView ()
		{
			InitializeComponent();
		}
	}
}
