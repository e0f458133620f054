/*
 * A content page whose only behavior is setting a white background.
 */
using Xamarin.Forms;

namespace FenviLix
{
	public class OrderHistoryPage : ContentPage
	{
		public OrderHistoryPage()
		{
			this.BackgroundColor = Color.White;
		}
	}
}
