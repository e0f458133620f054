// Stand-in for the SAP SMP OData services FenviLix reads: entity sets filtered by $filter, and the CSRF-guarded order post.
using System.Globalization;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using F = System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>>;

/// <summary>
/// Answers the app's OData reads and order posts from in-memory Db data. OData checks Basic
/// credentials, except for the change-password app. It adds a new token to Db.Csrf when the request
/// header asks for "fetch", and sends POSTs to PostOrder and GETs to Rows or CpRows, which build
/// case-insensitive Row dictionaries. R leaves out null values, so those fields are missing from
/// the JSON. Filter turns $filter into sets of accepted values per field, and Span reads date
/// ranges from them. Keep then drops a row only when a field that is not in Ignore and is present
/// in the row holds none of the accepted values. PostOrder takes only tokens found in Db.Csrf and
/// makes one order for each MATERIAL_ element that has valid lines.
/// </summary>
class Row : Dictionary<string, object> { public Row() : base(StringComparer.OrdinalIgnoreCase) { } }

static partial class Api
{
    // Constants the app always sends; they never narrow a result.
    static readonly HashSet<string> Ignore = new(StringComparer.OrdinalIgnoreCase) { "COMPANY_CODE", "IKKBER", "SALES_ORG", "SalesOrg", "CUSTOMER_GROUP",
        "CustomerGroup", "SoSign", "SoOption", "PARTNER_ROLE", "SKU_CODE", "NO_OF_RECORDS", "NoOfRecords", "MaterialType", "Year", "DATE", "DATE_FROM",
        "DATE_TO", "SoLow", "SoHigh", "EMAIL", "MAILID", "DIST_CHANNEL", "DistChannel" };
    static readonly string[] Locs = { "1001", "1101", "2001", "2003", "2101", "2103" };

    static Row R(params object[] kv)
    {
        var r = new Row();
        for (int i = 0; i < kv.Length; i += 2) if (kv[i + 1] != null) r[(string)kv[i]] = kv[i + 1];
        return r;
    }
    static Row Copy(JsonNode src, Row r)
    {
        foreach (var p in src.AsObject()) if (char.IsUpper(p.Key[0]) && !r.ContainsKey(p.Key)) r[p.Key] = p.Value?.ToString() ?? "";
        return r;
    }

    // $filter: only "eq", joined by and/or; a field given twice (or-ed) accepts either value.
    static F Filter(string s)
    {
        var f = new F(StringComparer.OrdinalIgnoreCase);
        // Only eq comparisons are matched, and "and" and "or" are not told apart. So a clause
        // using ne, gt, lt, substringof and the like is silently dropped, and or-ed conditions on
        // different fields act as and-ed ones. An OData service evaluates the whole $filter
        // expression instead.
        foreach (Match m in Regex.Matches(s ?? "", @"(\w+)\s+eq\s+(?:datetime'([^']*)'|'((?:[^']|'')*)'|(\d+))"))
        {
            string v = m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Success ? m.Groups[3].Value.Replace("''", "'") : m.Groups[4].Value;
            if (!f.TryGetValue(m.Groups[1].Value, out var l)) f[m.Groups[1].Value] = l = new();
            l.Add(v);
        }
        return f;
    }
    static string V(F f, string k) => f.TryGetValue(k, out var l) ? l[0] : null;
    static DateTime? Dt(string s) => s == null ? null : Db.Ymd(s) ?? (DateTime.TryParse(s, Db.Inv, DateTimeStyles.None, out var d) ? d.Date : null);
    static DateTime Dp(JsonNode n) => DateTime.Parse((string)n, Db.Inv);
    static DateTime? Dq(JsonNode n) => n == null ? null : Dp(n);

    // Date ranges: DATE 'IBT{from}{to}', DATE 'from' or DATE 'to', SoLow/SoHigh, DATE_FROM/DATE_TO.
    static (DateTime From, DateTime To)? Span(F f)
    {
        if (f.TryGetValue("DATE", out var dv))
        {
            var ibt = dv.FirstOrDefault(x => x.StartsWith("IBT") && x.Length == 19);
            if (ibt != null && Db.Ymd(ibt[3..11]) is DateTime a && Db.Ymd(ibt[11..]) is DateTime b) return (a, b);
            var ds = dv.Select(Db.Ymd).Where(x => x != null).Select(x => x.Value).ToList();
            if (ds.Count > 0) return (ds.Min(), ds.Max());
        }
        var lo = Dt(V(f, "SoLow") ?? V(f, "DATE_FROM")); var hi = Dt(V(f, "SoHigh") ?? V(f, "DATE_TO"));
        return lo != null && hi != null ? (lo.Value, hi.Value) : null;
    }
    static bool In((DateTime From, DateTime To)? s, DateTime d) => s == null || d.Date >= s.Value.From && d.Date <= s.Value.To;
    static bool Keep(Row r, F f) => f.All(kv => Ignore.Contains(kv.Key) || !r.TryGetValue(kv.Key, out var v) || kv.Value.Contains(v + "", StringComparer.OrdinalIgnoreCase));

