// Stand-in for the program's servers (state): everything the local backend knows, seeded from
// seed.json and changed only by the operations the app calls. In memory; Reset() goes back to the seed.
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Backend;

public class Customer
{
    public long Id; public string Card; public int Status = 1; public int AreaStatus = 1; public string Category = "1";
    public string UserName, Password, IdentityCard, Name, Surname, Gender, Birthdate, Mail, Mobile, Telephone;
    public string Address, AddressNumber, Zip, Notes, PlayerId, IssuedDate;
    public long Country, Geo1, Geo2, Geo3, RegistrationShopId;
    public double PointsCharged, PointsUsed; public int ChargedCount, UsedCount;
    public bool Promotions = true, Statistics = true, Others;
    public bool CardLocked;
    public Dictionary<string, string> DynamicFields = new();
    public double Balance => PointsCharged - PointsUsed;
}

public class Category { public int Id; public string Name; public bool Seller, Dealer; }
public class Shop { public long Id; public string Name, Description, Address; public long Geo1, Geo2; public bool Enabled = true; }
public class Geo { public long Id, Father; public int Level; public string Name; }
public class Catalog { public long Id; public string Description; }
public class PrizeCategory { public int Id; public string Description; public long Father; public int Order; }
public class Prize
{
    public long Id; public string Code, Name, Description, Mark, Image; public double Points;
    public int Stock, MaxToExchange = 10, CategoryId; public long CatalogId; public bool Enabled = true;
}
public class News { public long Id; public string Title, Summary, Text, Image, Issued, Expire; public List<long> SeenBy = new(); }
public class Promotion { public long Id; public string Description, Summary, Text, Image; public int Status = 1; }
public class Push { public long Id, CustomerId; public string Subject, Body, Date; public int Status = 1; }
public class Choice { public long Id; public string Description; }
public class Question { public long Id; public string Description; public int Kind; public int Order; public List<Choice> Choices = new(); }
public class Poll { public string Id, Title; public List<Question> Questions = new(); public List<long> AnsweredBy = new(); }
public class PollAnswer { public string PollId; public long CustomerId, QuestionId; public string Text; public List<long> Choices = new(); }
public class DynOption { public long Id; public string Value; }
public class DynField { public long Id; public string Name; public int Order, Representation = 1, DataType = 1; public bool Visible = true, Mandatory; public List<DynOption> Options = new(); }
public class Movement
{
    public long Id, CustomerId, ShopId; public int Kind; public double Charged, Discharged, Money;
    public string Date, Notes;
}
public class ExchangeItem
{
    public long Id, PrizeId, CatalogId, MovementDeliverId; public int Quantity; public double Points;
    public bool Delivered, UseReview = true; public int StarRate; public string Review, DeliverDate;
}
public class Exchange { public long Id, CustomerId, MovementId; public string Code, Date, Notes; public List<ExchangeItem> Items = new(); }
public class Ticket
{
    public long Id, ShopId, CustomerId; public string Number, Card, File, Channel, Status = "1", Notes, Date, Kind;
    public JsonArray Products = new();
}
public class OutMessage { public string To, Kind, Code, Text, Date; }

public class Seed
{
    public JsonObject Campaign;
    public List<Category> Categories = new();
    public List<Customer> Customers = new();
    public List<Shop> Shops = new();
    public List<Geo> Geo = new();
    public List<Catalog> Catalogs = new();
    public List<PrizeCategory> PrizeCategories = new();
    public List<Prize> Prizes = new();
    public List<News> News = new();
    public List<Promotion> Promotions = new();
    public List<Push> Pushes = new();
    public List<Poll> Polls = new();
    public List<DynField> DynamicFields = new();
    public List<Movement> Movements = new();
    public List<Exchange> Exchanges = new();
    public List<Ticket> Tickets = new();
    public JsonArray Menus = new();          // {category, type, items:[...]}
    public JsonArray Galleries = new();
    public JsonArray StaticContents = new();
    public JsonArray Products = new();       // sale products {CODE, DESC}
    public JsonObject TicketProducts = new(); // line -> [{Code, Desc}]
}

