/*
 * Keeps the signed-in dealer's profile and order choices in static fields, one copy shared by the
 * whole app. ReportServices builds its query filters from dealerCode and plantCode, so these must
 * be set before any report call.
 */
using System;
using System.Collections.Generic;

namespace FenviLix
{
	public class DealerInfo
	{
		public static string lastLogin;
        public static string displayName;
        public static string dealerCode;
        public static string territoryCode;
        public static string salesOffice;
        public static string plantCode;
        public static string state;
        public static List<string> parentSisters;
        public static string stpCode;
        public static string stpName;
        public static string contractorCode;
        public static string psoCode;
        public static string dealerType;
        public static string stpPlant;

        public static DateTime LastSyncDate = new DateTime(2020, 3, 4);

        public static string OrderType;
        public static int payTermSelected;

        /// <summary>
        /// These two start as empty strings, while the other string fields stay null until
        /// assigned.
        /// </summary>
        public static string paymentTermCode = "";
        public static string paymentTermDesc = "";
	}

}
