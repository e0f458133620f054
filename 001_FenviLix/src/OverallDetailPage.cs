/*
 * Shows all account entries grouped by date. Each group is a DateTime key with its accounts, and
 * the list draws group headers with HeaderCell and rows with OverallDetail_Item.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace FenviLix
{
	public class OverallDetailPage: BasePage{

		PageToolbar toolbar;
		public OverallDetailPage(ObservableCollection<Grouping<DateTime,Account>> data)
		{
			Title = "Overall";
			toolbar = new PageToolbar (Title);
			BackgroundImage = "dashboard_bg.png";

			ListView listView = new ListView{
				ItemsSource = data,
				IsGroupingEnabled = true,
				HasUnevenRows = true,
				ItemTemplate = new DataTemplate(typeof(OverallDetail_Item)),
				SeparatorVisibility = SeparatorVisibility.None
			};

			// On Windows Phone no header template is set, so the list draws its default group
			// header there.
			if (Device.OS != TargetPlatform.WinPhone) {
				listView.GroupHeaderTemplate = new DataTemplate (typeof(HeaderCell));
			}

			StackLayout stack = new StackLayout ();
			stack.Children.Add (toolbar);
			stack.Children.Add (listView);
			stack.Children.Add (new BoxView{
				Color = Color.Transparent,
				HeightRequest = Values.BottomMargin
			});

			Content = stack;

			// BackgroundImage already received this value above, and assigning it again leaves it
			// unchanged.
			BackgroundImage = "dashboard_bg.png";
		}
	}
}