    static Reply OData(HttpContext c, string app, string rest, string body)
    {
        var (u, p) = Basic(c);
        if (app != CpApp && Db.Auth(u, p) == null) return new Reply(401, new { error = new { code = "401", message = new { value = "Invalid credentials" } } });
        var headers = new Dictionary<string, string>();
        if (string.Equals(c.Request.Headers["X-CSRF-TOKEN"], "fetch", StringComparison.OrdinalIgnoreCase))
            Db.Csrf.Add(headers["x-csrf-token"] = Guid.NewGuid().ToString("N"));
        if (HttpMethods.IsPost(c.Request.Method)) return PostOrder(c, body);
        string set = rest.Trim('/');
        var f = Filter(c.Request.Query["$filter"]);
        var rows = app == CpApp ? CpRows(set, f) : Rows(set, f);
        if (rows == null) return new Reply(404, new { error = new { code = "404", message = new { value = $"Resource not found for segment '{set}'" } } }, null, headers);
        var list = rows.Where(r => r != null && Keep(r, f));
        // Of the OData query options, only $filter and $top are applied here. $skip, $orderby and
        // $select have no effect, whereas an OData service honours them.
        if (int.TryParse(c.Request.Query["$top"], out var top)) list = list.Take(top);
        return new Reply(200, new { d = new { results = list.ToList() } }, null, headers);
    }

    static Row Pack(Sku s) => R("SKUID", s.Code, "DESCRIPTION", s.Desc, "PRODUCTCODE", s.Product, "SHADECODE", s.Shade, "PACKCODE", s.Pack,
        "CONVERSION", s.Conv.ToString(), "PACKNAME", s.PackName, "BASESHADE", s.Shade, "KEY", s.Key);
    static IEnumerable<JsonNode> InBill(DateTime on) => Db.Seed["inbill"].AsArray().Where(x => Dp(x["from"]) <= on && on <= Dp(x["to"]));

