/*
 * A template list row whose edit icon opens the template for saving and whose delete icon asks for
 * confirmation before deleting it.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenviLix
{
    public partial class TemplateList_Item : ContentView
    {
        public TemplateList_Item()
        {
            InitializeComponent();

            if (Device.OS == TargetPlatform.iOS)
            {
                imgEdit.Source = ImageSource.FromFile("temp_edit");
                imgDelete.Source = ImageSource.FromFile("temp_delete");
            }

            // Closes the OrderMainPage flyout first, then pushes a modal SaveTemplatePage for the
            // row's template without awaiting it.
            imgEdit.GestureRecognizers.Add(new TapGestureRecognizer((s) =>
            {
                CartTemplate template = (CartTemplate)BindingContext;
                DatabaseService databaseService = new DatabaseService();
                OrderMainPage.Current.IsPresented = false;
                Application.Current.MainPage.Navigation.PushModalAsync(new SaveTemplatePage(template));
            }));

            imgDelete.GestureRecognizers.Add(new TapGestureRecognizer(async (s) =>
            {
                CartTemplate template = (CartTemplate)BindingContext;
                bool result = await Application.Current.MainPage
                      .DisplayAlert("Alert", "Do you want to delete " + template.TemplateName + "?", "Yes", "No");
                if (result)
                {
                    // Deletion goes through the view model bound to OrderMasterP.Current, so that
                    // page must exist with an OrderBookingViewModel as its binding context.
                    // Answering No does nothing.
                    OrderBookingViewModel viewmodel = (OrderBookingViewModel)OrderMasterP.Current.BindingContext;
                    viewmodel.DeleteTemplate(template);
                }

            }));
        }
    }
}
