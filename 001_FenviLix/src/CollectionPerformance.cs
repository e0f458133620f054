/*
 * Wraps a single string, CEI, with no logic.
 */
namespace FenviLix
{
	public class CollectionPerformance
	{
		public string CEI { get; set; }
	}
}
