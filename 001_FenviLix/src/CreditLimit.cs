/*
 * Wraps a single string, EKLIMK, with no parsing or logic.
 */
namespace FenviLix
{
	public class CreditLimit
	{ 
		public string EKLIMK
		{
			get;
			set;
		}
	}
}
