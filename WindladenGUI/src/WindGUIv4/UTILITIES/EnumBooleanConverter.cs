using System;
using System.Globalization;
using System.Windows.Data;

namespace WindGUIv4.UTILITIES
{
    /// <summary>
    /// Lets a radio button stand for one enum value: checked while the bound value equals the
    /// ConverterParameter, and checking it sets that value.
    /// </summary>
    public class EnumBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null && value.Equals(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool)value ? parameter : Binding.DoNothing;
        }
    }
}
