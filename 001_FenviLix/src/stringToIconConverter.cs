/*
 * One-way binding converter from Alert.IconName values to image files. "invoice" gives
 * invoice_alert, and "normal" or any other string gives message_alert.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace FenviLix
{
	public class stringToIconConverter : IValueConverter
	{

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// A null value throws here, because ToString is called on it.
			switch (value.ToString())
			{
				case "normal":
					return ImageSource.FromFile("message_alert");
				case "invoice":
					return ImageSource.FromFile("invoice_alert");
				default:
                    return ImageSource.FromFile("message_alert");
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Always throws, so this converter cannot turn an image back into a name.
			throw new NotImplementedException();
		}

	}
}
