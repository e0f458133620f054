/*
 * Shows one invoice's header fields and its line items, taking the rows passed in and then, when
 * online, topping up the local SQLite table from the web service and showing the stored rows
 * instead. Both constructors copy header values from the first row into fields, open the dealer's
 * database and build the UI; RefreshData then runs without being awaited. The header is a
 * RelativeLayout of caption and value labels whose positions are computed from sibling labels.
 * Below it, a fixed column-header strip sits above a ListView that uses InvoiceDetail_Item rows.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Xamarin.Forms;
using FenviLix.Services;
using SQLite;

namespace FenviLix
{
	public class InvoiceDetailPage : BasePage
	{
		/// <summary>
		/// Gap between a caption and its value, and between the two caption rows.
		/// </summary>
		static double margin = 2;
		/// <summary>
		/// Inset of the left column from the layout edge, and the smallest gap before the right
		/// column.
		/// </summary>
		static double padding = 10;

		Label lblOrderTypeVal, lblOrderDateVal, lblInvNoVal, lblInDateVal;
		ListView lstOrderDetail;
		StackLayout MainStack;
		string OrderNo, OrderDate, InvNo, InvDate = string.Empty;
		DateTime dt;

		SQLiteConnection conn;
		PageToolbar toolbar;
		int LAST_POSITION = 3;

		Image noInternet = new Image
		{
			Source = ImageSource.FromFile("no_network.png"),
			HorizontalOptions = LayoutOptions.Center
		};

		#region	CONSTRUCTOR
		/// <summary>
		/// Needs at least one row, since data[0] supplies the title and all header values; the
		/// invoice date comes from that row's billDate.
		/// </summary>
		public InvoiceDetailPage(List<Invoice> data, DateTime toDate)
		{
			Title = "Invoice #" + data[0].billingDoc;
			toolbar = new PageToolbar(Title);
			BackgroundImage = "dashboard_bg";

			OrderNo = data[0].orderNo;
			OrderDate = data[0].orderDate;
			InvNo = data[0].billingDoc;
			InvDate = data[0].billDate;

			conn = DependencyService.Get<ISQLite>().GetConnection(DealerInfo.dealerCode);

			// Must follow the field assignments because the header labels read them when created,
			// and must precede the next line because it creates lstOrderDetail.
			SetupUserInterface();

			lstOrderDetail.ItemsSource = data;

			if (ConnectivityService.IsConnected)
			{
				// Not awaited, so the page first shows the passed rows and swaps in the database
				// rows when the refresh completes.
				RefreshData();
			}

		}

		/// <summary>
		/// Same flow as the other constructor, except the title uses gstInv and the invoice date
		/// comes from invDate instead of the row.
		/// </summary>
		public InvoiceDetailPage(List<Invoice> data, string toDate, string gstInv, string invDate)
		{
			Title = "Invoice #" + gstInv;
			toolbar = new PageToolbar(Title);
			BackgroundImage = "dashboard_bg";

			OrderNo = data[0].orderNo;
			OrderDate = data[0].orderDate;
			InvNo = data[0].billingDoc;
			InvDate = invDate;

			conn = DependencyService.Get<ISQLite>().GetConnection(DealerInfo.dealerCode);

			SetupUserInterface();

			lstOrderDetail.ItemsSource = data;

			if (ConnectivityService.IsConnected)
			{
				RefreshData();
			}

		}
		#endregion





		async void RefreshData()
		{
			try
			{
				// Both filters use substring Contains, so InvNo "123" also keeps a billingDoc such
				// as "91234".
				var query = 
				  from s in await OCCServices.getInvoice(InvNo, InvDate)
				  where s.billingDoc.Contains(InvNo)
				  select s;

				// A deferred query, so it is re-run against the table on each pass of the inner
				// loop below and sees rows inserted earlier in this loop.
				var matcheditems = 
					from offline in conn.Table<Invoice>()
								  where offline.billingDoc.Contains(InvNo) 
								  select offline;

				foreach (var item in query)
				{
					var matching = false;
					// Matching is by billingDoc alone: if the service returns two rows "X" and
					// none is stored, the first is inserted and the second then finds it and is
					// skipped.
					foreach (var match in matcheditems)
					{
						if (item.billingDoc.Equals(match.billingDoc))
						{
							matching = true;
						}
					}
					if (!matching)
					{
						conn.Insert(item);
					}
				}

				var updateditems = 
					from updated in conn.Table<Invoice>()
									where updated.billingDoc.Contains(InvNo) 
									select updated;

				// The list now enumerates the database query rather than the service result.
				lstOrderDetail.ItemsSource = updateditems;

			}
			catch (Exception e)
			{
				// Any failure in fetching, querying or inserting ends the refresh with this
				// three-second toast, and the list keeps its previous rows.
				DialogService.Toast(Strings.ALERT_EXCEPTION, 3000);
			}
		}
		void SetupUserInterface()
		{
			// Idioms other than phone and tablet keep this 10.0 default.
			double fontsize = 10.0;
			if (Device.Idiom == TargetIdiom.Phone)
			{
				fontsize = 10.0;
			}
			else if (Device.Idiom == TargetIdiom.Tablet)
			{
				fontsize = 12.0;
			}

			Style labelStyle = new Style(typeof(Label))
			{
				Setters = {
					new Setter { Property = Label.TextColorProperty, Value = Color.White },
					new Setter { Property = Label.FontSizeProperty, Value = fontsize },
					new Setter { Property = Label.FontAttributesProperty, Value= FontAttributes.Bold },
				}
			};

			Style footerLabelStyle = new Style(typeof(Label))
			{
				Setters = {
					new Setter { Property = Label.FontSizeProperty, Value = Values.SmallFont },
					new Setter { Property = Label.XAlignProperty, Value = TextAlignment.End },
					new Setter { Property = Label.TextColorProperty, Value = Color.White },
				}
			};

			var lblOrderType = new Label() { Style = labelStyle, Text = "Order No          :" };
			lblOrderTypeVal = new Label() { Style = labelStyle, Text = OrderNo };

			var lblOrderDate = new Label() { Style = labelStyle, Text = "Order Date       :" };
			lblOrderDateVal = new Label() { Style = labelStyle, Text = OrderDate };

			var lblInvNo = new Label() { Style = labelStyle, Text = "Internal. Inv. Number    :" };
			lblInvNoVal = new Label() { Style = labelStyle, Text = InvNo };

			var lblInDate = new Label() { Style = labelStyle, Text = "Invoice Date        :" };
			lblInDateVal = new Label() { Style = labelStyle, Text = InvDate };

			RelativeLayout RelativeLayout = new RelativeLayout
			{
				Padding = new Thickness(0, 0, 0, 10),
				VerticalOptions = LayoutOptions.Start,
				BackgroundColor = Colors.titleBG
			};

			RelativeLayout.Children.Add(
				lblOrderType,
				Constraint.Constant(padding),
				Constraint.Constant(padding));
			
			RelativeLayout.Children.Add(
				lblOrderTypeVal,
				Constraint.RelativeToView(lblOrderType, 
										  (parent, sibling) => {
											// Each value label sits margin units right of its
											// caption, on the same Y.
											return sibling.X + sibling.Width + margin;
				}),
				Constraint.RelativeToView(lblOrderType, 
										  (parent, sibling) => {
											return sibling.Y;
				}));

			RelativeLayout.Children.Add(
				lblOrderDate,
				Constraint.Constant(padding),
				Constraint.RelativeToView(lblOrderType, 
										  (parent, sibling) => {
											// Second row: drops below the first caption by its
											// height plus margin.
											return sibling.Y + sibling.Height + margin;
				}));
			
			RelativeLayout.Children.Add(
				lblOrderDateVal,
				Constraint.RelativeToView(lblOrderDate, 
										  (parent, sibling) => {
											return sibling.X + sibling.Width + margin;
				}),
				Constraint.RelativeToView(lblOrderDate, 
										  (parent, sibling) => {
											return sibling.Y;
				}));

			RelativeLayout.Children.Add(
				lblInvNo,
				Constraint.RelativeToView(lblOrderType, 
										  (parent, sibling) => {
											// Right column starts at the first caption's right
											// edge plus padding, or half the screen if that is
											// larger; with the caption ending at 110 on a 360-wide
											// screen it starts at 180.
											return Math.Max(sibling.X + sibling.Width + padding, (Values.screen_width / 2));
				}),
				Constraint.RelativeToView(lblOrderType, 
										  (parent, sibling) => {
											return sibling.Y;
				}));

			RelativeLayout.Children.Add(
				lblInvNoVal,
				Constraint.RelativeToView(lblInvNo, 
										  (parent, sibling) => {
											return sibling.X + sibling.Width + margin;
				}),
				Constraint.RelativeToView(lblInvNo, 
										  (parent, sibling) => {
											return sibling.Y;
				}));

			RelativeLayout.Children.Add(
				lblInDate,
				Constraint.RelativeToView(lblOrderType, 
										  (parent, sibling) => {
											// Takes its X from lblOrderType, like lblInvNo, so
											// both right-column captions line up, while its Y
											// follows the second row.
											return Math.Max(sibling.X + sibling.Width + padding, (Values.screen_width / 2));
				}),
				Constraint.RelativeToView(lblOrderDate, 
										  (parent, sibling) => {
											return sibling.Y;
				}));

			RelativeLayout.Children.Add(
				lblInDateVal,
				Constraint.RelativeToView(lblInDate, 
										  (parent, sibling) => {
											return sibling.X + sibling.Width + margin;
				}),
				Constraint.RelativeToView(lblInDate, 
										  (parent, sibling) => {
											return sibling.Y;
				}));

			// The five header widths are 1/2, 1/12, 1/8, 1/8 and 1/6 of the screen, which add up
			// to the full screen width before the 15-unit side padding.
			Label lbl1 = new Label()
			{
				Text = "Material Description",
				WidthRequest = (Values.screen_width / 2),
				Style = footerLabelStyle,
				XAlign = TextAlignment.Start
			};
			Label lbl2 = new Label()
			{
				Text = "Inv. Qty.",
				WidthRequest = (Values.screen_width / 12),
				Style = footerLabelStyle
			};
			Label lbl3 = new Label()
			{
				Text = "Net Amt.",
				WidthRequest = (Values.screen_width / 8),
				Style = footerLabelStyle
			};
			Label lbl4 = new Label()
			{
				Text = "Tax Amt.",
				WidthRequest = (Values.screen_width / 8),
				Style = footerLabelStyle
			};
			Label lbl5 = new Label()
			{
				Text = "Item Amt.",
				WidthRequest = (Values.screen_width / 6),
				Style = footerLabelStyle
			};

			var orderDetailHeader = new StackLayout
			{
				BackgroundColor = Colors.subtitleBG,
				Padding = new Thickness(15, 0, 15, 2),
				Orientation = StackOrientation.Horizontal,
				Children =
				{
					lbl1, lbl2, lbl3, lbl4, lbl5
				}
			};


			lstOrderDetail = new ListView
			{
				HasUnevenRows = true,
				ItemTemplate = new DataTemplate(typeof(InvoiceDetail_Item)),
				ItemsSource = null,
				SeparatorVisibility = SeparatorVisibility.None
			};

			// Stacked top to bottom; the transparent BoxView reserves Values.BottomMargin space
			// below the list.
			var innerStack = new StackLayout
			{
				Children =
				{
					toolbar,
					RelativeLayout, orderDetailHeader, lstOrderDetail,
					new BoxView{ Color = Color.Transparent, HeightRequest = Values.BottomMargin},
				}
			};

			Content = innerStack;

			BackgroundImage = "dashboard_bg.png";

		}
	}
}
