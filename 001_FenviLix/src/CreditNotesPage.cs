/*
 * Shows credit notes for a chosen date range, with a header row of reason code, count and amount,
 * and opens the notes behind a row when that row is tapped. The constructor builds the layout and
 * wires the handlers, then loads data: online it calls FetchReport with the default range, offline
 * it calls ShowOfflineReport and shows the noInternet banner. The GO button and the toolbar
 * refresh icon both lead back to FetchReport. FetchReport asks the view model for data and then
 * adds or removes status views in MainStack. The list reads the view model's CreditNotes through
 * the page's BindingContext.
 */
using System;
using Xamarin.Forms;
using System.Collections.Generic;
using SQLite;

namespace FenviLix
{
    public class CreditNotesPage : BaseReportPage
    {
        ListView lstCreditNotes;

        /// <summary>
        /// Both pickers are capped at today; FilterResult reads their Date values and checks them
        /// again.
        /// </summary>
        MyDatePicker pkrFrom, pkrTo;
        /// <summary>
        /// The status views are inserted into this stack by index, so those indexes depend on the
        /// order of Children set in SetupUserInterface.
        /// </summary>
        StackLayout MainStack;

        Label lblLastUpdated;
        Button btnGo;

        private CreditNoteViewModel _viewModel;
        private SQLiteConnection conn;

        /// <summary>
        /// Index 4 puts a status view between lstCreditNotes (3) and lblLastUpdated, with toolbar,
        /// grdDate and stackHeaders before them.
        /// </summary>
        int LAST_POSITION = 4;
        string LAST_UPDATED_MSG = "Last Updated On : ";

        public CreditNotesPage()
		{
            toolbar = new ReportToolBar("Credit Notes");

            _viewModel = new CreditNoteViewModel();
            // The view model is set as BindingContext before SetupUserInterface runs, so the
            // "CreditNotes" binding on the list resolves against it.
            BindingContext = _viewModel;

            SetupUserInterface();
            SetupEventHandlers();

            // SetupUserInterface must run before this check, because both branches use pkrFrom,
            // pkrTo and MainStack.
            if (ConnectivityService.IsConnected)
            {
                FetchReport(pkrFrom.Date, pkrTo.Date);
            }
            else
            {
                ShowOfflineReport();
                MainStack.Children.Insert(LAST_POSITION, noInternet);
            }
        }

        /// <summary>
        /// Loads the locally stored report into the view model; the list then shows it through the
        /// CreditNotes binding.
        /// </summary>
        async void ShowOfflineReport()
        {
            await _viewModel.GetLocalReport();

            List<CreditNoteMaster> summaryData = _viewModel.CreditNotes;
        }

        /// <summary>
        /// Fetches credit notes for the given range and shows the matching status: a toast on a
        /// null result, the no-data label on an empty list, and nothing extra when rows come back.
        /// </summary>
        async void FetchReport(DateTime fromDate, DateTime toDate)
        {
            // Loading guards against a second fetch starting while one is still running, for
            // example a refresh tap during a GO request; the extra request is dropped with a
            // toast.
            if (Loading)
            {
                DialogService.Toast("Please wait, Loading in progress...", 2000);
                return;
            }

            Loading = true;
            // The progress view stays in the stack until RemoveOtherMessages runs after the await.
            MainStack.Children.Insert(LAST_POSITION, pb);

            await _viewModel.getCreditNotes(fromDate, toDate);
            List<CreditNoteMaster> summaryData = _viewModel.CreditNotes;
            // Status views are cleared before any new one is inserted, so the index used below
            // counts only the six base children.
            RemoveOtherMessages();

            Loading = false;

            if (summaryData == null)
            {
                // A null list is read as a service failure, which is kept apart from a valid but
                // empty result.
                DialogService.Toast(Strings.SERVICE_ERROR_MSG, 2000);
                return;
            }
            else if (summaryData.Count == 0)
            {
                // Index 2 puts the no-data label just under the date grid, above the column
                // headers.
                MainStack.Children.Insert(2, lblNoData);
            }
        }

        /// <summary>
        /// Each view is removed only if present, so calling this with no status views shown does
        /// nothing.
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
            Title = "Credit Notes";

            // Two date columns at 40% and a button column at 20%, each less 10; on a 360-wide
            // screen that is 134, 134 and 62.
            double gridWidth = Values.screen_width * 0.4 - 10;
            double fixedWidth = Values.screen_width * 0.2 - 10;

            Style DatePickerStyle = new Style(typeof(Picker))
            {
                Setters =
                {
                    new Setter{ Property = VisualElement.WidthRequestProperty, Value = gridWidth },
                    new Setter{ Property = VisualElement.HeightRequestProperty, Value = 30 },
                    new Setter{Property = View.VerticalOptionsProperty, Value=LayoutOptions.Center},
                }
            };

            Label lblDateFrom = new Label
            {
                Text = "From Date :",
                FontSize = Values.SmallFont,
                VerticalOptions = LayoutOptions.Center
            };

            pkrFrom = new MyDatePicker
            {
                Style = DatePickerStyle,
                MaximumDate = DateTime.Now,
                Format = Values.DateFormat,
                Date = DateTime.Now.AddMonths(-1),
            };

            Label lblDateTo = new Label
            {
                Text = "To Date :",
                FontSize = Values.SmallFont,
                VerticalOptions = LayoutOptions.Center
            };

            pkrTo = new MyDatePicker
            {
                Style = DatePickerStyle,
                MaximumDate = DateTime.Now,
                Format = Values.DateFormat,
                Date = DateTime.Now
            };

            btnGo = new Button
            {
                Text = "GO",
                FontSize = Values.SmallFont,
                TextColor = Color.White,
                BackgroundColor = Colors.goColor,
            };

