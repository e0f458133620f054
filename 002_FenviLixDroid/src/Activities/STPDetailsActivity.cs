/*
 * Renders a searchable STP picker as a native Android view. Typing three or more characters
 * filters the locally stored STPData rows by code and name, shows the matches in lstPacks and
 * stretches the list to its full content height. Tapping a row copies its code and name into
 * DealerInfo and starts a refresh of the local contractor table without awaiting it. It then
 * clears the list and closes the modal page. The other button only closes the page.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using FenviLix.Models;
using System;
using System.Collections.Generic;
using System.Linq;

using Org.Xml.Sax;
using Xamarin.Forms.Platform.Android;
using SQLite;
using FenviLix.Services;
using Xamarin.Forms;
using System.Threading.Tasks;
using AndroidX.AppCompat.Widget;
using AndroidX.AppCompat.App;
using ResourceApp = Android.Resource;
using Xamarin.Essentials;
using Android.Text;
using FenviLix.Views;
using FenviLix.Models.HybrisDataModels;
using FenviLix.Services.HybrisService;

namespace FenviLix.Droid.Activities
{
    [Activity(Label = "STPDetailsActivity")]
    public class STPDetailsActivity : PageRenderer
    {
        Android.Views.View orderView;
        EditText txtName;
        Android.Widget.Button btnPicker;
        AndroidX.AppCompat.Widget.Toolbar toolbar;
        AppCompatActivity activity;
        private Android.Widget.ImageButton btnMenu;
        Android.Widget.ListView lstPacks;
        Android.Widget.Button btnClearCart;
        SQLiteConnection db;

        /// <summary>
        /// The matches currently shown in lstPacks. The list is replaced on every search and
        /// emptied after a pick.
        /// </summary>
        List<FenviLix.Models.HybrisDataModels.STPData> packs = new List<FenviLix.Models.HybrisDataModels.STPData>();

        public STPDetailsActivity()
        {
            db = DependencyService.Get<ISQLite>().GetConnection();
        }

        protected override async void OnElementChanged(ElementChangedEventArgs<Page> e)
        {
            base.OnElementChanged(e);
            // The view is built only when a new element first attaches. A re-attach or a detach
            // returns early.
            if (e.OldElement != null || e.NewElement == null)
                return;
           

            activity = this.Context as AppCompatActivity;
            // The layout is inflated with no parent and sized by hand in OnLayout.
            orderView = activity.LayoutInflater.Inflate(Resource.Layout.STPDetailsLayout, null, false);

            btnMenu = orderView.FindViewById<Android.Widget.ImageButton>(Resource.Id.menu);
            toolbar = orderView.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);            

            toolbar.Title = "";
            toolbar.SetNavigationIcon(Resource.Drawable.arrow_back);
            activity.SetSupportActionBar(toolbar);
            activity.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            activity.SupportActionBar.SetDisplayShowHomeEnabled(true);

      
            SetupUserInterface();
            SetupEventHandlers();

            this.AddView(orderView);
           

           Init();
        }

        private async Task Init()
        {
        }

        /// <summary>
        /// Measures and places orderView to fill the renderer's bounds exactly, the same way the
        /// cart page does.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);

            var msw = MeasureSpec.MakeMeasureSpec(r - l, MeasureSpecMode.Exactly);
            var msh = MeasureSpec.MakeMeasureSpec(b - t, MeasureSpecMode.Exactly);

            orderView.Measure(msw, msh);
            orderView.Layout(0, 0, r - l, b - t);
        }

        private void SetupUserInterface()
        {
            // The lookups are wrapped so that an exception here does not stop rendering.
            try
            {              
                txtName = orderView.FindViewById<EditText>(Resource.Id.txtName);            
                lstPacks = orderView.FindViewById<Android.Widget.ListView>(Resource.Id.lstPacks);
                btnClearCart = orderView.FindViewById<Android.Widget.Button>(Resource.Id.btnClearCart);               
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Sets the list's height to the sum of every row's measured height plus the dividers
        /// between rows, so all rows show without inner scrolling. For example, three 100-pixel
        /// rows with a 2-pixel divider give 304.
        /// </summary>
        public void GetListViewSize(Android.Widget.ListView myListView)
        {
            var myListAdapter = myListView.Adapter;
            if (myListAdapter == null)
            {
                return;
            }
            //set listAdapter in loop for get final size  
            int totalHeight = 0;
            for (int size = 0; size < myListAdapter.Count; size++)
            {
                Android.Views.View listItem = myListAdapter.GetView(size, null, myListView);
                // Measure(0, 0) passes unspecified specs, so each row reports its natural size.
                listItem.Measure(0, 0);
                totalHeight += listItem.MeasuredHeight;
            }
            ViewGroup.LayoutParams par = myListView.LayoutParameters;
            par.Height = totalHeight + (myListView.DividerHeight * (myListAdapter.Count - 1));
            myListView.LayoutParameters = par;
                  
        }


        private void SetupEventHandlers()
        {

            txtName.TextChanged += TxtName_TextChanged;
            lstPacks.ItemClick += LstPacks_ItemClickAsync;
            btnClearCart.Click += BtnClearCart_Click;
        }

        public void LstPacks_ItemClickAsync(object sender, AdapterView.ItemClickEventArgs e)
        {
            string code, name;
                // The code and name are read back from the tapped row's text views, with the code
                // in txtDescription and the name in txtDetail.
                code = e.View.FindViewById<TextView>(Resource.Id.txtDescription).Text;             
                name = e.View.FindViewById<TextView>(Resource.Id.txtDetail).Text;


                DealerInfo.stpCode = code;
                DealerInfo.stpName = name;

            // The contractor download is started but not awaited, so it keeps running while the
            // page is popped below.
            Task contractorTask = getContractorDetails();

            // Emptying the list and resizing it clears the results before the page closes.
            packs = new List<FenviLix.Models.HybrisDataModels.STPData>();
            lstPacks.Adapter = new STPDetailsAdapter(packs);

            GetListViewSize(lstPacks);
                   




            Xamarin.Forms.Application.Current.MainPage.Navigation.PopModalAsync();

        }


        private void BtnClearCart_Click(object sender, EventArgs e)
        {

            Xamarin.Forms.Application.Current.MainPage.Navigation.PopModalAsync();
        }

        /// <summary>
        /// Downloads all contractors and replaces the local ContractorData table with their code
        /// and name. On a null response the table is left as it was.
        /// </summary>
        public async Task getContractorDetails()
        {
            List<FenviLix.Models.HybrisDataModels.ContractorData> condata = new List<ContractorData>();

            DialogService.ShowLoading("Fetching Contractor Details");
            var conLst = await OCCServices.getAllContractorList();
            DialogService.HideLoading();

            ContractorData con = new FenviLix.Models.HybrisDataModels.ContractorData();
            if (conLst != null)
            {
                foreach (var l in conLst)
                {
                    condata.Add(new ContractorData
                    {
                        code = l.code,
                        name = l.name,
                    });
                }


                // All old rows are removed first, and the new rows are then inserted in one
                // transaction.
                db.DeleteAll<ContractorData>();
                db.InsertAll(condata, true);
            }
            else
            {
                DialogService.HideLoading();
            }
        }



        public void TxtName_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            // Shorter input does nothing, so the previous results stay on screen.
            if (txtName.Text.Length >= 3)
            {
                // The whole STPData table is loaded and then filtered in memory.
                var stplst = db.Table<FenviLix.Models.HybrisDataModels.STPData>().Select(x => x);


                packs = stplst.ToList();

                // The typed text is not lowercased, so lower-case input can match either the
                // lowercased or the stored value, while other input must match the stored case.
                // The code may match anywhere, the name only at its start. For example, "ab" finds
                // the code "XAB1" through ToLower().Contains.
                packs = packs.Where(x => x.code.ToLower().StartsWith(txtName.Text)
                                        || x.code.StartsWith(txtName.Text) || x.code.ToLower().Contains(txtName.Text) || x.code.Contains(txtName.Text)
                                        || x.name.ToLower().StartsWith(txtName.Text) || x.name.StartsWith(txtName.Text) || x.name.StartsWith(txtName.Text)).ToList();

                // When nothing matches, a toast is shown and the previous adapter is kept.
                if (packs == null || packs.Count == 0)
                {
                    DialogService.Toast("Cannot fetch packs now. Please try again later.", 2000);
                    DialogService.HideLoading();
                    return;
                }
                DialogService.HideLoading();




                lstPacks.Adapter = new STPDetailsAdapter(packs);

                GetListViewSize(lstPacks);

            }

        }




    }
}
