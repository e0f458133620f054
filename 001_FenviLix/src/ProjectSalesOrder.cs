/*
 * Declares a content page type whose constructor is empty, so the page keeps every default it
 * inherits from ContentPage.
 */
using Acr.UserDialogs;
using Newtonsoft.Json;
using Xamarin.Forms;
using Application = Xamarin.Forms.Application;
using ScrollView = Xamarin.Forms.ScrollView;
using TabbedPage = Xamarin.Forms.TabbedPage;
using View = Xamarin.Forms.View;

namespace FenviLix
{
    public class ProjectSalesOrder : ContentPage
	{
        public ProjectSalesOrder()
        {
             
        }
    }
}
