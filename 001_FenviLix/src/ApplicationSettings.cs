/*
 * Chooses the app's endpoint, application id, security profile and telemetry key, each between a
 * production and a development value, using the single readonly environment field. It also reports
 * the running device type through Xamarin.Forms. HOST alone lets the FENVILIX_HOST environment
 * variable override that choice.
 */
using System;
using Xamarin.Forms;

namespace FenviLix
{
	public static class ApplicationSettings
	{
        /// <summary>
        /// Readonly and set to Production, so every property below takes its production branch. The
        /// development values are reached only by changing this initializer.
        /// </summary>
        public static readonly Environment environment = Environment.Production;

        public static string HOST
        {
            // A set FENVILIX_HOST wins over both constants. It is read on every get, so a new
            // value of the variable is seen on the next read.
            get => System.Environment.GetEnvironmentVariable("FENVILIX_HOST") ?? (environment.Equals(Environment.Production) ? PRODUCTION_HOST : DEVELOPMENT_HOST);
        }
        public static string Application
        {
            get => environment.Equals(Environment.Production) ? PRODUCTION_APP : DEVELOPMENT_APP;
        }
        public static string SecurityProfile
        {
            get => environment.Equals(Environment.Production) ? PRODUCTION_PROFILE : DEVELOPMENT_PROFILE;
        }
        public static string InsightKey
        {
            get => environment.Equals(Environment.Production) ? AP_INSIGHT_KEY : SERVPRO_INSIGHT_KEY;

        }
        private static string PRODUCTION_HOST = "http://relay.dealerportal.example";
        private static string PRODUCTION_APP = "com.dealerapp";
        private static string PWDAPP = "com.fenvilix.changepassword";
        private static string PRODUCTION_PROFILE = "Dealer_AD";
        /// <summary>
        /// This is a field, not a property, so FENVILIX_HYBRIS_SERVER is read once when the class
        /// is first used and later changes are not seen.
        /// </summary>
        public static string HYBRIS_SERVER = System.Environment.GetEnvironmentVariable("FENVILIX_HYBRIS_SERVER") ?? "https://shop.dealerportal.example";

        private static string AP_INSIGHT_KEY = "YOUR_PRODUCTION_INSIGHTS_KEY";

        private static string DEVELOPMENT_HOST = "http://dev.dealerportal.example";
        private static string DEVELOPMENT_APP = "com.fenvilix.dealerapp";
        private static string DEVELOPMENT_PROFILE = "LDAP";

        private static string SERVPRO_INSIGHT_KEY = "YOUR_DEVELOPMENT_INSIGHTS_KEY";

        /// <summary>
        /// These are paths beginning with a slash, not full URLs.
        /// </summary>
        public static string HYBRIS_AUTH = "/authorizationserver/oauth/token";
        public static string HYBRIS_SERVICE = "/aemintegration/v2/apc/dpservice/";
        public static string HYBRIS_OCC = "/aemintegration/v2/cops/";

        public static string HYBRIS_PATH = "/aemintegration/v2/dp/appsordering/";
        public static string HYBRIS_NEWPATH = "/aemintegration/v2/dp/";
        public static string HYBRIS_REPORT_PATH = "/aemintegration/v2/apc/myreports/";
        public static string INSERT_KEY = "YOUR_INSERT_KEY";
        public static string INSERT_APP = "YOUR_INSERT_APP";

        public static string DeviceType
        {
            get
            {
                // Any iOS idiom other than Phone, tablet included, reports "iPad". Platforms other
                // than iOS and Android report "Other".
                if (Device.OS == TargetPlatform.iOS)
                {
                    if (Device.Idiom == TargetIdiom.Phone)
                        return "iPhone";

                    return "iPad";
                }

                if (Device.OS == TargetPlatform.Android)
                    return "Android";

                return "Other";
            }
        }


    }
}
