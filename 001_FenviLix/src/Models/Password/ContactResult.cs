using System.Collections.Generic;

namespace FenviLix.Models.Password
{
	/// <summary>
	/// Same shape as Metadata in FenviLix.Models, but a separate type in its own namespace; a file
	/// using both needs qualified names.
	/// </summary>
	public class Metadata
	{
		public string id { get; set; }
		public string uri { get; set; }
		public string type { get; set; }
	}

	/// <summary>
	/// Both underscored and plain forms of the dealer code, mobile and email are kept, so either
	/// spelling in the reply binds.
	/// </summary>
	public class ContactResult
	{
		public Metadata __metadata { get; set; }
		public string DEALER_CODE { get; set; }
		public string MOBILE_NO { get; set; }
		public string EMAILID { get; set; }
		public string DEALERCODE { get; set; }
		public string EMAIL { get; set; }
		public string MOBILENO { get; set; }
	}

	public class ContactSet
	{
		public List<ContactResult> results { get; set; }
	}

	public class CheckContact
	{
		public ContactSet d { get; set; }
	}
}
