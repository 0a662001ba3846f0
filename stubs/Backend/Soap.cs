// Stand-in for the program's SOAP servers (customer area, terminal, back office, alliances):
// dispatches on the Body's operation element, answers from the Store, echoes the request's namespaces.
using System.Globalization;
using System.Xml.Linq;

namespace Backend;

public partial class Soap
{
    static readonly XNamespace Env = "http://schemas.xmlsoap.org/soap/envelope/";
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    readonly Store st;
    readonly Settings cfg;
    readonly Dictionary<string, string> learnedNs2 = new();

    XNamespace N, N2;
    string service;

    public Soap(Store store, Settings settings) { st = store; cfg = settings; }

    // ---- answer codes (each must be in the app's MessageDictionary) ----
    public static readonly Dictionary<int, string> Codes = new()
    {
        [0] = "Operación realizada correctamente",
        [100] = "Operación realizada correctamente",
        [1] = "La contraseña es incorrecta",
        [2] = "Cliente no encontrado",
        [3] = "El código de verificación no es válido",
        [4] = "El cliente ya está registrado",
        [5] = "No tiene puntos suficientes",
        [6] = "El premio no tiene existencias suficientes",
        [7] = "Premio no encontrado",
        [8] = "La tarjeta o el cliente están bloqueados",
        [9] = "Faltan datos obligatorios o no son válidos",
        [10] = "Operación no disponible",
        [11] = "Encuesta no encontrada",
        [12] = "Terminal u operador incorrectos",
        [13] = "Usuario de back office incorrecto",
        [14] = "La tarjeta ya existe",
        [15] = "El nombre de usuario ya está en uso",
        [16] = "Movimiento no encontrado",
        [101] = "Operador de alianzas o contraseña incorrectos",
        [102] = "Token de alianzas no válido",
        [998] = "La sesión no es válida o ha caducado",
    };

    class Fail : Exception { public int Code; public Fail(int code) { Code = code; } }
    static void Need(bool ok, int code) { if (!ok) throw new Fail(code); }

    public string Handle(string svc, string body)
    {
        // The service and namespaces of the request being answered are kept in fields, so one
        // request is handled at a time.
        lock (st.Lock)
            return HandleLocked(svc, body);
    }

    string HandleLocked(string svc, string body)
    {
        service = svc;
        var doc = XDocument.Parse(body);
        var op = doc.Root.Descendants(Env + "Body").Elements().First();
        N = op.Name.Namespace;
        var decl = doc.Root.DescendantsAndSelf().Attributes()
            .FirstOrDefault(a => a.IsNamespaceDeclaration && a.Value != N.NamespaceName && a.Value != Env.NamespaceName
                && !a.Value.StartsWith("http://www.w3.org/") && a.Value != "http://schemas.xmlsoap.org/soap/encoding/");
        if (decl != null) learnedNs2[svc] = decl.Value;
        N2 = learnedNs2.TryGetValue(svc, out var n2) ? n2 : DeriveNs2(svc, N.NamespaceName);
        string name = op.Name.LocalName;
        string resp = name.EndsWith("Request") ? name[..^7] + "Response" : name + "Response";
        try
        {
            var content = svc switch
            {
                "CustomerArea" => CustomerArea(name, op),
                "Terminal" => Terminal(name, op),
                "BackOffice" => BackOffice(name, op),
                _ => Alliances(name, op),
            };
            return Wrap(resp, content);
        }
        catch (Fail f)
        {
            if (svc == "Alliances")
                return Wrap(resp, new object[] { new XElement("answerCode", f.Code), new XElement("textoError", Codes[f.Code]) });
            return Wrap(resp, new object[] { E("answerCode", f.Code) });
        }
    }

    string DeriveNs2(string svc, string ns)
    {
        if (cfg.SecondNamespaceRules == null || !cfg.SecondNamespaceRules.TryGetValue(svc, out var rules)) return ns;
        foreach (var r in rules) ns = ns.Replace(r[0], r[1]);
        return ns;
    }

    string Wrap(string resp, object content)
    {
        var root = new XElement(Env + "Envelope", new XAttribute(XNamespace.Xmlns + "soapenv", Env.NamespaceName),
            new XAttribute(XNamespace.Xmlns + "ns", N.NamespaceName));
        if (N2 != N && service != "CustomerArea" && service != "Alliances") root.Add(new XAttribute(XNamespace.Xmlns + "ns2", N2.NamespaceName));
        root.Add(new XElement(Env + "Body", new XElement(N + resp, content)));
        return root.ToString(SaveOptions.DisableFormatting);
    }

    // ---- builders and readers ----
    XElement E(string n, params object[] c) => new(N + n, Fix(c));
    XElement F(string n, params object[] c) => new(N2 + n, Fix(c));
    static object[] Fix(object[] c) => c.Select(o => o switch
    {
        bool b => b ? "true" : "false",
        double d => d.ToString("0.##", Inv),
        null => "",
        _ => o
    }).ToArray();

