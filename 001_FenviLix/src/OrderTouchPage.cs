/*
 * A content page with no content; its constructor only sets a white background.
 */
using Xamarin.Forms;

namespace FenviLix
{
	public class OrderTouchPage : ContentPage
	{
		public OrderTouchPage()
		{
			this.BackgroundColor = Color.White;
		}
	}
}
