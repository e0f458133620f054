/*
 * Holds a contractor code and name, keyed by code in SQLite and shown as "code - name".
 */
using SQLite;

namespace FenviLix
{
	public class ContractorData
	{

		[PrimaryKey]
		public string code { get; set; }

		public string name { get; set; }

		public override string ToString()
		{
			return code + " - " + name;
		}

	}
}
