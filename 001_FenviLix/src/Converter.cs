using System;
using System.Globalization;

namespace FenviLix
{
    public static class Converter
    {
        /// <summary>
        /// Month number (1-12) of a month name in the current culture, e.g. "January" gives 1.
        /// </summary>
        public static int MonthToInt(string monthName)
        {
            return DateTime.ParseExact(monthName, "MMMM", CultureInfo.CurrentCulture).Month;
        }
    }
}
