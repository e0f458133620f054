/*
 * Drives the dealer app's sign-in flows through its own screens: the terms page on a first start,
 * login with its field and password checks, Remember Me, logout, and the OTP password reset. Each
 * test reaches frmLogin through ToLogin, or a signed-in main page through Session.SignIn, so it
 * does not depend on the page an earlier test left open. Toast checks read Device.ToastCount
 * before an action and pass it to Device.Toasted, so only toasts raised after that count are
 * matched. Server effects are checked over HTTP at device.Url, and dealer 234567's password is set
 * back inside a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using Android.App;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace FenviLix.Tests
{
    /// <summary>
    /// xUnit hands the shared Device fixture of the "device" collection to the constructor and does
    /// not run tests of one collection in parallel, so these tests never drive the app at the same
    /// time.
    /// </summary>
    [Collection("device")]
    public class SignInTests
    {
        readonly Device device;
        public SignInTests(Device device) { this.device = device; }

        /// <summary>
        /// A single static client serves every server request made by any test instance.
        /// </summary>
        static readonly HttpClient http = new HttpClient();

        /// <summary>Starts the app and brings it to frmLogin as the user would (accepting terms, logging out).</summary>
        frmLogin ToLogin()
        {
            // The start page becomes frmLogin. The terms page is accepted, a signed-in DetailPage
            // is logged out, and any other page is cast, so an unexpected page fails with
            // InvalidCastException.
            var page = device.Launch();
            if (page is TermsAndConditions) { Session.AcceptTerms(page); return Device.WaitForPage<frmLogin>(); }
            if (page is DetailPage) { Session.Logout(); return Device.WaitForPage<frmLogin>(); }
            return (frmLogin)page;
        }

        /// <summary>As "Clear storage" in the phone's app settings: preferences and the app database's rows go, the next start is a first launch.</summary>
        void ClearStorage()
        {
            device.Launch();
            ActivityHost.Run(() =>
            {
                Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context).Edit().Clear().Apply();
                var db = DependencyService.Get<ISQLite>().GetConnection("dealerapp");
                // Each table listed in sqlite_master is emptied but not dropped, so the schema
                // stays and only the rows go. The name is double-quoted so that any table name
                // parses.
                foreach (var table in db.QueryScalars<string>("select name from sqlite_master where type = 'table'")) db.Execute($"delete from \"{table}\"");
            });
        }

        static List<string> Menu() => ActivityHost.Run(() =>
            ((IEnumerable<MenuCategory>)((MasterPage)Session.Main.Master).Menu.ItemsSource).Select(c => c.Title).ToList());

        [Fact]
        public void FirstLaunchAsksToAcceptTheTermsThenShowsLogin()
        {
            // Clearing storage first makes the next launch a first launch, whatever earlier tests
            // signed in.
            ClearStorage();
            var terms = Assert.IsType<TermsAndConditions>(device.Launch());
            // Tapping accept before the box is ticked must only toast and leave the terms page on
            // screen.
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
            // One count covers all three attempts. An empty password gets the fields message, a
            // wrong one the failure message, and only the right one opens DetailPage within 30000
            // ms.
            int toasts = Device.ToastCount;
            Session.Login(login, "123456", "");
            Assert.True(Device.Toasted(toasts, "Please enter Username and Password"));
            Session.Login(login, "123456", "wrong@1");
            Assert.True(Device.Toasted(toasts, "Login failed, Retry!"));
            Assert.IsType<frmLogin>(Device.Visible);
            Session.Login(login, "123456", "pass@123");
            Device.WaitForPage<DetailPage>(30000);
            // The dealer's name label shows that the main page holds 123456's data.
            Assert.NotNull(Device.Label(Session.Main, "Sample Paints"));
        }

        [Fact]
        public void NextStartWithTheSavedSessionOpensMainDirectly()
        {
            Session.SignIn(device, "123456", "pass@123");
            // A new process on the same data folder, as the next start of the phone's app.
            var launch = Device.Start("examples/Launch", "", new Dictionary<string, string> { ["FENVILIX_DATA"] = ActivityHost.DataDir });
            // Output is read to the end before WaitForExit, so a full pipe cannot block the child.
            // It also serves as the assert message.
            string output = launch.StandardOutput.ReadToEnd();
            Assert.True(launch.WaitForExit(60000) && launch.ExitCode == 0, output);
            Assert.StartsWith("Page: FenviLix.DetailPage", output);
            Assert.Contains("Label: Sample Paints", output);
        }

        [Fact]
        public void WithoutRememberMeTheNextStartAsksToSignInAgain()
        {
            var login = ToLogin();
            // Tapping the row holding the Remember Me label toggles it before 234567 logs in, so
            // the relaunch must show frmLogin with an empty username.
            Device.Tap(Device.Label(login, "Remember Me").Parent as View);
            Session.Login(login, "234567", "demo@123");
            Device.WaitForPage<DetailPage>(30000);
            var again = Assert.IsType<frmLogin>(device.Launch());
            Assert.Equal("", Session.Field<Entry>(again, "edtUsername").Text);
        }

        [Fact]
        public void LogoutReturnsToLoginAndTheServerDropsTheConnection()
        {
            Session.SignIn(device, "123456", "pass@123");
            // The connection id is read from the app's own database, so the server is asked about
            // the same connection the app uses.
            string id = ActivityHost.Run(() => DependencyService.Get<ISQLite>().GetConnection("dealerapp").ExecuteScalar<string>("select APPCID from RegistraionInfo"));
            // OK before logout and NotFound after it show that logout removes the connection on
            // the server as well as locally.
            Assert.Equal(HttpStatusCode.OK, Connection(id, "123456:pass@123"));
            int toasts = Device.ToastCount;
            Session.Logout();
            Device.WaitForPage<frmLogin>();
            Assert.True(Device.Toasted(toasts, "Logout successful"));
            Assert.Equal(HttpStatusCode.NotFound, Connection(id, "123456:pass@123"));
            Assert.IsType<frmLogin>(device.Launch());
        }

        HttpStatusCode Connection(string id, string credentials)
        {
            // The Basic header carries "user:password" as UTF-8 bytes in Base64. Only the status
            // code is returned: 200 means the connection exists and 404 means it is gone.
            var req = new HttpRequestMessage(HttpMethod.Get, $"{device.Url}/odata/applications/latest/com.dealerapp/Connections('{id}')");
            req.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials)));
            return http.Send(req).StatusCode;
        }

        /// <summary>Opens OTPGeneration from frmLogin's link.</summary>
        Page OtpPage()
        {
            Device.Tap(Device.Label(ToLogin(), "Change / Forgot Password"));
            // On timeout the message names the page that was visible instead of OTPGeneration.
            Assert.True(Device.WaitFor(() => Platform.Current.VisiblePage.GetType().Name == "OTPGeneration"), "saw " + Device.Visible);
            return Device.Visible;
        }

        /// <summary>
        /// The label is found by its text, and the first Entry under the label's parent gets the
        /// text, so each field must share a parent with its label.
        /// </summary>
        static void Fill(Page page, string label, string text) => Device.Type(ActivityHost.Run(() => Device.All(Device.Label(page, label).Parent).OfType<Entry>().First()), text);

        static void Click(Page page, string text)
        {
            var button = Device.Find<Button>(page, b => b.Text == text);
            // SendClicked raises Clicked as a tap would, on the app's thread through ActivityHost.
            ActivityHost.Run(() => ((IButtonController)button).SendClicked());
        }

        static bool Says(Page page, string dealer, string mobile, string message)
        {
            int toasts = Device.ToastCount;
            Fill(page, "Dealer Code *", dealer);
            Fill(page, "Mobile Number*", mobile);
            Click(page, "Generate OTP");
            return Device.Toasted(toasts, message);
        }

        static bool Resets(Page page, string otp, string password, string again, string message)
        {
            int toasts = Device.ToastCount;
            Fill(page, "Enter OTP *", otp);
            Fill(page, "Enter Password *", password);
            Fill(page, "Re-Enter Password *", again);
            Click(page, "Reset Password");
            return Device.Toasted(toasts, message);
        }

        /// <summary>
        /// Reads the OTPs the server recorded for the dealer. Single throws unless exactly one is
        /// recorded.
        /// </summary>
        string SentOtp(string dealer) =>
            (string)JObject.Parse(http.GetStringAsync($"{device.Url}/_admin/otp?dealerCode={dealer}").Result)["otps"].Single()["otp"];

        /// <summary>Asks for an OTP for 234567 on the page and changes its password with it.</summary>
        void ChangePassword(Page page, string password)
        {
            // The toast masks 9123456780 to 91XXXXXX80, keeping its first two and last two digits.
            Assert.True(Says(page, "234567", "9123456780", "OTP sent to 91XXXXXX80"));
            Assert.True(Resets(page, SentOtp("234567"), password, password, "Password changed successfully"));
            Device.WaitForPage<frmLogin>();
        }

        [Fact]
        public void ForgotPasswordSendsAnOtpThatChangesThePassword()
        {
            var page = OtpPage();
            // The wrong dealer with the right number, then the right dealer with a wrong number,
            // both get the not-registered toast.
            Assert.True(Says(page, "234568", "9123456780", "9123456780 is not a registered contact number"));
            Assert.True(Says(page, "234567", "9123456789", "9123456789 is not a registered contact number"));
            ChangePassword(page, "new@234");
            // The finally block restores demo@123 even when the new login fails, so other tests
            // can still sign in as 234567.
            try
            {
                Session.Login((frmLogin)Device.Visible, "234567", "new@234");
                Device.WaitForPage<DetailPage>(30000);
                Assert.NotNull(Device.Label(Session.Main, "Plain Colour House"));
            }
            finally { ChangePassword(OtpPage(), "demo@123"); }
        }

        [Fact]
        public void OtpPageRefusesBadLengthsMismatchedPasswordsAndAWrongOtp()
        {
            var page = OtpPage();
            // The seven-digit dealer code and the nine-digit number each fail a length check.
            Assert.True(Says(page, "2345670", "9123456780", "Please enter correct DealerID"));
            Assert.True(Says(page, "234567", "912345678", "Please enter correct Contact Number"));
            Assert.True(Says(page, "234567", "9123456780", "OTP sent"));
            string otp = SentOtp("234567");
            Assert.True(Resets(page, otp, "new@234", "new@235", "Passwords do not match."));
            // The wrong OTP is 111111, or 222222 when the sent one is 111111, so it never matches.
            Assert.True(Resets(page, otp == "111111" ? "222222" : "111111", "new@234", "new@234", "Unexpected Error... please try again later"));
            // The failed attempts leave the recorded OTP unchanged and the page on OTPGeneration.
            Assert.Equal(otp, SentOtp("234567"));
            Assert.Equal("OTPGeneration", Device.Visible.GetType().Name);
        }
    }
}
