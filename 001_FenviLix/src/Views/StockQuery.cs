/*
 * An empty content page that adds nothing to ContentPage.
 */
using Xamarin.Forms;

namespace FenviLix.Views
{
    internal class StockQuery : ContentPage
    {
        public StockQuery()
        {
        }
    }
}
