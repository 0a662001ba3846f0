// Stand-in for the program's servers: one loopback web program serving the SOAP services, the CMS,
// the JSON/multipart URLs, prize images and legal pages, plus GET /outbox (the sent codes).
using System.Net.Mime;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Backend;

public class Settings
{
    public int Port = 5080; public string PublicUrl = "http://127.0.0.1:5080";
    public long CampaignId = 1, CountryCode = 558; public string CountryName = "Nicaragua";
    public int FinalUserCategory = 1; public string CardPrefix = ""; public double PointsPerMoney = 0.1;
    public string TerminalSerial, TerminalOperator, TerminalPassword, BackOfficeUser, BackOfficePassword;
    public string AlliancesOperator, AlliancesPassword, CmsUser, CmsPassword, TicketUser, TicketPassword, TicketSeed;
    public int TicketProgramId;
    public Dictionary<string, List<string[]>> SecondNamespaceRules;

    public static Settings Load(string path) => JsonSerializer.Deserialize<Settings>(File.ReadAllText(path), Store.Json);
}

public static class BackendServer
{
    public static Store Store { get; private set; }
    public static Soap Soap { get; private set; }
    public static Settings Settings { get; private set; }

    /// <summary>Puts the state back to the seed (sessions, codes and outbox are emptied).</summary>
    public static void Reset() => Store?.Reset();

    public static async Task<WebApplication> StartAsync(string seedPath = null, int? port = null)
    {
        var app = Build(seedPath, port);
        await app.StartAsync();
        return app;
    }

