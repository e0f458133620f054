/*
 * Builds a report page that lists in-bill schemes: a fixed five-column header row sits above a
 * ListView whose rows are InBillScheme_Item cells. Each constructor sets the static back-button
 * flag, builds the layout, wires the toolbar taps, and then either loads data or shows the offline
 * view. FetchReport awaits ReportServices.getInBillSchemes and either binds the result or shows
 * lblNoData. While it runs, the presence of the progress view pb in MainStack serves as its busy
 * flag. Status views are added to and removed from MainStack by index, so the child order set up
 * in SetupUserInterface matters.
 */
using System;
using Xamarin.Forms;
using System.Collections.Generic;

using SQLite;
using FenviLix.Services;
namespace FenviLix {
    public class InBillSchemePage : BaseReportPage {
        /// <summary>
        /// Index in MainStack where the progress and offline views are inserted. The children at 0
        /// to 3 are toolbar, TitleRow, lstSchemes and the bottom spacer, so inserting at 3 places
        /// the view just below the list and above the spacer. Adding or reordering MainStack's
        /// children shifts this.
        /// </summary>
        private int LAST_POSITION = 3;
        private ListView lstSchemes;
        private StackLayout MainStack;
        private Label lblLastUpdated;
        string LAST_UPDATED_MSG = "Last Updated On : ";
        SQLiteConnection conn;
        /// <summary>
        /// Static, so the last constructor call decides for every later instance; the parameterless
        /// constructor resets it to false.
        /// </summary>
        public static bool IsBackAvail;
        /// <summary>
        /// Opens the page without a back button. The flag is assigned before SetupEventHandlers
        /// runs because that method reads it.
        /// </summary>
        public InBillSchemePage() {
            toolbar = new ReportToolBar ("In-Bill Schemes");
            IsBackAvail = false;
            SetupUserInterface();
            SetupEventHandlers();

            // When online, the report loads at once. When offline, noInternet is inserted only if
            // it is not already present, so repeated offline paths never stack duplicate views.
            if (ConnectivityService.IsConnected) {
                FetchReport ();
            } else {
                if (!MainStack.Children.Contains (noInternet))
                    MainStack.Children.Insert (LAST_POSITION, noInternet);
            }
        }
        /// <summary>
        /// Runs the same sequence as the parameterless constructor, but withBackButton decides
        /// whether the toolbar's nav image is turned into a back button.
        /// </summary>
        public InBillSchemePage(bool withBackButton) {
            toolbar = new ReportToolBar ("In-Bill Schemes");
            IsBackAvail = withBackButton;
            SetupUserInterface();
            SetupEventHandlers();

            if (ConnectivityService.IsConnected) {
                FetchReport ();
            } else {
                if (!MainStack.Children.Contains (noInternet))
                    MainStack.Children.Insert (LAST_POSITION, noInternet);
            }
        }

        /// <summary>
        /// Loads the schemes and refreshes the list. If pb is already in MainStack, a load is in
        /// progress, so a second call only shows a two-second toast and returns. This keeps
        /// repeated refresh taps from starting overlapping requests.
        /// </summary>
        private async void FetchReport() {
            if (MainStack.Children.Contains (pb)) {
                DialogService.Toast ("Please wait, another task in progress...", 2000);
            } else {
                // Clears earlier status views first, so at most one message shows after this load.
                RemoveOtherMessages ();
                MainStack.Children.Insert (LAST_POSITION, pb);
                List<InBillSchemes> response = await ReportServices.getInBillSchemes ();

                // A null result and an empty list are handled alike: pb is removed, the list is
                // emptied, and lblNoData goes in at index 2, between the header row and the list.
                if (response == null) {
                    MainStack.Children.Remove (pb);
                    lstSchemes.ItemsSource = null;
                    MainStack.Children.Insert (2, lblNoData);
                } else if (response.Count <= 0) {
                    MainStack.Children.Remove (pb);
                    // Display No Data message
                    lstSchemes.ItemsSource = null;
                    MainStack.Children.Insert (2, lblNoData);
                } else {
                    // Each element of the returned list is rendered by an InBillScheme_Item cell,
                    // which binds to the element's properties by name.
                    lstSchemes.ItemsSource = response;
                    MainStack.Children.Remove (pb);
                }
            }
        }

