/*
 * Builds the palette data for the color palette window from a color resource dictionary loaded
 * from another assembly. Each key ending in a three-character suffix is split into a color name
 * and a variant, and the variants are grouped under one ColorPalette per name. The list of
 * palettes is built first and copied into the bound collection afterwards.
 */
using Ralvirix.Environment.DotNetExtensions;
using Ralvirix.Environment.Mvvm;
using Ralvirix.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Ralvirix.ViewModels
{
	/// <summary>
	/// ColorPalleteウィンドウのVMクラス
	/// </summary>
	public class ColorPaletteWindowViewModel : ViewModelBase
	{
		/// <summary>
		/// カラーパレット
		/// </summary>
		public ObservableCollection<ColorPalette> ColorPalettes { get; }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ColorPaletteWindowViewModel()
		{
			ColorPalettes = new ObservableCollection<ColorPalette>();

			// The dictionary is created here only to read its entries, so the colors come from the
			// component assembly's XAML.
			var ralvirixColors = new ResourceDictionary()
			{
				Source = new Uri("pack://application:,,,/Ralvirix.Environment;component/Styles/RalvirixColors.xaml")
			};

			// キーが「色名+Variant」なので追加の処理で色名ごとにバリアント一覧にして持たせる
			var palettes = new List<ColorPalette>();
			foreach(string colorKey in ralvirixColors.Keys)
			{
				// The last three characters are taken as the variant, so a key of three characters
				// or fewer would leave no name and is skipped.
				if(colorKey.Length <= 3)
					continue;
				var resColor = ralvirixColors[colorKey];
				if(!(resColor is Color))
					continue;
				var color = ( Color ) resColor;
				// For example, the key "Blue500" gives the name "Blue" and the variant "500".
				var name = colorKey.Substring( 0, colorKey.Length - 3 );
				var variant = colorKey.Substring( colorKey.Length - 3 );
				var col = System.Drawing.Color.FromArgb( color.A, color.R, color.G, color.B );
				var colVariant = new ColorVariant( variant, col );
				// Palettes are matched by name, so every variant of one color ends up in the same
				// palette.
				var existingPalette = palettes.Where( p => p.Name == name ).FirstOrDefault();
				if(existingPalette == null)
				{
					palettes.Add( new ColorPalette()
					{
						Name = name,
						Variants = new List<ColorVariant>() { colVariant }
					} );
				}
				else
				{
					existingPalette.Variants.Add( colVariant );
				}
			}

			// variantでソート
			foreach(var palette in palettes)
			{
				// Variant is the parsed number, so the order is numeric, highest first.
				palette.Variants = palette.Variants.OrderByDescending( v => v.Variant ).ToList();
				// Palettes reach the observable collection only after their variants are sorted.
				ColorPalettes.Add( palette );
			}
		}
	}
}
