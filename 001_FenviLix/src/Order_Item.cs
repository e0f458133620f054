/*
 * Builds one order row as a three-by-two grid of captioned labels, each bound to a property of the
 * order in the cell's binding context. Tapping the order number reads the number back out of the
 * label's displayed text. It then checks connectivity and shows a loading indicator while it
 * fetches that order's line items from OCCServices. If the fetch succeeds, it opens
 * OrderDetailPage modally with those items. The result of the latest fetch is kept in the
 * orderdetail field, and DialogService handles every toast and the loading indicator.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Rg.Plugins.Popup.Pages;
using FenviLix.Services;

namespace FenviLix
{
    /// <summary>
    /// Order details view cell element
    /// </summary>
    public class Order_Item : ViewCell
    {
        /// <summary>
        /// Holds the detail list from the most recent tap. It is overwritten on every fetch and
        /// becomes null when the service returns nothing.
        /// </summary>
        List<OrderItemDetail> orderdetail;

        /// <summary>
        /// Default Constructor for Order item
        /// </summary>
        public Order_Item()
        {
            //Order type
            var labelOrderType = new Label() { Text = ".." };
            // Plain style shared by the order type, the date and both quantity labels.
            var closedStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter {Property = Label.FontSizeProperty,Value = Values.SmallFont },
                    new Setter {Property = Label.HorizontalTextAlignmentProperty,Value=TextAlignment.Start},
                    new Setter {Property = Label.TextColorProperty,Value=Color.Black},
                }
            };
            labelOrderType.Style = closedStyle;
            // Each binding wraps its value in a fixed caption. For example, DistributionChannel
            // "Retail" shows as "Order Type : Retail". The ".." text is replaced once the binding
            // supplies a value.
            labelOrderType.SetBinding(Label.TextProperty, new Binding("DistributionChannel", stringFormat: "Order Type : {0}"));

            //Order number
            var orderNumberStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter {Property = Label.FontSizeProperty,Value = Values.SmallFont },
                    new Setter {Property = Label.FontAttributesProperty,Value = FontAttributes.Bold},
                    new Setter {Property = Label.HorizontalTextAlignmentProperty,Value=TextAlignment.Start},
                    new Setter {Property = Label.TextColorProperty,Value= Colors.orange},
                }
            };
            // The order number and the invoice number share the orange bold style, but only the
            // order number gets the tap handler below.
            var lblOrderNo = new LinkLabel() { Text = "..", Style = orderNumberStyle,FontAttributes=FontAttributes.Bold };
            lblOrderNo.SetBinding(Label.TextProperty, new Binding("OrderNo", stringFormat: "Order Number : {0}"));

            //Order Date
            var labelOrderDate = new Label() { Text = ".." };
            labelOrderDate.Style = closedStyle;
            labelOrderDate.SetBinding(Label.TextProperty, new Binding("OrderDate", stringFormat: "Order Date : {0}"));

            //Order quantity
            var labelOrderQuantity = new Label() { Text = ".." };
            labelOrderQuantity.Style = closedStyle;
            labelOrderQuantity.SetBinding(Label.TextProperty, new Binding("OrderQty", stringFormat: "Order Qty : {0}"));

            //Invoice Quantity
            var labelInvoiceQuantity = new Label() { Text = ".." };
            labelInvoiceQuantity.Style = closedStyle;
            labelInvoiceQuantity.SetBinding(Label.TextProperty, new Binding("BilledQty", stringFormat: "Inv. Qty : {0}"));

            //Invoice Number
            var labelInvoiceNumber = new Label() { Text = "..", Style = orderNumberStyle };
            labelInvoiceNumber.SetBinding(Label.TextProperty, new Binding("GSTInvoice", stringFormat: "Inv. Number : {0}"));

            //Label Tap
            var gestureRecognizer = new TapGestureRecognizer();
            gestureRecognizer.Tapped += (sender, e) =>
            {
                // The number comes from the displayed caption, not from the binding context. The
                // code takes ten characters starting two past the colon, which skips the ": ". For
                // "Order Number : 4500012345" the colon is at index 13, so characters 15 to 24
                // give "4500012345".
                string id= lblOrderNo.Text.Substring(lblOrderNo.Text.IndexOf(':')+2,10);
                OnOrderClick(id);
            };
            lblOrderNo.GestureRecognizers.Add(gestureRecognizer);

            //Footer Stack
            var stack = new FooterStack
            {
                Padding = new Thickness(5, 10),
                Orientation=StackOrientation.Vertical,
                Children=
                {
                    new Grid
                    {
                        // There are three auto-height rows and two fixed columns, each half the
                        // screen less 5. Together with the 5 padding on each side, this keeps the
                        // grid exactly screen-wide. Children are placed as (column, row), so the
                        // order number and the invoice number share the top row.
                        RowDefinitions =
                            {
                                new RowDefinition { Height = new GridLength(1, GridUnitType.Auto)},
                                new RowDefinition { Height = new GridLength(1, GridUnitType.Auto)},
                                new RowDefinition { Height = new GridLength(1, GridUnitType.Auto)}
                            },
                        ColumnDefinitions =
                            {
                                new ColumnDefinition { Width = new GridLength(Values.screen_width/2-5,GridUnitType.Absolute)},
                                new ColumnDefinition { Width = new GridLength(Values.screen_width/2-5, GridUnitType.Absolute)},
                            },
                        HorizontalOptions=LayoutOptions.Start,
                        Children =
                            {
                                { lblOrderNo,0,0 },
                                { labelInvoiceNumber,1,0 },
                                { labelOrderType, 0, 1 },
                                { labelOrderDate, 1, 1 },
                                { labelOrderQuantity, 0, 2 },
                                { labelInvoiceQuantity, 1, 2 }
                            }
                    }
                }
            };
            View = stack;
        }

        /// <summary>
        /// Gets called when the order number is tapped
        /// </summary>
        /// <param name="orderNumber"></param>
        async void OnOrderClick(string orderNumber)
        {
            try
            {
                // An offline tap ends here with a two-second toast, before the loading indicator
                // is shown, so nothing needs hiding.
                if (!ConnectivityService.IsConnected)
                {
                    DialogService.Toast(Strings.NO_INTERNET_CONNECTION, 2000);
                    return;
                }

                DialogService.ShowLoading(Strings.ORDER_DETAIL_FETCH);

                orderdetail = await OCCServices.getOrdersDetails(orderNumber);

                DialogService.HideLoading();

                // A null result counts as a failed fetch: a three-second error toast is shown and
                // no page opens.
                if (orderdetail == null)
                {
                    DialogService.HideLoading();
                    DialogService.Toast(Strings.ORDER_DETAIL_ERROR_MSG, 3000);
                    return;
                }

                // Items are copied into a new list, so the detail page gets its own list rather
                // than the orderdetail field.
                var detailCollection = new List<OrderItemDetail>();
                foreach (var item in orderdetail)
                {
                    detailCollection.Add(item);
                }
                // The detail page is wrapped in its own NavigationPage titled with the order
                // number. It is then pushed modally through the navigation of the cell's parent
                // view.
                NavigationPage nav = new NavigationPage(new OrderDetailPage(detailCollection)) { Title = orderNumber, BarTextColor = Colors.orange };
                this.Parent.ParentView.Navigation.PushModalAsync(nav);
            }
            catch (Exception)
            {
                // Any exception during the fetch or the navigation shows the error toast. Hiding
                // the loading indicator here covers the case where the fetch threw while the
                // indicator was still showing.
                DialogService.Toast(Strings.ORDER_DETAIL_ERROR_MSG, 2000);
                DialogService.HideLoading();
            }
        }
        void OnInvoiceClick(string invoiceNumber)
        {
        }
    }
}
