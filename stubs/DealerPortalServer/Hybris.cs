// Stand-in for the SAP Hybris REST services FenviLix calls: dpservice, OCC carts and templates, reports, master data and project-sales ordering.
using System.Text.Json.Nodes;

static partial class Api
{
    static readonly string[] Prefixes = { "apc/dpservice/", "apc/myreports/", "dp/appsordering/", "cops/", "dp/" };
    static readonly object[] Reasons = { new { reasonCode = "ZOR", reasonName = "Order Placed" }, new { reasonCode = "ZP1", reasonName = "Pending Approval" },
        new { reasonCode = "ZP3", reasonName = "Approved" }, new { reasonCode = "ZP5", reasonName = "Rejected" } };

    static Reply Hybris(HttpContext c, string rest, string body)
    {
        var pre = Prefixes.FirstOrDefault(rest.StartsWith);
        if (pre == null) return new Reply(404, Err("NotFoundError", "No service at " + rest));
        string ep = rest[pre.Length..].Trim('/');
        string Q(string k) => c.Request.Query[k].ToString().Trim();
        var b = Parse(body);
        switch (ep)
        {
            case "DealerDetails": return DealerDetails(Db.DealerOf(Q("dealerCode")));
            case "checkDealer":
            case "generateOTP":
                var dd = Db.DealerOf(Q("dealerCode"));
                string mob = Q("mobileNumber");
                if (dd == null || dd.Mobile != mob) return Ok(new { status = false, message = dd == null ? "Dealer not found" : "Mobile number is not registered" });
                IssueOtp(dd);
                return Ok(new { status = true, message = $"OTP sent to {mob[..2]}XXXXXX{mob[^2..]}" });
            case "resetPassword": return ResetPassword(b);
        }
        if (!Bearer(c)) return new Reply(401, Err("InvalidTokenError", "Invalid access token"));
        var seg = ep.Split('/');
        if (seg[0] == "users" && seg.Length > 2)
        {
            var u = Db.DealerOf(seg[1]);
            return u == null ? new Reply(400, Err("UnknownIdentifierError", "Dealer not found: " + seg[1])) : Users(c, u, seg[2..], b);
        }
        var d = Db.DealerOf(Q("dealerCode"));
        switch (ep)
        {
            case "orders":
                DateTime from = Db.Ymd(Q("fromDate")) ?? Db.Today.AddDays(-2), to = Db.Ymd(Q("toDate")) ?? Db.Today;
                return Ok(new { orders = Db.Orders.Where(o => o.Dealer == d?.Code && o.Date >= from && o.Date <= to).SelectMany(o => o.Lines.Select(l => new
                {
                    aspectId = o.Ch == "20" ? "PS" : "", billedQuantity = Db.Num(l.Billed.Value), currentStatus = Db.Status(o), distributionChannel = o.Ch,
                    gstInvno = o.Invoice?.Gst ?? "", invoiceNo = o.Invoice?.Doc ?? "", items = Db.Num(l.Billed.Value), orderAgent = d.Name, orderDate = Db.Dmy(o.Date),
                    orderNo = o.No, orderQuantity = Db.Num(l.Qty), invoiceDate = o.Invoice == null ? "" : Db.Dmy(o.Invoice.Date)
                })) });
            case "orderDetails":
                return Ok(new { orderDetails = Db.Orders.Where(o => o.No == Db.Norm(Q("orderNo")) && (d == null || o.Dealer == d.Code)).SelectMany(o => o.Lines.Select(l => new
                {
                    billedQuantity = Db.Num(l.Billed.Value), currentStatus = Db.Status(o), distributionChannel = o.Ch, gstInvno = o.Invoice?.Gst ?? "",
                    invoiceDate = o.Invoice == null ? "" : Db.Dmy(o.Invoice.Date), invoiceNumber = o.Invoice?.Doc ?? "", material = l.Sku,
                    materialDescription = Db.FindSku(l.Sku)?.Desc ?? l.Sku, orderDate = Db.Dmy(o.Date), orderNumber = o.No, orderQuantity = Db.Num(l.Qty)
                })) });
            case "invoice":
                string inv = Q("invoiceNo");
                return Ok(new { invoiceDetails = Db.Orders.Where(o => o.Invoice != null && inv != "" && (d == null || o.Dealer == d.Code) && (o.Invoice.Doc.Contains(inv) || o.Invoice.Gst.Contains(inv)))
                    .SelectMany(o => o.Lines.Where(l => l.Billed > 0).Select(l => new
                    {
                        billDate = Db.Dmy(o.Invoice.Date), billingDoc = o.Invoice.Doc, gstInvno = o.Invoice.Gst, inbillDiscount = "0.00", inbillScheme = "",
                        invQty = l.Billed.Value, itemAmount = Math.Round(l.Billed.Value * l.Price * 1.18, 2), netValue = Math.Round(l.Billed.Value * l.Price, 2),
                        orderDate = Db.Dmy(o.Date), orderNo = o.No, paymentTerm = o.Pt, shortText = Db.FindSku(l.Sku)?.Desc ?? l.Sku, skuCode = l.Sku,
                        taxAmount = Math.Round(l.Billed.Value * l.Price * .18, 2)
                    })) });
            case "getUpdatedSKUs":
                var since = Db.Ymd(Q("lastSyncDate")) ?? DateTime.MinValue;
                return Ok(new { skuList = Db.Seed["skuDelta"].AsArray().Where(x => Dp(x["date"]) >= since).Select(x =>
                {
                    string pair = (string)x["pair"];
                    var s = Db.FindSku(pair + (string)Db.Seed["products"].AsArray().First(p => (string)p["code"] == pair[..4])["packs"][0]);
                    return new { SKUID = s.Code, PRODUCTCODE = s.Product, PRODUCTALIAS = s.Alias, SHADECODE = s.Shade, SHADENAME = s.ShadeName,
                        STATUS = (string)x["status"], APPROVAL = (string)x["approval"], INSERTTS = Dp(x["date"]).ToString("yyyy-MM-dd HH:mm:ss") };
                }) });
            case "getPacks": return Ok(new { packs = Db.Packs(Q("productCode"), Q("shadeCode")).Select(Pack) });
            case "getPSPacks":
                string key = Q("key"), type = Q("orderType");
                var sh = (Db.Seed["spectra"].AsArray().FirstOrDefault(p => (string)p["code"] == Q("productCode"))?["shades"] as JsonArray)?.FirstOrDefault(x => (string)x["key"] == key);
                bool ss = type is "SS" or "DS" || type == "" && key != "";
                return Ok(new { packs = ss && sh == null ? Enumerable.Empty<Row>() : Db.Packs(Q("productCode"), ss ? (string)sh["base"] : Q("shadeCode")).Select(Pack) });
            case "getSSProducts":
                return Ok(new { products = Db.Seed["spectra"].AsArray().Select(p => new { PRODUCTCODE = (string)p["code"], PRODUCTALIAS = (string)p["alias"] }) });
            case "getSSShades":
                return Ok(new { shades = Db.Seed["spectra"].AsArray().Where(p => (string)p["code"] == Q("productCode")).SelectMany(p => p["shades"].AsArray())
                    .Select(x => new { DUMMYSHADE = (string)x["dummy"], KEY = (string)x["key"], ORIGINALSHADE = (string)x["original"], SKUDESCRIPTION = (string)x["desc"] }) });
            case "getRebate":
                return Ok(new { rebates = Q("skuCodes").Split(',').Select(x => Db.FindSku(x.Trim())).Where(s => s != null).Select(s => new
                    { amount = s.Rebate, channel = "20", dealerCode = d?.Code ?? "", material = s.Code, priUnit = 1.0, sal_org = "1000", stpCode = Q("stpCode"), unitOfMeasure = "EA" }) });
            case "getStockStatus":
                var sku = Db.FindSku(Q("skuCode"));
                if (sku == null) return Ok(new { status = false, result = "" });
                var st = Db.Stock(sku.Code);
                double have = st.TryGetValue(Q("plantCode"), out var atPlant) ? atPlant : st.Values.Sum(), want = Db.ToD(Q("quantity"));
                return Ok(new { status = true, result = have <= 0 ? "red" : have >= want ? "green" : "amber" });
            case "getSTPList":
                return Ok(new { stpList = (d?.Stps ?? new()).Select(s => new { code = s.Code, name = s.Name, createdDate = Db.Dmy(s.Created) }) });
            case "getContractors":
                var stps = (d?.Stps ?? new()).Where(s => Q("stpCode") == "" || s.Code == Db.Norm(Q("stpCode"))).ToList();
                var one = stps.Count == 1 ? stps[0] : new Stp { Code = "", Name = "", City = "", Warehouse = "" };
                return Ok(new { cityName = one.City, contractors = stps.SelectMany(s => s.Contractors).Select(x => new { code = x[0], name = x[1] }), countryName = "India",
                    createdDate = one.Code == "" ? "" : Db.Dmy(one.Created), modifiedDate = one.Code == "" ? "" : Db.Dmy(one.Created), shipToPartyAddress1 = one.Address[0], shipToPartyAddress2 = one.Address[1],
                    shipToPartyAddress3 = one.Address[2], shipToPartyCode = one.Code, shipToPartyName = one.Name, warehouse = one.Warehouse });
            case "getCart":
                var k = PsoCart(d, Q("cartId"));
                return Ok(k == null ? new { dealerCode = d?.Code ?? "" } : PsoCartModel(k));
            case "addToCart":
            case "updateCart":
            case "clearCart": return PsoCartChange(ep, b);
            case "placeOrder": return PlaceOrder(b);
            case "getOrderList":
                DateTime lo = Db.Ymd(Q("fromDate")) ?? Db.Today.AddDays(-7), hi = Db.Ymd(Q("toDate")) ?? Db.Today;
                string v = Q("searchValue"), nv = Db.Norm(v);
                var list = Db.Orders.Where(o => o.Date >= lo && o.Date <= hi && (v == "" || o.No == nv || o.Stp == nv || o.Dealer == nv || o.Stp == v));
                return Ok(new { appsOrderList = list.Select(Track), statusCode = "200", statusMessage = "Success" });
            case "getOrderDetails": return OrderDetails(Db.Orders.FirstOrDefault(o => o.No == Db.Norm(Q("orderNo")) && (d == null || o.Dealer == d.Code)), Q("orderNo"));
            case "getPSODetails":
                var off = Db.Seed["psoOfficers"].AsArray().FirstOrDefault(x => (string)x["userId"] == Q("userId") || (string)x["psoCode"] == Q("userId"));
                return off == null ? new Reply(404, Err("UnknownIdentifierError", "No PSO for user " + Q("userId")))
                    : Ok(new { isApproveOrder = (bool)off["approve"], isPlaceOrder = (bool)off["place"], isTrackOrder = (bool)off["track"], psoCode = (string)off["psoCode"], psoName = (string)off["psoName"] });
        }
        return new Reply(404, Err("NotFoundError", "No service " + ep));
    }

