/*
 * Enumerates the outcomes a cart operation can report, from added to cleared.
 */
namespace FenviLix
{
	public enum CartStatus
	{
		Added,
		PartialyAdded,
		AlreadPresent,
		Removed,
		NotFound,
        Cleared
	}
}
