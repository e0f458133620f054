using System.Reflection;
using Xamarin.Forms;
using Xunit;

namespace FenviLix.Tests
{
    /// <summary>The user's own steps from the start to a signed-in frmMain, shared by the job tests.</summary>
    public static class Session
    {
        public static T Field<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(owner);

        public static Image ImageOf(Element root, string file) =>
            Device.Find<Image>(root, i => (i.Source as FileImageSource)?.File == file);

        /// <summary>Ticks the box and accepts the terms page on screen.</summary>
        public static void AcceptTerms(Page terms)
        {
            Device.Tap((View)Device.Label(terms, "I accept Terms and Conditions").Parent);
            Device.Tap(ImageOf(terms, "accept.png"));
        }

        /// <summary>Types the user and password on frmLogin and taps the login button.</summary>
        public static void Login(frmLogin login, string user, string password)
        {
            Device.Type(Field<Entry>(login, "edtUsername"), user);
            Device.Type(Field<Entry>(login, "edtPassword"), password);
            Device.Tap(Field<Image>(login, "imgLoginButton"));
        }

        /// <summary>Starts the app and signs in as the dealer, whatever the first page is; returns the main page.</summary>
        public static frmMain SignIn(Device device, string user, string password)
        {
            var page = device.Launch();
            if (page is TermsAndConditions) { AcceptTerms(page); page = Device.WaitForPage<frmLogin>(); }
            if (Home is frmMain main && DealerInfo.dealerCode == user.PadLeft(10, '0')) return main;
            if (Home is frmMain) { Logout(); page = Device.WaitForPage<frmLogin>(); }
            Login((frmLogin)page, user, password);
            Assert.True(Device.WaitFor(() => Home is frmMain, 30000), $"expected frmMain, saw {Device.Visible?.GetType().Name}");
            return (frmMain)Home;
        }

        /// <summary>The application's root page (frmMain shows its DetailPage, so the visible page is never frmMain).</summary>
        public static Page Home => Xamarin.Forms.Application.Current.MainPage;

        /// <summary>Taps Logout on the home toolbar and confirms it.</summary>
        public static void Logout()
        {
            var home = (frmMain)Xamarin.Forms.Application.Current.MainPage;
            Device.Tap(ImageOf(home, "logout.png"));
            var alert = Xamarin.Forms.Platform.Android.Platform.WaitForAlert();
            Assert.NotNull(alert);
            alert.Answer(true);
        }
    }
}
