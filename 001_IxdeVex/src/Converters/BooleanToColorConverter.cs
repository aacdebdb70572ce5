using System;
using System.Globalization;
using Xamarin.Forms;

namespace IxdeVex.Converters
{
    public class BooleanToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool && parameter != null && parameter.ToString() == "3")
            {
                return (bool)value ? Application.Current.Resources["PrimaryColor"] : Application.Current.Resources["Gray-300"];
            }

            return Color.Default;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