    static Reply DealerDetails(Dealer d) => d == null ? new Reply(404, Err("UnknownIdentifierError", "Dealer not found")) : Ok(new
    {
        dealerCode = d.Code, dealerName = d.Name, dealerUId = d.Code + "_01", territoryCode = d.Territory, salesOfficeCode = d.Office, plantCode = d.Plant, state = d.State,
        companyCode = "APIL", accountGroup = "0001", masterstrokesCode = d.Ms, paymentTermCode = d.Pt,
        paymentTerms = d.Terms.Select(t => new { pmntTermCode = t[0], pmntTermDesc = t[1], pmntTermName = t[2] }),
        businessLine = d.Channels.Select(ch => new { distributionChannelCode = ch, divisionCode = "01", salesOrgCode = "1000" })
    });

    static Reply ResetPassword(JsonNode b)
    {
        var d = Db.DealerOf(S(b, "dealerCode"));
        string pwd = S(b, "pwd"), otp = S(b, "otp").Trim();
        string err = b == null ? "Invalid request" : d == null ? "Dealer not found" : pwd.Trim() == "" || pwd != S(b, "confirmPwd") ? "Passwords do not match"
            : !Db.Otps.TryGetValue(d.Code, out var o) || o.Otp != otp ? "Invalid OTP" : o.At.AddMinutes(15) < DateTime.Now ? "OTP expired" : null;
        if (err != null) return Ok(new { status = false, message = err });
        d.Password = pwd;
        Db.Otps.Remove(d.Code);
        return Ok(new { status = true, message = "Password changed successfully" });
    }

