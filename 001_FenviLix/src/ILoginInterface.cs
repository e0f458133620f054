/*
 * Declares stored login state: a flag, saved credentials, logout and app close, a first-launch
 * marker, the last sync time, a dealer type and bearer, access and refresh tokens. Tokens come in
 * two parallel sets, the second suffixed with 1.
 */
using System.Collections.Generic;
namespace FenviLix
{
// Interface that will be added to platform specific class
public interface ILoginInterface
{
    bool getflag();
    List<string> getUserCredential();
    bool logout();
        void Close_App();
    void rememberCredential(string username, string password);
    void deleteCredential();
    bool isNotFirstLauch();
    void setLaunchFlag();
    void setLastSyncDate(System.DateTime datetime);
    System.DateTime getLastSyncDate();
        string getBearerToken();
        void setBearerToken(string token);
        string getAccessToken();
        string getRefreshToken();
        /// <summary>
        /// Access and refresh tokens are set together and read back separately.
        /// </summary>
        void setAccessToken(string token, string refToken);
        void setDealerType(string Type);
        string getDealerType();

        string getBearerToken1();
        void setBearerToken1(string token);
        string getAccessToken1();
        string getRefreshToken1();
        void setAccessToken1(string token, string refToken);
    }
}
