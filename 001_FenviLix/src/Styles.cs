/*
 * Turns a color, a font size and a weight into a Label Style through one factory, Make, which
 * every public property calls anew on each read. The properties differ only in the color, the
 * Values font size and the weight they pass.
 */
using Xamarin.Forms;

namespace FenviLix
{
    /// <summary>
    /// Shared Label styles. Each is built on access, so the font sizes App() sets are the ones
    /// used.
    /// </summary>
    public static class Styles
    {
        /// <summary>
        /// Attributes default to None, and that value is still set explicitly, so a plain style
        /// overrides any bold or italic already on the label.
        /// </summary>
        static Style Make(Color color, double size, FontAttributes attributes = FontAttributes.None)
        {
            // The style targets Label, so Xamarin.Forms rejects it on any other view type.
            return new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.TextColorProperty, Value = color },
                    new Setter { Property = Label.FontSizeProperty, Value = size },
                    new Setter { Property = Label.FontAttributesProperty, Value = attributes },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center }
                }
            };
        }

        /// <summary>
        /// Each read builds a new Style object, so two reads never return the same instance.
        /// </summary>
        public static Style headerText => Make(Colors.headerTextColor, Values.SmallFont, FontAttributes.Bold);
        public static Style bodyText => Make(Colors.bodyTextColor, Values.SmallFont);
        public static Style ValueStyle => Make(Colors.titleColor, Values.MediumFont, FontAttributes.Bold);
        public static Style LightValueStyle => Make(Color.FromHex("#555555"), Values.SmallFont);
        public static Style redTextStyle => Make(Color.Red, Values.MediumFont, FontAttributes.Bold);
        public static Style orangeText => Make(Colors.orange, Values.MediumFont, FontAttributes.Bold);
        public static Style OTPTextStyle => Make(Colors.titleColor, Values.SmallFont);
        public static Style dataText => Make(Colors.bodyTextColor, Values.SmallFont);
        public static Style TextStyle => Make(Colors.titleColor, Values.MediumFont);
        public static Style URLStyle => Make(Colors.titleColor, Values.SmallFont);
    }
}