    // OCC users/{dealer}_01/...: carts (RETAIL or PROJECT), cart lines, checkout and templates (wish lists).
    static Reply Users(HttpContext c, Dealer d, string[] seg, JsonNode b)
    {
        bool post = HttpMethods.IsPost(c.Request.Method);
        string q(string k) => c.Request.Query[k].ToString().Trim();
        if (seg[0] == "carts")
        {
            string type = q("salesType") == "PROJECT" ? "PROJECT" : "RETAIL";
            if (seg.Length == 1 && !post) return Ok(new { carts = Db.Carts.Values.Where(k => k.Dealer == d.Code && k.Type == type).Select(CartHead) });
            if (seg.Length == 1)
            {
                foreach (var old in Db.Carts.Values.Where(k => k.Dealer == d.Code && k.Type == type).ToList()) Db.Carts.Remove(old.Id);
                var k = new Cart { Id = Db.NewCartId(), Dealer = d.Code, Type = type };
                Db.Carts[k.Id] = k;
                return Ok(CartHead(k));
            }
            if (!Db.Carts.TryGetValue(seg[1], out var cart) || cart.Dealer != d.Code) return new Reply(404, Err("CartError", "Cart not found: " + seg[1]));
            if (seg.Length == 2) return Ok(new { entries = cart.Lines.Select(l => (l, s: Db.FindSku(l.Sku))).Select(x => new
            {
                baseShadePackCode = $"{x.s.Product}-{x.s.Shade}-{x.s.Pack}", baseUnitToOtherUnitConversion = x.s.Conv.ToString(), favourite = false,
                packageDetail = x.s.PackAlias.Replace("L", " L").Replace("M L", "ML"), baseUnit = "PCS", productCode = x.s.Product, productName = x.s.Desc, quantity = (int)x.l.Qty
            }), hasPickUpCartEntries = false, nonPaintFlag = false });
            var items = Items(b);
            if (seg[2] == "update")
            {
                if (items.Any(i => i.s == null)) return Ok(new { status = false, message = "Unknown SKU " + items.First(i => i.s == null).sku });
                if (S(b, "EmptyCartFlag") is "true" or "Y" or "X") cart.Lines.Clear();
                foreach (var (sku, qty, act, _) in items) Apply(cart.Lines, sku, qty, act);
                return Ok(new { status = true, message = "Cart updated", totalItems = cart.Lines.Count });
            }
            if (seg[2] != "checkout") return new Reply(404, Err("NotFoundError", "No cart service " + seg[2]));
            var lines = items.Count > 0 ? items.Where(i => i.s != null && i.qty > 0).Select(i => new OLine { Sku = i.s.Code, Qty = i.qty }).ToList() : cart.Lines;
            string pt = q("paymentTerm") == "" ? d.Pt : q("paymentTerm");
            if (lines.Count == 0) return new Reply(400, Err("CartError", "Cart is empty"));
            if (!d.Terms.Any(t => t[0] == pt)) return new Reply(400, Err("CheckoutError", "Invalid payment term " + pt));
            var o = Db.NewOrder(d.Code, "10", pt, q("plantCode") == "" ? d.Plant : q("plantCode"), lines);
            cart.Lines.Clear();
            return Ok(new { type = "orderWsDTO", calculated = true, entries = o.Lines.Select(l => new { product = new { baseProduct = l.Sku[..4] }, quantity = (int)l.Qty, updateable = false }),
                net = false, guestCustomer = false, quantity = Db.Num(o.Lines.Sum(l => l.Qty)), unconsignedEntries = new object[0], erpOrderId = o.No,
                erpOrderTotal = Db.Money(o.Lines.Sum(l => l.Qty * l.Price) * 1.18) });
        }
        if (seg[0] != "wishlists") return new Reply(404, Err("NotFoundError", "No user service " + seg[0]));
        if (seg.Length == 1 && !post)
            return Ok(new { wishList = d.Templates.Select(t => new { wishListID = t.Id, wishListName = t.Name, wishListDescription = t.Desc, totalCount = t.Lines.Count }) });
        if (seg.Length == 1)
        {
            string name = S(b, "wishlistName").Trim();
            if (name == "" || d.Templates.Any(t => t.Name.Equals(name, StringComparison.OrdinalIgnoreCase)))
                return Ok(new { type = "wishlistWsDTO", message = name == "" ? "Name required" : "A template with this name exists", status = false });
            var t = new Template { Id = Db.NewTemplateId(), Name = name, Desc = name };
            d.Templates.Add(t);
            return Ok(new { type = "wishlistWsDTO", message = "Template created", status = true, wishlistId = t.Id, wishlistName = t.Name });
        }
        var tpl = d.Templates.FirstOrDefault(t => t.Id == seg[1]);
        if (tpl == null) return new Reply(404, Err("WishlistError", "Template not found: " + seg[1]));
        if (seg.Length == 2 && !post) return Ok(new { productList = tpl.Lines.Select(l => (l, s: Db.FindSku(l.Sku))).Select(x => new
            { productCode = x.l.Sku, productName = x.s?.Desc ?? x.l.Sku, Pack = x.s?.PackAlias ?? "", quantity = Db.Num(x.l.Qty), conversion = (x.s?.Conv ?? 1).ToString() }) });
        if (seg.Length == 3 && seg[2] == "remove") return Ok(new { status = d.Templates.Remove(tpl) });
        if (seg.Length == 4 && seg[3] == "remove") return Ok(new { status = tpl.Lines.RemoveAll(l => l.Sku == q("skuCode")) > 0 });
        if (seg.Length != 3 || seg[2] != "entries") return new Reply(404, Err("NotFoundError", "No template service"));
        var add = Items(b);
        if (add.Count == 0 || add.Any(i => i.s == null)) return Ok(new { status = false });
        tpl.Lines.Clear(); // the app sends the template's whole item list each time
        foreach (var (sku, qty, act, _) in add) Apply(tpl.Lines, sku, qty, act == "" ? "ADD" : act);
        return Ok(new { status = true });
    }

