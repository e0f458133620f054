using System;

namespace FenviLix
{
    /// <summary>
    /// Application-wide state: screen metrics and font sizes set in App(), formats, and the
    /// session flags and ids shared by the pages.
    /// </summary>
    public static class Values
    {
        public enum Page { Dashboard, Alerts, Reports }
        public enum Reports { Orders, Accounts }

        public static double screen_width, screen_height;
        public static double vSmall, SmallFont, MediumFont, LargeFont, padding, BottomMargin;

        public static string DateFormat = "dd/MM/yyyy";
        public static string DateTimeFormat = "dd/MM/yyyy hh:mm tt";
        public static DateTime VALIDATION_DATE = new DateTime(2000, 1, 1);
        public static string BG_IMG = "dashboard_bg.png";
        public static string HISTORY_TAG = Strings.HISTORY_TAG;

        public static Page ActivePage;
        public static Reports ActiveReport;

        public static bool isParentSisterLoaded, IsOrderPageOpen;
        public static bool order_error, account_error, sales_error, invalid_user;

        public static string Cart_ID = "", PSOCart_ID = "";
        public static string HybrisBearerToken, HybrisAccessToken;
        public static string sourcePageForCart = "", defaultPT = "";
    }
}
