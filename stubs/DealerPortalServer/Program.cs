// Stand-in for the SAP SMP OData gateway and the SAP Hybris commerce server that FenviLix talks to: one local process serves both.
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.WebUtilities;

var argv = args.SelectMany(a => a.StartsWith("--") && a.Contains('=') ? a.Split('=', 2) : new[] { a }).ToList();
string Arg(string name) { int i = argv.IndexOf(name); return i >= 0 && i + 1 < argv.Count ? argv[i + 1] : null; }
var urls = Arg("--urls");
int port = int.Parse(Arg("--port") ?? (urls != null ? Regex.Match(urls, @":(\d+)").Groups[1].Value : null) ?? Environment.GetEnvironmentVariable("PORT") ?? "5123");
Db.Load(Arg("--seed") ?? Path.Combine(AppContext.BaseDirectory, "seed.json"));

var builder = WebApplication.CreateBuilder();
builder.Logging.ClearProviders();
builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, port));
var app = builder.Build();
app.Run(async ctx =>
{
    string body = await new StreamReader(ctx.Request.Body).ReadToEndAsync();
    Reply r;
    lock (Db.Gate)
        try { r = Api.Handle(ctx, body); }
        catch (Exception e) { r = new Reply(500, Api.Err("ServerError", e.Message)); }
    ctx.Response.StatusCode = r.Status;
    foreach (var h in r.Headers ?? new()) ctx.Response.Headers[h.Key] = h.Value;
    if (r.Body != null)
    {
        ctx.Response.ContentType = r.Type ?? "application/json; charset=utf-8";
        await ctx.Response.WriteAsync(r.Body as string ?? JsonSerializer.Serialize(r.Body, Api.Json));
    }
    Console.WriteLine($"{DateTime.Now:HH:mm:ss} {ctx.Request.Method} {ctx.Request.Path}{ctx.Request.QueryString} -> {r.Status}");
});
Console.WriteLine($"DealerPortalServer listening on http://127.0.0.1:{port} (SMP and Hybris); OTPs: GET /_admin/otp");
app.Run();

record Reply(int Status, object Body, string Type = null, Dictionary<string, string> Headers = null);

static partial class Api
{
    public static readonly JsonSerializerOptions Json = new() { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    const string CpApp = "com.fenvilix.changepassword";
    static readonly string[] Apps = { "com.dealerapp", "com.fenvilix.dealerapp", CpApp };
    public static object Err(string type, string msg) => new { errors = new[] { new { type, message = msg } } };
    static Reply Ok(object o) => new(200, o);

    public static Reply Handle(HttpContext c, string body)
    {
        string path = c.Request.Path.Value ?? "/";
        if (path.StartsWith("/_admin/")) return Admin(c, path[8..]);
        if (path == "/authorizationserver/oauth/token") return Token(c, body);
        if (path.StartsWith("/aemintegration/v2/")) return Hybris(c, path[19..], body);
        if (path.StartsWith("/odata/applications/latest/")) return Connection(c, path[27..], body);
        var seg = path.Trim('/').Split('/', 2);
        if (seg.Length == 2 && Apps.Contains(seg[0])) return OData(c, seg[0], seg[1], body);
        return new Reply(404, Err("NotFoundError", "No resource at " + path));
    }

    static (string User, string Pw) Basic(HttpContext c)
    {
        var h = c.Request.Headers.Authorization.ToString();
        if (!h.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase)) return (null, null);
        try { var s = Encoding.UTF8.GetString(Convert.FromBase64String(h[6..].Trim())); int i = s.IndexOf(':'); return i < 0 ? (null, null) : (s[..i], s[(i + 1)..]); }
        catch (FormatException) { return (null, null); }
    }

    // SMP connections: POST creates one (201 + Atom entry), GET checks it, DELETE drops it.
    static Reply Connection(HttpContext c, string rest, string body)
    {
        var m = Regex.Match(rest, @"^([^/]+)/Connections(?:\('([^']*)'\))?/?$");
        string appId = m.Groups[1].Value, id = m.Groups[2].Value;
        if (!m.Success || !Apps.Contains(appId)) return new Reply(404, "Not found", "text/plain");
        var (u, p) = Basic(c);
        var d = Db.Auth(u, p);
        if (appId == CpApp ? u == null : d == null) return new Reply(401, "Invalid user name or password", "text/plain");
        string user = appId == CpApp ? u : d.Code, method = c.Request.Method;
        if (HttpMethods.IsPost(method) && id == "")
        {
            id = Guid.NewGuid().ToString("N");
            Db.Connections[id] = (appId, user);
            return new Reply(201, Atom(c, appId, id, Regex.Match(body, "<d:DeviceType>([^<]*)</d:DeviceType>").Groups[1].Value), "application/atom+xml;type=entry");
        }
        bool known = Db.Connections.TryGetValue(id, out var x) && x.App == appId && x.User == user;
        if (HttpMethods.IsGet(method) && id != "")
        {
            // A valid user with an id this process never dropped (e.g. after a server restart) is taken back.
            if (!known && (Db.Dropped.Contains(id) || Db.Connections.ContainsKey(id))) return new Reply(404, "Connection not found", "text/plain");
            Db.Connections[id] = (appId, user);
            return new Reply(200, Atom(c, appId, id, ""), "application/atom+xml;type=entry");
        }
        if (HttpMethods.IsDelete(method) && known)
        {
            Db.Connections.Remove(id); Db.Dropped.Add(id);
            return new Reply(204, null);
        }
        return new Reply(HttpMethods.IsDelete(method) ? 404 : 405, "Not allowed", "text/plain");
    }

