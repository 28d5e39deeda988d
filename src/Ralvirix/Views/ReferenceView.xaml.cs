/*
 * Code-behind for the reference view; it only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ralvirix.Views
{
	/// <summary>
	/// ReferenceView.xaml の相互作用ロジック
	/// </summary>
	public partial class ReferenceView : UserControl
	{
		public ReferenceView()
		{
			InitializeComponent();
		}
	}
}
