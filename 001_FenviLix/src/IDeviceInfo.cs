/*
 * Declares device queries for width, height, a documents path and a version string.
 */
namespace FenviLix
{
    public interface IDeviceInfo
    {
        double getwidth();
        double getheight();
        string getDocumentsPath();
        string getVersion();

    }
}
