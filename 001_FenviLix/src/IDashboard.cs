/*
 * Declares asynchronous dashboard lookups; four return one string each, the overdue lookup returns
 * a list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FenviLix
{
	public interface IDashboard
	{
		Task<string>  getBlankCheque();
		Task<string> getCreditLimit();
		Task<string> getColPerf();
		Task<string> getNetOutstanding();
		Task<List<string>>  getOverdueAmt();
	}
}
