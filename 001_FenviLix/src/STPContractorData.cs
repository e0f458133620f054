/*
 * Holds a ship-to party: its code, name, three address lines, city, country, warehouse and created
 * and modified dates as strings, plus a list of contractors.
 */
using System.Collections.Generic;

namespace FenviLix
{
	public class STPContractorData
	{

		public string cityName { get; set; }
		public List<ContractorData> contractors { get; set; }
		public string countryName { get; set; }
		public string createdDate { get; set; }
		public string modifiedDate { get; set; }
		public string shipToPartyAddress1 { get; set; }
		public string shipToPartyAddress2 { get; set; }
		public string shipToPartyAddress3 { get; set; }
		public string shipToPartyCode { get; set; }
		public string shipToPartyName { get; set; }
		public string warehouse { get; set; }
		/// <summary>
		/// An empty constructor, so contractors stays null until it is assigned.
		/// </summary>
		public STPContractorData()
		{
		}
	}

}
