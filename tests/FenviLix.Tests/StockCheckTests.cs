/*
 * Signs in as dealer 123456, opens Stock Check from the flyout menu and works the native Android
 * views that draw the CheckStock page. Choosing a product fills the shade list, and choosing a
 * shade fills the pack rows. Each row's check button then sets a stock light. Views are looked up
 * by resource id through ActivityHost, and Device.WaitFor polls until the lists change.
 */
using System.Linq;
using Android.App;
using Android.Widget;
using FenviLix.Droid;
using FenviLix.Droid.Activities;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace FenviLix.Tests
{
    [Collection("device")]
    public class StockCheckTests
    {
        readonly Device device;
        public StockCheckTests(Device device) { this.device = device; }

        /// <summary>Taps a top-level entry of frmMain's menu.</summary>
        static void Menu(frmMain main, string title) => ActivityHost.Run(() =>
        {
            // Setting SelectedItem selects the category whose title matches, without a tap. First
            // throws if no title matches.
            var menu = ((MasterPage)main.Master).Menu;
            menu.SelectedItem = menu.ItemsSource.Cast<MenuCategory>().First(m => m.Title == title);
        });

        static T View<T>(Android.Views.View root, int id) where T : Android.Views.View => ActivityHost.Run(() => root.FindViewById<T>(id));

        [Fact]
        public void StockCheckShowsEachPacksStockLight()
        {
            var main = Session.SignIn(device, "123456", "pass@123");
            Menu(main, "Stock Check");
            var page = Device.WaitForPage<CheckStock>();
            // If some other renderer draws the page, the as-cast gives null and the next assert
            // fails.
            var root = ActivityHost.Run(() => Platform.GetRenderer(page)) as CheckStockActivity;
            Assert.NotNull(root);
            var product = View<AutoCompleteTextView>(root, Resource.Id.txtProduct);
            var shade = View<AutoCompleteTextView>(root, Resource.Id.txtShade);
            var packs = View<ListView>(root, Resource.Id.lstCheckPacks);
            // The three products must appear in exactly this order.
            Assert.Equal(new[] { "0012 EXT EMULSION", "0057 INT EMULSION", "0031 ENAMEL GLOSS" }, product.DropDownItems);

            product.ChooseItem("0012 EXT EMULSION");
            Assert.True(Device.WaitFor(() => shade.DropDownItems.Count > 0));
            Assert.Equal(new[] { "Q521 IVORY", "Q477 SKYBLUE", "7204 BWHITE" }, shade.DropDownItems);
            shade.ChooseItem("Q521 IVORY");
            Assert.True(Device.WaitFor(() => packs.ChildCount == 3));
            // The gateway's stock at the dealer's plant 2001: 0012Q521 pack 320 holds 24 tins there (64 in all);
            // pack 210 is held only elsewhere, so its total of 60 counts.
            Assert.Equal(Resource.Drawable.green, Check(packs, 0, "60"));
            Assert.Equal(Resource.Drawable.amber, Check(packs, 1, "30"));
            int toasts = Device.ToastCount;
            // Row 2's plus button, given non-numeric text, must toast and empty the field.
            var qty = View<EditText>(packs.GetChildAt(2), Resource.Id.edit_pack_quantitiy);
            qty.Enter("abc");
            View<Button>(packs.GetChildAt(2), Resource.Id.btnPlus).PerformClick();
            Assert.True(Device.Toasted(toasts, "Invalid input for quantity"));
            Assert.Equal("", qty.Text);

            // Emptying the product also empties the shade text and its suggestions.
            product.Enter("");
            Assert.Equal("", shade.Text);
            Assert.Empty(shade.DropDownItems);

            product.ChooseItem("0057 INT EMULSION");
            Assert.True(Device.WaitFor(() => shade.DropDownItems.Contains("Q554 MINT")));
            // The adapter is kept before the new shade is chosen, so the wait ends only when a new
            // adapter holds three rows, not on the old rows.
            var first = ActivityHost.Run(() => packs.Adapter);
            shade.ChooseItem("Q554 MINT");
            Assert.True(Device.WaitFor(() => packs.Adapter != first && packs.ChildCount == 3));
            // 0057Q554 pack 320 holds 16 tins at plant 2001.
            Assert.Equal(Resource.Drawable.green, Check(packs, 1, "16"));
        }

        /// <summary>Types the quantity on a pack row, presses its check button and returns the stock light shown.</summary>
        static int Check(ListView packs, int row, string quantity)
        {
            // Rows are taken by child index, so they must be laid out on screen.
            var view = packs.GetChildAt(row);
            View<EditText>(view, Resource.Id.edit_pack_quantitiy).Enter(quantity);
            var light = View<ImageView>(view, Resource.Id.img_stock_status);
            View<Button>(view, Resource.Id.btnPlus).PerformClick();
            // The light counts as set once ImageResource is nonzero. The message names the row
            // that never got one.
            Assert.True(Device.WaitFor(() => light.ImageResource != 0), "no stock light on row " + row);
            return light.ImageResource;
        }
    }
}
