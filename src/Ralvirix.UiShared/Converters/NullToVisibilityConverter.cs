/*
 * Maps a binding value to a Visibility: null gives Hidden and non-null gives Visible, and Invert
 * swaps the two. Converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Ralvirix.UiShared.Converters
{
    public class NullToVisibilityConverter : IValueConverter
    {
        public bool Invert
        {
            get;
            set;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Hidden is used rather than Collapsed, so a hidden element still takes up its layout
            // space.
            var tMode_VisibleIfNotNull = Invert ? Visibility.Hidden : Visibility.Visible;
            var tMode_VisibleIfNull = Invert ? Visibility.Visible : Visibility.Hidden;
            return value == null ? tMode_VisibleIfNull : tMode_VisibleIfNotNull;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