    public static WebApplication Build(string seedPath = null, int? port = null)
    {
        string dir = AppContext.BaseDirectory;
        var cfg = Settings = Settings.Load(Path.Combine(dir, "backend.settings.json"));
        var st = Store = new Store(seedPath ?? Path.Combine(dir, "seed.json"));
        var soap = Soap = new Soap(st, cfg);
        var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = dir });
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        var app = builder.Build();
        app.Urls.Add($"http://127.0.0.1:{port ?? cfg.Port}");

        foreach (var svc in new[] { "CustomerArea", "Terminal", "BackOffice", "Alliances" })
            app.MapPost("/" + svc, async (HttpRequest req) =>
            {
                string body = await new StreamReader(req.Body).ReadToEndAsync();
                string xml;
                try { xml = soap.Handle(svc, body); }
                catch (Exception e) { Console.Error.WriteLine(svc + ": " + e.Message); xml = "<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/'><soapenv:Body><Fault><answerCode>9</answerCode><textoError>Petición no válida</textoError></Fault></soapenv:Body></soapenv:Envelope>"; }
                return Results.Text(xml, "text/xml; charset=utf-8");
            });

        app.MapGet("/cms", (HttpRequest req) =>
        {
            string auth = req.Headers.Authorization.ToString();
            string want = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(cfg.CmsUser + ":" + cfg.CmsPassword));
            if (auth != want) return Json(new JsonObject { ["code"] = "401", ["message"] = "Credenciales de CMS incorrectas", ["response"] = null });
            var q = req.Query;
            lock (st.Lock)
            {
                switch (req.Headers["Service-Name"].ToString())
                {
                    case "Menus":
                        var menu = st.Data.Menus.FirstOrDefault(m => (string)m["category"] == q["Category"].ToString() && (string)m["type"] == q["Type"].ToString());
                        return Ok(menu?["items"]?.DeepClone() ?? new JsonArray());
                    case "StaticContent":
                        var sc = st.Data.StaticContents.FirstOrDefault(s => (string)s["StaticContentId"] == q["staticContentId"].ToString());
                        return sc == null ? Json(new JsonObject { ["code"] = "404", ["message"] = "Contenido no encontrado", ["response"] = null }) : Ok(sc.DeepClone());
                    case "Galleries":
                        var cat = q["GalleryCat"].ToString();
                        return Ok(new JsonArray(st.Data.Galleries.Where(g => g["categories"] == null || g["categories"].AsArray().Any(c => (string)c == cat))
                            .Select(g => { var o = g.DeepClone().AsObject(); o.Remove("categories"); return (JsonNode)o; }).ToArray()));
                }
            }
            return Json(new JsonObject { ["code"] = "400", ["message"] = "Servicio desconocido", ["response"] = null });
        });

        app.MapGet("/products", () => { lock (st.Lock) return Json(new JsonObject { ["PRODUCTS"] = st.Data.Products.DeepClone() }); });
        app.MapGet("/ticket/shops", () =>
        {
            lock (st.Lock)
                return Json(new JsonObject { ["version"] = "1", ["shops"] = new JsonArray(st.Data.Shops.Where(s => s.Enabled).Select(s => (JsonNode)new JsonObject
                    { ["id"] = s.Id, ["name"] = s.Name, ["address"] = s.Address, ["geo1"] = s.Geo1, ["geo2"] = s.Geo2 }).ToArray()) });
        });
        app.MapGet("/ticket/products/{line}", (string line) =>
        {
            lock (st.Lock) return Json(new JsonObject { ["Products"] = st.Data.TicketProducts[line]?.DeepClone() ?? new JsonArray() });
        });

        app.MapPost("/ticket/data", async (HttpRequest req) =>
        {
            var f = await req.ReadFormAsync();
            string date = f["date"], random = f["random"];
            string secret = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(cfg.TicketProgramId + cfg.TicketSeed + date + random)));
            JsonObject Err(string m) => new() { ["code"] = "1", ["message"] = m };
            if (!secret.Equals(f["secret"].ToString(), StringComparison.OrdinalIgnoreCase)) return Json(Err("Firma no válida"));
            if (f.Files.Count == 0 || f.Files[0].Length == 0) return Json(Err("Falta la foto del ticket"));
            lock (st.Lock)
            {
                var c = st.Data.Customers.FirstOrDefault(x => x.Id.ToString() == f["idUserLogIn"] && x.Card == f["cardUserLogIn"]);
                if (c == null) return Json(Err("Cliente no encontrado"));
                if (!long.TryParse(f["idShop"], out var shop) || !st.Data.Shops.Any(s => s.Id == shop)) return Json(Err("Tienda no encontrada"));
                if (string.IsNullOrWhiteSpace(f["numTicket"])) return Json(Err("Falta el número de ticket"));
                if (st.Data.Tickets.Any(t => t.Number == f["numTicket"] && t.ShopId == shop)) return Json(Err("El ticket ya fue registrado"));
                var t = new Ticket { Id = st.NewId(), ShopId = shop, CustomerId = c.Id, Card = c.Card, Number = f["numTicket"], File = f.Files[0].FileName, Channel = "app", Date = date, Kind = "customer" };
                st.Data.Tickets.Add(t);
                return Json(new JsonObject { ["code"] = "0", ["message"] = "Ticket recibido", ["id"] = t.Id });
            }
        });

        app.MapPost("/ticket/record", async (HttpRequest req) =>
        {
            var f = await req.ReadFormAsync();
            JsonObject Err(int s, string m) => new() { ["status"] = s, ["message"] = m };
            if (f["user"] != cfg.TicketUser || f["pass"] != cfg.TicketPassword) return Json(Err(401, "Credenciales incorrectas"));
            if (f.Files.Count == 0 || f.Files[0].Length == 0) return Json(Err(400, "Falta la foto del ticket"));
            JsonArray products;
            try { products = JsonNode.Parse(f["products"].ToString())?.AsArray(); } catch (Exception) { products = null; }
            if (products == null || products.Count == 0) return Json(Err(400, "Faltan los productos"));
            lock (st.Lock)
            {
                var c = st.Data.Customers.FirstOrDefault(x => x.Card == f["carduser"]);
                if (c == null || f.Keys.Where(k => k.StartsWith("id_")).Any(k => f[k] != c.Id.ToString())) return Json(Err(404, "Cliente no encontrado"));
                if (!long.TryParse(f["shop"], out var shop) || !st.Data.Shops.Any(s => s.Id == shop)) return Json(Err(404, "Tienda no encontrada"));
                if (string.IsNullOrWhiteSpace(f["number_ticket"])) return Json(Err(400, "Falta el número de ticket"));
                var t = new Ticket { Id = st.NewId(), ShopId = shop, CustomerId = c.Id, Card = c.Card, Number = f["number_ticket"], File = f.Files[0].FileName,
                    Channel = f["channel"], Date = f["date_broadcast"], Kind = f["tipo"].Count > 0 ? f["tipo"].ToString() : "general", Products = products };
                st.Data.Tickets.Add(t);
                return Json(new JsonObject { ["status"] = 200, ["message"] = "Ticket registrado", ["id"] = t.Id });
            }
        });

        app.MapPost("/seller/movements", async (HttpRequest req) =>
        {
            var f = await req.ReadFormAsync();
            if (f["user"] != cfg.TicketUser || f["pass"] != cfg.TicketPassword) return Json(new JsonObject { ["status"] = 401, ["message"] = "Credenciales incorrectas" });
            var lim = f["limit"].ToString().Split(',');
            int off = lim.Length > 0 && int.TryParse(lim[0], out var o) ? o : 0, count = lim.Length > 1 && int.TryParse(lim[1], out var n) ? n : 20;
            string status = f["estatus"], kind = f["tipo"].Count > 0 ? f["tipo"].ToString() : "general";
            lock (st.Lock)
            {
                var rows = st.Data.Tickets.Where(t => t.Card == f["carduser"] && t.Kind != "customer" && t.Kind == kind
                        && (status != null ? t.Status == status : t.Status != "1" && t.Status != "6"))
                    .OrderByDescending(t => t.Id).Skip(off).Take(count)
                    .Select(t => (JsonNode)new JsonObject
                    {
                        ["Ticket"] = new JsonObject { ["IPKIdTicket"] = t.Id.ToString(), ["I000IdShop"] = t.ShopId.ToString(), ["V000NumTicket"] = t.Number,
                            ["V000FileTicket"] = t.File, ["V000Channel"] = t.Channel, ["V0000CardUser"] = t.Card, ["IFK1Estatus"] = t.Status, ["V000Notas"] = t.Notes ?? "",
                            ["DT000Fecha"] = (DateTime.TryParse(t.Date, out var d) ? d : DateTime.Today).ToString("yyyy-MM-ddTHH:mm:ss"), ["DT000FechaT"] = t.Date },
                        ["Productos"] = new JsonArray(t.Products.Select((p, i) => (JsonNode)new JsonObject { ["IPKIdTicketProd"] = (t.Id * 100 + i).ToString(),
                            ["I000IdTicket"] = t.Id.ToString(), ["I000Id"] = p["id"]?.ToString(), ["V000Name"] = p["name"]?.ToString(),
                            ["V000Amount"] = int.TryParse(p["amount"]?.ToString(), out var a) ? a : 0 }).ToArray())
                    }).ToArray();
                return Json(new JsonObject { ["status"] = 200, ["Result"] = new JsonArray(rows) });
            }
        });

        app.MapGet("/images/{name}", (string name) =>
        {
            var file = Path.Combine(dir, "images", Path.GetFileName(name));
            return File.Exists(file) ? Results.File(File.ReadAllBytes(file), "image/png") : Results.File(Placeholder, "image/png");
        });
        app.MapGet("/legal/{page}", (string page) =>
        {
            lock (st.Lock)
            {
                var sc = st.Data.StaticContents.FirstOrDefault(s => (string)s["page"] == page);
                return sc == null ? Results.NotFound() : Results.Content((string)sc["StaticContentBody"], "text/html; charset=utf-8");
            }
        });
        app.MapGet("/outbox", () => { lock (st.Lock) return Results.Json(st.Outbox.Select(m => new { to = m.To, kind = m.Kind, code = m.Code, text = m.Text, date = m.Date }).ToList()); });
        app.MapPost("/admin/reset", () => { st.Reset(); return Results.Ok(); });
        app.MapPost("/admin/deliver/{id}", (long id) => soap.Deliver(id) ? Results.Ok() : Results.NotFound());
        app.MapPost("/admin/ticket/{id}", (long id, string status) =>
        {
            lock (st.Lock)
            {
                var t = st.Data.Tickets.FirstOrDefault(x => x.Id == id);
                if (t == null) return Results.NotFound();
                t.Status = status ?? t.Status;
                return Results.Ok();
            }
        });
        return app;
    }

    static IResult Ok(JsonNode response) => Json(new JsonObject { ["code"] = "0", ["message"] = "OK", ["response"] = response });
    static IResult Json(JsonObject o) => Results.Text(o.ToJsonString(), MediaTypeNames.Application.Json, Encoding.UTF8);

    // a 1x1 PNG for prize images that have no file under images/
    static readonly byte[] Placeholder = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4z8AAAAMBAQDJ/pLvAAAAAElFTkSuQmCC");
}

public static class Program
{
    public static async Task Main(string[] args)
    {
        int i = Array.IndexOf(args, "--port");
        var app = BackendServer.Build(null, i >= 0 && i + 1 < args.Length ? int.Parse(args[i + 1]) : null);
        Console.WriteLine("Backend listening on " + string.Join(", ", app.Urls));
        await app.RunAsync();
    }
}
