/*
 * Draws the group header for the dated list in OverallDetailPage. It shows the group key as a date
 * and, under it, four column titles with the same width fractions that OverallDetail_Item uses for
 * its values.
 */
using System;
using Xamarin.Forms;

namespace FenviLix
{
  public class HeaderCell : ViewCell
  {
    public HeaderCell()
    {
      // Height 50 matches the HeightRequest of the outer stack below.
      Height = 50;

      Style dataStyle = new Style(typeof(Label)) {
	Setters = {
				new Setter {
					Property = Label.TextColorProperty,
					Value = Color.White
				},
				new Setter
				{
					Property =Label.FontSizeProperty,
					Value=Values.SmallFont
				}
	}
			};
      Label lblHeader = new Label {
	FontFamily = "HelveticaNeue-Medium",
	FontSize = Values.MediumFont,
	TextColor = Color.White
      };
      // The binding reads the group's Key, which in OverallDetailPage is a DateTime, and prefixes
      // it with "Date :".
      lblHeader.SetBinding (Label.TextProperty, new Binding ("Key", stringFormat: " Date : {0:dd/MM/yyyy}"));

      // The title widths are 3/8, 3/8, 1/8 and 1/8 of the screen width, which add up to the whole
      // width; a width of 320 gives 120, 120, 40 and 40.
      Label lblDocNo = new Label {
	Text = "Doc. NO.",
	Style = dataStyle,
	WidthRequest = (Values.screen_width * 3)/8
      };

      Label lblDocDesc = new Label {
	Text = "Doc. Desc.",
	Style = dataStyle,
	WidthRequest = (Values.screen_width * 3)/8
      };
      Label lblType = new Label {
	Text = "Type",
	Style = dataStyle,
	WidthRequest = (Values.screen_width * 1)/8
      };

      Label lblAmt = new Label {
	Text = "Amt.",
	Style = dataStyle,
	WidthRequest = (Values.screen_width )/8
      };

      // The titles sit in their own horizontal strip with the subtitle background, below the date
      // line.
      var innerStack = new StackLayout {
	WidthRequest = 25,
	Padding = new Thickness (5,0),
	BackgroundColor = Colors.subtitleBG,
	Orientation = StackOrientation.Horizontal,
	Children = {
	  lblDocNo, 
	  lblDocDesc, 
	  lblType, 
	  lblAmt
	}
      };

	var stack = new StackLayout
{
		HorizontalOptions = LayoutOptions.FillAndExpand,
		HeightRequest = 50,
		BackgroundColor = Colors.titleColor,
		Orientation = StackOrientation.Vertical,
		Children = {
			lblHeader,
			innerStack
		}
	};     

      View = stack;
    }
  }
}
