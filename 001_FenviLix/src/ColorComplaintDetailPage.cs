/*
 * Builds a read-only page for one color complaint: a toolbar titled with the complaint number
 * above a horizontal row of five name/value views. Complaint and actual-closure dates are shown in
 * Values.DateFormat. Convert.ToDateTime throws on text it cannot parse, so a malformed
 * COMPLAINT_DATE or ACT_CLOSE_DATE makes the constructor fail.
 */
using System;

using Xamarin.Forms;

namespace FenviLix
{
	public class ColorComplaintDetailPage : ContentPage
	{
        PageToolbar toolbar;
		public ColorComplaintDetailPage (ColorComplaints data)
		{
            toolbar = new PageToolbar(data.COMPLAINT_NO);

            DateTime c1 = Convert.ToDateTime(data.COMPLAINT_DATE);

            // c2 is parsed without throwing; an unparseable BMARK_DATE leaves it at MinValue, and it is never shown.
            DateTime c2;
            DateTime.TryParse(data.BMARK_DATE, out c2);

            DateTime c3 = Convert.ToDateTime(data.ACT_CLOSE_DATE);

            var complaintNo = new NameValue("Complaint No.", data.COMPLAINT_NO);

            var complaintDt = new NameValue("Date", c1.ToString(Values.DateFormat));

            var complaintDesc = new NameValue("Description", data.COMPLAINT_DESC);

            var complaintStatus = new NameValue("Status", data.STATUS);

            var complaintActCloseDt = new NameValue("Actual Closure", c3.ToString(Values.DateFormat));

            // Children are laid out left to right in the order listed, so Status appears before
            // Description.
            Content = new StackLayout 
            { 
                Children = {

                    toolbar,
                    new StackLayout{
                        Padding = new Thickness(20),
                        Orientation = StackOrientation.Horizontal,
                        Children = { complaintNo, complaintDt,complaintStatus,complaintDesc, complaintActCloseDt}
                    }
                }
            };
            BackgroundImage = Values.BG_IMG;
        }
	}
}
