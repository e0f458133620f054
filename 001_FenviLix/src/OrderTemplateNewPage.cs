/*
 * A white page that exposes a two-way bindable CartItems list, which defaults to null.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace FenviLix
{
    public class OrderTemplateNewPage : ContentPage
    {

        #region Public Properties

        public static readonly BindableProperty CartItemsProperty =
            BindableProperty.Create<OrderTemplateNewPage, List<CartItem>>(
                p => p.CartItems,
             null,
             BindingMode.TwoWay);

        /// <summary>
        /// Backed by the bindable property, so bindings see a replaced list. Adding to or removing
        /// from the same List raises no notification.
        /// </summary>
        public List<CartItem> CartItems
        {
            get { return (List<CartItem>)GetValue(CartItemsProperty); }
            set { SetValue(CartItemsProperty, value); }
        }
        #endregion
        public OrderTemplateNewPage()
        {
            BackgroundColor = Color.White;
        }
    }
}
