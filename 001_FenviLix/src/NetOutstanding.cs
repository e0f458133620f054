/*
 * Holds two strings, GROSS_OS and UNCL_CREDIT, with no logic.
 */
namespace FenviLix
{
	public class NetOutstanding
	{
		public string GROSS_OS
		{
			get;
			set;
		}
		public string UNCL_CREDIT
		{
			get;
			set;
		}
	}
}
