/*
 * Holds one complaint type's title string and nothing else.
 */
namespace FenviLix
{
    public class ComplaintTypes
    {
        public string Title { get; set; }
    }
}
