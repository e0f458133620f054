/*
 * A content page that, on a hardware back press, wipes the static dealer and cart selection and
 * empties the local PaymentTerms, STPData and ContractorData tables before letting normal back
 * navigation run.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using System.Net.Http;
using Acr.UserDialogs;
using FenviLix.Models.HybrisDataModels;
using FenviLix.Services;
using SQLite;

namespace FenviLix
{
    public class ApproveDealerDetail : ContentPage
    {
        SQLiteConnection db;
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
        protected override bool OnBackButtonPressed()
        {
            db = DependencyService.Get<ISQLite>().GetConnection();

            // These fields are static, so clearing them here also clears them for every other page
            // that reads them.
            Values.PSOCart_ID = "";
            DealerInfo.dealerCode = string.Empty;
            DealerInfo.displayName = string.Empty;
            DealerInfo.plantCode = string.Empty;
            DealerInfo.territoryCode = string.Empty;
            DealerInfo.stpCode = string.Empty;
            DealerInfo.stpName = string.Empty;
            DealerInfo.dealerType = string.Empty;
            DealerInfo.stpPlant = string.Empty;
            DealerInfo.dealerType = string.Empty;
            db.DeleteAll<PaymentTerms>();
            db.DeleteAll<STPData>();
            db.DeleteAll<ContractorData>();
            return base.OnBackButtonPressed();
        }
    }
}