    static List<(string sku, double qty, string act, Sku s)> Items(JsonNode b) =>
        (b?["items"] as JsonArray ?? new JsonArray()).Select(i => (S(i, "skuCode"), Db.ToD(S(i, "quantity")), S(i, "action").ToUpperInvariant(), Db.FindSku(S(i, "skuCode")))).ToList();
    static void Apply(List<OLine> lines, string sku, double qty, string act)
    {
        var l = lines.FirstOrDefault(x => x.Sku == sku);
        if (act == "REMOVE" || act == "UPDATE" && qty <= 0) { lines.RemoveAll(x => x.Sku == sku); return; }
        if (l == null) lines.Add(l = new OLine { Sku = sku });
        l.Qty = act == "UPDATE" ? qty : l.Qty + qty;
    }

    static object CartHead(Cart k)
    {
        double v = k.Lines.Sum(l => l.Qty * (Db.FindSku(l.Sku)?.Price ?? 0));
        return new { type = "cartWsDTO", cartID = k.Id, code = k.Id, guid = $"{k.Dealer}-{k.Id}", salesType = k.Type, totalItems = k.Lines.Count,
            totalPrice = new { currencyIso = "INR", value = Math.Round(v, 2) }, totalPriceWithTax = new { currencyIso = "INR", value = Math.Round(v * 1.18, 2) }, axisMethod = false, payUMethod = false };
    }

