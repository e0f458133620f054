/*
 * Nested OTP lookup shape: OTPData wraps d, whose results list holds OTPResult rows with status,
 * validity window, index, code, mobile, mail and KUNNR, all strings; Metadata resolves to this
 * namespace's class.
 */
using System.Collections.Generic;

namespace FenviLix.Models.Password
{
	public class OTPResult
	{
		public Metadata __metadata { get; set; }
		public string STATUS { get; set; }
		public string VALIDTO { get; set; }
		public string VALIDFROM { get; set; }
		public string OTPINDEX { get; set; }
		public string OTP { get; set; }
		public string MOBILENO { get; set; }
		public string MAILID { get; set; }
		public string KUNNR { get; set; }

	}

	public class OTPD
	{
		public List<OTPResult> results { get; set; }
	}

	public class OTPData
	{
		public OTPD d { get; set; }
	}
}
