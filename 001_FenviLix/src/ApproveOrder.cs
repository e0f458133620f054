/*
 * A content page opened modally from the PSO dashboard's approve tile; it assigns no Content of
 * its own.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FenviLix.Models.HybrisDataModels;
using Acr.UserDialogs;
using FenviLix.Services;
using System.Net.Http;
using System.Collections.Generic;

namespace FenviLix
{ 
    public class ApproveOrder : ContentPage
    {
        
        protected override void OnAppearing()
        {
            base.OnAppearing();
            List<AppsOrderList> appsOrderListData = new List<AppsOrderList>();
        }

    }
}