    // Project-sales cart: lines keyed by (sku, order type, key), cleared by sku; the header (STP, payment term, plant, ...) comes with each change.
    static Cart PsoCart(Dealer d, string id) => d == null ? null
        : Db.Carts.TryGetValue(id ?? "", out var k) && k.Dealer == d.Code && k.Type == "PROJECT" ? k : Db.Carts.Values.FirstOrDefault(x => x.Dealer == d.Code && x.Type == "PROJECT");
    static object PsoCartModel(Cart k)
    {
        string H(string n) => k.Head.GetValueOrDefault(n, "");
        var stp = Db.StpOf(H("stpCode"));
        return new
        {
            communicationType = H("communicationType"), contractorCode = H("contractorCode"), contractorName = stp?.Contractors.FirstOrDefault(x => x[0] == H("contractorCode"))?[1] ?? "",
            date = H("date"), dealerCode = k.Dealer, identification = H("idendificationNo"), orderBy = H("orderBy"), orderIbb = "false", orderType = "PS",
            paymentTerm = H("paymentTerm"), scpName = H("scpName"), scptNo = H("scpNumber"), stpCode = H("stpCode"), stpName = stp?.Name ?? "", time = H("time"),
            skuEntrys = k.Lines.Count == 0 ? null : k.Lines.Select(l => (l, s: Db.FindSku(l.Sku))).Select(x => new
            {
                baseUnitToOtherUnitConversion = x.s.Conv.ToString(), key = x.l.Key, packCode = x.s.Pack, packSize = x.s.PackAlias, productCode = x.s.Product, productName = x.s.Alias,
                psOrderType = x.l.Type, quantity = Db.Num(x.l.Qty), shadeCode = x.s.Shade, shadeName = x.s.ShadeName, skuCode = x.s.Code, skuName = x.s.Desc, rebate = x.s.Rebate
            })
        };
    }
    static Reply PsoCartChange(string ep, JsonNode b)
    {
        object Res(string code, string msg) => new { statusCode = code, statusMessage = msg, status = code == "200" ? 1 : 0 };
        var d = Db.DealerOf(S(b, "dealerCode"));
        var k = PsoCart(d, S(b, "cartId"));
        if (k == null) return Ok(Res("404", d == null ? "Dealer not found" : "Cart not found"));
        string stp = S(b, "stpCode");
        var items = (b["items"] as JsonArray ?? new JsonArray()).Select(i => (sku: S(i, "sku"), qty: Db.ToD(S(i, "value")), type: S(i, "orderType") == "" ? "R" : S(i, "orderType"), key: S(i, "key"))).ToList();
        if (ep == "addToCart")
        {
            if (stp != "" && !d.Stps.Any(s => s.Code == stp)) return Ok(Res("400", "Unknown STP " + stp));
            if (items.Any(i => Db.FindSku(i.sku) == null)) return Ok(Res("400", "Unknown SKU " + items.First(i => Db.FindSku(i.sku) == null).sku));
            foreach (var n in new[] { "paymentTerm", "stpCode", "contractorCode", "date", "time", "communicationType", "idendificationNo", "scpName", "scpNumber", "orderBy", "remark", "delearPlantCode" })
                if (S(b, n) != "") k.Head[n] = S(b, n);
        }
        if (ep == "clearCart") k.Lines.RemoveAll(x => items.Count == 0 || items.Any(i => i.sku == x.Sku));
        else foreach (var i in items)
        {
            var l = k.Lines.FirstOrDefault(x => x.Sku == i.sku && x.Type == i.type && x.Key == i.key);
            if (ep == "updateCart" && i.qty <= 0) { if (l != null) k.Lines.Remove(l); continue; }
            if (l == null) { if (Db.FindSku(i.sku) == null) return Ok(Res("400", "Unknown SKU " + i.sku)); k.Lines.Add(l = new OLine { Sku = i.sku, Type = i.type, Key = i.key }); }
            l.Qty = ep == "updateCart" ? i.qty : l.Qty + i.qty;
        }
        if (k.Lines.Count == 0) k.Head.Clear();
        return Ok(Res("200", "Success"));
    }

