// Stand-in for the Rg.Plugins.Popup package (not served here): only the members FenviLix calls.
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public bool CloseWhenBackgroundIsClicked { get; set; }
    }
}

namespace Rg.Plugins.Popup.Services
{
    public class PopupNavigation
    {
        public static PopupNavigation Instance { get; } = new PopupNavigation();
        readonly List<PopupPage> stack = new List<PopupPage>();

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            // Nothing is drawn and animate is ignored; the page only gets its appearing event,
            // while the package shows it over the current page.
            stack.Add(page);
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task PopAllAsync(bool animate = true)
        {
            for (int i = stack.Count - 1; i >= 0; i--)
            {
                var page = stack[i];
                stack.RemoveAt(i);
                page.SendDisappearing();
            }
            return Task.CompletedTask;
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtension
    {
        public static Task PushPopupAsync(this INavigation sender, PopupPage page, bool animate = true) => PopupNavigation.Instance.PushAsync(page, animate);
        public static Task PopAllPopupAsync(this INavigation sender, bool animate = true) => PopupNavigation.Instance.PopAllAsync(animate);
    }
}
