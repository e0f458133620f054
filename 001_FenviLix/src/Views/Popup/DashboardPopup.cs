/*
 * Popup page that opens a SQLite connection through the platform ISQLite service when it is
 * created. It can only be dismissed through the btnback tap handler.
 */
using System;
using Rg.Plugins.Popup.Extensions;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenviLix.Views.Popup
{
    public partial class DashboardPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        private SQLiteConnection conn;
        private String DealerCode;
        public DashboardPopup()
        {
            InitializeComponent();
            conn = DependencyService.Get<ISQLite>().GetConnection(DealerCode);     // opens the connection to the database


            // Taps outside the popup are ignored, leaving btnback as the only way to close it.
            CloseWhenBackgroundIsClicked = false;

            TapGestureRecognizer btnBackGestureRegonizer = new TapGestureRecognizer();
            btnBackGestureRegonizer.Tapped += async (sender, e) =>
            {
                // PopAllPopupAsync clears every popup on the stack, not only this one.
                await Navigation.PopAllPopupAsync();
                return;
            };
            btnback.GestureRecognizers.Add(btnBackGestureRegonizer);




        }


    }
}
