/*
 * Wraps HTTP calls to two back ends: OData endpoints under HostName, reached with Basic
 * credentials plus an X-SMP-APPCID connection id, and REST endpoints under
 * ApplicationSettings.HYBRIS_SERVER, reached mostly with bearer tokens. Create must run first to
 * set the static host and application names. AuthenticateAsync then registers a connection, keeps
 * the user's credentials and connection id in static fields and saves them through SQLHelper;
 * WhereAsync, RawQueryAsync, SingleAsync and PostOrderAsync read those fields on every call, while
 * CheckIsAuthenticatedAsync and DeleteApplicationConnection reload them from SQLHelper. A parallel
 * CP path registers a second connection under CPAppName with fixed credentials for WhereAsyncOTP.
 * GetHybrisDataList, OCCGet and OCCPost take the access token from ILoginInterface, fetch one when
 * it is null, and refresh and retry once when the reply mentions InvalidTokenError.
 */
using FenviLix.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FenviLix
{
    public class SapClientHelper
    {
        /// <summary>
        /// All state is static, so every SapClientHelper instance shares the host, application
        /// names, connection ids and credentials, and Create on one instance configures them all.
        /// </summary>
        private static string HostName { get; set; }
        private static string ApplicationName { get; set; }
        private static string CPAppName { get; set; }
        private static string SecurityProfile { get; set; }
        /// <summary>
        /// Connection id from AuthenticateAsync or reloaded from SQLHelper.GetDetail; sent as
        /// X-SMP-APPCID on every main-application OData request.
        /// </summary>
        private static string APPCID { get; set; }
        /// <summary>
        /// Connection id of the CP registration, set by CPAuthenticateAsync or read from
        /// SQLHelper.CPGetDetail, and sent by WhereAsyncOTP.
        /// </summary>
        private static string CPAPPCID { get; set; }
        /// <summary>
        /// Kept with Password for the Basic header of the later OData requests, which take no
        /// credentials of their own.
        /// </summary>
        private static string Username { get; set; }
        private static string Password { get; set; }

        /// <summary>
        /// AuthenticateAsync and CPAuthenticateAsync throw until host, application name and
        /// security profile are non-null, while the other request methods do not check. CPAppName
        /// is set here and nowhere else, so the CP methods also depend on Create having run.
        /// </summary>
        public void Create(string hostName, string applicationName, string securityProfile)
        {
            HostName = hostName;
            ApplicationName = applicationName;
            SecurityProfile = securityProfile;
            CPAppName = "com.fenvilix.changepassword";
        }

        public async Task<bool> AuthenticateAsync(string username, string password)
        {
            if (HostName == null || ApplicationName == null || SecurityProfile == null)
            {
                throw new Exception("Please initialize SapClient by calling Create method");
            }

            string url = string.Format("{0}/odata/applications/latest/{1}/Connections", HostName, ApplicationName);
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    // Basic scheme: Base64 of the UTF-8 bytes of "username:password"; e.g. user a
                    // with password b encodes the text a:b.
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(string.Format("{0}:{1}", username, password))));
                    // Atom entry carrying only the DeviceType property from ApplicationSettings,
                    // with the d and m prefixes bound to the OData data-services and metadata
                    // namespaces.
                    var content = new StringContent("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n"
                    + "<entry xmlns=\"http://www.w3.org/2005/Atom\" xmlns:m=\"http://schemas.microsoft.com/ado/2007/08/dataservices/metadata\" xmlns:d=\"http://schemas.microsoft.com/ado/2007/08/dataservices\">\n"
                    + "<content type=\"application/xml\">\n"
                    + "<m:properties>\n"
                    + "<d:DeviceType>" + ApplicationSettings.DeviceType + "</d:DeviceType>\n"
                    + "</m:properties>\n"
                    + "</content>\n"
                    + "</entry>");
                    content.Headers.ContentType = new MediaTypeHeaderValue("application/xml");
                    var resp = await client.PostAsync(url, content);

                    if (!resp.IsSuccessStatusCode)
                    {
                        return false;
                    }
                    var xml = resp.Content.ReadAsStringAsync();
                    // A response without the element throws inside Parser, and the catch below
                    // turns that into false before any static field has changed.
                    APPCID = Parser.getConnectionId(await xml);
                    Username = username;
                    Password = password;
                    // Username, Password and APPCID are already assigned at this point, so if
                    // InsertDetail throws, the method returns false while the new values stay in
                    // memory.
                    SQLHelper.InsertDetail(Username,Password, APPCID);
                    return true;
                }
            }
            catch (Exception ex)
            {
                return false;
            }

        }


        /// <summary>
        /// POSTs a client-credentials form to HYBRIS_SERVER + HYBRIS_AUTH and deserializes the JSON
        /// reply into HybrisBearerToken. A non-success status or any exception returns null, so
        /// callers must check for null.
        /// </summary>
        public async Task<HybrisBearerToken> GetHybrisBearerToken()
        {
            string url = string.Format("{0}{1}", ApplicationSettings.HYBRIS_SERVER, ApplicationSettings.HYBRIS_AUTH);

            try
            {
                using (HttpClient client = new HttpClient())
                {
                    var content = new StringContent("client_id=<client_id>&client_secret=<client_secret>&grant_type=client_credentials");
                    content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                    var resp = await client.PostAsync(url, content);

                    if (!resp.IsSuccessStatusCode)
                    {
                        return null;
                    }
                    var str = resp.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<HybrisBearerToken>(await str+"");
                }
            }
            catch (Exception ex)
            {
            }
            return null;
        }


        /// <summary>
        /// Exchanges a username and password for a token pair through the password grant at the
        /// same auth URL. After URI escaping, the username is wrapped as 0000{name}_01; e.g. name
        /// 1234 sends username=00001234_01, and the empty strings passed by the list and OCC
        /// methods send username=0000_01&amp;password=. Null username or password count as empty.
        /// Returns null on a non-success status or any exception.
        /// </summary>
        public async Task<HybrisAccessToken> GetHybrisAccessToken(string token,string username,string password)
        {
            string url = string.Format("{0}{1}", ApplicationSettings.HYBRIS_SERVER, ApplicationSettings.HYBRIS_AUTH);

            try
            {
                using (HttpClient client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Convert.ToBase64String(Encoding.UTF8.GetBytes(string.Format("{0}", token))));
                    var content = new StringContent("client_id=<client_id>&client_secret=<client_secret>&grant_type=password&username=0000" + Uri.EscapeDataString(username ?? "") + "_01&password=" + Uri.EscapeDataString(password ?? ""));
                    content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                    var resp = await client.PostAsync(url, content);

                    if (!resp.IsSuccessStatusCode)
                    {
                        return null;
                    }
                    var str = resp.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<HybrisAccessToken>(await str + "");
                }
            }
            catch (Exception ex)
            {
            }
            return null;
        }


        /// <summary>
        /// Requests a new token pair with the refresh_token grant at the auth URL, using the
        /// refresh token from ILoginInterface.getRefreshToken. Returns null on a non-success status
        /// or any exception; in the callers below, a null result makes the next member access
        /// throw, which their catch blocks turn into null or default.
        /// </summary>
        public async Task<HybrisAccessToken> GetHybrisRefreshToken(string token)
        {
            string url = string.Format("{0}{1}", ApplicationSettings.HYBRIS_SERVER, ApplicationSettings.HYBRIS_AUTH);

            try
            {
                using (HttpClient client = new HttpClient())
                {
                    string refreshToken = DependencyService.Get<ILoginInterface>().getRefreshToken();
                    var content = new StringContent("client_id=<client_id>&client_secret=<client_secret>&grant_type=refresh_token&refresh_token=" + refreshToken);
                    content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                    var resp = await client.PostAsync(url, content);

                    if (!resp.IsSuccessStatusCode)
                    {
                        return null;
                    }
                    var str = resp.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<HybrisAccessToken>(await str + "");
                }
            }
            catch (Exception ex)
            {
            }
            return null;
        }


        /// <summary>
        /// Same registration as AuthenticateAsync, but against CPAppName and with fixed credentials
        /// instead of the user's. The resulting id is stored in CPAPPCID and passed to
        /// SQLHelper.CPInsertDetail for later use by WhereAsyncOTP and
        /// CPDeleteApplicationConnection; any failure yields false.
        /// </summary>
        public async Task<bool> CPAuthenticateAsync()
        {
            if (HostName == null || ApplicationName == null || SecurityProfile == null)
            {
                throw new Exception("Please initialize SapClient by calling Create method");
            }

            string url = string.Format("{0}/odata/applications/latest/{1}/Connections", HostName, CPAppName);

            try
            {
                using (HttpClient client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(string.Format("{0}:{1}", "<smp_user>", "<smp_password>"))));
                    var content = new StringContent("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n"
                    + "<entry xmlns=\"http://www.w3.org/2005/Atom\" xmlns:m=\"http://schemas.microsoft.com/ado/2007/08/dataservices/metadata\" xmlns:d=\"http://schemas.microsoft.com/ado/2007/08/dataservices\">\n"
                    + "<content type=\"application/xml\">\n"
                    + "<m:properties>\n"
                    + "<d:DeviceType>" + ApplicationSettings.DeviceType + "</d:DeviceType>\n"
                    + "</m:properties>\n"
                    + "</content>\n"
                    + "</entry>");
                    content.Headers.ContentType = new MediaTypeHeaderValue("application/xml");
                    var resp = await client.PostAsync(url, content);

                    if (!resp.IsSuccessStatusCode)
                    {
                        return false;
                    }
                    var xml = resp.Content.ReadAsStringAsync();
                    CPAPPCID =Parser.getConnectionId(await xml);
                    SQLHelper.CPInsertDetail(CPAPPCID);
                    return true;
                }
            }
            catch (Exception ex)
            {
                return false;
            }

        }

        /// <summary>
        /// Runs an OData GET against {HostName}/{ApplicationName}/{resourceUri} with the stored
        /// credentials and connection id, and deserializes the d.results array of the JSON reply
        /// into a sequence of T.
        /// </summary>
        public async Task<IEnumerable<T>> WhereAsync<T>(string resourceUri, CancellationToken ct = default(CancellationToken))
        {
            string responseString = string.Empty;
            // The split happens before resourceUri is rewritten, so parts[0] keeps the caller's
            // path without its query for the exception log; e.g. Products?$filter=x logs Products.
            string[] parts = resourceUri.Split('?');
            
            try
            {
                // JSON output is requested with $format, and the separator depends on whether the
                // caller already began a query with a system option: Products gives
                // Products?$format=json, while Products?$top=5 gives Products?$top=5&$format=json.
                string query = resourceUri.Contains("?$") ? "&$format=json" : "?$format=json";

                resourceUri = HostName + "/" + ApplicationName + "/" + resourceUri + query;
                using (HttpClient client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Add("X-SMP-APPCID", APPCID);
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(string.Format("{0}:{1}", Username, Password))));
                    // Any status is accepted here; an error reply whose body is not a JSON object,
                    // or has no d.results, fails in Parse or in ToString on the null token, and
                    // the catch reports it.
                    var resp = await client.GetAsync(resourceUri, ct);
                    string result = await resp.Content.ReadAsStringAsync();
                    JToken jsonResult = JObject.Parse(result).SelectToken("d.results");
                    string str = jsonResult.ToString();

                    return JsonConvert.DeserializeObject<IEnumerable<T>>(str + "");
                }
            }
            catch (Exception ex)
            {
                // Every failure (network, parsing or deserialization) is logged through GASCall
                // with the short path and rethrown as a bare HttpRequestException, so callers see
                // neither the original exception nor its message.
                GASCall.Track_App_Exception("Exception for " + parts[0] + ":" + ex.Message, false);
                throw new HttpRequestException();                
            }
        }

        /// <summary>
        /// Same query pipeline as WhereAsync, but against CPAppName with CPAPPCID and the fixed
        /// credentials, so CPAuthenticateAsync must have set CPAPPCID first; failures are rethrown
        /// as HttpRequestException without logging.
        /// </summary>
        public async Task<IEnumerable<T>> WhereAsyncOTP<T>(string resourceUri, CancellationToken ct = default(CancellationToken))
        {
            string responseString = string.Empty;

            try
            {
                string query = resourceUri.Contains("?$") ? "&$format=json" : "?$format=json";

                resourceUri = HostName + "/" + CPAppName + "/" + resourceUri + query;
                using (HttpClient client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Add("X-SMP-APPCID", CPAPPCID);
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(string.Format("{0}:{1}", "<smp_user>", "<smp_password>"))));
                    var resp = await client.GetAsync(resourceUri, ct);
                    string result = await resp.Content.ReadAsStringAsync();
                    JToken jsonResult = JObject.Parse(result).SelectToken("d.results");
                    string str = jsonResult.ToString();

                    return JsonConvert.DeserializeObject<IEnumerable<T>>(str + "");
                }
            }
            catch (Exception ex)
            {
                throw new HttpRequestException();
            }
        }

        /// <summary>
        /// Builds the same request as WhereAsync but returns the d.results token as JSON text for
        /// the caller to deserialize; it takes no cancellation token, and failures become
        /// HttpRequestException without logging.
        /// </summary>
        public async Task<string> RawQueryAsync(string resourceUri)
        {
            string responseString = string.Empty;

            try
            {
                string query = resourceUri.Contains("?$") ? "&$format=json" : "?$format=json";

                resourceUri = HostName + "/" + ApplicationName + "/" + resourceUri + query;
                using (HttpClient client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Add("X-SMP-APPCID", APPCID);
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(string.Format("{0}:{1}", Username, Password))));
                    var resp = await client.GetAsync(resourceUri);
                    string result = await resp.Content.ReadAsStringAsync();
                    JToken jsonResult = JObject.Parse(result).SelectToken("d.results");
                    return jsonResult.ToString();
                }
            }
            catch (Exception ex)
            {
                throw new HttpRequestException();
            }
        }


        /// <summary>
        /// GET to HYBRIS_SERVER + HYBRIS_SERVICE + resourceUri without an Authorization header.
        /// JObject.Parse accepts only an object at the root, so a reply whose root is an array
        /// fails here; the object is turned back into text and deserialized into T. Any failure
        /// becomes HttpRequestException.
        /// </summary>
        public async Task<T> WhereAsyncHybris<T>(string resourceUri, CancellationToken ct = default(CancellationToken))
        {
            string responseString = string.Empty;

            try
            {
                resourceUri = ApplicationSettings.HYBRIS_SERVER + ApplicationSettings.HYBRIS_SERVICE + resourceUri;
                using (HttpClient client = new HttpClient())
                {
                    var resp = await client.GetAsync(resourceUri, ct);
                    string result = await resp.Content.ReadAsStringAsync();
                    var str = JObject.Parse(result);
                    return JsonConvert.DeserializeObject<T>(str + "");
                }
            }
            catch (Exception ex)
            {
                throw new HttpRequestException();
            }
        }

        /// <summary>
        /// Posts a JSON body without an Authorization header and deserializes the object reply into
        /// T. There is no catch, so network, parse and cancellation exceptions reach the caller;
        /// ConfigureAwait(false) lets the continuations run off the captured context.
        /// </summary>
        public async Task<T> PostAsyncHybris<T>(string resourceUri, string body, CancellationToken ct = default(CancellationToken))
        {
            resourceUri = ApplicationSettings.HYBRIS_SERVER + ApplicationSettings.HYBRIS_SERVICE + resourceUri;

            using (HttpClient client = new HttpClient())
            {
                var content = new StringContent(body);
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                var resp = await client.PostAsync(resourceUri, content, ct).ConfigureAwait(false);
                string result = await resp.Content.ReadAsStringAsync().ConfigureAwait(false);
                var str = JObject.Parse(result);
                return JsonConvert.DeserializeObject<T>(str + "");
            }
        }

        /// <summary>
        /// Bearer-authenticated GET that deserializes either the whole reply (empty filter) or only
        /// the token at the JSON path given in filter; e.g. filter items deserializes just that
        /// property's value. Unlike GetHybrisDataList, it neither fetches a missing token nor
        /// retries on InvalidTokenError, and it has no catch, so failures propagate.
        /// </summary>
        public async Task<T> GetHybrisData<T>(string resourceUri,string filter, CancellationToken ct = default(CancellationToken))
        {
            resourceUri = ApplicationSettings.HYBRIS_SERVER + ApplicationSettings.HYBRIS_SERVICE + resourceUri;

            using (HttpClient client = new HttpClient())
            {
                string access_token = DependencyService.Get<ILoginInterface>().getAccessToken();
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", access_token);
                var resp = await client.GetAsync(resourceUri, ct).ConfigureAwait(false);
                string result = await resp.Content.ReadAsStringAsync().ConfigureAwait(false);
                JObject rootObj = JObject.Parse(result);
                if (filter == "")
                {
                    return JsonConvert.DeserializeObject<T>(rootObj + "");
                }
                else
                {
                    return JsonConvert.DeserializeObject<T>(rootObj.SelectToken(filter) + "");
                }
            }
        }

        /// <summary>
        /// Bearer-authenticated GET that returns a sequence. When ILoginInterface holds no access
        /// token, one is fetched through GetHybrisAccessToken with empty credentials. If the reply
        /// text contains InvalidTokenError, the token pair is refreshed, saved to
        /// Values.HybrisAccessToken and ILoginInterface, and the GET is repeated once; a second
        /// InvalidTokenError is not retried. An empty filter deserializes the whole root object,
        /// otherwise only the token at the filter path. Any exception gives null.
        /// </summary>
        public async Task<IEnumerable<T>> GetHybrisDataList<T>(string resourceUri, string filter, CancellationToken ct = default(CancellationToken))
        {
            resourceUri = ApplicationSettings.HYBRIS_SERVER + ApplicationSettings.HYBRIS_SERVICE + resourceUri;

            try
            {
                using (HttpClient client = new HttpClient())
                {
                    string access_token = DependencyService.Get<ILoginInterface>().getAccessToken();
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", access_token);
                    HybrisAccessToken hybrisAccessToken = new HybrisAccessToken();
                    // The token fetched here is used for this request only and is not stored, so a
                    // later call that still finds no stored token fetches again.
                    if (access_token == null)
                    {
                        access_token = (await GetHybrisAccessToken(Values.HybrisBearerToken, "", "")).access_token;
                        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", access_token);
                    }
                    var resp = await client.GetAsync(resourceUri, ct).ConfigureAwait(false);
                    string result = await resp.Content.ReadAsStringAsync().ConfigureAwait(false);
                    JObject rootObj = JObject.Parse(result);
                    // This is a plain substring test over the whole body, so the error name
                    // matches wherever it appears. JObject.Parse has already run, so a reply that
                    // is not an object throws before this check.
                    if(result.Contains("InvalidTokenError"))
                    {
                        HybrisAccessToken hybrisAccessToken1 = await GetHybrisRefreshToken(Values.HybrisBearerToken);
                        Values.HybrisAccessToken = hybrisAccessToken1.access_token;
                        DependencyService.Get<ILoginInterface>().setAccessToken(hybrisAccessToken1.access_token, hybrisAccessToken1.refresh_token);
                        // Headers are cleared before the new Authorization is set, so the retry
                        // carries only the refreshed bearer token.
                        client.DefaultRequestHeaders.Clear();
                        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", hybrisAccessToken1.access_token);
                        resp = await client.GetAsync(resourceUri, ct).ConfigureAwait(false);
                        result = await resp.Content.ReadAsStringAsync().ConfigureAwait(false);
                        rootObj = JObject.Parse(result);
                    }
                    if (filter == "")
                    {
                        return JsonConvert.DeserializeObject<IEnumerable<T>>(rootObj + "");
                    }
                    else
                    {
                        return JsonConvert.DeserializeObject<IEnumerable<T>>(rootObj.SelectToken(filter) + "");
                    }
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Same flow as GetHybrisDataList (fetch a token when none is stored, refresh and retry
        /// once on InvalidTokenError, filter selection, null on any exception), but the URL base is
        /// HYBRIS_SERVER + HYBRIS_OCC instead of HYBRIS_SERVICE.
        /// </summary>
        public async Task<IEnumerable<T>> OCCGet<T>(string resourceUri, string filter, CancellationToken ct = default(CancellationToken))
        {
            resourceUri = ApplicationSettings.HYBRIS_SERVER + ApplicationSettings.HYBRIS_OCC + resourceUri;

            try
            {
                using (HttpClient client = new HttpClient())
                {
                    string access_token = DependencyService.Get<ILoginInterface>().getAccessToken();
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", access_token);
                    HybrisAccessToken hybrisAccessToken = new HybrisAccessToken();
                    if (access_token == null)
                    {
                        access_token = (await GetHybrisAccessToken(Values.HybrisBearerToken, "", "")).access_token;
                        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", access_token);
                    }
                    var resp = await client.GetAsync(resourceUri, ct).ConfigureAwait(false);
                    string result = await resp.Content.ReadAsStringAsync().ConfigureAwait(false);
                    JObject rootObj = JObject.Parse(result);
                    if (result.Contains("InvalidTokenError"))
                    {
                        HybrisAccessToken hybrisAccessToken1 = await GetHybrisRefreshToken(Values.HybrisBearerToken);
                        Values.HybrisAccessToken = hybrisAccessToken1.access_token;
                        DependencyService.Get<ILoginInterface>().setAccessToken(hybrisAccessToken1.access_token, hybrisAccessToken1.refresh_token);
                        client.DefaultRequestHeaders.Clear();
                        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", hybrisAccessToken1.access_token);
                        resp = await client.GetAsync(resourceUri, ct).ConfigureAwait(false);
                        result = await resp.Content.ReadAsStringAsync().ConfigureAwait(false);
                        rootObj = JObject.Parse(result);
                    }
                    if (filter == "")
                    {
                        return JsonConvert.DeserializeObject<IEnumerable<T>>(rootObj + "");
                    }
                    else
                    {
                        return JsonConvert.DeserializeObject<IEnumerable<T>>(rootObj.SelectToken(filter) + "");
                    }
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// POSTs a JSON body to the HYBRIS_OCC base with the same token fetch and single
        /// refresh-and-retry as OCCGet, and deserializes the whole reply object into T. Any
        /// exception returns default(T), which is null for reference types.
        /// </summary>
        public async Task<T> OCCPost<T>(string resourceUri, string body, string filter, CancellationToken ct = default(CancellationToken))
        {
            resourceUri = ApplicationSettings.HYBRIS_SERVER + ApplicationSettings.HYBRIS_OCC + resourceUri;
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    var content = new StringContent(body);
                    content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                    string access_token = DependencyService.Get<ILoginInterface>().getAccessToken();
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", access_token);
                    HybrisAccessToken hybrisAccessToken = new HybrisAccessToken();
                    if (access_token == null)
                    {
                        access_token = (await GetHybrisAccessToken(Values.HybrisBearerToken, "", "")).access_token;
                        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", access_token);
                    }
                    var resp = await client.PostAsync(resourceUri, content, ct).ConfigureAwait(false);
                    string result = await resp.Content.ReadAsStringAsync().ConfigureAwait(false);
                    JObject rootObj = JObject.Parse(result);
                    if (result.Contains("InvalidTokenError"))
                    {
                        HybrisAccessToken hybrisAccessToken1 = await GetHybrisRefreshToken(Values.HybrisBearerToken);
                        Values.HybrisAccessToken = hybrisAccessToken1.access_token;
                        DependencyService.Get<ILoginInterface>().setAccessToken(hybrisAccessToken1.access_token, hybrisAccessToken1.refresh_token);
                        client.DefaultRequestHeaders.Clear();
                        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", hybrisAccessToken1.access_token);
                        // A new StringContent is built for the retry, so the second POST sends its
                        // own body object with the JSON content type.
                        content = new StringContent(body);
                        content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                        resp = await client.PostAsync(resourceUri, content, ct).ConfigureAwait(false);
                        result = await resp.Content.ReadAsStringAsync().ConfigureAwait(false);
                        rootObj = JObject.Parse(result);
                    }
                    return JsonConvert.DeserializeObject<T>(rootObj + "");
                }
            }
            catch (Exception ex)
            {
                return default(T);
            }
        }

        /// <summary>
        /// Bearer-authenticated POST like OCCPost, but to the HYBRIS_SERVICE base. It uses the
        /// stored token as it is: no fetch when the token is null and no retry on
        /// InvalidTokenError. Any exception gives default(T).
        /// </summary>
        public async Task<T> OCCPostAPC<T>(string resourceUri, string body, string filter, CancellationToken ct = default(CancellationToken))
        {
            resourceUri = ApplicationSettings.HYBRIS_SERVER + ApplicationSettings.HYBRIS_SERVICE + resourceUri;
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    var content = new StringContent(body);
                    content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                    string access_token = DependencyService.Get<ILoginInterface>().getAccessToken();
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", access_token);
                    var resp = await client.PostAsync(resourceUri, content, ct).ConfigureAwait(false);
                    string result = await resp.Content.ReadAsStringAsync().ConfigureAwait(false);
                    JObject rootObj = JObject.Parse(result);
                    return JsonConvert.DeserializeObject<T>(rootObj + "");
                }
            }
            catch (Exception ex)
            {
                return default(T);
            }
        }

        /// <summary>
        /// OData GET built like WhereAsync that deserializes the d.results token directly into T,
        /// so T must match the shape found there, e.g. a list type when the reply holds a
        /// collection. It takes no cancellation token, and failures become HttpRequestException
        /// without logging.
        /// </summary>
        public async Task<T> SingleAsync<T>(string resourceUri)
        {
            string responseString = string.Empty;

            try
            {
                string query = resourceUri.Contains("?$") ? "&$format=json" : "?$format=json";

                resourceUri = HostName + "/" + ApplicationName + "/" + resourceUri + query;
                using (HttpClient client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Add("X-SMP-APPCID", APPCID);
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(string.Format("{0}:{1}", Username, Password))));
                    var resp = await client.GetAsync(resourceUri);

                    string result = await resp.Content.ReadAsStringAsync();
                    JToken jsonResult = JObject.Parse(result).SelectToken("d.results");
                    return JsonConvert.DeserializeObject<T>(jsonResult.ToString());
                }
            }
            catch (Exception ex)
            {
                throw new HttpRequestException();
            }
        }

        /// <summary>
        /// Creates an order with two requests on {HostName}/{ApplicationName}/{resourceUri}: a GET
        /// sending X-CSRF-TOKEN: FETCH to obtain a token from the response headers, then a POST of
        /// the order XML carrying that token. No $format is appended; JSON is requested through the
        /// Accept header instead. The result is Completed with the order values, Failed with the
        /// server message, or Exception with the exception message; a missing or empty token
        /// returns null instead of a tuple.
        /// </summary>
        public async Task<Tuple<ServiceStatus, List<string>>> PostOrderAsync(string resourceUri, string xmlString, CancellationToken ct = default(CancellationToken))
        {
            try
            {
                resourceUri = HostName + "/" + ApplicationName + "/" + resourceUri;
                using (HttpClient client = new HttpClient())
                {
                    string token = string.Empty;
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(string.Format("{0}:{1}", Username, Password))));
                    client.DefaultRequestHeaders.Add("X-SMP-APPCID", APPCID);
                    client.DefaultRequestHeaders.Add("X-CSRF-TOKEN", "FETCH");
                    client.DefaultRequestHeaders.Add("X-Requested-With", "XMLHttpRequest");

                    var tokenHeader = await client.GetAsync(resourceUri, ct).ConfigureAwait(false);
                    // HttpHeaders.GetValues throws when the reply has no x-csrf-token header, and
                    // the catch turns that into an Exception result; FirstOrDefault only covers an
                    // empty value list.
                    token = tokenHeader.Headers.GetValues("x-csrf-token").FirstOrDefault();

                    if (token == null || token.Equals(string.Empty))
                    { return null; }

                    // The caller's XML becomes the third argument of Strings.ORDER_CONTENT_NEW,
                    // after DealerInfo.dealerCode and DealerInfo.paymentTermCode, so the static
                    // dealer info must be filled before this call.
                    xmlString = string.Format(Strings.ORDER_CONTENT_NEW, DealerInfo.dealerCode, DealerInfo.paymentTermCode, xmlString);

                    // The FETCH value is removed and the real token is added, so the POST sends
                    // exactly one X-CSRF-TOKEN. Both requests use this one client, so the Basic
                    // credentials, the connection id and any cookies held by the default handler
                    // from the GET go with the POST.
                    client.DefaultRequestHeaders.Remove("X-CSRF-TOKEN");
                    client.DefaultRequestHeaders.Add("X-CSRF-TOKEN", token);
                    client.DefaultRequestHeaders.Add("Accept", "application/json");

                    var content = new StringContent(xmlString);
                    content.Headers.ContentType = new MediaTypeHeaderValue("application/xml");

                    var resp = await client.PostAsync(resourceUri, content, ct).ConfigureAwait(false);
                    var stringObj = await resp.Content.ReadAsStringAsync().ConfigureAwait(false);
                    JObject result = JObject.Parse(stringObj);
                    string jsonResult = ((result).SelectToken("d.SALES_ORDER")).ToString();

                    // A SALES_ORDER value of exactly one character is treated as a failure, and
                    // d.MESSAGE is returned instead; any longer value is read as the order list.
                    if (jsonResult.Length == 1)
                    {
                        string jsonResult1 = ((result).SelectToken("d.MESSAGE")).ToString();
                        return new Tuple<ServiceStatus, List<string>>(ServiceStatus.Failed, new List<string>() { jsonResult1 });
                    }

                    // Values are separated by ~ with an optional trailing ~; e.g. "A1~B2~" becomes
                    // "A1~B2" and then the list A1, B2. Without the trim, Split would add an empty
                    // last entry.
                    if (jsonResult.EndsWith("~"))
                        jsonResult = jsonResult.Substring(0, jsonResult.Length - 1);

                    return new Tuple<ServiceStatus, List<string>>(ServiceStatus.Completed, jsonResult.Split('~').ToList());
                }
            }
            catch (Exception ex)
            {
                // Any exception ends here as ServiceStatus.Exception with its message, including a
                // missing SALES_ORDER or MESSAGE token (ToString on null) or a missing CSRF
                // header.
                return new Tuple<ServiceStatus, List<string>>(ServiceStatus.Exception, new List<string>() { ex.Message });
            }
        }

        /// <summary>
        /// Reloads the saved credentials and connection id from SQLHelper.GetDetail into the static
        /// fields, even when the check then fails. It then sends a GET on Connections('{APPCID}'),
        /// and true means the server answered with a success status. Only WebException is caught
        /// and rethrown as a plain Exception with the same message; HttpRequestException from
        /// HttpClient and errors from GetDetail propagate unchanged.
        /// </summary>
        public async Task<bool> CheckIsAuthenticatedAsync()
        {

            try
            {
                RegistraionInfo regInfo = SQLHelper.GetDetail();
                Username = regInfo.USERNAME;
                Password = regInfo.PASSWORD;
                APPCID = regInfo.APPCID;
                string url = string.Format("{0}/odata/applications/latest/{1}/Connections('{2}')", HostName, ApplicationName, APPCID);
                using (var client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(string.Format("{0}:{1}", Username, Password))));
                    var response = await client.GetAsync(new Uri(url)).ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                    {
                        return false;
                    }
                    return true;
                }

            }
            catch (System.Net.WebException ex)
            {
                throw new Exception(ex.Message);
            }

        }

        /// <summary>
        /// Reloads the saved registration as CheckIsAuthenticatedAsync does and sends DELETE on its
        /// Connections('{APPCID}') resource, returning whether the status was a success. The static
        /// fields stay set, and the SQLHelper record is not changed here.
        /// </summary>
        public async Task<bool> DeleteApplicationConnection()
        {

            try
            {
                RegistraionInfo regInfo = SQLHelper.GetDetail();
                Username = regInfo.USERNAME;
                Password = regInfo.PASSWORD;
                APPCID = regInfo.APPCID;

                string url = string.Format("{0}/odata/applications/latest/{1}/Connections('{2}')", HostName, ApplicationName, APPCID);
                using (var client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(string.Format("{0}:{1}", Username, Password))));
                    var response = await client.DeleteAsync(new Uri(url)).ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                    {
                        return false;
                    }
                    return true;
                }

            }
            catch (System.Net.WebException ex)
            {
                throw new Exception(ex.Message);
            }

        }

        /// <summary>
        /// Deletes the CP connection whose id is read from SQLHelper.CPGetDetail, using fixed
        /// credentials and returning whether the status was a success; as in the other delete, only
        /// WebException is rethrown as a plain Exception.
        /// </summary>
        public async Task<bool> CPDeleteApplicationConnection()
        {

            try
            {
                CPAPPCID = SQLHelper.CPGetDetail().APPCID;
                string url = string.Format("{0}/odata/applications/latest/{1}/Connections('{2}')", HostName, CPAppName, CPAPPCID);
                using (var client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(string.Format("{0}:{1}", "<cp_user>", "<cp_password>"))));
                    var response = await client.DeleteAsync(new Uri(url)).ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                    {
                        return false;
                    }
                    return true;
                }

            }
            catch (System.Net.WebException ex)
            {
                throw new Exception(ex.Message);
            }

        }
    }
}
