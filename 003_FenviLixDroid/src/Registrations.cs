using FenviLix;
using FenviLix.Droid;
using FenviLix.Droid.Activities;
using Xamarin.Forms;

[assembly: Dependency(typeof(MainActivity))]
[assembly: Dependency(typeof(SAP_Login))]
[assembly: Dependency(typeof(SQLite_Android))]
[assembly: Dependency(typeof(BaseUrl_Android))]
[assembly: Dependency(typeof(GAService))]
[assembly: Dependency(typeof(FetchData_Android))]
[assembly: Dependency(typeof(FenviLix.Droid.FileAccess))]

[assembly: ExportRenderer(typeof(CheckStock), typeof(CheckStockActivity))]
[assembly: ExportRenderer(typeof(DealerDetail), typeof(DealerDetailsActivity))]
[assembly: ExportRenderer(typeof(ProjectSalesOrder), typeof(ProjectSalesOrderActivity))]
[assembly: ExportRenderer(typeof(ContractorDetail), typeof(ContractorDetailsActivity))]
[assembly: ExportRenderer(typeof(PSOOrderConfirmationPage), typeof(OrderConfirmationPagePSO))]
[assembly: ExportRenderer(typeof(TrackOrder), typeof(TrackOrderActivity))]
[assembly: ExportRenderer(typeof(OrderDetail), typeof(OrderDetailsActivity))]
[assembly: ExportRenderer(typeof(OrderLandingPage), typeof(OrderBookingActivity))]
[assembly: ExportRenderer(typeof(OrderCartPage), typeof(OrderCartActivity))]
[assembly: ExportRenderer(typeof(AddTemplatePage), typeof(AddTemplateActivity))]
[assembly: ExportRenderer(typeof(OrderHistoryPage), typeof(OrderHistoryActivity))]
[assembly: ExportRenderer(typeof(OrderConfirmationPage), typeof(OrderConfirmationActivity))]
[assembly: ExportRenderer(typeof(SaveTemplatePage), typeof(SaveTemplateActivity))]
