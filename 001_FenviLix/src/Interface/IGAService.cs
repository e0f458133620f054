/*
 * Declares tracking calls for page names, categorised events and exception messages carrying a
 * fatal flag.
 */
namespace FenviLix.Interface
{
    public interface IGAService
    {
        void Track_App_Page(string PageNameToTrack);

        void Track_App_Event(string GAEventCategory, string EventToTrack);

        void Track_App_Exception(string ExceptionMessageToTrack,
                                        bool isFatalException);
    }
}
