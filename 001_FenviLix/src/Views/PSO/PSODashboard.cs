/*
 * Home screen for a PSO user. It shows up to three image tiles (place, approve and track order)
 * chosen by constructor flags, and tapping a tile opens a modal page. Construction runs in a fixed
 * order: open the SQLite connection, create the toolbar, optionally start session validation when
 * flag is "0", store the flags, build the UI, wire the tap handlers, then empty the cached
 * payment-term, STP and contractor tables. Session expiry and manual logout share one cleanup:
 * clear the static DealerInfo and Values fields, empty the same three tables, and replace MainPage
 * with a login page inside a new NavigationPage.
 */
using FenviLix.Models.HybrisDataModels;
using FenviLix.Services;
using SQLite;
using System;
using Xamarin.Forms;

namespace FenviLix.Views.PSO
{
    public class PSODashboard : ContentPage
    {
        /// <summary>
        /// Created in the constructor before SetupUserInterface places it in mainContainer and
        /// SetupEventHandler hooks its imgLogout.
        /// </summary>
        public ToolBar toolbar;
        public StackLayout mainContainer;
        /// <summary>
        /// Transparent spacer, 25 units high, that heads every tile layout.
        /// </summary>
        BoxView bv;
        SQLiteConnection db;
        public Image imgPlace;
        public Image imgApprove;
        public Image imgTrack;
        public Image imglogo;
        StackLayout navigation;
        /// <summary>
        /// SetupUserInterface reads these to pick the tiles, so they must be set before it runs;
        /// changing them later does not alter the layout.
        /// </summary>
        bool isPlaceOrder;
        bool isApproveOrder;
        bool isTrackOrder;

