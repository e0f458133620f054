/*
 * Pairs a TABLE_NAME string with a DATE_TIME time stamp.
 */
using System;
namespace FenviLix
{
	public class LastUpdated
	{
		public string TABLE_NAME { get; set; }
		public DateTime DATE_TIME { get; set; }
	}
}
