/*
 * Builds the app shell: a master-detail page whose drawer lists menu categories and whose detail
 * area is a navigation page around one reused DetailPage. Picking a category either opens a page
 * (modal for stock check, ordering, cart and project sales) or swaps the drawer for a sub-menu
 * page built from that category's SubMenus. Picking a sub-item creates its TargetType page by
 * reflection and makes it the detail. Dispatch compares titles to string literals, so the titles
 * in MenuCategoryData and in the handlers must match exactly. A tap on the sub-menu header brings
 * back the main menu.
 */
using System;
using System.Collections.Generic;
using FenviLix.Views.Reports;
using FenviLix.Views.Reports.Pending_Orders;
using Xamarin.Forms;

namespace FenviLix
{
    public class frmMain : MasterDetailPage
    {
        private MasterPage menuPage;
        private DetailPage detailPage;
        /// <summary>
        /// Static handle to the most recently built shell; each construction overwrites it.
        /// </summary>
        public static frmMain Instance;

        /// <summary>
        /// Each recognizer is created once per shell. backClick is reused for every sub-menu header
        /// this shell creates.
        /// </summary>
        private TapGestureRecognizer menuClick = new TapGestureRecognizer();
        private TapGestureRecognizer backClick = new TapGestureRecognizer();

        public frmMain()
        {

            Instance = this;

            menuPage = new MasterPage();

            menuPage.Menu.ItemSelected += MenuPage_Menu_ItemSelected;
            this.Master = menuPage;

            detailPage = new DetailPage();

            menuClick.Tapped += ToggleDrawer;
            // Tapping the detail toolbar's menu image opens or closes the drawer through
            // ToggleDrawer.
            detailPage.toolbar.imgMenu.GestureRecognizers.Add(menuClick);

            // detailPage is kept in a field and wrapped in a new NavigationPage when HOME or a
            // dashboard or alerts item is chosen, so the same object and its state are reused.
            this.Detail = new NavigationPage(detailPage);

        }

        void MenuPage_Menu_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            MenuCategory item = e.SelectedItem as MenuCategory;
            // The as cast gives null for a deselection. This early return also absorbs the extra
            // ItemSelected event raised when SelectedItem is reset just below.
            if (item == null) return;

            // Clearing the selection lets the same category be chosen again, because ItemSelected
            // fires only when the selection changes.
            menuPage.Menu.SelectedItem = null;


            // The comparisons are case-sensitive against the literals in MenuCategoryData. A title
            // that matches none of them falls to the final else branch.
            if (item.Title == "HOME")
            {
                this.Detail = new NavigationPage(detailPage);
                this.IsPresented = false;
            }

            else if(item.Title == "Stock Check")
            {
                // The drawer closes first. The modal push runs asynchronously and is not awaited
                // here.
                IsPresented = false;
                OpenStockChecking();
            }
            else if (item.Title == "Place Order")
            {
                // Until Values.isParentSisterLoaded is true, a please-wait toast is shown with an
                // argument of 2000 and the method returns. The drawer stays open and no page is
                // pushed.
                if(Values.isParentSisterLoaded == false)
                {DialogService.Toast(Strings.PLEASE_WAIT_MSG, 2000); return; }

                IsPresented = false;
                OpenOrderbookingPage();
            }
            else if (item.Title == "View Cart")
            {
                if (Values.isParentSisterLoaded == false)
                { DialogService.Toast(Strings.PLEASE_WAIT_MSG, 2000); return; }

                // PushModalAsync is not awaited, so the drawer is closed while the push may still
                // be running.
                Navigation.PushModalAsync(new OrderCartPage());
                IsPresented = false;
            }
            else if (item.Title == "Project Sales Order")
            {

                // Unlike Place Order and View Cart, this branch has no isParentSisterLoaded check.
                Navigation.PushModalAsync(new PSDashboardDetail());
                IsPresented = false;
            }

            else
            {
                // Any other title is treated as an expandable category. Its SubMenus list becomes
                // the drawer content and its title becomes the header.
                var sub_menu_page = new SubMasterPage(item.SubMenus, item.Title);

                sub_menu_page.lstSubMenu.ItemSelected += SubMaster_lstSubMenu_ItemSelected;
                // The same backClick recognizer gets another Tapped subscription and is attached
                // to each new header. BackClick_Tapped only assigns Master, so running it again
                // gives the same result.
                backClick.Tapped += BackClick_Tapped;

                sub_menu_page.lytHeader.GestureRecognizers.Add(backClick);

                menuPage.Menu.SelectedItem = null;

                // Replacing Master swaps the drawer content in place. IsPresented is left
                // unchanged, so the drawer stays open for picking a sub-item.
                this.Master = sub_menu_page;
            }
        }

