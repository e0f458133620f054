/*
 * Shows a list of OverDue records grouped by date under a page toolbar with the given title. Each
 * group starts with a DashboardDetail_ItemHeader and each record is shown by a
 * DashboardDetail_Item.
 */
using System;
using Xamarin.Forms;

namespace FenviLix
{
    public class DashboardDetailPage : BaseReportPage
    {
        public DashboardDetailPage(System.Collections.ObjectModel.ObservableCollection<Grouping<DateTime, OverDue>> data, string title)
        {
            // IsGroupingEnabled makes the list treat each Grouping as a section, whose Key goes to
            // the header cell and whose items go to the row cell.
            ListView list1 = new ListView()
            {
                ItemTemplate = new DataTemplate(typeof(DashboardDetail_Item)),
                ItemsSource = data,
                IsGroupingEnabled = true,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                GroupHeaderTemplate = new DataTemplate(typeof(DashboardDetail_ItemHeader)),
            };

            PageToolbar toolbar = new PageToolbar(title);

            var MainStack = new StackLayout
            {
                Children = { toolbar, list1, new BoxView { HeightRequest = Values.BottomMargin, BackgroundColor = Color.Transparent }}
            };       

            Content = MainStack;
            BackgroundImage = "dashboard_bg.png";
        }
    }
}
