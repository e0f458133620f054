/*
 * Holds a dealer's profile codes, name, state and region, all as strings, together with a
 * last-login time.
 */
using System;
namespace FenviLix
{
	public class Attribs
	{
		public string Username { get; set; }
		public string DealerCode { get; set; }
		public string TerritoryCode { get; set; }
		public string CompanyCode { get; set; }
		public string Name { get; set; }
		public string State { get; set; }
		public string AccountGroup { get; set; }
		public string PaymentTerm { get; set; }
		public string Region { get; set; }
		public string SalesOfficeCode { get; set; }
		public string ParentCode { get; set; }
		public string PlantCode { get; set; }
		public string SalesOrg { get; set; }
		public string DistributionChannel { get; set; }

		/// <summary>
		/// A DateTime, so an instance that has never been set holds DateTime.MinValue.
		/// </summary>
		public DateTime LastLogin { get; set; }
	}
}
