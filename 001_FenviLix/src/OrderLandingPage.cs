/*
 * A white landing page with a two-way bindable flag that records whether it acts as the order
 * page.
 */
using System;
using System.Linq.Expressions;
using Acr.UserDialogs;
using Xamarin.Forms;

using Xamarin.Forms.Xaml;
using Newtonsoft.Json;

namespace FenviLix
{
    public class OrderLandingPage : ContentPage
    {
        public static readonly BindableProperty IsOrderPage = BindableProperty.Create<OrderLandingPage, bool>((Expression<Func<OrderLandingPage, bool>>)(l => l.OrderPage), false, BindingMode.TwoWay);

        public bool OrderPage
        {
            set { SetValue(IsOrderPage, value); }
            get { return (bool)GetValue(IsOrderPage); }
        }

        /// <summary>
        /// A call without arguments sets the flag to true, which replaces the registered default of
        /// false.
        /// </summary>
        public OrderLandingPage(bool IsOrder = true)
        {
            OrderPage = IsOrder;
            BackgroundColor = Color.White;
        }
    }
}
