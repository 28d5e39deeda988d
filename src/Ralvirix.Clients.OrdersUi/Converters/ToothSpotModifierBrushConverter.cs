/*
 * Maps a tooth-spot modifier object to a brush from the OrdersUi resource dictionary, choosing by
 * the value's runtime type. Stump, Neighbouring and Implant each get their own brush, and any
 * other value, null included, gets the no-modifier brush. The dictionary is created with the
 * field, and its source is set in the constructor before any lookup.
 */
using Ralvirix.Models.Jaws;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Ralvirix.Clients.OrdersUi.Converters
{
    public class ToothSpotModifierBrushConverter : IValueConverter
    {
		//-------------------------------------------------------------------------------------------------------------
		public ToothSpotModifierBrushConverter()
        {
			mDict.Source = new Uri("pack://application:,,,/Ralvirix.Clients.OrdersUi;component/Assets/Resources.xaml", UriKind.Absolute);
		}

		//-------------------------------------------------------------------------------------------------------------
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
			// The type tests run in this order, so if one of these classes derives from another,
			// the first matching test decides the brush.
			if (value is Stump)
				return mDict["ModifierStumpBrush"];            
			else if (value is Neighbouring)
				return mDict["ModifierNeighbouringBrush"];
			else if (value is Implant)
				return mDict["ModifierImplantBrush"];
			else
				return mDict["ModifierNoBrush"];
		}


		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Brushes are only produced for display, so converting a brush back throws.
			throw new NotSupportedException();
		}

		//-------------------------------------------------------------------------------------------------------------
		protected ResourceDictionary mDict = new ResourceDictionary();
	}
}
