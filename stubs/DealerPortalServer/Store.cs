// Stand-in for the SAP back-end data behind the SMP gateway and the Hybris server: seed.json plus what the app changes.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

class Dealer
{
    public string Code, Password, Mobile, Name, Territory, Office, Plant, State, Region, Ms = "", Pt, Parent = "", CreditLimit, Cei;
    public double Uncleared, Opening;
    public List<string> Channels = new();
    public List<string[]> Terms = new(), Cheques = new();
    public List<Stp> Stps = new();
    public List<Template> Templates = new();
    public JsonArray Collections = new(), Notes = new(), Returns = new(), Schemes = new(), Sales = new(), Colour = new(), Product = new(), Dhc = new(), Alerts = new();
    public string Login => Code.TrimStart('0');
}
class Stp { public string Code, Name, Warehouse, City, Pso = ""; public string[] Address = { "", "", "" }; public DateTime Created; public List<string[]> Contractors = new(); }
class Template { public string Id, Name, Desc = ""; public List<OLine> Lines = new(); }
class OLine { public string Sku, Type = "R", Key = "", Pos = ""; public double Qty, Price; public double? Billed; }
class Inv { public string Doc, Gst; public DateTime Date, Due; public bool Paid; }
class Deliv { public string Logsheet, Vehicle, Phone; public DateTime Date; }
class Receipt { public DateTime Date; public string Time; }
class Order
{
    public string No, Dealer, Ch = "10", Time = "", Pt = "", Plant = "", Stp = "", Reason = "", SiteName = "", SiteNo = "", Contractor = "", Pso = "";
    public DateTime Date;
    public List<OLine> Lines = new();
    public Inv Invoice; public Deliv Delivery; public Receipt Receipt;
}
class Cart { public string Id, Dealer, Type; public Dictionary<string, string> Head = new(); public List<OLine> Lines = new(); }
record Sku(string Code, string Product, string Shade, string Pack, string Alias, string ShadeName, string PackName, double Litres, int Conv, double Price, double Rebate, string Key)
{
    public string PackAlias => new[] { "ML", "LT", "GM", "KG" }.Any(PackName.ToUpperInvariant().Contains) ? PackName : PackName + "L";
    public string Desc => $"{Alias} {ShadeName} {PackAlias}";
}

static class Db
{
    public static readonly object Gate = new();
    public static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    public static DateTime Today => DateTime.Today;
    public static JsonObject Seed;
    public static List<Dealer> Dealers;
    public static List<Order> Orders;
    public static List<string> Pairs;
    public static readonly Dictionary<string, Cart> Carts = new();
    public static readonly Dictionary<string, (string App, string User)> Connections = new();
    public static readonly HashSet<string> Dropped = new(), Csrf = new();
    public static readonly Dictionary<string, (string Dealer, DateTime Exp)> Tokens = new();
    public static readonly Dictionary<string, string> Refresh = new();
    public static readonly Dictionary<string, (string Mobile, string Otp, DateTime At)> Otps = new();
    static long orderSeq; static int cartSeq = 1000, tplSeq = 100;

    public static void Load(string path)
    {
        Seed = JsonNode.Parse(File.ReadAllText(path)).AsObject();
        Dates(Seed);
        var o = new JsonSerializerOptions { IncludeFields = true, PropertyNameCaseInsensitive = true };
        Dealers = Seed["dealers"].Deserialize<List<Dealer>>(o);
        Orders = Seed["orders"].Deserialize<List<Order>>(o);
        foreach (var ord in Orders)
        {
            ord.Pso = StpOf(ord.Stp)?.Pso ?? "";
            int i = 0;
            foreach (var l in ord.Lines) { l.Pos = (++i * 10).ToString("D6"); l.Price = FindSku(l.Sku)?.Price ?? 0; l.Billed ??= ord.Invoice != null ? l.Qty : 0; }
        }
        orderSeq = Orders.Max(x => long.Parse(x.No));
        var delta = Seed["skuDelta"].AsArray();
        Pairs = Seed["master"].AsArray().Select(x => (string)x)
            .Concat(delta.Where(x => (string)x["approval"] == "APPROVED").Select(x => (string)x["pair"]))
            .Except(delta.Where(x => (string)x["approval"] == "UNAPPROVED").Select(x => (string)x["pair"])).Distinct().ToList();
    }