    // PSO order: one order per order-type group (direct SKUs, spectra/designer), pending approval (ZP1).
    static Reply PlaceOrder(JsonNode b)
    {
        object Fail(string msg) => new { message = new[] { "" }, statusCode = msg };
        var d = Db.DealerOf(S(b, "dealerCode"));
        var k = PsoCart(d, S(b, "cartId"));
        if (k == null || k.Lines.Count == 0) return Ok(Fail("Cart is empty"));
        if (S(b, "scpNumber").Length != 10) return Ok(Fail("Site contact number must have 10 digits"));
        var stp = Db.StpOf(k.Head.GetValueOrDefault("stpCode", ""));
        if (stp == null) return Ok(Fail("No ship-to party on the cart"));
        string pt = S(b, "paymentTerm") == "" ? k.Head.GetValueOrDefault("paymentTerm", d.Pt) : S(b, "paymentTerm");
        string plant = S(b, "dealerPlantCode") == "" ? stp.Warehouse : S(b, "dealerPlantCode");
        var ids = k.Lines.GroupBy(l => l.Type == "R").Select(g =>
        {
            var o = Db.NewOrder(d.Code, "20", pt, plant, g);
            o.Stp = stp.Code; o.Reason = "ZP1"; o.SiteName = S(b, "scpName"); o.SiteNo = S(b, "scpNumber"); o.Contractor = S(b, "contractorCode");
            o.Pso = stp.Pso != "" ? stp.Pso : S(b, "pso");
            return o.No;
        }).ToList();
        k.Lines.Clear(); k.Head.Clear();
        return Ok(new { message = new[] { string.Join(" ", ids) }, statusCode = "" });
    }

