/*
 * A page built either from a list of cart items or from an existing template. Each constructor
 * sets only its own input and leaves the other one null.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace FenviLix
{
    public class SaveTemplatePage : ContentPage
    {
        #region Public Properties

        public static readonly BindableProperty CartItemsProperty =
            BindableProperty.Create<SaveTemplatePage, List<CartItem>>(
                p => p.CartItems,
             null,
             BindingMode.TwoWay);

        /// <summary>
        /// Backed by a two-way bindable property, so replacing the list notifies bindings, while
        /// edits to the same list do not.
        /// </summary>
        public List<CartItem> CartItems
        {
            get { return (List<CartItem>)GetValue(CartItemsProperty); }
            set
            {
                SetValue(CartItemsProperty, value);
            }
        }

        public CartTemplate Template { get; set; }
        #endregion

        #region Constructor
        public SaveTemplatePage(List<CartItem> cartItems)
        {
            this.CartItems = cartItems;
        }

        public SaveTemplatePage(CartTemplate template)
        {
            this.Template = template;
        }
        #endregion
    }
}
