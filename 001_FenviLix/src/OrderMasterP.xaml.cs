/*
 * Lists cart templates through OrderBookingViewModel, which is synced on every appearance
 * alongside the dealer name and code labels. Selecting a template stores its ID in
 * Values.sourcePageForCart, toggles OrderMainPage.Current.IsPresented and opens OrderCartPage
 * modally.
 */
using System;
using SQLite;
using Xamarin.Forms;

namespace FenviLix
{
	public partial class OrderMasterP : ContentPage
	{
		SQLiteConnection db;
		DatabaseService dbService;

		/// <summary>
		/// Set by the constructor to the newest instance, so BtnCreateTemplate and BtnOrderHistory
		/// can be reached from elsewhere.
		/// </summary>
		public static OrderMasterP Current;

		public Button BtnCreateTemplate { get { return btnCreateTemplate; } }
		public Button BtnOrderHistory { get { return btnOrderHistory; } }

		OrderBookingViewModel _viewModel;
		public OrderMasterP()
		{
			InitializeComponent();
			Current = this;
			dbService = new DatabaseService();
			_viewModel = new OrderBookingViewModel();

			if (Device.OS != TargetPlatform.iOS)
			{ 
				imgCreate.IsVisible = false;
				imgHistory.IsVisible = false;
			}

			this.BindingContext = _viewModel;

			lstTemplates.ItemSelected += LstTemplates_ItemSelected;
		}
		async void LstTemplates_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			db = DependencyService.Get<ISQLite>().GetConnection("dealerapp");

			var item = (CartTemplate)e.SelectedItem;
			// Resetting SelectedItem to null below raises this event again with a null item; this
			// check ends that second call.
			if (item == null)
			{
				return;
			}

			Values.sourcePageForCart = item.TemplateID.ToString();

			OrderMainPage.Current.IsPresented = !OrderMainPage.Current.IsPresented;
			// Clearing the selection lets the same template be chosen again later.
			lstTemplates.SelectedItem = null;

			await Navigation.PushModalAsync(new OrderCartPage());
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			PopupData();

		}
		void PopupData()
		{ 
			_viewModel.SyncTemplates();

			lblUser.Text = DealerInfo.displayName;
			lblId.Text = DealerInfo.dealerCode;
		}

	}
}
