/*
 * Builds the rows and list for a sales report. Each of the three ViewCell classes puts four labels
 * into one row of a four-column grid inside a FooterStack: a description, a last-year figure, a
 * this-year figure and a growth figure shown to two decimals. The three cells differ only in which
 * property names they bind: month-to-date values, year-to-date figures or year-to-date values.
 * SalesReportListView shows SalesReport items using SalesReport_ItemM as its row template, clears
 * each selection as soon as it is made, and FilterLocations replaces the item source with the
 * items whose Description contains the filter text, ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenviLix
{
	public class SalesReport_ItemM_Val : ViewCell
	{
		public SalesReport_ItemM_Val ()
		{

			// Each label asks for a share of Values.screen_width: half for the description, a
			// sixth for each figure. With a width of 360 that is 180 and 60, but the grid columns
			// below are narrower.
			var LocationLabel = new Label { WidthRequest = (Values.screen_width * 3 / 6), Style = Styles.bodyText };
			LocationLabel.SetBinding (Label.TextProperty, new Binding () { Path = "Description" });

			var MtdLYLabel = new Label { WidthRequest = (Values.screen_width / 6), Style = Styles.bodyText, XAlign = TextAlignment.Center };
			MtdLYLabel.SetBinding(Label.TextProperty, "MtdLyVal");

			var MtdTYLabel = new Label { WidthRequest = (Values.screen_width / 6), Style = Styles.bodyText, XAlign = TextAlignment.Center };
			MtdTYLabel.SetBinding(Label.TextProperty, "MtdTyVal");

			var GrowthLabel = new Label { WidthRequest = Values.screen_width / 6, Style = Styles.bodyText, XAlign = TextAlignment.Center };
			// Only growth is formatted. The pattern 0.00 shows 12.345 as "12.35", while the other
			// figures show their bound value's default text.
			GrowthLabel.SetBinding(Label.TextProperty,new Binding("MtdGrowthVal_d",stringFormat:"{0:0.00}"));

			var infoStack = new FooterStack {
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness (5, 10)
			};

			// The description column is half the screen minus 40, and each figure column is a
			// sixth minus 5. With 360 that gives 140 and 55, so 305 in total, plus the stack's
			// padding of 5 on each side.
			double colWidth = Values.screen_width / 2 - 40;
			double colWidth2 = Values.screen_width / 6 - 5;
			var infoGrid = new Grid ();

			infoGrid.ColumnDefinitions.Add (new ColumnDefinition () {
				Width = new GridLength (colWidth)
			});

			infoGrid.ColumnDefinitions.Add (new ColumnDefinition () {
				Width = new GridLength (colWidth2)
			});
			infoGrid.ColumnDefinitions.Add (new ColumnDefinition () {
				Width = new GridLength (colWidth2)
			});
			infoGrid.ColumnDefinitions.Add (new ColumnDefinition () {
				Width = new GridLength (colWidth2)
			});

			// All labels sit in row 0. Columns 1 to 3 hold last year, this year and growth, in
			// that order.
			infoGrid.Children.Add (LocationLabel, 0, 0);

			infoGrid.Children.Add (MtdLYLabel, 1,0);
			infoGrid.Children.Add (MtdTYLabel, 2,0);
			infoGrid.Children.Add (GrowthLabel, 3,0);


			infoStack.Children.Add (infoGrid);
			// The horizontal stack that wraps the grid becomes the cell's entire view.
			this.View = infoStack;

		}
	}

	public class SalesReport_ItemY : ViewCell
	{
		public SalesReport_ItemY ()
		{
			
			var LocationLabel = new Label { WidthRequest = (Values.screen_width * 3 / 6), Style = Styles.bodyText };
			LocationLabel.SetBinding (Label.TextProperty, new Binding () { Path = "Description" });

			var YtdLYLabel = new Label { WidthRequest = (Values.screen_width / 6), Style = Styles.bodyText, XAlign = TextAlignment.Center };
			// This has the same layout as SalesReport_ItemM_Val, but it binds the year-to-date
			// properties without the Val suffix.
			YtdLYLabel.SetBinding(Label.TextProperty, "YtdLy");

			var YtdTYLabel = new Label { WidthRequest = (Values.screen_width / 6), Style = Styles.bodyText, XAlign = TextAlignment.Center };
			YtdTYLabel.SetBinding(Label.TextProperty, "YtdTy");

			var GrowthLabel = new Label { WidthRequest = Values.screen_width / 6, Style = Styles.bodyText, XAlign = TextAlignment.Center };
			GrowthLabel.SetBinding(Label.TextProperty,new Binding("YtdGrowth_d",stringFormat:"{0:0.00}"));

			var infoStack = new FooterStack {
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness (5, 10)
			};

			double colWidth = Values.screen_width / 2 - 40;
			double colWidth2 = Values.screen_width / 6 - 5;
			var infoGrid = new Grid ();

			infoGrid.ColumnDefinitions.Add (new ColumnDefinition () {
				Width = new GridLength (colWidth)
			});

			infoGrid.ColumnDefinitions.Add (new ColumnDefinition () {
				Width = new GridLength (colWidth2)
			});
			infoGrid.ColumnDefinitions.Add (new ColumnDefinition () {
				Width = new GridLength (colWidth2)
			});
			infoGrid.ColumnDefinitions.Add (new ColumnDefinition () {
				Width = new GridLength (colWidth2)
			});

			infoGrid.Children.Add (LocationLabel, 0, 0);

			infoGrid.Children.Add (YtdLYLabel, 1,0);
			infoGrid.Children.Add (YtdTYLabel, 2,0);
			infoGrid.Children.Add (GrowthLabel, 3,0);


			infoStack.Children.Add (infoGrid);
			this.View = infoStack;

		}
	}

	public class SalesReport_ItemY_Val : ViewCell
	{
		public SalesReport_ItemY_Val()
		{
			var LocationLabel = new Label { WidthRequest = (Values.screen_width * 3 / 6), Style = Styles.bodyText };
			LocationLabel.SetBinding (Label.TextProperty, new Binding () { Path = "Description" });

			var YtdLYLabel = new Label { WidthRequest = (Values.screen_width / 6), Style = Styles.bodyText, XAlign = TextAlignment.Center };
			// This is the year-to-date variant that binds the Val-suffixed properties.
			YtdLYLabel.SetBinding(Label.TextProperty, "YtdLyVal");

			var YtdTYLabel = new Label { WidthRequest = (Values.screen_width / 6), Style = Styles.bodyText, XAlign = TextAlignment.Center };
			YtdTYLabel.SetBinding(Label.TextProperty, "YtdTyVal");

			var GrowthLabel = new Label { WidthRequest = Values.screen_width / 6, Style = Styles.bodyText, XAlign = TextAlignment.Center };
			GrowthLabel.SetBinding(Label.TextProperty,new Binding("YtdGrowthVal_d",stringFormat:"{0:0.00}"));

			var infoStack = new FooterStack {
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness (5, 10)
			};

			double colWidth = Values.screen_width / 2 - 40;
			double colWidth2 = Values.screen_width / 6 - 5;

			var infoGrid = new Grid ();
			infoGrid.ColumnDefinitions.Add (new ColumnDefinition () {
				Width = new GridLength (colWidth)
			});
			infoGrid.ColumnDefinitions.Add (new ColumnDefinition () {
				Width = new GridLength (colWidth2)
			});
			infoGrid.ColumnDefinitions.Add (new ColumnDefinition () {
				Width = new GridLength (colWidth2)
			});
			infoGrid.ColumnDefinitions.Add (new ColumnDefinition () {
				Width = new GridLength (colWidth2)
			});

			infoGrid.Children.Add (LocationLabel, 0, 0);

			infoGrid.Children.Add (YtdLYLabel, 1,0);
			infoGrid.Children.Add (YtdTYLabel, 2,0);
			infoGrid.Children.Add (GrowthLabel, 3,0);


			infoStack.Children.Add (infoGrid);
			this.View = infoStack;
		}
	}

	public class SalesReportListView : ListView
	{
		public SalesReportListView()
		{
			// The list starts with no items until FilterLocations or a caller assigns a source.
			ItemsSource = null;
			ItemTemplate = new DataTemplate(typeof(SalesReport_ItemM));
			HasUnevenRows = true;
			SeparatorVisibility = SeparatorVisibility.None;

			ItemSelected += (sender, e) =>
			{
				// Setting SelectedItem to null below raises ItemSelected again with nothing
				// selected, and this return ends that second call.
				if (this.SelectedItem == null)
					return;

				var locObjeto = (SalesReport)e.SelectedItem;
				// Clearing the selection means no row stays selected, so the same row can be
				// tapped again.
				this.SelectedItem = null;
			};
		}

		public void FilterLocations(string filter, List<SalesReport> data)
		{
			// BeginRefresh and EndRefresh surround the swap of the item source.
			BeginRefresh();
			// A null, empty or whitespace filter shows the whole list as given.
			if (string.IsNullOrWhiteSpace(filter))
				ItemsSource = data;
			else
				ItemsSource = data.Where(x => x.Description.ToLower().Contains(filter.ToLower()));
			EndRefresh();
		}

	}
}
