/*
 * Renders the save-template page with a native layout and drives its two buttons. When the
 * renderer is attached, a new template shows the page's CartItems, while a saved one is loaded
 * from the server with its name field locked. The items field then backs the list and both
 * handlers. Save creates a new template on the server and adds the items, but for a saved template
 * it only confirms. In either case it refreshes the side-menu templates if that menu exists and
 * closes the modal. Add Items swaps this modal for AddTemplatePage.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using FenviLix.Services;
using Xamarin.Forms.Platform.Android;

namespace FenviLix.Droid
{
    /// <summary>
    /// Draws SaveTemplatePage: the items of a new template (the page's CartItems) or of a saved
    /// one (its Template, read from the server). Save creates a new template and adds its items;
    /// Add Items opens AddTemplatePage to extend the template.
    /// </summary>
    public class SaveTemplateActivity : PageRenderer
    {
        AppCompatActivity activity;
        View templateView;
        Android.Support.V7.Widget.Toolbar toolbar;
        TextView txtDealerName;
        EditText edtTemplateName;
        ListView lstItems;
        Button btnAddItems, btnSaveTemplate;
        SaveTemplatePage page;
        List<CartItem> items;

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Page> e)
        {
            activity = Context as AppCompatActivity;
            templateView = activity.LayoutInflater.Inflate(Resource.Layout.SaveTemplatePage, this, false);

            toolbar = templateView.FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.Title = "";
            toolbar.SetNavigationIcon(Resource.Drawable.back);
            activity.SetSupportActionBar(toolbar);
            activity.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            activity.SupportActionBar.SetDisplayShowHomeEnabled(true);

            txtDealerName = templateView.FindViewById<TextView>(Resource.Id.txtDealerName);
            edtTemplateName = templateView.FindViewById<EditText>(Resource.Id.edtTemplateName);
            lstItems = templateView.FindViewById<ListView>(Resource.Id.list);
            btnAddItems = templateView.FindViewById<Button>(Resource.Id.btnAdd);
            btnSaveTemplate = templateView.FindViewById<Button>(Resource.Id.btnSaveTemplate);
            txtDealerName.Text = DealerInfo.displayName;

            btnAddItems.Click += BtnAddItems_Click;
            btnSaveTemplate.Click += BtnSaveTemplate_Click;

            AddView(templateView);
        }

        /// <summary>
        /// Being async void, it returns at the await, so the list has no adapter until the server
        /// replies.
        /// </summary>
        protected override async void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName != "Renderer")
                return;
            page = (SaveTemplatePage)Element;
            if (page.Template == null)
            {
                items = page.CartItems;
            }
            else
            {
                edtTemplateName.Text = page.Template.TemplateName;
                edtTemplateName.Enabled = false;
                DialogService.ShowLoading("Fetching template...");
                // A null reply becomes an empty list, so the adapter and the Count check in Save
                // never get null. The items are also stored on the template that Add Items passes
                // on.
                items = await OCCServices.getTemplateItems(page.Template.TemplateID) ?? new List<CartItem>();
                DialogService.HideLoading();
                page.Template.CartItems = items;
            }
            lstItems.Adapter = new TemplateListAdapter(activity, lstItems, items, page.Template?.TemplateID);
        }

        void BtnAddItems_Click(object sender, System.EventArgs e)
        {
            // A new template passes the items gathered so far; a saved one passes the template
            // itself, items included.
            var next = page.Template == null ? new AddTemplatePage(items) : new AddTemplatePage(page.Template);
            // Neither call is awaited; the pop is started first so the new page takes this one's
            // place on the modal stack.
            Xamarin.Forms.Application.Current.MainPage.Navigation.PopModalAsync();
            Xamarin.Forms.Application.Current.MainPage.Navigation.PushModalAsync(next);
        }

        async void BtnSaveTemplate_Click(object sender, System.EventArgs e)
        {
            // A template with no items is never saved, whether it is new or already on the server.
            if (items.Count <= 0)
            {
                DialogService.Toast("Cart is Empty");
                return;
            }
            if (page.Template == null)
            {
                DialogService.ShowLoading("Saving template...");
                var created = await OCCServices.createTemplate(edtTemplateName.Text);
                // Items are added only when creation returned a status of true; saved stays false
                // if creation gives null, reports failure, or adding fails.
                bool saved = created != null && created.status && await OCCServices.addToTemplate(items, created.wishlistId);
                DialogService.HideLoading();
                if (!saved)
                {
                    // A null reply shows the generic service error. Otherwise the create reply's
                    // message is shown, even when creation succeeded but adding the items failed.
                    DialogService.Toast(created == null ? Strings.SERVICE_ERROR_MSG : created.message, 2000);
                    return;
                }
            }
            DialogService.Toast("Template saved", 2000);
            // The side menu is refreshed only when its page exists; its BindingContext must be an
            // OrderBookingViewModel or the cast throws.
            if (OrderMasterP.Current != null)
                await ((OrderBookingViewModel)OrderMasterP.Current.BindingContext).SyncTemplates();
            await Xamarin.Forms.Application.Current.MainPage.Navigation.PopModalAsync();
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);
            var msw = MeasureSpec.MakeMeasureSpec(r - l, MeasureSpecMode.Exactly);
            var msh = MeasureSpec.MakeMeasureSpec(b - t, MeasureSpecMode.Exactly);
            templateView.Measure(msw, msh);
            templateView.Layout(0, 0, r - l, b - t);
        }
    }
}
