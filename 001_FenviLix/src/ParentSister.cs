/*
 * Holds PARENT_CODE, LOGIN_FLAG, Username and DEALER_CODE strings together, with no logic.
 */
namespace FenviLix
{
	public class ParentSister
	{
		public string PARENT_CODE { get; set; }
		public string LOGIN_FLAG { get; set; }
		public string Username { get; set; }
		public string DEALER_CODE { get; set; }
	}
}
