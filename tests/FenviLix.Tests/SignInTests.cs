using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json.Linq;
using Android.App;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace FenviLix.Tests
{
    [Collection("device")]
    public class SignInTests
    {
        readonly Device device;
        public SignInTests(Device device) { this.device = device; }

        static readonly HttpClient http = new HttpClient();

        /// <summary>Starts the app and brings it to frmLogin as the user would (accepting terms, logging out).</summary>
        frmLogin ToLogin()
        {
            var page = device.Launch();
            if (page is TermsAndConditions) { Session.AcceptTerms(page); return Device.WaitForPage<frmLogin>(); }
            if (page is DetailPage) { Session.Logout(); return Device.WaitForPage<frmLogin>(); }
            return (frmLogin)page;
        }


        [Fact]
        public void FirstLaunchAsksToAcceptTheTermsThenShowsLogin()
        {
            // As "Clear storage" in the phone's app settings: the next start is a first launch.
            Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context).Edit().Clear().Commit();
            var terms = Assert.IsType<TermsAndConditions>(device.Launch());
            int toasts = Device.ToastCount;
            Device.Tap(Session.ImageOf(terms, "accept.png"));
            Assert.True(Device.Toasted(toasts, "Please accept terms and conditions"));
            Assert.IsType<TermsAndConditions>(Device.Visible);
            Session.AcceptTerms(terms);
            Device.WaitForPage<frmLogin>();
        }

        [Fact]
        public void SignInChecksTheFieldsAndThePasswordThenOpensMainWithTheDealersName()
        {
            var login = ToLogin();
            int toasts = Device.ToastCount;
            Session.Login(login, "123456", "");
            Assert.True(Device.Toasted(toasts, "Please enter Username and Password"));
            Session.Login(login, "123456", "wrong@1");
            Assert.True(Device.Toasted(toasts, "Login failed, Retry!"));
            Assert.IsType<frmLogin>(Device.Visible);
            Session.Login(login, "123456", "pass@123");
            Device.WaitForPage<DetailPage>(30000);
            Assert.NotNull(Device.Label(Session.Main, "Sample Paints"));
        }
    
        [Fact]
        public void NextStartWithTheSavedSessionOpensMainDirectly()
        {
            Session.SignIn(device, "123456", "pass@123");
            Assert.IsType<DetailPage>(device.Launch());
            Assert.Equal("0000123456", DealerInfo.dealerCode);
        }

        [Fact]
        public void LogoutReturnsToLoginAndTheServerDropsTheConnection()
        {
            Session.SignIn(device, "123456", "pass@123");
            string id = ActivityHost.Run(() => DependencyService.Get<ISQLite>().GetConnection("dealerapp").ExecuteScalar<string>("select APPCID from RegistraionInfo"));
            Assert.Equal(HttpStatusCode.OK, Connection(id, "123456", "pass@123"));
            int toasts = Device.ToastCount;
            Session.Logout();
            Device.WaitForPage<frmLogin>();
            Assert.True(Device.Toasted(toasts, "Logout successful"));
            Assert.Equal(HttpStatusCode.NotFound, Connection(id, "123456", "pass@123"));
            Assert.IsType<frmLogin>(device.Launch());
        }

        HttpStatusCode Connection(string id, string user, string password)
        {
            var req = new HttpRequestMessage(HttpMethod.Get, $"{device.Url}/odata/applications/latest/com.dealerapp/Connections('{id}')");
            req.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password)));
            return http.Send(req).StatusCode;
        }

        /// <summary>Opens OTPGeneration from frmLogin's link.</summary>
        static Page OpenOtpPage(frmLogin login)
        {
            Device.Tap(Device.Label(login, "Change / Forgot Password"));
            Assert.True(Device.WaitFor(() => Platform.Current.VisiblePage.GetType().Name == "OTPGeneration"), "saw " + Device.Visible);
            return Device.Visible;
        }

        static void Click(Page page, string text)
        {
            var button = Device.Find<Button>(page, b => b.Text == text);
            ActivityHost.Run(() => ((IButtonController)button).SendClicked());
        }

        static Entry EntryAfter(Page page, string label) =>
            ActivityHost.Run(() => ((Layout<View>)Device.Label(page, label).Parent).Children.OfType<Entry>().Concat(Device.All(Device.Label(page, label).Parent).OfType<Entry>()).First());

        /// <summary>Asks for an OTP on the page, as the user would.</summary>
        static void RequestOtp(Page page, string dealer, string mobile)
        {
            Device.Type(EntryAfter(page, "Dealer Code *"), dealer);
            Device.Type(EntryAfter(page, "Mobile Number*"), mobile);
            Click(page, "Generate OTP");
        }

        string ReadOtp(string dealer) =>
            (string)JObject.Parse(http.GetStringAsync($"{device.Url}/_admin/otp?dealerCode={dealer}").Result)["otps"].Single()["otp"];

        /// <summary>Resets the dealer's password through frmLogin's link and the OTP the server sends.</summary>
        void ResetPassword(string dealer, string mobile, string password)
        {
            var page = OpenOtpPage(ToLogin());
            int toasts = Device.ToastCount;
            RequestOtp(page, dealer, mobile);
            Assert.True(Device.Toasted(toasts, "OTP sent to " + mobile[..2]));
            Assert.True(Device.WaitFor(() => Device.Label(page, "Enter OTP *") != null));
            Device.Type(EntryAfter(page, "Enter OTP *"), ReadOtp(dealer));
            Device.Type(EntryAfter(page, "Enter Password *"), password);
            Device.Type(EntryAfter(page, "Re-Enter Password *"), password);
            Click(page, "Reset Password");
            Assert.True(Device.Toasted(toasts, "Password changed successfully"));
            Device.WaitForPage<frmLogin>();
        }

        [Fact]
        public void ForgotPasswordSendsAnOtpThatChangesThePassword()
        {
            ResetPassword("234567", "9123456780", "new@234");
            try
            {
                Session.Login((frmLogin)Device.Visible, "234567", "new@234");
                Device.WaitForPage<DetailPage>(30000);
                Assert.NotNull(Device.Label(Session.Main, "Plain Colour House"));
            }
            finally { ResetPassword("234567", "9123456780", "demo@123"); }
        }
    }
}
