/*
 * Extends BasePage with the pieces report pages reuse: a progress bar, error and no-data labels, a
 * no-network image and a report toolbar. None of them is added to Content here.
 */
using Xamarin.Forms;

namespace FenviLix
{
	public class BaseReportPage: BasePage
	{
        /// <summary>
        /// Hides BasePage.toolbar, so code that holds a BasePage reference still sees the plain
        /// ToolBar.
        /// </summary>
        public ReportToolBar toolbar;
		public CustomProgressBar pb;
		public Label lblError;
		public Label lblNoData;
        public Image noInternet;

        public bool Loading { get; set; }

		public BaseReportPage()
		{
			
			this.pb = new CustomProgressBar ();
			this.lblError = new Label{ Text = "Error : something went wrong" , HorizontalOptions = LayoutOptions.Center};
			this.lblNoData = new Label { Text = "No data found!" , HorizontalOptions = LayoutOptions.Center};

            this.noInternet = new Image { Source = ImageSource.FromFile("no_network.png"), HorizontalOptions = LayoutOptions.Center };


            toolbar = new ReportToolBar ("FenviLix");

            Loading = false;
		}
	}
}
