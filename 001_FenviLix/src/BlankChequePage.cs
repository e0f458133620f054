/*
 * Shows a list of blank cheques that is cached in a per-dealer SQLite table and refreshed from a
 * report service. The page constructor first shows any cached rows, then downloads fresh data if
 * the device is online; otherwise it shows a no-network image. FetchReport swaps a progress bar,
 * an empty-data label or a toast into the main stack, and replaces the cache with each successful
 * download. The status views are inserted into MainStack by index, so they rely on the order of
 * its children set up in SetupUserInterface. The isBusy flag stops a second download while one is
 * running.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using SQLite;

namespace FenviLix
{
    /// <summary>
    /// Row cell of two white, textless labels with the same 1/4 and 3/4 width split that the page
    /// header and item cells use.
    /// </summary>
    public class BlankCheque_Header : ViewCell
    { 
        public BlankCheque_Header()
        {
            var lblStyle = new Style(typeof(Label))
            { 
                Setters =
                {
                    new Setter { Property = Label.TextColorProperty, Value = Color.White },
                    new Setter { Property = Label.FontSizeProperty, Value = Values.SmallFont },
                }
            };

            var lblCheque = new Label
            {
                Style = lblStyle,
                WidthRequest = Values.screen_width / 4
            }; 

            var lblBank = new Label
            {
                Style = lblStyle,
                WidthRequest = (Values.screen_width * 3 / 4)
            };


            var lt = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children = {
                    lblCheque,
                    lblBank
                }
            };

            this.View = lt;
        }
    }

    /// <summary>
    /// Item template for the cheque list: the first column binds INSNR in orange and the second
    /// binds HKTID in black, both laid out on a FooterStack.
    /// </summary>
    public class BlankCheque_Item : ViewCell
    {
        public BlankCheque_Item()
        {
            var s = new Style(typeof(Label))
            {
                Setters = {
                    new Setter { Property = Label.FontSizeProperty, Value = Values.SmallFont },
                    new Setter { Property = Label.HorizontalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter {Property = Label.TextColorProperty,Value = Color.Black}
                }
            };


            var s1 = new Style(typeof(Label))
            {
                Setters = {
                    new Setter { Property = Label.FontSizeProperty, Value = Values.SmallFont },
                    new Setter { Property = Label.HorizontalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter {Property = Label.TextColorProperty,Value = Colors.orange}
                }
            };

            // The widths match the "Cheque #" and "Bank" header labels in SetupUserInterface, so
            // the columns line up under them.
            var lblCheque = new Label
            {
                Style = s1,
                WidthRequest = Values.screen_width / 4
            };
            lblCheque.SetBinding(Label.TextProperty, "INSNR");

            var lblBank = new Label
            {
                Style = s,
                WidthRequest = (Values.screen_width * 3 / 4)
            };
            lblBank.SetBinding(Label.TextProperty, "HKTID");


            var lt = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children = {
                    lblCheque,
                    lblBank
                }
            };

            FooterStack bc = new FooterStack
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(5, 10),
                Children = {
                    lt
                }
            };

            this.View = bc;
        }
    }

    public class BlankChequePage : ContentPage
    { 
        ListView lstBlankCheque;
        StackLayout MainStack;
        bool isBusy;  
        Label lblLastUpdated;
        /// <summary>
        /// MainStack holds toolbar (0), header row (1), list (2), last-updated label (3) and bottom
        /// spacer (4). Inserting at 4 puts a status view between the last-updated label and the
        /// spacer.
        /// </summary>
        int LAST_POSITION = 4;
        string LAST_UPDATED_MSG = "Last Updated On : ";
        SQLiteConnection conn;
        public ReportToolBar toolbar;
        CustomProgressBar pb;
        Label lblError, lblNoData;
        Image noInternet;

        public BlankChequePage()
        {
            toolbar = new ReportToolBar("Blank Cheque");
            pb = new CustomProgressBar();

            lblError = new Label { Text = "Error :" + ErrorCode.DEBIT_NOTES + "  something went wrong" };
            lblError.HorizontalOptions = LayoutOptions.Center;

            lblNoData = new Label { Text = "No Blank Cheque found!" };
            lblNoData.HorizontalOptions = LayoutOptions.Center;


            noInternet = new Image { Source = ImageSource.FromFile("no_network.png") };
            noInternet.HorizontalOptions = LayoutOptions.Center;

            SetupUserInterface();
            SetupEventHandlers();

            // The database connection is chosen by dealer code, so each dealer keeps a separate
            // cache of blank cheques.
            conn = DependencyService.Get<ISQLite>().GetConnection(DealerInfo.dealerCode);


            var items = conn.Table<BlankCheque>();
            // With an empty cache, nothing is shown until a download finishes, or the no-network
            // image is shown if the device is offline.
            if (items.Count() == 0)
            {
                if (ConnectivityService.IsConnected)
                {
                    FetchReport();
                }

                else
                {
                    MainStack.Children.Insert(LAST_POSITION, noInternet);
                }
            }

            else
            {
                // The cached rows are copied into a list, and the last row read supplies the
                // last-updated time. The table has at least one row here, so cred is not null.
                var List = new List<BlankCheque>();
                BlankCheque cred = null;
                foreach (var c in items)
                {
                    cred = c;
                    List.Add(c);
                }

                lblLastUpdated.Text = LAST_UPDATED_MSG + cred.LastUpdated.ToString();
                lstBlankCheque.ItemsSource = List;
                // Even when cached rows are shown, an online device still requests fresh data.
                // FetchReport then replaces both the list and the cache.
                if (ConnectivityService.IsConnected)
                {
                    FetchReport();
                }

                else
                {
                    MainStack.Children.Insert(LAST_POSITION, noInternet);
                }
            }
        }

        async void FetchReport()
        { 
            // A second call during a download only shows a toast, so two downloads never write to
            // the cache at the same time.
            if (isBusy)
            {
                DialogService.Toast("Please wait, Loading in progress...", 2000);
                return;
            }

            isBusy = true;


            MainStack.Children.Insert(LAST_POSITION, pb);

            var items = await ReportServices.getBlankCheques();


            // A null result is handled as a service failure. The list and the cache are left
            // unchanged, so the cached rows stay visible behind the toast.
            if (items == null)
            {
                RemoveOtherMessages();
                MainStack.Children.Remove(pb);
                DialogService.Toast(Strings.SERVICE_ERROR_MSG, 2000);
            }

            else if (items.Count == 0)
            {
                RemoveOtherMessages();

                // Index 2 puts the "No Blank Cheque found!" label above the list, which is also
                // cleared. The cache is not cleared in this case.
                MainStack.Children.Insert(2, lblNoData);
                lstBlankCheque.ItemsSource = null;
                // This branch returns early, so it resets isBusy itself; otherwise the page would
                // refuse every later refresh.
                isBusy = false;
                return;
            }

            else
            {
                RemoveOtherMessages();
                // Every cached row is deleted before the new rows are inserted, so the cache holds
                // exactly the latest download. The last inserted row supplies the last-updated
                // text.
                conn.DeleteAll<BlankCheque>();
                BlankCheque br = null;
                foreach (var b in items)
                {
                    br = b;
                    conn.Insert(b);
                }

                lblLastUpdated.Text = LAST_UPDATED_MSG + br.LastUpdated.ToString();
                lstBlankCheque.ItemsSource = items;
                MainStack.Children.Remove(pb);
            }
            isBusy = false;

        }

        /// <summary>
        /// Removes any status view that is present (error label, no-data label, progress bar,
        /// no-network image). It is called before a new state is shown, so at most one of them
        /// stays on screen.
        /// </summary>
        void RemoveOtherMessages()
        {
            if (MainStack.Children.Contains(lblError))
            {
                MainStack.Children.Remove(lblError);
            }

            if (MainStack.Children.Contains(lblNoData))
            {
                MainStack.Children.Remove(lblNoData);
            }

            if (MainStack.Children.Contains(pb))
            {
                MainStack.Children.Remove(pb);
            }

            if (MainStack.Children.Contains(noInternet))
            {
                MainStack.Children.Remove(noInternet);
            }
        }

        void SetupUserInterface()
        {
            this.Title = "Blank Cheque";

            var lbl = new Style(typeof(Label))
            {
                Setters = {
                    new Setter { Property = Label.TextColorProperty, Value = Color.White },
                    new Setter { Property = Label.FontSizeProperty, Value = Values.SmallFont },
                }
            };

            var lblCheque = new Label
            {
                Text = "Cheque #",
                Style = lbl,
                WidthRequest = Values.screen_width / 4
            };

            // The 1/4 and 3/4 widths of the header match the columns in BlankCheque_Item. For
            // example, a width of 400 gives columns of 100 and 300.
            var lblBank = new Label
            {
                Text = "Bank",
                Style = lbl,
                WidthRequest = Values.screen_width * 3 / 4
            };

            var lblAddr = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Colors.subtitleBG,
                Children = {
                    lblCheque,
                    lblBank
                }
            };


            lstBlankCheque = new ListView
            {
                ItemsSource = null,
                ItemTemplate = new DataTemplate(typeof(BlankCheque_Item)),
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None
            };




            lblLastUpdated = new Label { FontSize = Values.SmallFont, TextColor = Color.Black };
           
              

            // The order of these children is what LAST_POSITION and the index 2 insertion in
            // FetchReport depend on. Adding or reordering children moves where the status views
            // appear.
            MainStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = {
                    toolbar,
                    lblAddr,
                    lstBlankCheque,
                    lblLastUpdated,
                    new BoxView{ Color = Color.Transparent, HeightRequest = (Values.BottomMargin)}
                }
            };

            this.Content = MainStack;
            this.BackgroundImage = "dashboard_bg.png";
           
        }

        void SetupEventHandlers()
        {
            var tapRefresh = new TapGestureRecognizer();
            // The refresh icon reruns FetchReport when the device is online. When it is offline,
            // the no-network image is inserted only if it is not already shown, so repeated taps
            // do not add it again.
            tapRefresh.Tapped += (sender, e) =>
            {
                if (ConnectivityService.IsConnected)
                {
                    DialogService.Toast("Refreshing Blank Cheque", 2000);
                    FetchReport();
                }

                else
                {
                    if (!MainStack.Children.Contains(noInternet))
                    {
                        MainStack.Children.Insert(LAST_POSITION, noInternet);
                    }
                }
            };

            toolbar.imgRefresh.GestureRecognizers.Add(tapRefresh);

            var tap = new TapGestureRecognizer();

            // The back icon pops a modal page, so this page is expected to be opened with
            // PushModalAsync.
            tap.Tapped += (sender, e) =>
            {
                Navigation.PopModalAsync();
            };
            toolbar.imgNav.GestureRecognizers.Add(tap);
        }


    }
}