    // Seed offsets: "day": n becomes "date", "xxxDay": n becomes "xxx", as dates n days from today.
    static void Dates(JsonNode n)
    {
        if (n is JsonArray a) foreach (var c in a) { if (c != null) Dates(c); }
        if (n is not JsonObject o) return;
        foreach (var k in o.Select(p => p.Key).ToList())
        {
            var v = o[k];
            if (k == "day" || k.EndsWith("Day")) { o.Remove(k); o[k == "day" ? "date" : k[..^3]] = Today.AddDays((int)v).ToString("yyyy-MM-dd"); }
            else if (v != null) Dates(v);
        }
    }

    public static string Norm(string code)
    {
        code = (code ?? "").Trim();
        if (code.EndsWith("_01")) code = code[..^3];
        return code.All(char.IsDigit) && code.Length > 0 ? code.TrimStart('0').PadLeft(10, '0') : code;
    }
    public static Dealer DealerOf(string code) { code = Norm(code); return Dealers.FirstOrDefault(d => d.Code == code); }
    public static Stp StpOf(string code) => Dealers.SelectMany(d => d.Stps).FirstOrDefault(s => s.Code == code);
    public static Dealer Auth(string user, string pw) { var d = DealerOf(user); return d != null && d.Password == pw ? d : null; }

    public static string Money(double v) => Math.Round(v, 2).ToString("0.00", Inv);
    public static string Num(double v) => v.ToString("0.###", Inv);
    public static double ToD(object v) => double.TryParse(v + "", NumberStyles.Float, Inv, out var x) ? x : 0;
    /// <summary>
    /// Gives the epoch milliseconds of midnight at UTC+05:30. For example, a date at 00:00 +05:30
    /// comes out as 18:30 UTC on the day before. SAP Gateway writes date-only Edm.DateTime values
    /// as midnight UTC.
    /// </summary>
    public static string Od(DateTime d) => $"/Date({new DateTimeOffset(DateTime.SpecifyKind(d.Date, DateTimeKind.Unspecified), TimeSpan.FromMinutes(330)).ToUnixTimeMilliseconds()})/";
    public static string Iso(DateTime d) => d.ToString("yyyy-MM-ddT00:00:00", Inv);
    public static string Dmy(DateTime d) => d.ToString("dd/MM/yyyy", Inv);
    public static DateTime? Ymd(string s) => DateTime.TryParseExact(s, "yyyyMMdd", Inv, DateTimeStyles.None, out var d) ? d : null;

    // Catalogue: SKU = product(4) + shade or spectra base shade(4) + pack(3).
    static JsonObject Prod(string p) => Seed["products"].AsArray().Concat(Seed["spectra"].AsArray()).FirstOrDefault(x => (string)x["code"] == p)?.AsObject();
    public static JsonArray Shades => Seed["shades"].AsArray();
    public static string ShadeName(string s) => (string)Shades.FirstOrDefault(x => (string)x[0] == s)?[1];
    public static Sku FindSku(string code)
    {
        if (code == null || code.Length != 11) return null;
        string p = code[..4], s = code[4..8], k = code[8..];
        var prod = Prod(p);
        if (prod == null || !prod["packs"].AsArray().Any(x => (string)x == k)) return null;
        string name = ShadeName(s), key = "";
        if (prod["shades"] is JsonArray sp) { var sh = sp.FirstOrDefault(x => (string)x["base"] == s); name = (string)sh?["desc"]; key = (string)sh?["key"] ?? ""; }
        if (name == null) return null;
        var pk = Seed["packs"][k];
        return new Sku(code, p, s, k, (string)prod["alias"], name, (string)pk["name"], (double)pk["litres"], (int)pk["conv"],
            (double)prod["price"] * (double)pk["litres"], (double)(prod["rebate"] is JsonObject r ? r[k] : prod["rebate"]), key);
    }
    public static IEnumerable<Sku> Packs(string p, string s) =>
        Pairs.Contains(p + s) || Prod(p)?["shades"] != null ? (Prod(p)?["packs"]?.AsArray() ?? new JsonArray()).Select(k => FindSku(p + s + k)).Where(x => x != null) : Enumerable.Empty<Sku>();
    public static IEnumerable<Sku> AllSkus => Pairs.Select(x => (x[..4], x[4..]))
        .Concat(Seed["spectra"].AsArray().SelectMany(p => p["shades"].AsArray().Select(s => ((string)p["code"], (string)s["base"]))))
        .SelectMany(x => Packs(x.Item1, x.Item2));
    public static Dictionary<string, double> Stock(string sku) =>
        Seed["stock"][sku ?? ""]?.AsObject().ToDictionary(x => x.Key, x => (double)x.Value) ?? new Dictionary<string, double>();

