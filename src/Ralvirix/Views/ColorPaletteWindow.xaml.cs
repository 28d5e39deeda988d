/*
 * Code-behind for the color palette window; it only loads its XAML.
 */
using Ralvirix.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Ralvirix.Views
{
	public partial class ColorPaletteWindow : Window
	{
		public ColorPaletteWindow ()
		{
			InitializeComponent();
		}
	}
}
