/*
 * Builds the order screen as a master-detail page, with a menu page as master and the order
 * landing page as detail. The constructor stores the page in the static Current and hooks up two
 * menu buttons. Each handler pushes a modal page onto the application's main page and then closes
 * the menu.
 */
using Xamarin.Forms;


namespace FenviLix
{
    public class OrderMainPage : MasterDetailPage
    {
        /// <summary>
        /// Each new instance overwrites this, so it refers to the most recently constructed page.
        /// </summary>
        public static OrderMainPage Current;

        OrderMasterP masterPaqe;
        OrderLandingPage detailPage;

        public OrderMainPage()
        {
            Current = this;
            masterPaqe = new OrderMasterP();
            
            detailPage = new OrderLandingPage(true);
            
            masterPaqe.BtnCreateTemplate.Clicked += this.BtnCreateTemplate_Clicked;
            masterPaqe.BtnOrderHistory.Clicked += this.BtnOrderHistory_Clicked;

            Master = masterPaqe;
            Detail = detailPage;
        }

        void BtnCreateTemplate_Clicked(object sender, System.EventArgs e)
        {
            // Template creation is refused with a short toast until Values.isParentSisterLoaded is
            // set.
            if (!Values.isParentSisterLoaded)
            {
                DialogService.Toast(Strings.PLEASE_WAIT_MSG, 2000);
                return;
            }
            // The push is not awaited, so the menu closes while the page is still opening. The new
            // template starts from an empty item list.
            Application.Current.MainPage.Navigation.PushModalAsync(new AddTemplatePage(new System.Collections.Generic.List<CartItem>()));
            IsPresented = false;
        }

        void BtnOrderHistory_Clicked(object sender, System.EventArgs e)
        {
            OrderHistoryPage orderHistoryP = new OrderHistoryPage();
            Application.Current.MainPage.Navigation.PushModalAsync(orderHistoryP);
            IsPresented = false;
        }
    }
}
