/*
 * Builds one row that shows a caption and its value side by side, with a horizontal divider image
 * below them. The caption uses a style built for each instance, and the value uses the shared
 * Styles.LightValueStyle. Both labels sit in a horizontal stack, and that stack sits in a vertical
 * stack above the divider.
 */
using Xamarin.Forms;
namespace FenviLix
{
	public class NameValue : ContentView
	{
		Style TextStyle;
		Style dividerStyle;
		public NameValue(string name,string value)
		{
			TextStyle = new Style(typeof(Label))
			{
				Setters = {
					new Setter
					{
						Property = Label.TextColorProperty,
						Value = Color.FromHex("137abf")
					},

					new Setter
					{
						Property = Label.FontSizeProperty,
						Value = Values.MediumFont,
					},
					new Setter
					{
						Property = View.HorizontalOptionsProperty,
						Value = LayoutOptions.StartAndExpand,
					},

					new Setter {
						Property = View.VerticalOptionsProperty,
						Value = LayoutOptions.Center
					}
				}
			};

			// The divider uses Fill horizontally, so the line image stretches across the whole row
			// width.
			dividerStyle = new Style(typeof(Image))
			{
				Setters =
				{
					new Setter
					{ 
						Property = View.HorizontalOptionsProperty,
						Value = LayoutOptions.Fill ,
					},

					new Setter
					{
						Property = Image.SourceProperty,
						Value = ImageSource.FromFile("line.png"),
					}
				}
			};

			var nameLabel = new Label
			{ 
				Style = TextStyle,
				Text = name,
			};

			// Tail truncation keeps a long value on one line and cuts it off at the end, so the
			// row does not wrap and grow taller.
			var valueLabel = new Label
			{ 
				Style = Styles.LightValueStyle,
				Text = value,
				LineBreakMode = LineBreakMode.TailTruncation,
			};


			var dividerImage = new Image { Style = dividerStyle };


			var labelStackLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Children =
				{ 
						nameLabel,
						valueLabel
				}
					
			};

			// The caption and value come first and the divider second, so the divider always
			// appears under the text.
			var mainLayout = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				Children =
				{ 
					labelStackLayout,
                    dividerImage
				}
			};

			Content = mainLayout;
		}
	}
}
