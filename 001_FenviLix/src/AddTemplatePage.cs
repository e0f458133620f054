/*
 * A white content page that holds a list of cart items. The list comes either from a saved cart
 * template, which is kept as well, or from a bare list of items.
 */
using System.Collections.Generic;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Xamarin.Forms;
using Button = Xamarin.Forms.Button;
using ListView = Xamarin.Forms.ListView;

namespace FenviLix
{
    public class AddTemplatePage : ContentPage
    {
        public List<CartItem> TemplateItems { get; set; }
        public CartTemplate Template { get; set; }

        public AddTemplatePage(CartTemplate template)
        {
            Template = template;
            TemplateItems = template.CartItems;
            BackgroundColor = Color.White;
        }

        /// <summary>
        /// When the page is built from a bare list, Template is never set and stays null.
        /// </summary>
        public AddTemplatePage(List<CartItem> items)
        {
            TemplateItems = items;
            BackgroundColor = Color.White;
        }
    }
}
