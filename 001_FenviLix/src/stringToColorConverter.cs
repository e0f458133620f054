/*
 * One-way binding converter from a color name, such as Alert.MsgColor, to a color. "Orange" maps
 * to Colors.orange, and every other string, "Black" included, maps to Color.Black.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace FenviLix
{
	public class stringToColorConverter : IValueConverter
	{

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// A null value throws here, because ToString is called on it.
			switch (value.ToString())
			{
				case "Black":
					return Color.Black;
				case "Orange":
					return Colors.orange;
				default:
					return Color.Black;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Always throws, so this converter only works in one-way bindings.
			throw new NotImplementedException();
		}

	}
}
