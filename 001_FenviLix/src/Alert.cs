/*
 * Holds one alert message. Its color name and icon name both come from msgType: "ZSD" gives Orange
 * and invoice, and anything else gives Black and normal. A null msgType throws on Equals.
 */
using System;
namespace FenviLix
{
	public class Alert
	{
		public string msgType { get; set; }
		public string seqNo { get; set; }
		public string message { get; set; }
		public bool isRead { get; set; }
		public DateTime date { get; set; }

		public string MsgColor
		{
			get
			{
				if (msgType.Equals("ZSD"))
					return "Orange";

				return "Black";
			}
		}

		public string IconName
		{
			get
			{
				if (msgType.Equals("ZSD"))
					return "invoice";

				return "normal";
			}
		}
	}
}