    static object Track(Order o)
    {
        var d = Db.DealerOf(o.Dealer);
        string inv(Func<Inv, string> f) => o.Invoice == null ? "" : f(o.Invoice);
        string del(Func<Deliv, string> f) => o.Delivery == null ? "" : f(o.Delivery);
        return new
        {
            actualRelease = "", createdBy = d.Login, creditCheckStatus = "Released", customerCode = o.Dealer, customerName = d.Name, deliveryBlock = o.Reason == "ZP1" ? "21" : "",
            deliveryDate = del(x => Db.Dmy(x.Date)), deliveryNo = del(x => "8" + o.No[1..]), deliveryTime = "", flushIndicator = "", gstInvno = inv(x => x.Gst), invoice = inv(x => x.Doc),
            invoiceDate = inv(x => Db.Dmy(x.Date)), invoiceTime = inv(x => "10:00"), logsheet = del(x => x.Logsheet), logsheetDate = del(x => Db.Dmy(x.Date)),
            orderDate = Db.Dmy(o.Date), orderNo = o.No, orderReason = o.Reason, orderStatus = Db.Status(o), orderTime = o.Time, psoName = PsoName(o.Pso), psoNo = o.Pso,
            recieptDate = o.Receipt?.Date.ToString("yyyy-MM-dd") ?? "0000-00-00", recieptTime = o.Receipt?.Time ?? "", status = Db.Status(o), stpCode = o.Stp,
            stpName = Db.StpOf(o.Stp)?.Name ?? "", unitName = "", vehicleContactNo = del(x => x.Phone), vehicleNo = del(x => x.Vehicle)
        };
    }
    static string PsoName(string code) => (string)Db.Seed["psoOfficers"].AsArray().FirstOrDefault(x => (string)x["psoCode"] == code)?["psoName"] ?? "";

    static Reply OrderDetails(Order o, string no)
    {
        if (o == null) return Ok(new { orderDetails = new { orderNo = no, entries = new object[0], orderReasons = Reasons }, statusCode = "204", statusMessage = "Order not found" });
        var d = Db.DealerOf(o.Dealer);
        var stp = Db.StpOf(o.Stp);
        var entries = o.Lines.Select(l =>
        {
            var s = Db.FindSku(l.Sku);
            var r = R("BCode", "", "ZIndicator", "", "actualReleTime", "", "baseCode", l.Type == "R" ? "" : s?.Shade, "baseName", l.Type == "R" ? "" : s?.ShadeName, "conditionTyp", "ZPR0",
                "createdBy", d.Login, "dealerCode", o.Dealer, "deliveryQty", Db.Num(o.Delivery == null ? 0 : l.Billed.Value), "deliveryStatus", o.Delivery == null ? "Not Delivered" : "Delivered",
                "headerBlock", "", "itemDelvBlock", "", "key", l.Key, "materialCode", l.Sku, "materialDesc", s?.Desc ?? l.Sku, "netPrice", Db.Money(l.Price),
                "orderReason", o.Reason == "" ? "ZOR" : o.Reason, "orderType", l.Type, "packSize", s?.PackAlias ?? "", "paymentTerm", o.Pt, "plantCode", o.Plant, "posNo", l.Pos,
                "productCode", s?.Product ?? "", "productName", s?.Alias ?? "", "psoName", PsoName(o.Pso), "psoNo", o.Pso, "quantity", l.Qty.ToString("0.000", Db.Inv),
                "shadeCode", s?.Shade ?? "", "shadeDesc", s?.ShadeName ?? "", "shadeName", s?.ShadeName ?? "", "skuDescription", s?.Desc ?? l.Sku, "stp", o.Stp, "vbeln", o.No);
            for (int i = 1; i <= 10; i++) { r["strainer" + i] = ""; r["strainerQty" + i] = ""; }
            return r;
        }).ToList();
        return Ok(new
        {
            orderDetails = new
            {
                contractor = o.Contractor, contractorName = stp?.Contractors.FirstOrDefault(x => x[0] == o.Contractor)?[1] ?? "", dealerCode = o.Dealer,
                deliveryBlockStatus = o.Reason == "ZP1" ? "Blocked" : "Released", deliveryStatus = o.Delivery == null ? "Not Delivered" : "Delivered", entries, faxDetl = "", faxNo = "",
                headerDelvBlock = o.Reason == "ZP1" ? "21" : "", orderNo = o.No, orderReasons = Reasons, paymentDescription = d.Terms.FirstOrDefault(t => t[0] == o.Pt)?[1] ?? "",
                paymentTerms = o.Pt, returnValue = "", shipToParty = o.Stp, sitePersonName = o.SiteName, sitePersonNo = o.SiteNo, stpName = stp?.Name ?? "", vehicleNo = o.Delivery?.Vehicle ?? ""
            },
            statusCode = "200", statusMessage = "Success"
        });
    }
}