    // Amounts: tax is 18 % of the billed net value.
    public static double Net(Order o) => o.Lines.Sum(l => (l.Billed ?? 0) * l.Price);
    public static double Total(Order o) => Math.Round(Net(o) * 1.18, 2);
    public static string Status(Order o) => o.Reason == "ZP5" ? "Rejected" : o.Reason == "ZP1" ? "Pending Approval" : o.Receipt != null ? "Received"
        : o.Delivery != null ? "Out for Delivery" : o.Invoice != null ? "Invoiced" : o.Reason == "ZP3" ? "Approved" : "Order Placed";

    public static Order NewOrder(string dealer, string ch, string pt, string plant, IEnumerable<OLine> lines)
    {
        var o = new Order { No = (++orderSeq).ToString("D10"), Dealer = dealer, Ch = ch, Date = Today, Time = DateTime.Now.ToString("HH:mm"), Pt = pt, Plant = plant };
        foreach (var l in lines)
            o.Lines.Add(new OLine { Sku = l.Sku, Qty = l.Qty, Type = l.Type, Key = l.Key ?? "", Pos = ((o.Lines.Count + 1) * 10).ToString("D6"), Price = FindSku(l.Sku)?.Price ?? 0, Billed = 0 });
        Orders.Add(o);
        return o;
    }
    public static string NewCartId() => (++cartSeq).ToString("D8");
    public static string NewTemplateId() => "WL" + ++tplSeq;

    public record Doc(DateTime Date, string No, string Desc, double Debit, double Credit);
    public record SchemeRow(string Id, string CnNo, double Amount, DateTime From, DateTime To, DateTime CnDate, JsonArray Details);
    public static List<SchemeRow> Schemes(Dealer d) => d.Schemes.Select((s, i) =>
    {
        var m = new DateTime(Today.Year, Today.Month, 1).AddMonths((int)s["mon"]);
        var det = s["details"].AsArray();
        double amt = det.Sum(x => (double)x[2] - (double)x[3]);
        var end = m.AddMonths(1).AddDays(-1);
        return new SchemeRow($"{s["type"]} {m.ToString("MMM", Inv).ToUpperInvariant()}{m:yyyy} {(int)s["n"]:D2}", $"75{d.Code[^4..]}{i + 1:D4}", amt, m, end, end < Today ? end : Today, det);
    }).ToList();
    public static double ReturnNet(JsonNode r) => (FindSku((string)r["sku"])?.Price ?? 0) * (double)r["qty"];

    // Ledger: invoices, credit and debit notes, scheme credit notes, material returns and collections.
    public static List<Doc> Ledger(Dealer d) =>
        Orders.Where(o => o.Dealer == d.Code && o.Invoice != null).Select(o => new Doc(o.Invoice.Date, o.Invoice.Doc, "GST Invoice", Total(o), 0))
        .Concat(d.Notes.Select(n => (string)n["cat"] == "O"
            ? new Doc(DateTime.Parse((string)n["date"]), (string)n["doc"], "Credit Memo w GST", 0, (double)n["net"] + (double)n["tax"])
            : new Doc(DateTime.Parse((string)n["date"]), (string)n["doc"], "Debit Memo", (double)n["net"] + (double)n["tax"], 0)))
        .Concat(Schemes(d).Select(s => new Doc(s.CnDate, s.CnNo, "Credit Memo w GST", 0, s.Amount)))
        .Concat(d.Returns.Select(r => new Doc(DateTime.Parse((string)r["date"]), (string)r["doc"], "Cr for Ret w GST", 0, Math.Round(ReturnNet(r) * 1.18, 2))))
        .Concat(d.Collections.Select(c => new Doc(DateTime.Parse((string)c["date"]), (string)c["doc"], "Collection - Regular", 0, (double)c["amount"])))
        .OrderBy(x => x.Date).ToList();
}
