/*
 * Multi-binding converter that shows an element when any bound value equals the ToolEnum passed as
 * the converter parameter, and otherwise hides it.
 */
using System;
using System.Windows;
using System.Windows.Data;
using talnenia.SDK.Interop;

namespace talnenia.Infrastructure.Utils
{
    public class MultiToolEnumToVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // With no parameter there is nothing to match against, so the element stays visible.
            if (parameter == null)
            {
                return Visibility.Visible;
            }

            // Hidden rather than Collapsed, so the element keeps its layout space.
            Visibility result = Visibility.Hidden;
            foreach (var eachValue in value)
            {
                // Values that are not ToolEnum are skipped; one match is enough for Visible.
                if (eachValue is ToolEnum && ((ToolEnum)eachValue) == ((ToolEnum)parameter))
                {
                    result = Visibility.Visible;
                }
            }

            return result;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
