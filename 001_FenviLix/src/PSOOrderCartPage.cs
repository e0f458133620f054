/*
 * Declares a content page type with only an empty constructor.
 */
using Acr.UserDialogs;
using Newtonsoft.Json;
using Xamarin.Forms;
using View = Xamarin.Forms.View;

namespace FenviLix
{
    public class PSOOrderCartPage : ContentPage
    {
        public PSOOrderCartPage()
        {
        }
    }
}