public class Session { public string Id, Service; public long? CustomerId; public bool Operator; }

public class Store
{
    public static readonly JsonSerializerOptions Json = new() { IncludeFields = true, PropertyNameCaseInsensitive = true, ReadCommentHandling = JsonCommentHandling.Skip };
    readonly string seedPath;
    public readonly object Lock = new();
    public Seed Data;
    public Dictionary<string, Session> Sessions = new();
    public Dictionary<string, string> Codes = new();   // purpose:key -> verification code
    public List<OutMessage> Outbox = new();
    public List<PollAnswer> PollAnswers = new();
    public List<string> ContactMails = new();
    long nextId = 100000;

    public Store(string seedPath) { this.seedPath = seedPath; Reset(); }

    public void Reset()
    {
        lock (Lock)
        {
            Data = JsonSerializer.Deserialize<Seed>(File.ReadAllText(seedPath), Json);
            foreach (var p in Data.Pushes) p.Date = Rel(p.Date);
            foreach (var m in Data.Movements) m.Date = Rel(m.Date);
            foreach (var n in Data.News) n.Issued = Rel(n.Issued);
            foreach (var x in Data.Exchanges) { x.Date = Rel(x.Date); foreach (var i in x.Items) i.DeliverDate = Rel(i.DeliverDate); }
            Sessions.Clear(); Codes.Clear(); Outbox.Clear(); PollAnswers.Clear(); ContactMails.Clear();
            nextId = 100000;
        }
    }

    /// <summary>Seed dates may be written relative to the start, e.g. "now-3d".</summary>
    static string Rel(string d) =>
        d != null && d.StartsWith("now-") && int.TryParse(d[4..].TrimEnd('d'), out var days) ? DateTime.Now.Date.AddDays(-days).AddHours(9).ToString("yyyy-MM-ddTHH:mm:ss") : d;

    public long NewId() => ++nextId;
    public static string Now() => DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");

    public Session NewSession(string service)
    {
        var s = new Session { Id = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)), Service = service };
        Sessions[s.Id] = s;
        return s;
    }

    public Session GetSession(string service, string id) =>
        id != null && Sessions.TryGetValue(id.Trim(), out var s) && s.Service == service ? s : null;

    public Customer CustomerById(long id) => Data.Customers.FirstOrDefault(c => c.Id == id);

    /// <summary>Makes a random verification code, keeps it for the purpose and puts it in the outbox.</summary>
    public string SendCode(string purpose, string key, string to, string kind)
    {
        string code = RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6");
        Codes[purpose + ":" + key] = code;
        Outbox.Add(new OutMessage { To = to, Kind = kind, Code = code, Date = Now(), Text = "Su código de verificación es " + code });
        return code;
    }

    /// <summary>Checks a kept code once; a right code is used up.</summary>
    public bool CheckCode(string purpose, string key, string code)
    {
        if (code == null || !Codes.TryGetValue(purpose + ":" + key, out var kept) || kept != code.Trim()) return false;
        Codes.Remove(purpose + ":" + key);
        return true;
    }

    public Movement AddMovement(Customer c, int kind, double charged, double discharged, string notes, long shopId = 0, double money = 0, string date = null)
    {
        var m = new Movement { Id = NewId(), CustomerId = c.Id, Kind = kind, Charged = charged, Discharged = discharged, Notes = notes ?? "", ShopId = shopId, Money = money, Date = date ?? Now() };
        Data.Movements.Add(m);
        c.PointsCharged += charged; c.PointsUsed += discharged;
        if (charged > 0) c.ChargedCount++;
        if (discharged > 0) c.UsedCount++;
        return m;
    }

    public static string Digits(string s) => new string((s ?? "").Where(char.IsDigit).ToArray());

    /// <summary>Same phone: compares the last 8 digits so that a country prefix does not matter.</summary>
    public static bool SamePhone(string a, string b)
    {
        string x = Digits(a), y = Digits(b);
        if (x.Length == 0 || y.Length == 0) return false;
        int n = Math.Min(8, Math.Min(x.Length, y.Length));
        return x[^n..] == y[^n..];
    }
}