        /// <summary>
        /// async void: callers cannot await it, and an exception from the push is not handed back
        /// to them.
        /// </summary>
        private async void OpenOrderbookingPage()
        {
            await Navigation.PushModalAsync(new OrderMainPage());
        }


        private async void OpenStockChecking()
        {
            await Navigation.PushModalAsync(new CheckStock());
        }

        void SubMaster_lstSubMenu_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // The sub-menu selection is never cleared, so choosing the already selected item again
            // raises no event.
            var item = e.SelectedItem as SubMenuItem;
            if (item == null) return;

            // DASHBOARD and ALERTS set the touched icon on their own tab and the plain icon on the
            // other two tabs, then swap the content view.
            if(item.Title == "DASHBOARD")
            {
                //Dashboard Selected
                detailPage.imgAlerts.Source = ImageSource.FromFile("alert.png");
                detailPage.imgReports.Source = ImageSource.FromFile("report.png");
                detailPage.imgDashboard.Source = ImageSource.FromFile("dashboard_touch.png");

                
                // Removing and inserting at index 4 keeps the other children in place. RemoveAt
                // throws if mainContainer has fewer than five children.
                detailPage.mainContainer.Children.RemoveAt(4);
                detailPage.mainContainer.Children.Insert(4, DetailPage.Dashboard);

                Values.ActivePage = Values.Page.Dashboard;

                Detail = new NavigationPage(detailPage);

            }
            else if(item.Title == "ALERTS")
            {
                //Alerts Selected
                detailPage.imgAlerts.Source = ImageSource.FromFile("alerts_touch.png");
                detailPage.imgReports.Source = ImageSource.FromFile("report.png");
                detailPage.imgDashboard.Source = ImageSource.FromFile("dashboard.png");

                detailPage.mainContainer.Children.RemoveAt(4);
                detailPage.mainContainer.Children.Insert(4, DetailPage.Alerts);

                Values.ActivePage = Values.Page.Alerts;

                Detail = new NavigationPage(detailPage);

            }

            // Every non-null item reaches this step, including DASHBOARD and ALERTS, so Detail
            // ends as a new instance of TargetType. Activator.CreateInstance needs a public
            // parameterless constructor, and the cast throws InvalidCastException if the type is
            // not a Page.
            Page page = (Page)Activator.CreateInstance(item.TargetType);