    static IEnumerable<Row> Rows(string set, F f)
    {
        var span = Span(f);
        var ds = Db.Dealers;
        string[] sales = { "MtdLy", "MtdTy", "YtdLy", "YtdTy", "MtdLyVal", "MtdTyVal", "YtdLyVal", "YtdTyVal" };
        switch (set.ToUpperInvariant())
        {
            case "DP_DEALER_PARENT_MAPPING":
                return ds.SelectMany(p => ds.Where(s => s == p || s.Parent == p.Code).Select(s => R("PARENT_CODE", p.Code, "DEALER_CODE", s.Code, "LOGIN_FLAG", "00", "Username", "")));
            case "AD_ATTRIBUTES":
                return ds.Select(d => R("Kunnr", d.Code, "DealerCode", d.Code, "Username", d.Login, "Name", d.Name, "TerritoryCode", d.Territory, "CompanyCode", "APIL",
                    "State", d.State, "AccountGroup", "0001", "PaymentTerm", d.Pt, "Region", d.Region, "SalesOfficeCode", d.Office,
                    "ParentCode", d.Parent == "" ? d.Code : d.Parent, "PlantCode", d.Plant, "SalesOrg", "1000", "DistributionChannel", "10"));
            case "BLANKCHEQUE":
                return ds.SelectMany(d => d.Cheques.Select(q => R("KUNNR", d.Code, "INSNR", q[0], "HKTID", q[1], "BANKB", q[2], "TERRITORY_ID", q[3], "KDGRP", "01", "VTWEG", "10")));
            case "RETMSG": return ds.Select(d => R("IKUNNR", d.Code, "EKLIMK", d.CreditLimit));
            case "SUP_DEALER_MTDSALES_CH10": return ds.Select(d => R("DEALER_CODE", d.Code, "CEI", d.Cei));
            case "ZNOR_SUMM":
                return ds.Select(d => R("COMPANY_CODE", "APIL", "KUNNR", d.Code, "GROSS_OS", Db.Money(Db.Orders.Where(o => o.Dealer == d.Code && o.Invoice is { Paid: false }).Sum(Db.Total)),
                    "UNCL_CREDIT", Db.Money(d.Uncleared)));
            case "ZNOR_DETAILS":
                return Db.Orders.Where(o => o.Invoice is { Paid: false }).Select(o => R("COMPANY_CODE", "APIL", "KUNNR", o.Dealer, "DOC_NO", o.Invoice.Doc,
                    "DOC_DATE", Db.Iso(o.Invoice.Date), "DUE_DATE", Db.Od(o.Invoice.Due), "OUTSTANDING_AMOUNT", Db.Money(Db.Total(o))));
            case "ITOUTSET":
                return Db.Orders.Where(o => In(span, o.Date) && o.Reason != "ZP5").SelectMany(o => o.Lines.Where(l => l.Qty > l.Billed).Select(l =>
                {
                    var d = Db.DealerOf(o.Dealer);
                    return R("Kunnr", o.Dealer, "Vkorg", "1000", "Vtweg", o.Ch, "Vkbur", d.Office, "Bezei", "Sales Office " + d.Office, "Name1", d.Name, "Matnr", l.Sku,
                        "Maktx", Db.FindSku(l.Sku)?.Desc ?? l.Sku, "Vbeln", o.No, "Posnr", l.Pos, "ZposDate", Db.Od(o.Date), "Kwmeng", (l.Qty - l.Billed.Value).ToString("0.000", Db.Inv),
                        "DistrChnl", o.Ch, "SoSign", "I", "SoOption", "BT", "SoLow", span == null ? null : Db.Od(span.Value.From), "SoHigh", span == null ? null : Db.Od(span.Value.To));
                }));
            case "OPEN_BAL":
                var (from, to) = span ?? (Db.Today, Db.Today);
                return ds.Select(d =>
                {
                    var l = Db.Ledger(d);
                    double open = d.Opening + l.Where(x => x.Date < from).Sum(x => x.Debit - x.Credit);
                    var r = l.Where(x => x.Date >= from && x.Date <= to).ToList();
                    double dr = r.Sum(x => x.Debit), cr = r.Sum(x => x.Credit);
                    return R("COMPANY_CODE", "APIL", "KUNNR", d.Code, "OPENING_BAL", Db.Money(open), "TOTAL_DEBIT", Db.Money(dr), "TOTAL_CREDIT", Db.Money(cr), "CLOSING_BAL", Db.Money(open + dr - cr));
                });
            case "DETAILS":
                return ds.SelectMany(d => Db.Ledger(d).Where(x => In(span, x.Date)).Select(x => R("COMPANY_CODE", "APIL", "KUNNR", d.Code, "DOC_DATE", Db.Od(x.Date),
                    "DOC_NO", x.No, "DOC_DESC", x.Desc, "DEBIT_AMOUNT", Math.Round(x.Debit, 2), "CREDIT_AMOUNT", Math.Round(x.Credit, 2))));
            case "SALES_REPORT":
                return ds.SelectMany(d => d.Sales.Select(s =>
                {
                    var m = Db.Today.AddMonths((int)s[0]);
                    var r = R("Kunnr", d.Code, "Month", m.ToString("MM"), "Year", m.ToString("yyyy"), "Vtweg", (string)s[1], "Description", (string)s[2]);
                    for (int i = 0; i < sales.Length; i++) r[sales[i]] = Db.Num((double)s[i + 3]);
                    return r;
                }));
            case "V_SCHEMES_PORTAL":
                return ds.SelectMany(d => Db.Schemes(d).Select(s => R("SCHEME_ID", s.Id, "DEALER_CODE", d.Code, "CN_AMOUNT", Db.Money(s.Amount), "SAP_CN_NO", s.CnNo,
                    "EFFECTIVE_DATE", Db.Od(s.From), "EXPIRY_DATE", Db.Od(s.To), "MONTHYEAR", s.From.ToString("MMM-yy", Db.Inv).ToUpperInvariant())));
            case "SCH_EARNED_CONDONED":
                return ds.SelectMany(d => Db.Schemes(d).SelectMany(s => s.Details.Select(x => R("SCHEME_ID", s.Id, "DEALER_CODE", d.Code, "SCHEME_TERM", (string)x[0],
                    "SCHEME_TYPE", (string)x[1], "SCH_UPDATED_DATE", Db.Od(s.CnDate), "EARNED", Db.Money((double)x[2]), "CONDONE", Db.Money((double)x[3])))));
            case "ADJDOCDATA":
                Row Note(Dealer d, string cat, string doc, string gst, string reason, DateTime date, string refNo, DateTime? refDate, double net, double tax) =>
                    !In(span, date) ? null : R("KUNNR", d.Code, "SKU_CODE", "", "SD_DOC_CAT", cat, "PARTNER_ROLE", "RG", "BILLCATEG", "A", "ADJ_REASON", reason,
                        "ADJ_TYPE", cat == "O" ? "Credit Note" : "Debit Note", "REFERENCE_DT", refDate == null ? null : Db.Od(refDate.Value), "REFERENCE_NO", refNo, "DISTR_CHAN", "10",
                        "DOC_AMOUNT", Db.Money(net + tax), "KDGRP", "01", "BILLINGDOC", doc, "BILLTYPE", cat == "O" ? "ZCR" : "ZDR", "TAX_AMOUNT", Db.Money(tax),
                        "BILLDATE", Db.Od(date), "PAYMENT_TERM", d.Pt, "NETVALUE", Db.Money(net), "GST_INV_NO", gst,
                        "DATE_FROM", span == null ? null : Db.Od(span.Value.From), "DATE_TO", span == null ? null : Db.Od(span.Value.To));
                return ds.SelectMany(d => d.Notes.Select(n => Note(d, (string)n["cat"], (string)n["doc"], (string)n["gst"] ?? "", (string)n["reason"], Dp(n["date"]),
                        (string)n["ref"], Dq(n["refDate"]), (double)n["net"], (double)n["tax"]))
                    .Concat(Db.Schemes(d).Select(s => Note(d, "O", s.CnNo, "", "Scheme", s.CnDate, s.Id, s.CnDate, s.Amount, 0))));
            case "ADJDOCDETAILS":
                return ds.SelectMany(d => d.Returns.Where(x => In(span, Dp(x["date"]))).Select(x =>
                {
                    double net = Db.ReturnNet(x);
                    return R("KUNNR", d.Code, "BILLINGDOC", (string)x["doc"], "BILLTYPE", "ZRE", "BILLDATE", Db.Od(Dp(x["date"])), "PAYMENT_TERM", d.Pt, "SKU_CODE", (string)x["sku"],
                        "SHORT_TEXT", Db.FindSku((string)x["sku"])?.Desc, "QUANTITY", Db.Num((double)x["qty"]), "NETVALUE", Db.Money(net), "TAX_AMOUNT", Db.Money(net * .18),
                        "ITEM_AMOUNT", Db.Money(net * 1.18), "DISTR_CHAN", "10", "REFERENCE_NO", (string)x["ref"], "REFERENCE_DT", Db.Od(Dp(x["refDate"])),
                        "ADJ_TYPE", "Material Return", "ADJ_REASON", (string)x["reason"], "BILLCATEG", "L", "PARTNER_ROLE", "RG", "SD_DOC_CAT", "O", "GST_INV_NO", (string)x["gst"],
                        "DATE_FROM", span == null ? null : Db.Od(span.Value.From), "DATE_TO", span == null ? null : Db.Od(span.Value.To));
                }));
            case "ITEM_DETAILS":
                return InBill(Dt(V(f, "DATE")) ?? Db.Today).Select(x => R("SALES_OFFICE", (string)x["office"], "MATNR", (string)x["sku"], "SCHEME_DESCRIPTION", (string)x["desc"],
                    "VALID_FROM", Db.Od(Dp(x["from"])), "VALID_TO", Db.Od(Dp(x["to"])), "SCALE_QUANTITY", (string)x["scale"], "AMOUNT", (string)x["amount"]));
            case "INBILL_ITEM":
                var day = Dt(V(f, "Date")) ?? Db.Today;
                return InBill(day).Select((x, i) => R("Matnr", (string)x["sku"], "ProdCode", ((string)x["sku"])[..4], "ShadeCode", ((string)x["sku"])[4..8],
                    "SalesOffice", (string)x["office"], "SchemeDescription", (string)x["desc"], "ValidFrom", Db.Od(Dp(x["from"])), "ValidTo", Db.Od(Dp(x["to"])),
                    "ScaleQuantity", (string)x["scale"], "Amount", (string)x["amount"], "Date", Db.Od(day), "CustomerGroup", "01", "DistChannel", "10", "SalesOrg", "1000", "Row", i + 1));
            case "NOTIFICATION":
                return ds.SelectMany(d => d.Alerts.Select(a => R("Kunnr", d.Code, "seqNo", (string)a["seqNo"], "msgType", (string)a["msgType"], "message", (string)a["message"], "isRead", false))
                    .Concat(Db.Orders.Where(o => o.Dealer == d.Code && o.Invoice != null).Select(o => R("Kunnr", d.Code, "seqNo", o.Invoice.Doc, "msgType", "ZSD",
                        "message", $"Order {o.No} invoiced. Inv. No.`{o.Invoice.Doc}` dt {o.Invoice.Date:dd.MM.yyyy}", "isRead", false))));
            case "COMPLAINT_DETAILS":
                return ds.SelectMany(d => d.Colour.Where(x => In(span, Dp(x["date"]))).Select(x =>
                {
                    DateTime on = Dp(x["date"]); DateTime? close = Dq(x["close"]), bm = Dq(x["bmark"]);
                    return Copy(x, R("DEALER", d.Code, "PROCESS_TYPE", "ZCWC", "NO_OF_RECORDS", 0, "DATE", "", "COMPLAINT_DATE", Db.Iso(on), "COMP_DATE", on.ToString("dd.MM.yyyy"),
                        "COMPLAINT_TIME", "10:30:00", "STATUS_DATE", (close ?? on).ToString("dd.MM.yyyy"), "BMARK_DATE", bm == null ? null : Db.Iso(bm.Value),
                        "ACT_CLOSE_DATE", close == null ? null : Db.Iso(close.Value), "CURRENCY", "INR", "EXT_REF_NO", "", "EXT_REF_DATE", ""));
                }));
            case "PRODUCT_DETAILS":
                return ds.SelectMany(d => d.Product.Where(x => In(span, Dp(x["date"]))).Select((x, i) =>
                {
                    DateTime on = Dp(x["date"]); DateTime? close = Dq(x["close"]);
                    return Copy(x, R("Dealer", d.Code, "Deale_code", d.Code, "ProcessType", "ZINT", "NoOfRecords", 0, "Row", i + 1, "Date", "", "ComplaintDate", Db.Od(on),
                        "CompDate", on.ToString("dd.MM.yyyy"), "StatusDate", (close ?? on).ToString("dd.MM.yyyy"), "ActCloseDate", close?.ToString("dd.MM.yyyy") ?? "", "Currency", "INR", "Type", "S"));
                }));
            case "DEALER_DETAILS":
                return ds.SelectMany(d => d.Dhc.Where(x => In(span, Dp(x["date"]))).Select(x =>
                {
                    DateTime? visit = Dq(x["visit"]), bm = Dq(x["bm"]), close = Dq(x["close"]);
                    return Copy(x, R("DEALER", d.Code, "NO_OF_RECORDS", 0, "DATE", "", "RAISEDON", Db.Iso(Dp(x["date"])), "VISIT_DATE", visit == null ? null : Db.Iso(visit.Value),
                        "BM_CLOSURE_DATE", bm == null ? null : Db.Iso(bm.Value), "CLOSURE_DATE", close == null ? null : Db.Iso(close.Value)));
                }));
            case "SKUCONVERSION": return Db.AllSkus.Select(Pack);
            case "ET_DETAILSET":
                return Db.AllSkus.Select(s =>
                {
                    var st = Db.Stock(s.Code);
                    double tot = st.TryGetValue(V(f, "PlantCode") ?? "", out var atPlant) ? atPlant : st.Values.Sum();
                    var r = R("MaterialCode", s.Code, "MaterialType", "FERT", "PlantCode", V(f, "PlantCode") ?? "", "ProductCode", s.Product, "ShadeCode", s.Shade,
                        "PackCode", s.Pack, "MaterialDesc", s.Desc, "Storage", string.Join(",", st.Keys), "TotalDamageT", "0", "TotalDamageLt", "0",
                        "TotalRegularT", Db.Num(tot), "TotalRegularLt", Db.Num(tot * s.Litres));
                    foreach (var loc in Locs) { st.TryGetValue(loc, out var q); r[$"Stock{loc}Tin"] = Db.Num(q); r[$"Stock{loc}Lt"] = Db.Num(q * s.Litres); }
                    return r;
                });
            case "STRLOC_PRIORITY": return Db.Seed["strloc"].AsArray().Select(x => R("PRIORITY", (string)x[0], "STRLOC", (string)x[1]));
            case "VALIDPRODUCTS": return Db.Seed["products"].AsArray().Select(x => R("PRODUCTCODE", (string)x["code"], "PRODUCTALIAS", (string)x["alias"]));
            case "VALIDSHADES":
                var pc = V(f, "SHADECODE"); // the app sends the product code here
                f.Remove("SHADECODE");
                return Db.Shades.Where(x => pc == null || (string)x[0] == pc || Db.Pairs.Contains(pc + (string)x[0]))
                    .Select(x => R("SHADECODE", (string)x[0], "SHADENAME", (string)x[1], "SHADEALIAS", (string)x[2], "SHADE_ACTIVE", "X"));
            case "PAYMENT_TERM":
                return ds.SelectMany(d => d.Terms.Select(t => R("DEALERCODE", d.Code, "paymentTermCode", t[0], "paymentTermDesc", t[1], "paymentTermName", t[2])));
        }
        return null;
    }

