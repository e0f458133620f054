/*
 * Declares a content page type with only an empty constructor.
 */
using Acr.UserDialogs;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace FenviLix
{
    public class STPDetails : ContentPage
    {
        public STPDetails()
        {
        }
    }
}
