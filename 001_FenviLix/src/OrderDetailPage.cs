/*
 * Builds a read-only order detail screen from a list of order line items. The first item supplies
 * the header values (order number, distribution channel, order date, invoice number and date), and
 * the whole list feeds a ListView whose rows are OrderDetail_Item cells. The header is a
 * RelativeLayout in two columns: each value label sits just right of its caption, and the invoice
 * column starts at half the screen width or further. All views are created and wired in the
 * constructor, and nothing changes after it runs.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace FenviLix
{
	public class OrderDetailPage : BasePage
	{
		Label lblOrderTypeVal;
		Label lblOrderDateVal;
		Label lblInvNoVal;
		Label lblInDateVal;

		string OrderType;
		string OrderDate;
		string InvNo;
		string InvDate;

		static double margin = 2;
		static double padding = 10;

		PageToolbar toolbar;
		/// <summary>
		/// The data list must hold at least one item, since the title and every header field are
		/// read from data[0].
		/// </summary>
		public OrderDetailPage(List<OrderItemDetail> data)
		{
			InvDate = string.Empty;
			Title = "Order #" + data [0].orderNumber;
			toolbar = new PageToolbar (Title);
			BackgroundImage = "dashboard_bg";

			OrderType = data [0].distributionChannel;
			OrderDate = data [0].orderDate;
			InvNo = data [0].invoiceNumber;
			// A blank invoice number forces the invoice date to be blank too, even if the item
			// carries one.
			if (InvNo.Equals (String.Empty)) {
				InvDate = String.Empty;
			} else{
				InvDate = data [0].invoiceDate;
			}

			// Stays 10 for phones and any idiom other than tablet; only a tablet gets 12.
			double FontSize = 10.0;

			if (Device.Idiom == TargetIdiom.Phone) {

				FontSize = 10.0;

			} else if (Device.Idiom == TargetIdiom.Tablet) {

				FontSize = 12;

			}

			var textStyle = new Style (typeof(Label)) 
			{
				Setters = {
					new Setter { Property = Label.TextColorProperty, Value = Color.White},
					new Setter { Property = Label.FontSizeProperty, Value = FontSize},
					new Setter { Property = Label.FontAttributesProperty, Value= FontAttributes.Bold}
				},
			};

			// Unlike textStyle, this style right-aligns text and uses the shared small font for
			// the column headings.
			var style = new Style (typeof(Label)) 
			{
				Setters = {
					new Setter { Property = Label.FontSizeProperty, Value = Values.SmallFont},
					new Setter { Property = Label.XAlignProperty, Value = TextAlignment.End},
					new Setter { Property = Label.TextColorProperty, Value = Color.White}
				},
			};
				

			Label lblOrderType = new Label () {
				Text = "Order Type    :",
				Style  = textStyle,
			};




			lblOrderTypeVal = new Label () {
				Text = OrderType,
				Style  = textStyle,
			};

			Label lblOrderDate = new Label () {
				Text = "Order Date     :",
				Style  = textStyle,
			};

			lblOrderDateVal = new Label () {
				Text = OrderDate,
				Style  = textStyle,
			};

			Label lblInvNo = new Label () {
				Text = "Invoice Number   :",
				Style  = textStyle,
			};

			lblInvNoVal = new Label () {
				Text = InvNo,
				Style  = textStyle,
			};

			Label lblInDate = new Label () {
				Text = "Invoice Date         :",
				Style  = textStyle,
			};

			lblInDateVal = new Label () {
				Text = InvDate,
				Style  = textStyle,
			};

			RelativeLayout relLayout = new RelativeLayout {
				VerticalOptions = LayoutOptions.Start,
				Padding = new Thickness (0, 0, 0, 10),

				BackgroundColor = Colors.titleBG
			};
			// The first caption is pinned at (10, 10), and every other header label is placed
			// relative to it, directly or through a chain of siblings.
			relLayout.Children.Add (lblOrderType, 
				Constraint.Constant (padding),
				Constraint.Constant (padding));
			// With the caption at X 10 and width 80, the value lands at 10 + 80 + 2 = 92 on the
			// same row.
			relLayout.Children.Add (lblOrderTypeVal, 
				Constraint.RelativeToView (lblOrderType, (parent, sibling) => {
					return sibling.X + sibling.Width + margin;
				}), Constraint.RelativeToView (lblOrderType, (parent, sibling) => {
					return sibling.Y;
				}));										

			relLayout.Children.Add (lblOrderDate, 
				Constraint.Constant (padding),
				Constraint.RelativeToView (lblOrderType, (parent, sibling) => {
					// The second row starts 2 units below the bottom of the first caption.
					return sibling.Y + sibling.Height + margin;
				}));
			relLayout.Children.Add (lblOrderDateVal, 
				Constraint.RelativeToView (lblOrderDate, (parent, sibling) => {
					return sibling.X + sibling.Width + margin;
				}), Constraint.RelativeToView (lblOrderDate, (parent, sibling) => {
					return sibling.Y;
				}));							


			relLayout.Children.Add (lblInvNo, 
				Constraint.RelativeToView (lblOrderType, (parent, sibling) => {
					// On a 360-wide screen, with the caption at X 10 and width 80, this is
					// max(100, 180) = 180, so the invoice column starts at mid-screen unless the
					// left caption is wider.
					return Math.Max (sibling.X + sibling.Width + padding, Values.screen_width / 2);}),
				Constraint.RelativeToView (lblOrderType, (parent, sibling) => {
					return sibling.Y;
				}));
			relLayout.Children.Add (lblInvNoVal, 
				Constraint.RelativeToView (lblInvNo, (parent, sibling) => {
					return sibling.X + sibling.Width + margin;
				}), Constraint.RelativeToView (lblInvNo, (parent, sibling) => {
					return sibling.Y;
				}));		


			relLayout.Children.Add (lblInDate, 
				Constraint.RelativeToView (lblOrderType, (parent, sibling) => {
					// The X is taken from the first row's caption so both invoice labels line up,
					// while the Y comes from the order-date row.
					return Math.Max (sibling.X + sibling.Width + padding, Values.screen_width / 2);}),
				Constraint.RelativeToView (lblOrderDate, (parent, sibling) => {
					return sibling.Y;
				}));
			relLayout.Children.Add (lblInDateVal, 
				Constraint.RelativeToView (lblInDate, (parent, sibling) => {
					return sibling.X + sibling.Width + margin;
				}), Constraint.RelativeToView (lblInDate, (parent, sibling) => {
					return sibling.Y;
				}));	

			// The three heading widths add up to the full screen width (3/4 + 1/8 + 1/8).
			Label lblMatDesc = new Label () {
				WidthRequest = Values.screen_width*3/4,
				Text = "Material Description",
				Style = style,
				XAlign = TextAlignment.Start,
			};

			Label lblOrdQty = new Label () {
				WidthRequest = Values.screen_width / 8, 
				Text = "Ord"+ System.Environment.NewLine + "Qty.", 
				Style = style
			};
			Label lblInvQty = new Label () {
				WidthRequest = Values.screen_width / 8, 
				Text = "Inv" + System.Environment.NewLine + "Qty.", 
				Style = style
			};	
			StackLayout layListHead = new StackLayout () {
				BackgroundColor = Colors.subtitleBG, 
				Padding = new Thickness (15, 0, 20, 2), 
				Orientation= StackOrientation.Horizontal
			};
			layListHead.Children.Add (lblMatDesc);
			layListHead.Children.Add (lblOrdQty);
			layListHead.Children.Add (lblInvQty);



			// Uneven rows let each item cell take the height its content needs.
			ListView lstViewOrd = new ListView { HasUnevenRows = true };
			lstViewOrd.ItemTemplate = new DataTemplate (typeof(OrderDetail_Item));

			// Every item is listed, including the one the header was read from.
			lstViewOrd.ItemsSource = data;


			lstViewOrd.SeparatorVisibility = SeparatorVisibility.None;

			StackLayout layDwn = new StackLayout ();


			layDwn.Children.Add(toolbar);
			layDwn.Children.Add (relLayout);
			layDwn.Children.Add (layListHead);
			layDwn.Children.Add (lstViewOrd);
			// A transparent spacer keeps the list clear of the bottom edge by Values.BottomMargin.
			layDwn.Children.Add (new BoxView () {Color = Color.Transparent, HeightRequest = Values.BottomMargin});

			Content = layDwn;
			// This replaces the background image set near the top of the constructor.
			BackgroundImage = "dashboard_bg.png";


		}

	}
}