        /// <summary>
        /// flag is compared only to the string "0"; any other value, including null, skips session
        /// validation.
        /// </summary>
        public PSODashboard(bool PlaceOrderFlag, bool ApproveOrderFlag, bool TrackOrderFlag,string flag)
        {
            db = DependencyService.Get<ISQLite>().GetConnection();
            toolbar = new ToolBar();
            // getDetails is async void and is not awaited, so the constructor carries on building
            // the page while the PSO check runs. Its outcome can replace MainPage after this page
            // is already shown.
            if (flag == "0")
            {
                getDetails();
            }
            
            // These assignments must come before SetupUserInterface, because the tile choice reads
            // these fields.
            isPlaceOrder = PlaceOrderFlag;
            isApproveOrder = ApproveOrderFlag;
            isTrackOrder = TrackOrderFlag;
            SetupUserInterface();
            // Runs after SetupUserInterface because it attaches recognizers to toolbar, imgPlace,
            // imgApprove and imgTrack, which must already exist.
            SetupEventHandler();

            // Empties the three cached tables so no dealer-specific lookups from an earlier
            // selection remain. Any exception is caught and ignored, so the page still opens.
            try
            {
                db.DeleteAll<PaymentTerms>();
                db.DeleteAll<STPData>();
                db.DeleteAll<ContractorData>();
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Shows a loading dialog around the PSO lookup. Only a null result combined with
        /// Values.invalid_user forces logout; a null result alone leaves the user on this page.
        /// </summary>
        async void getDetails()
        {
            DialogService.ShowLoading("Validating user.");

            PSODetails pso1 = await OCCServices.getPSODetails();

            DialogService.HideLoading();
            if (pso1 == null && Values.invalid_user)
            {
                // Cleanup runs only if the platform logout reports success; otherwise nothing is
                // cleared and no message is shown.
                if (DependencyService.Get<ILoginInterface>().logout())
                {
                    DealerInfo.dealerType = "";
                    DealerInfo.dealerCode = "";
                    DealerInfo.displayName = "";
                    DealerInfo.contractorCode = "";
                    DealerInfo.plantCode = "";
                    DealerInfo.territoryCode = "";
                    DealerInfo.paymentTermCode = "";
                    DealerInfo.stpCode = "";
                    DealerInfo.stpName = "";
                    Values.PSOCart_ID = "";
                    DealerInfo.stpPlant = "";
                    // Reset so the invalid-user state does not carry into the next login.
                    Values.invalid_user = false;
                    db.DeleteAll<STPData>();
                    db.DeleteAll<ContractorData>();
                    db.DeleteAll<PaymentTerms>();
                    DialogService.Toast("Session timeout. Please login again.", 1000);
                    // Replacing MainPage discards this page and its modal stack instead of pushing
                    // login on top of them.
                    Application.Current.MainPage = new NavigationPage(new frmLogin());
                }
                
            }
        }

        /// <summary>
        /// Attaches one TapGestureRecognizer per image; each handler runs on every tap of its
        /// image.
        /// </summary>
        async void SetupEventHandler()
        {

            var tgr_LogOut = new TapGestureRecognizer();
            // Asks for confirmation first; answering No leaves everything as it was.
            tgr_LogOut.Tapped += async (object sender, EventArgs e) =>
            {

                var isAnswer = await this.DisplayAlert("Alert", "Do you really want to Logout?", "Yes, Logout", "No");

                if (isAnswer)
                {
                    if (DependencyService.Get<ILoginInterface>().logout())
                    {
                        DealerInfo.dealerType = "";
                        DealerInfo.dealerCode = "";
                        DealerInfo.displayName = "";
                        DealerInfo.contractorCode = "";
                        DealerInfo.plantCode = "";
                        DealerInfo.territoryCode = "";
                        DealerInfo.paymentTermCode = "";
                        DealerInfo.stpCode = "";
                        DealerInfo.stpName = "";
                        Values.PSOCart_ID = "";
                        DealerInfo.stpPlant = "";
                        Values.invalid_user = false;
                        db.DeleteAll<STPData>();
                        db.DeleteAll<ContractorData>();
                        db.DeleteAll<PaymentTerms>();
                        DialogService.Toast("Logout successful", 1000);
                        Application.Current.MainPage = new NavigationPage(new frmLogin());
                    }
                    else
                    {
                        DialogService.Toast("Logout unsuccessful!", 1000);
                    }


                }

            };

            toolbar.imgLogout.GestureRecognizers.Add(tgr_LogOut);
            
            var tgr_place = new TapGestureRecognizer();
            tgr_place.Tapped += async (object sender, EventArgs e) =>
            {
                // Each tap builds a new DealerDetail and shows it modally over the dashboard.
                Navigation.PushModalAsync(new DealerDetail());
            };
            imgPlace.GestureRecognizers.Add(tgr_place);

            var tgr_track = new TapGestureRecognizer();
            tgr_track.Tapped += async (object sender, EventArgs e) =>
            {
                Navigation.PushModalAsync(new TrackOrder());
            };
            imgTrack.GestureRecognizers.Add(tgr_track);


            var tgr_Approve = new TapGestureRecognizer();
            tgr_Approve.Tapped += async (object sender, EventArgs e) =>
            {
                Navigation.PushModalAsync(new ApproveOrder());
            };
            imgApprove.GestureRecognizers.Add(tgr_Approve);
        }

        //============== set method for all UI ==========================
        private void SetupUserInterface()
        {
            imglogo = new Image
            {
                Source =ImageSource.FromFile("saralapp_logo"),
                HorizontalOptions = LayoutOptions.Center
            };

            // All three tiles are built whatever the flags, so SetupEventHandler can attach to
            // them even when a tile is left out of the layout.
            imgPlace = new Image
            {
                Source = ImageSource.FromFile("place_order_tile.png"),
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            imgApprove = new Image
            {
                Source = ImageSource.FromFile("approve_order.png"),
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            imgTrack = new Image
            {
                Source = ImageSource.FromFile("track_order.png"),
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            bv = new BoxView
            {
                Color = Color.Transparent,
                HeightRequest = 25,
            };
            // The chain covers all eight flag combinations, and children always appear in the
            // order place, approve, track. For example, flags (false, true, true) give bv,
            // imgApprove, imgTrack. The final else is reached only when all three flags are false,
            // leaving just the spacer.
            if (isPlaceOrder == true && isApproveOrder == true && isTrackOrder == true)
            {
                navigation = new StackLayout()
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Children =
                    {
                        bv,
                        imgPlace,
                        imgApprove,
                        imgTrack
                        
                    }
                };
            }
            else if (isPlaceOrder == true && isApproveOrder == true && isTrackOrder == false)
            {
                navigation = new StackLayout()
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Children =
                    {
                        bv,
                        imgPlace,
                        imgApprove
                    }
                };
            }
            else if (isPlaceOrder == true && isApproveOrder == false && isTrackOrder == true)
            {
                navigation = new StackLayout()
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Children =
                    {
                         bv,
                        imgPlace,
                        imgTrack
                    }
                };
            }
            else if (isPlaceOrder == false && isApproveOrder == true && isTrackOrder == true)
            {
                navigation = new StackLayout()
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Children =
                    {
                         bv,
                        imgApprove,
                        imgTrack
                    }
                };
            }
            else if (isPlaceOrder == true && isApproveOrder == false && isTrackOrder == false)
            {
                navigation = new StackLayout()
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Children =
                    {
                         bv,
                        imgPlace
                    }
                };
            }
            else if (isPlaceOrder == false && isApproveOrder == true && isTrackOrder == false)
            {
                navigation = new StackLayout()
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Children =
                    {
                         bv,
                        imgApprove
                    }
                };
            }
            else if (isPlaceOrder == false && isApproveOrder == false && isTrackOrder == true)
            {
                navigation = new StackLayout()
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Children =
                    {
                         bv,
                        imgTrack
                    }
                };
            }
            else
            {
                navigation = new StackLayout()
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Children =
                    {
                         bv
                    }
                };
            }

            // The toolbar sits above the tile column, and the container fills and expands
            // vertically.
            mainContainer = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    toolbar,
                    navigation,
                }
            };

            // Content is assigned only after navigation has been chosen, so the page shows the
            // finished layout.
            Content = mainContainer;
            //set background view of the dashboard screen
            BackgroundImage = "dashboard_bg.png";
        }
    }
}
