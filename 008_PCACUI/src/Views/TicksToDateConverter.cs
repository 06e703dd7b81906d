using System;
using System.Globalization;
using System.Windows.Data;
using talnenia.Controller;

namespace SM.SystemShield
{
    /// <summary>
    /// Shows a time stamp kept as ticks (the history rows) as date and time
    /// </summary>
    public class TicksToDateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Utils.GetDateAndTimeString(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