            Detail = new NavigationPage(page);
            // The drawer closes, but Master stays the sub-menu page until its header is tapped.
            IsPresented = false;
        }

        void BackClick_Tapped(object sender, EventArgs e)
        {
            // Restores the original menu page. A new sub-menu page is built on the next category
            // selection.
            Master = menuPage;
        }

        void NavigateTo(object sender, ItemTappedEventArgs e)
        {
        }

        void ToggleDrawer(object sender, EventArgs e)
        {
            IsPresented = !IsPresented;
        }
    }

    /// <summary>
    /// Main drawer page: a header showing DealerInfo.displayName above the category list.
    /// </summary>
    public class MasterPage : ContentPage
    {

        public ListView Menu;
        private Label username;

        public MasterPage()
        {
            // MasterDetailPage requires the Master page to have a Title, so it is set before this
            // page becomes Master.
            Title = "FenviLix";


            // Must run before the next line, which writes to the username label this call creates.
            SetupUserInterface();

            username.Text = DealerInfo.displayName;
        }

        void SetupUserInterface()
        {
            BackgroundColor = Color.White;

            var icon = new Image { Source = ImageSource.FromFile("user.png") };
            icon.HeightRequest = WidthRequest = 25;

            username = new Label { TextColor = Colors.orange, VerticalOptions = LayoutOptions.Center, YAlign = TextAlignment.Center };

            var nameContainer = new StackLayout
            {
                Padding = new Thickness(20),
                BackgroundColor = Color.White,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,

                Children = { icon, username }
            };

            // The category list is built once per MasterPage, so DealerInfo is read only at
            // construction. Later changes to the dealer type or sales office do not change the
            // menu.
            var masterPageItems = new MenuCategoryData();

            // Public so frmMain can subscribe to ItemSelected.
            Menu = new ListView
            {
                ItemTemplate = new DataTemplate(typeof(MenuCategory_Item)),
                ItemsSource = masterPageItems,
                SeparatorVisibility = SeparatorVisibility.None,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var menuPanel = new StackLayout { Spacing = 0, VerticalOptions = LayoutOptions.FillAndExpand, Children = { nameContainer, Menu } };

            Content = menuPanel;
        }

        void SetupEventHandlers()
        {



        }

    }

    /// <summary>
    /// Row template for a menu category: an icon, a title, and an arrow shown only when the bound
    /// IsExpandable is true.
    /// </summary>
    public class MenuCategory_Item : ViewCell
    {

        public MenuCategory_Item()
        {
            var icon = new Image();
            icon.SetBinding(Image.SourceProperty, "IconSource");

            var iconContainer = new ContentView { VerticalOptions = LayoutOptions.Center, Content = icon};

            var title = new Label { FontSize = Values.SmallFont, TextColor = Color.Black };
            title.SetBinding(Label.TextProperty, new Binding("Title"));

            var titleContainer = new ContentView { Padding = new Thickness(20, 0, 0, 0), VerticalOptions = LayoutOptions.Center, Content = title };

            var expand_icon = new Image { Source = ImageSource.FromFile("expandable_arrow.png") };
            // EndAndExpand pushes the arrow to the right edge of the horizontal row.
            expand_icon.HorizontalOptions = LayoutOptions.EndAndExpand;
            expand_icon.SetBinding(Image.IsVisibleProperty, "IsExpandable");

            var footer =  new FooterStack
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10, 8,5, 8),
                Children = { iconContainer, titleContainer, expand_icon }
            };



            this.View = footer;
        }
    }


    /// <summary>
    /// Menu content in display order. Each Title is also the key that frmMain's selection handler
    /// compares against.
    /// </summary>
    public class MenuCategoryData : List<MenuCategory>
    {

        public MenuCategoryData()
        {
            // HOME has no SubMenus. frmMain handles it by title before the sub-menu branch is
            // reached.
            Add(new MenuCategory { Title = "HOME", IconSource = "menu_dashboard_ontouch.png", IsExpandable = false});

            Add(new MenuCategory
            {
                Title = "My Transaction History",
                IconSource = "menu_credit_notes_ontouch.png",
                SubMenus = getTransactionReports(),
                IsExpandable = true
            });

            Add(new MenuCategory
            {
                Title = "My Reports",
                IconSource = "menu_order.png",
                SubMenus = getReporSubMenu(),
                IsExpandable = true
            });

            Add(new MenuCategory { Title = "My Complaints", IconSource = "menu_my_complaints.png", SubMenus = getComplaints(), IsExpandable = true });

            Add(new MenuCategory { Title = "Stock Check", IconSource = "view_template.png", IsExpandable = false });
            Add(new MenuCategory { Title = "Place Order", IconSource = "menu_place_order.png", IsExpandable = false });
            Add(new MenuCategory { Title = "View Cart", IconSource = "menu_place_order.png", IsExpandable = false });

            // Project Sales Order is listed only when the dealer type is PROJECT_SALES and the
            // sales office equals one of sixteen codes; any other combination leaves it out.
            if(DealerInfo.dealerType == "PROJECT_SALES")
            {
                if(DealerInfo.salesOffice == "1548" || DealerInfo.salesOffice == "1549" || DealerInfo.salesOffice == "1550" ||
                    DealerInfo.salesOffice == "1551" || DealerInfo.salesOffice == "1588" || DealerInfo.salesOffice == "1589" ||
                    DealerInfo.salesOffice == "1613" || DealerInfo.salesOffice == "1545" || DealerInfo.salesOffice == "1547" ||
                    DealerInfo.salesOffice == "1552" || DealerInfo.salesOffice == "1553" || DealerInfo.salesOffice == "1554" ||
                    DealerInfo.salesOffice == "1582" || DealerInfo.salesOffice == "1584" || DealerInfo.salesOffice == "1654" ||
                    DealerInfo.salesOffice == "1556")
                {
                    Add(new MenuCategory { Title = "Project Sales Order", IconSource = "menu_project_sales.png", IsExpandable = false });
                }


            }

            
        }

        List<SubMenuItem> getDashboardSubMenu()
        {
            return new List<SubMenuItem>()
            {
                new SubMenuItem {Title = "DASHBOARD", IconSource = "menu_dashboard_ontouch.png" , TargetType = typeof(DetailPage)},
                new SubMenuItem {Title = "ALERTS", IconSource = "menu_alert_ontouch.png", TargetType = typeof(DetailPage)},
            };
        }

        /// <summary>
        /// Each builder returns a fresh list. TargetType is the page frmMain creates by reflection
        /// when that row is chosen.
        /// </summary>
        List<SubMenuItem> getReporSubMenu()
        {
            return new List<SubMenuItem>()
            {
                new SubMenuItem {Title = "ORDER", IconSource = "menu_order.png", TargetType = typeof(OrderPage) },
                new SubMenuItem {Title = "PENDING ORDERS", IconSource = "menu_order.png", TargetType = typeof(PendingOrderPage) },
                new SubMenuItem {Title = "SALES REPORT", IconSource = "menu_sales_report_ontouch.png" , TargetType = typeof(SalesReportPage)},
                new SubMenuItem {Title = "ACCOUNT STATEMENT", IconSource = "menu_acc_statement.png", TargetType = typeof(AccountStatementPage)},
                new SubMenuItem {Title = "SCHEMES", IconSource =  "menu_schemes_ontouch.png", TargetType = typeof(SchemesPage)},
                new SubMenuItem {Title = "IN-BILL SCHEMES", IconSource =  "menu_inbill_scheme_ontouch.png", TargetType = typeof(InBillSchemePage)},
            };
        }


        List<SubMenuItem> getComplaints()
        {
            return new List<SubMenuItem>()
            {
                new SubMenuItem {Title = "Product Complaints", IconSource = "menu_my_complaints.png" , TargetType = typeof(ProductComplaintsPage)},
                new SubMenuItem {Title = "Colour World Complaints", IconSource = "menu_my_complaints.png", TargetType = typeof(ColorComplaintsPage) },
                new SubMenuItem {Title = "DHC Issues", IconSource = "menu_my_complaints.png", TargetType = typeof(DHCIssuesPage) },
            };
        }
        List<SubMenuItem> getTransactionReports()
        {
            return new List<SubMenuItem>()
            {
                    new SubMenuItem {Title = "CREDIT NOTES", IconSource = "menu_credit_notes_ontouch.png", TargetType = typeof(CreditNotesPage) },
                    new SubMenuItem {Title = "DEBIT NOTES", IconSource = "menu_debit_notes_ontouch.png", TargetType = typeof(DebitNotesPage) },
                    new SubMenuItem {Title = "MATERIAL RETURN", IconSource = "menu_material_return_ontouch.png", TargetType = typeof(MaterialReturnPage) },
             };
        }

    }

    /// <summary>
    /// Drawer page for one category's sub-items, topped by a header that taps back to the main
    /// menu.
    /// </summary>
    public class SubMasterPage : ContentPage
    {
        public ListView lstSubMenu;
        public StackLayout lytHeader;

        /// <summary>
        /// title defaults to FenviLix and also fills the header label. Setting Title meets the
        /// Master title requirement when this page becomes Master.
        /// </summary>
        public SubMasterPage(List<SubMenuItem> items, string title = "FenviLix")
        {
            Title = title;

            var back_icon = new Image { Source = ImageSource.FromFile("back.png") }; 
            back_icon.HeightRequest = WidthRequest = 25;

            var header_title = new Label { Text = title, TextColor = Colors.orange, VerticalOptions = LayoutOptions.Center, YAlign = TextAlignment.Center, FontAttributes = FontAttributes.Bold};
           
            // Public so frmMain can attach the back-tap recognizer.
            lytHeader = new StackLayout
            {
                Padding = new Thickness(20),
                BackgroundColor = Color.White,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,

                Children = { back_icon, header_title }
            };


            lstSubMenu = new ListView
            {
                ItemTemplate = new DataTemplate(typeof(SubMenu_Item)),
                ItemsSource = items,
                SeparatorVisibility = SeparatorVisibility.None
            };

            var menuPanel = new StackLayout { Spacing = 0, Children = { lytHeader, lstSubMenu } };

            Content = menuPanel;


            BackgroundColor = Color.White;
        }
    }

    /// <summary>
    /// Sub-item row with the same layout as MenuCategory_Item but no expand arrow.
    /// </summary>
    public class SubMenu_Item : ViewCell
    {
        public SubMenu_Item()
        {
            var icon = new Image();
            icon.SetBinding(Image.SourceProperty, "IconSource");

            var iconContainer = new ContentView { VerticalOptions = LayoutOptions.Center, Content = icon };

            var title = new Label { FontSize = Values.SmallFont, TextColor = Color.Black };
            title.SetBinding(Label.TextProperty, new Binding("Title"));

            var titleContainer = new ContentView { Padding = new Thickness(20, 0, 0, 0), VerticalOptions = LayoutOptions.Center, Content = title };

           

            var footer = new FooterStack
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10, 8, 5, 8),
                Children = { iconContainer, titleContainer}
            };



            this.View = footer;
        }
    }
}
