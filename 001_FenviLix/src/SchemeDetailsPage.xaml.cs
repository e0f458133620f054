/*
 * Shows a list of scheme details as a three-column table: a row of fixed titles above a ListView
 * whose rows are built from SchemeDetail_Item. The page takes the list of SchemeDetail items and
 * gives it to the ListView as its source. The ListView then creates one SchemeDetail_Item per
 * entry and binds that entry's SCHEME_TERM, CONDONE and EARNED values into columns 0, 1 and 2. The
 * header places its titles in the same column indices, so each title sits above its values.
 */
using System.Collections.Generic;

using Xamarin.Forms;

namespace FenviLix
{
    public class SchemeDetail_Item : ViewCell
    {
        Style dataText;
        public SchemeDetail_Item()
        {
            // The style is built in the constructor, so each cell the ListView creates gets its
            // own copy; its End alignment is the default for the value labels.
            dataText = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontSizeProperty, Value = Values.SmallFont },
                    new Setter { Property = Label.XAlignProperty, Value = TextAlignment.End },
                    new Setter { Property = Label.TextColorProperty, Value = Color.Black }
                }
            };
            // The XAlign set here is a local value and takes precedence over the style's End
            // setter, so the scheme term reads left-aligned.
            Label scheme_term_data = new Label
            {
                Style = dataText,
                XAlign = TextAlignment.Start
            }; scheme_term_data.SetBinding(Label.TextProperty, "SCHEME_TERM");
            Label con_done = new Label
            {
                Style = dataText,
                XAlign = TextAlignment.End
            }; con_done.SetBinding(Label.TextProperty, "CONDONE");
            ValueLabel earned = new ValueLabel
            {
                Style = dataText,
                XAlign = TextAlignment.End
            }; earned.SetBinding(Label.TextProperty, "EARNED");

            // No ColumnDefinitions are given; the column index passed to Children.Add (0, 1 or 2)
            // decides which column each label falls in.
            Grid ItemLayout = new Grid();

            ItemLayout.Children.Add(scheme_term_data, 0, 0);
            ItemLayout.Children.Add(con_done, 1, 0);
            ItemLayout.Children.Add(earned, 2, 0);

            FooterStack _grdData = new FooterStack
            {
                Padding = new Thickness(0, 0, 0, 4),
                BackgroundColor = Color.White,
                Orientation = StackOrientation.Vertical,
                Children = { ItemLayout }

            };

            View = _grdData;


        }

    }
    public class SchemeDetailsPage : ContentPage
    {
        PageToolbar toolbar;

        /// <summary>
        /// The ListView uses data directly as its source; since List does not raise change
        /// notifications, items added to it after construction are not shown.
        /// </summary>
        public SchemeDetailsPage(List<SchemeDetail> data)
        {
            toolbar = new PageToolbar("Scheme Detail");
            Label scheme_term = new Label
            {
                Text = "Scheme Term",
                Style = Styles.headerText
            };
            Label con_done = new Label
            {
                Text = "Achievement",
                Style = Styles.headerText,
                XAlign = TextAlignment.Center
            };
            Label earned = new Label
            {
                Text = "Earned(Rs.)",
                Style = Styles.headerText,
                XAlign = TextAlignment.Center
            };

            Grid lblHeader = new Grid
            {
                BackgroundColor = Colors.subtitleBG,
                RowDefinitions =
                    {
                        new RowDefinition { Height =  30 },
                    }
            };

            lblHeader.Children.Add(scheme_term, 0, 0);
            lblHeader.Children.Add(con_done, 1, 0);
            lblHeader.Children.Add(earned, 2, 0);

            StackLayout headerStack = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 4),
                BackgroundColor = Color.White,
                Orientation = StackOrientation.Vertical
            };

            headerStack.Children.Add(lblHeader);

            // HasUnevenRows lets each row take the height of its cell content instead of one fixed
            // row height.
            ListView LvwData = new ListView
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                HasUnevenRows = true,
                ItemTemplate = new DataTemplate(typeof(SchemeDetail_Item)),
                ItemsSource = data,
                SeparatorVisibility = SeparatorVisibility.None
            };
            StackLayout _grdTopView = new StackLayout()
            {
                Children = {
                    toolbar,
                    new StackLayout{

                        Orientation = StackOrientation.Vertical,
                        Padding = new Thickness(20, 20),
                        Children = { headerStack ,LvwData}
                    },
                }
            };
            Content = _grdTopView;
            BackgroundImage = "dashboard_bg.png";
        }
    }
}
