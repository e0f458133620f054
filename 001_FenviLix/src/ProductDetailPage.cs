/*
 * Read-only page that shows one complaint's fields as labelled rows under a toolbar titled with
 * its complaint number. It is built once from the ProductComplaints passed in, has no events, and
 * its values do not change afterwards.
 */
using Xamarin.Forms;

namespace FenviLix
{
    public class ProductDetailPage : ContentPage
    {
        PageToolbar toolbar;
        public ProductDetailPage(ProductComplaints data)
        {
            toolbar = new PageToolbar(data.ComplaintNo);

            NameValue nv_comNo = new NameValue("Complaint No.", data.ComplaintNo);
            // ComplaintDate is formatted with Values.DateFormat here, and every other field is
            // passed to NameValue as it stands.
            NameValue nv_date = new NameValue("Date", data.ComplaintDate.ToString(Values.DateFormat));
            NameValue nv_desc = new NameValue("Description", data.ComplaintDesc);
            NameValue nv_status = new NameValue("Status", data.Status);

            NameValue nv_statusDate = new NameValue("Status Date", data.StatusDate);
            NameValue nv_faultyProduct = new NameValue("Faulty Product", data.FaultyProduct);
            NameValue nv_cnAmount = new NameValue("CN Amount", data.CnAmt);

            // The outer stack holds the toolbar above a padded inner stack, and the inner stack
            // shows the seven rows in the order listed.
            StackLayout layout = new StackLayout
            {
                Children = {
                    toolbar,
                    new StackLayout
                    {
                        Padding = new Thickness(20),
                        Orientation = StackOrientation.Vertical,
                        Children=
                        {
                            nv_comNo,
                            nv_date,
                            nv_desc,
                            nv_status,
                            nv_statusDate,
                            nv_faultyProduct,
                            nv_cnAmount
                        }
                    }
                }
            };

            Content = layout;
            this.BackgroundImage = "dashboard_bg.png";
        }
    }
}