        /// <summary>
        /// Removes each status view only if it is present, so this can be called whatever messages
        /// are currently on screen.
        /// </summary>
        private void RemoveOtherMessages() {
            if (MainStack.Children.Contains (lblError))
                MainStack.Children.Remove (lblError);
            if (MainStack.Children.Contains (lblNoData))
                MainStack.Children.Remove (lblNoData);
            if (MainStack.Children.Contains (pb))
                MainStack.Children.Remove (pb);
            if (MainStack.Children.Contains (noInternet))
                MainStack.Children.Remove (noInternet);
        }

		/// <summary>
		/// Builds the header row and the list, then assembles MainStack. The order of MainStack's
		/// children fixes the indexes that LAST_POSITION and the index-2 insert rely on.
		/// </summary>
		private void SetupUserInterface() {
            Label lblPackDesc = new Label() {
                Text = "Scheme\nDescription",
                Style = Styles.headerText
            };

            Label lblFromDate = new Label () {
                Text = "From\nDate",
                Style = Styles.headerText
            };

            Label lblToDate = new Label () {
                Text = "To\nDate",
                Style = Styles.headerText
            };

            ValueLabel lblSlab = new ValueLabel() {
                Text = "Vol.\nSlab",
                Style = Styles.headerText,
                XAlign = TextAlignment.End
            };

            ValueLabel lblDiscount = new ValueLabel() {
                Text = "Discount",
                Style = Styles.headerText,
                XAlign = TextAlignment.End
            };

            // Uses the same width formula as InBillScheme_Item so header titles line up over row
            // values. With screen_width 400, width1 = 100 - 5 = 95 and width2 = 50 - 10 = 40,
            // giving three 95 columns and two 40 columns for a total of 365.
            double width1 = (Values.screen_width / 4) - 5;
            double width2 = (Values.screen_width / 8) - 10;

            Grid TitleRow = new Grid() {
                RowDefinitions = {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
                },
                ColumnDefinitions = {
                    new ColumnDefinition { Width = new GridLength(width1, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(width1, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(width1, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(width2, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(width2, GridUnitType.Absolute) }
                },
                BackgroundColor = Colors.titleBG
            };
            TitleRow.Children.Add(lblPackDesc, 0, 0);
            TitleRow.Children.Add(lblFromDate, 1, 0);
            TitleRow.Children.Add(lblToDate, 2, 0);
            TitleRow.Children.Add(lblSlab, 3, 0);
            TitleRow.Children.Add(lblDiscount, 4, 0);

            lstSchemes = new ListView() {
                ItemsSource = null,
                ItemTemplate = new DataTemplate(typeof(InBillScheme_Item)),
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None
            };

            // The trailing transparent BoxView reserves Values.BottomMargin of empty space below
            // the list.
            MainStack = new StackLayout() {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = {
                    toolbar,
                    TitleRow,
                    lstSchemes,
                    new BoxView () {
						Color = Color.Transparent,
						HeightRequest = Values.BottomMargin
					}
                }
            };

            Content = MainStack;
            BackgroundImage = "dashboard_bg.png";

            FenviLix.Services.GASCall.Track_App_Page ("InBill Schemes");
        }
		/// <summary>
		/// Reads the static IsBackAvail, so it must run after the constructor has assigned that
		/// flag.
		/// </summary>
		private void SetupEventHandlers() {
            if (InBillSchemePage.IsBackAvail) {
                // Any recognizers already on the nav image are cleared, so a tap pops the top
                // modal page instead of also running an earlier handler.
                toolbar.imgNav.GestureRecognizers.Clear ();
                toolbar.imgNav.Source = ImageSource.FromFile ("back.png");
                toolbar.imgNav.GestureRecognizers.Add (new TapGestureRecognizer (async (sender) => {
                    await Navigation.PopModalAsync ();
                }));
            }

            TapGestureRecognizer tapShare = new TapGestureRecognizer();
            // Tapping refresh reloads when online, and FetchReport's own busy check ignores taps
            // during a load. When offline, it adds the noInternet view once at LAST_POSITION.
            tapShare.Tapped += (sender, e) => {
                if(ConnectivityService.IsConnected) {
                    DialogService.Toast("Refreshing In-Bill Schemes", 2000);
                    FetchReport();
                } else {
                    if (!MainStack.Children.Contains (noInternet))
                        MainStack.Children.Insert (LAST_POSITION, noInternet);
                }
            };
            toolbar.imgRefresh.GestureRecognizers.Add(tapShare);
        }
    }
}