            var grdDate = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                RowDefinitions =
                {
                    new RowDefinition{ Height = GridLength.Auto },
                    new RowDefinition{ Height = GridLength.Auto }
                    },
                ColumnDefinitions =
                    {
                        new ColumnDefinition{Width = new GridLength(gridWidth,GridUnitType.Absolute) },
                        new ColumnDefinition{Width = new GridLength(gridWidth,GridUnitType.Absolute) },
                        new ColumnDefinition{ Width = new GridLength(fixedWidth,GridUnitType.Absolute) }
                    },
                RowSpacing = 0
            };

            grdDate.Children.Add(lblDateFrom, 0, 0);
            grdDate.Children.Add(lblDateTo, 1, 0);
            grdDate.Children.Add(pkrFrom, 0, 1);
            grdDate.Children.Add(pkrTo, 1, 1);
            // Labels sit in row 0 over their pickers in row 1; GO shares row 1 in the narrow third
            // column.
            grdDate.Children.Add(btnGo, 2, 1);

            Label lblHeader1 = new Label
            {
                Text = "Reason Code",
                Style = Styles.headerText
            };

            Label lblHeader2 = new Label
            {
                Text = "Count",
                Style = Styles.headerText
            };

            Label lblHeader3 = new Label
            {
                Text = "Amount",
                Style = Styles.headerText
            };

            var grdHeaders = new Grid
            {
                BackgroundColor = Colors.titleBG,
                RowDefinitions =
                {
                    new RowDefinition{ Height = 20 },

                },
            };

            grdHeaders.Children.Add(lblHeader1, 0, 0);
            grdHeaders.Children.Add(lblHeader2, 1, 0);
            grdHeaders.Children.Add(lblHeader3, 2, 0);

            var stackHeaders = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 4),
                BackgroundColor = Color.White,
                Orientation = StackOrientation.Vertical,
                Children = {
                    grdHeaders
                }
            };

            lstCreditNotes = new ListView
            {
                SeparatorVisibility = SeparatorVisibility.None
            };

            // The path "CreditNotes" binds to the view model set as BindingContext in the
            // constructor.
            lstCreditNotes.SetBinding(ListView.ItemsSourceProperty, "CreditNotes");
            lstCreditNotes.ItemTemplate = new DataTemplate(typeof(CrediNoteMaster_Item));
            lstCreditNotes.HasUnevenRows = true;


          
            lblLastUpdated = new Label
            {
                FontSize = Values.SmallFont,
                TextColor = Color.Black
            };


            // This child order fixes the indexes used for the status views: noInternet and pb go
            // in at 4, lblNoData at 2.
            MainStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = {
                    toolbar,
                    grdDate,
                    stackHeaders,
                    lstCreditNotes,
                    lblLastUpdated,
                    new BoxView { Color = Color.Transparent, HeightRequest = Values.BottomMargin }
                }
            };

            Content = MainStack;
            BackgroundImage = "dashboard_bg.png";

            Services.GASCall.Track_App_Page(this.Title);
         }


        void SetupEventHandlers()
        {
            btnGo.Clicked += FilterResult;

            // Only CreditNoteMaster rows open the detail page; any other tapped item is ignored.
            lstCreditNotes.ItemTapped += delegate (object sender, ItemTappedEventArgs e)
            {
                CreditNoteMaster item = e.Item as CreditNoteMaster;
                if (item == null)
                    return;

                // The detail page gets the row's own CreditNotes list and its ReasonCode, so it
                // needs no new fetch.
                var detailPage = new CreditNoteItemsPage(item.CreditNotes, item.ReasonCode);

                Navigation.PushModalAsync(detailPage);
            };

            TapGestureRecognizer getRefresh = new TapGestureRecognizer();
            // A refresh reuses the current picker dates and goes straight to FetchReport, skipping
            // the range checks that FilterResult makes.
            getRefresh.Tapped += delegate
            {
                if (ConnectivityService.IsConnected)
                {
                    DialogService.Toast("Refreshing Credit Notes", 2000);

                    FetchReport(pkrFrom.Date, pkrTo.Date);
                }
                else
                {
                    // The Contains check stops the banner from being inserted a second time on
                    // repeated taps.
                    if (!MainStack.Children.Contains(noInternet))
                    {
                        MainStack.Children.Insert(LAST_POSITION, noInternet);
                    }
                }
            };

            toolbar.imgRefresh.GestureRecognizers.Add(getRefresh);
        }

        /// <summary>
        /// Runs the checks in order: no date after today, From not after To, and a span of at most
        /// 31 days. Only a range that passes all three is fetched online or loaded offline.
        /// </summary>
        void FilterResult(object sender, EventArgs e)
        {
            var fromDate = pkrFrom.Date;
            var toDate = pkrTo.Date;

            if (toDate > DateTime.Now.Date || fromDate > DateTime.Now.Date)
            {
                DialogService.WarnToast("Warning", "Date cannot be greater than today!", 3000);
            }
            else if (toDate < fromDate)
            {
                DialogService.WarnToast("Warning", Strings.FRM_TO_DATE_ERROR, 3000);
            }
            else if ((toDate - fromDate).TotalDays <= 31)
            {
                if (ConnectivityService.IsConnected)
                {
                    FetchReport(pkrFrom.Date, pkrTo.Date);
                }
                else
                {
                    ShowOfflineReport();
                    if (!MainStack.Children.Contains(noInternet))
                    {
                        MainStack.Children.Insert(LAST_POSITION, noInternet);
                    }
                }
            }
            else
            {
                DialogService.WarnToast("Warning", Strings.DAYS_DIFF_ERROR1, 3000);
            }
        }

    }
}
