/*
 * Forwards page, event and exception tracking to the IGAService implementation that Xamarin.Forms'
 * DependencyService resolves. The service is looked up again on every call and is not kept in this
 * class.
 */
using FenviLix.Interface;
using Xamarin.Forms;

namespace FenviLix.Services
{
    class GASCall
    {
        public static void Track_App_Page(string PageNameToTrack)
        {

            var gaService = DependencyService.Get<IGAService>();
            gaService.Track_App_Page(PageNameToTrack);
        }

        public static void Track_App_Event(string GAEventCategory, string EventToTrack)
        {
            var gaService = DependencyService.Get<IGAService>();
            gaService.Track_App_Event(GAEventCategory, EventToTrack);
        }

        public static void Track_App_Exception(string ExceptionMessageToTrack, bool isFatalException)
        {
            var gaService = DependencyService.Get<IGAService>();
            gaService.Track_App_Exception(ExceptionMessageToTrack, isFatalException);
        }
    }
}
