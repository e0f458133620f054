/*
 * Holds the username and the default date ranges for orders and accounts as shared static fields.
 * Each default is computed once, when the class is first used: from two days earlier up to that
 * moment. The defaults do not advance afterwards.
 */
using System;
using Xamarin.Forms;

namespace FenviLix
{
	public class Preferences
	{
       
		public static string username;
		public static DateTime _orderDateFrom = DateTime.Now.AddDays(-2);
		public static DateTime _orderDateTo = DateTime.Now;
		public static DateTime _accountDateFrom = DateTime.Now.AddDays(-2);
		public static DateTime _accountDateTo = DateTime.Now;

		public Preferences()
		{
		}
	}
}