    static string Atom(HttpContext c, string app, string id, string device) =>
        "<?xml version=\"1.0\" encoding=\"utf-8\"?><entry xmlns=\"http://www.w3.org/2005/Atom\" xmlns:m=\"http://schemas.microsoft.com/ado/2007/08/dataservices/metadata\" " +
        $"xmlns:d=\"http://schemas.microsoft.com/ado/2007/08/dataservices\"><id>http://{c.Request.Host}/odata/applications/latest/{app}/Connections('{id}')</id>" +
        $"<content type=\"application/xml\"><m:properties><d:ApplicationConnectionId>{id}</d:ApplicationConnectionId><d:DeviceType>{WebUtility.HtmlEncode(device)}</d:DeviceType></m:properties></content></entry>";

    // Hybris OAuth: client_credentials, password (user "{dealerCode}_01") and refresh_token grants.
    static Reply Token(HttpContext c, string body)
    {
        var f = QueryHelpers.ParseQuery(body);
        // Client authentication is never checked: any client_id and client_secret, or none at all,
        // gets a token here. An OAuth 2.0 authorization server such as the Hybris one refuses an
        // unknown client with invalid_client.
        string grant = f["grant_type"], dealer = "";
        if (grant == "password")
        {
            var d = Db.Auth(f["username"], f["password"]);
            if (d == null) return new Reply(400, new { error = "invalid_grant", error_description = "Bad credentials" });
            dealer = d.Code;
        }
        else if (grant == "refresh_token" && !Db.Refresh.TryGetValue(f["refresh_token"].ToString(), out dealer))
            return new Reply(400, new { error = "invalid_grant", error_description = "Invalid refresh token" });
        else if (grant != "client_credentials" && grant != "refresh_token") return new Reply(400, new { error = "unsupported_grant_type" });
        int secs = (int)Db.Seed["tokenSeconds"];
        string at = Guid.NewGuid().ToString(), rt = grant == "client_credentials" ? null : Guid.NewGuid().ToString();
        Db.Tokens[at] = (dealer, DateTime.UtcNow.AddSeconds(secs));
        if (rt != null) Db.Refresh[rt] = dealer;
        return Ok(new { access_token = at, token_type = "bearer", refresh_token = rt, expires_in = secs, scope = "basic openid" });
    }

    static bool Bearer(HttpContext c)
    {
        var h = c.Request.Headers.Authorization.ToString();
        return h.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) && Db.Tokens.TryGetValue(h[7..].Trim(), out var t) && t.Exp > DateTime.UtcNow;
    }

    public static string IssueOtp(Dealer d)
    {
        var otp = Random.Shared.Next(100000, 1000000).ToString();
        Db.Otps[d.Code] = (d.Mobile, otp, DateTime.Now);
        Console.WriteLine($"OTP for dealer {d.Code} (mobile {d.Mobile}): {otp}");
        return otp;
    }

    // Test helper: read OTPs.
    static Reply Admin(HttpContext c, string what)
    {
        var q = c.Request.Query;
        if (what == "otp")
            return Ok(new { otps = Db.Otps.Where(o => q["dealerCode"].Count == 0 || o.Key == Db.Norm(q["dealerCode"])).Select(o => new { dealerCode = o.Key, mobileNumber = o.Value.Mobile, otp = o.Value.Otp, issued = o.Value.At.ToString("s") }) });
        return new Reply(404, Err("NotFoundError", "Unknown admin call " + what));
    }

    static JsonNode Parse(string body)
    {
        try { return JsonNode.Parse(body, new JsonNodeOptions { PropertyNameCaseInsensitive = true }); }
        catch (JsonException) { return null; }
    }
    static string S(JsonNode n, string k) => n is JsonObject o && o[k] is JsonValue v ? v.ToString() : "";
}
