/*
 * Supplies the file URL of the app's Android asset folder as a base address.
 */
namespace FenviLix.Droid
{
    public class BaseUrl_Android: IBaseUrl
    {
        public string Get()
        {
            return "file:///android_asset/";
        }
    }
}
