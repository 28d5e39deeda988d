/*
 * Picks the drawing image for an order's sent state in a multi-value binding. The constructor
 * loads the shared vector drawing dictionary once. Convert returns the sent image only when the
 * first bound value is a boolean true, and the new-order image otherwise.
 */
using System;
using System.Globalization;
using System.Resources;
using System.Windows;
using System.Windows.Data;

namespace Ralvirix.Clients.OrdersUi.Converters
{
    public class OrderStateImageConverter : IMultiValueConverter
    {
		//-------------------------------------------------------------------------------------------------------------
		public OrderStateImageConverter()
		{
			_ImageAccess = new ResourceDictionary();
			_ImageAccess.Source = new Uri("/Ralvirix.UiShared;component/Assets/Vector/DrawingImages.xaml", UriKind.Relative);
		}

		//-------------------------------------------------------------------------------------------------------------
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A null, false or non-boolean first value all fall through to ImageOrderNew. An empty
            // values array fails at this index.
            bool? IsSent = values[0] as bool?;
            if (IsSent == true)
            {
                return _ImageAccess["ImageOrderSent"];
            }
            return _ImageAccess["ImageOrderNew"];
        }
		public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
		{
			return null;
		}
        protected ResourceDictionary _ImageAccess = null;
	}
}