    static XElement C(XElement e, string n) => e?.Elements().FirstOrDefault(x => x.Name.LocalName.Equals(n, StringComparison.OrdinalIgnoreCase));
    static string V(XElement e, string n) { var v = C(e, n)?.Value?.Trim(); return string.IsNullOrEmpty(v) ? null : v; }
    static long L(XElement e, string n) => long.TryParse(V(e, n), out var v) ? v : 0;
    static double D(string s)
    {
        if (string.IsNullOrWhiteSpace(s)) return 0;
        s = s.Trim();
        if (s.Contains(',') && s.Contains('.')) s = s.IndexOf(',') < s.IndexOf('.') ? s.Replace(",", "") : s.Replace(".", "").Replace(',', '.');
        else if (s.Contains(',')) s = s.Replace(',', '.');
        return double.TryParse(s, NumberStyles.Float, Inv, out var d) ? d : 0;
    }
    static string SessionId(XElement op) => V(op, "session") ?? V(op, "sessionID");
    static DateTime? Date(string s)
    {
        if (string.IsNullOrWhiteSpace(s)) return null;
        string[] f = { "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-dd", "dd/MM/yyyy HH:mm:ss", "dd/MM/yyyy", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-ddTHH:mm:ss.fff" };
        if (DateTime.TryParseExact(s.Trim(), f, Inv, DateTimeStyles.None, out var d)) return d;
        return DateTime.TryParse(s, Inv, DateTimeStyles.None, out d) ? d : null;
    }
    static string Iso(string s) => Date(s)?.ToString("yyyy-MM-ddTHH:mm:ss") ?? "1900-01-01T00:00:00";

    (List<T> rows, XElement pag) Page<T>(IEnumerable<T> all, XElement op, bool second = false)
    {
        var list = all.ToList();
        var p = C(op, "pagination");
        int init = (int)L(p, "InitLimit"), count = (int)L(p, "rowCount");
        if (count <= 0) count = Math.Max(list.Count, 1);
        var rows = list.Skip(init).Take(count).ToList();
        Func<string, object[], XElement> X = second ? F : E;
        var pag = X("pagination", new object[] {
            X(second ? "initLimit" : "InitLimit", new object[] { init }), X("rowCount", new object[] { count }),
            X("recordsTotal", new object[] { list.Count }), X("actualPage", new object[] { init / count }),
            X("totalPages", new object[] { (list.Count + count - 1) / count }) });
        return (rows, pag);
    }

    static void ApplyPersonal(Customer c, XElement p, bool flat)
    {
        if (p == null) return;
        string S(string n) => V(p, n);
        c.IdentityCard = S("identityCard") ?? c.IdentityCard;
        c.Name = S("name") ?? c.Name; c.Surname = S("surname") ?? c.Surname;
        c.Gender = S("gender") ?? c.Gender; c.Notes = S("notes") ?? c.Notes;
        if (Date(S("birthdate")) is DateTime b) c.Birthdate = b.ToString("yyyy-MM-ddTHH:mm:ss");
        c.Mail = S("mailContactData") ?? c.Mail; c.Mobile = S("mobileContactData") ?? c.Mobile;
        c.Telephone = S("telephoneContactData") ?? c.Telephone;
        c.Address = S("address") ?? c.Address; c.AddressNumber = S("addressNumber") ?? c.AddressNumber; c.Zip = S("zip") ?? c.Zip;
        if (L(p, "country") > 0) c.Country = L(p, "country");
        if (L(p, "geoLevel1") > 0) c.Geo1 = L(p, "geoLevel1");
        if (L(p, "geoLevel2") > 0) c.Geo2 = L(p, "geoLevel2");
        if (L(p, "geoLevel3") > 0) c.Geo3 = L(p, "geoLevel3");
        var pr = C(p, "privacy");
        if (pr != null)
        {
            if (V(pr, "usedForPromotions") != null) c.Promotions = V(pr, "usedForPromotions").Equals("true", StringComparison.OrdinalIgnoreCase);
            if (V(pr, "usedForStatistics") != null) c.Statistics = V(pr, "usedForStatistics").Equals("true", StringComparison.OrdinalIgnoreCase);
            if (V(pr, "usedByOthers") != null) c.Others = V(pr, "usedByOthers").Equals("true", StringComparison.OrdinalIgnoreCase);
        }
        foreach (var f in p.Elements().Where(x => x.Name.LocalName == "customerDynamicFields"))
            if (V(f, "id") != null) c.DynamicFields[V(f, "id")] = C(f, "value")?.Value ?? "";
    }

    Customer NewCustomer(XElement personal, string card, string category)
    {
        var c = new Customer { Id = st.NewId(), Category = category, IssuedDate = Store.Now(), Country = cfg.CountryCode };
        ApplyPersonal(c, personal, false);
        Need(!string.IsNullOrEmpty(c.Name) && !string.IsNullOrEmpty(c.IdentityCard), 9);
        Need(!st.Data.Customers.Any(x => x.IdentityCard != null && x.IdentityCard.Equals(c.IdentityCard, StringComparison.OrdinalIgnoreCase)), 4);
        c.Card = card ?? cfg.CardPrefix + Store.Digits(c.IdentityCard).PadLeft(11, '0');
        Need(!st.Data.Customers.Any(x => x.Card == c.Card), 14);
        c.UserName = c.IdentityCard;
        st.Data.Customers.Add(c);
        st.AddMovement(c, 1, 0, 0, "Registro");
        return c;
    }

    int Exchanged(Customer c) => st.Data.Exchanges.Where(x => x.CustomerId == c.Id).Sum(x => x.Items.Sum(i => i.Quantity));
    static string Bool(bool b) => b ? "true" : "false";
}
