/*
 * Lists a set of credit notes and opens a detail page for the one the user taps.
 * CreditNoteItemsPage builds a three-column header and a ListView over the given notes, and a tap
 * pushes a CreditNoteDetail page modally for that note. CrediNoteMaster_Item is a row cell that
 * shows a reason code, a document count and an amount in three columns.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;

namespace FenviLix
{
    public class CrediNoteMaster_Item : ViewCell
    {
        /// <summary>
        /// Column widths are fractions of the screen width over weightSum: 3/6, 1/6 and 2/6. For
        /// example, a width of 360 gives columns of 180, 60 and 120.
        /// </summary>
        int weightSum = 6;
        public CrediNoteMaster_Item()
        {
            var lblTrackingNo = new Label
            {
                WidthRequest = (Values.screen_width * 3 / weightSum),
                Style = Styles.orangeText
            };
            lblTrackingNo.SetBinding(Label.TextProperty, new Binding("ReasonCode"));

            var lblPieces = new Label
            {
                WidthRequest = (Values.screen_width * 1 / weightSum),
                Style = Styles.bodyText,
                XAlign = TextAlignment.Center
            };
            lblPieces.SetBinding(Label.TextProperty, new Binding("DocCount"));


            var meaning = new ValueLabel
            {
                WidthRequest = (Values.screen_width * 2 / weightSum),
                Style = Styles.bodyText,
                XAlign = TextAlignment.End
            };
            // The amount uses ValueLabel and is aligned to the end, so it sits at the right edge
            // of the row.
            meaning.SetBinding(Label.TextProperty, new Binding("Amount"));



            FooterStack md = new FooterStack
            {
                Padding = new Thickness(15, 8),
                Orientation = StackOrientation.Horizontal,
                Children = {
                    lblTrackingNo,
                    lblPieces,
                    meaning
                }
            };

            this.View = md;
        }
    }

    /// <summary>
    /// Read-only page that shows a single credit note as name/value rows, with the billing document
    /// number as the toolbar title.
    /// </summary>
    public class CreditNoteDetail : ContentPage
    {
        PageToolbar toolbar;
        public CreditNoteDetail(CreditNote data)
        {
            toolbar = new PageToolbar(data.BILLINGDOC);

            // Any reference date later than the current time is shown as "-" instead of being
            // formatted with Values.DateFormat.
            var DTstring = data.REFERENCE_DT > DateTime.Now ? "-" : data.REFERENCE_DT.ToString(Values.DateFormat);

            var documentNo = new NameValue("CN No.", data.BILLINGDOC);
            var docDate = new NameValue("CN Date", data.BILLDATE.ToString(Values.DateFormat));
            var qty = new NameValue("Value", data.NETVALUE);
            var ln_item_num = new NameValue("Payment Term", data.PAYMENT_TERM);
            var ref_date = new NameValue("Reference Date", DTstring);
            var ref_num = new NameValue("Reference No.", data.REFERENCE_NO);
            var tax = new NameValue("Tax", data.TAX_AMOUNT);
            var reason = new NameValue("Reason", data.ADJ_REASON);
             

            // The rows are shown in this order, not the order in which they were created; CN Date
            // comes before CN No.
            var mainStack = new StackLayout
            {
                Children = {
                    toolbar,
                    new StackLayout
                    {
                        Padding = new Thickness(20),
                        Orientation = StackOrientation.Vertical,
                        Children = {
                            docDate,
                            documentNo,
                            ln_item_num,
                            ref_num,
                            ref_date,
                            tax,
                            qty,
                            reason
                        }
                    }
                }
            };

            this.Content = mainStack;
        }
    }

    public class CreditNoteItemsPage : ContentPage
    {
        public CreditNoteItemsPage(List<CreditNote> data,string title="")
        { 
            var toolbar = new PageToolbar(title);

            var trackingNumHeader = new Label
            {
                Text = "CN No.",
                Style = Styles.headerText
            };

            var piecesHeader = new Label
            {
                Text = "CN Date",
                Style = Styles.headerText
            };

            var meaningHeader = new Label
            {
                Text = "Amount",
                Style = Styles.headerText
            };


            // A single 20-unit row holds the three header labels, placed in columns 0 to 2.
            Grid g = new Grid
            {
              
                RowDefinitions = {
                    new RowDefinition{ Height = 20 },
                },

                BackgroundColor = Colors.titleBG
            };

            g.Children.Add(trackingNumHeader, 0, 0);
            g.Children.Add(piecesHeader, 1, 0);
            g.Children.Add(meaningHeader, 2, 0);


            var header = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 4),
                BackgroundColor = Color.White,
                Orientation = StackOrientation.Vertical,
                Children = {
                    g
                }
            };


            // The rows are drawn by the CreditNotes_Item template over the list that was passed
            // in.
            var lstData = new ListView { SeparatorVisibility = SeparatorVisibility.None, HasUnevenRows = true, ItemTemplate = new DataTemplate(typeof(CreditNotes_Item)), ItemsSource = data };

            var stack = new StackLayout
            {
                Children = {
                     toolbar,
                    header,
                    lstData,
                    new BoxView{ Color = Color.Transparent, HeightRequest = (Values.BottomMargin)}
                }
            };

            this.Content = stack;
            this.BackgroundImage = "dashboard_bg.png";


            lstData.ItemTapped += (object sender, ItemTappedEventArgs e) =>
            {

                // Items that are not CreditNote objects give null here and are ignored, so a
                // detail page is only opened for a real note.
                var item = e.Item as CreditNote;
                if (item == null) return;

                var page = new CreditNoteDetail(item);
                Navigation.PushModalAsync(page);
            };
        }
    }
}