    // The change-password application: contact lookup and OTP creation.
    static IEnumerable<Row> CpRows(string set, F f)
    {
        if (set == "I_OUTPUT")
            return Db.Dealers.Select(d => R("DEALERCODE", d.Code, "MOBILENO", d.Mobile, "EMAIL", "", "DEALER_CODE", d.Code, "MOBILE_NO", d.Mobile, "EMAILID", ""));
        if (set != "IT_RETURN") return null;
        var d = Db.DealerOf(V(f, "KUNNR")); string mob = V(f, "MOBILENO") ?? "", mail = V(f, "MAILID") ?? "";
        bool ok = d != null && d.Mobile == mob;
        if (ok) IssueOtp(d);
        f.Clear();
        var now = DateTime.Now;
        return new[] { R("KUNNR", d?.Code ?? "", "MOBILENO", mob, "MAILID", mail, "STATUS", ok ? "S" : "E", "OTP", "", "OTPINDEX", ok ? now.ToString("HHmmss") : "",
            "VALIDFROM", ok ? now.ToString("yyyyMMddHHmmss") : "", "VALIDTO", ok ? now.AddMinutes(15).ToString("yyyyMMddHHmmss") : "") };
    }

    // SMP order post (SharedClass.GenerateOrder XML): one order per storage location; quantities carry "000" appended.
    static Reply PostOrder(HttpContext c, string body)
    {
        Reply Fail(int code, string msg) => new(code, new { d = new { SALES_ORDER = "~", MESSAGE = msg } });
        string tok = c.Request.Headers["X-CSRF-TOKEN"];
        if (tok == null || !Db.Csrf.Contains(tok)) return Fail(403, "CSRF token validation failed");
        XElement x;
        try { x = XElement.Parse(body); } catch (System.Xml.XmlException e) { return Fail(400, "Invalid order: " + e.Message); }
        string Val(string n) => x.Descendants().FirstOrDefault(e => e.Name.LocalName == n)?.Value.Trim() ?? "";
        var d = Db.DealerOf(Val("PARTN_NUMB"));
        string pt = Val("PMNTTRMS");
        if (d == null) return Fail(400, "Unknown dealer " + Val("PARTN_NUMB"));
        if (!d.Terms.Any(t => t[0] == pt)) return Fail(400, "Invalid payment term " + pt);
        var ids = new List<string>();
        foreach (var m in x.Descendants().Where(e => e.Name.LocalName.StartsWith("MATERIAL_")).ToList())
        {
            string loc = m.Name.LocalName[9..];
            var qty = Val("REQ_QTY_" + loc).Split('~');
            var lines = m.Value.Split('~').Select((s, i) => new OLine { Sku = s.Trim(), Qty = i < qty.Length && qty[i].Trim().Length > 3 ? Db.ToD(qty[i].Trim()[..^3]) : 0 })
                .Where(l => l.Qty > 0 && Db.FindSku(l.Sku) != null).ToList();
            if (lines.Count > 0) ids.Add(Db.NewOrder(d.Code, "10", pt, Val("PLANT_" + loc).Split('~')[0], lines).No);
        }
        return ids.Count == 0 ? Fail(400, "No valid order lines") : new Reply(201, new { d = new { SALES_ORDER = string.Join("~", ids) + "~", MESSAGE = $"Order(s) {string.Join(", ", ids)} created" } });
    }
}
