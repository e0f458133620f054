/*
 * Holds the app's shared palette as static readonly Xamarin.Forms colors, parsed from hex strings
 * once when the class is first used. The empty constructor is never needed to reach them.
 */
using Xamarin.Forms;

namespace FenviLix
{
	public class Colors
	{
		public Colors()
		{
		}

		public static readonly Color titleColor = Color.FromHex("#137abf");
		public static readonly Color headerColor = Color.FromHex("#64a6d2");
		public static readonly Color headerTextColor = Color.FromHex("#ffffff");
		/// <summary>
		/// "#000" is the three-digit hex shorthand, which Color.FromHex accepts.
		/// </summary>
		public static readonly Color bodyTextColor = Color.FromHex("#000");

		public static readonly Color orange = Color.FromHex("#FF4500");
		public static readonly Color actionBarColor = Color.FromHex("#EEEEEE");
		/// <summary>
		/// Same hex as titleColor but a separate field, so changing one does not change the other.
		/// </summary>
		public static readonly Color titleBG = Color.FromHex("#137abf");
		public static readonly Color subtitleBG = Color.FromHex("#64a6d2");

		public static readonly Color goColor = Color.FromHex("#F7852D");
		public static readonly Color green_color = Color.FromHex("#1A9F1B");
		public static readonly Color purple = Color.FromHex("#8151EE");

	}
}
