/*
 * Returns the URL of the app's bundled Android asset folder.
 */
namespace FenviLix.Droid
{
    public class BaseUrl_Android : IBaseUrl
    {
        public string Get()
        {
            return "file:///android_asset/";
        }
    }
}
