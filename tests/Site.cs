using System.Net;
using System.Text.RegularExpressions;
using Npgsql;

namespace selraria.tests;

// A browser's view of the running site: one cookie jar, GET pages, post forms back with their
// hidden fields (__VIEWSTATE, __EVENTVALIDATION, ...) and the button pressed.
public class Site
{
    public const string Root = "http://127.0.0.1:8080";
    public static string Db => Environment.GetEnvironmentVariable("SELRARIA_DB") ?? "selraria_test";
    readonly HttpClient http;
    public string Html { get; private set; } = "";
    public string Url { get; private set; } = "";

    public Site()
    {
        http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = true })
        { BaseAddress = new Uri(Root), Timeout = TimeSpan.FromSeconds(60) };
    }

    public string Get(string url)
    {
        var r = http.GetAsync(url).Result;
        return Keep(r);
    }

    // Posts the form of the last page back, with its inputs, the given fields, and the button (name) pressed.
    public string Post(Dictionary<string, string> fields, string button = null, string url = null)
    {
        var form = Inputs(Html);
        foreach (var kv in fields) form[kv.Key] = kv.Value;
        if (button != null) form[button] = form.TryGetValue(button, out var v) && v != "" ? v : button;
        var action = url ?? Url;
        var r = http.PostAsync(action, new FormUrlEncodedContent(form)).Result;
        return Keep(r);
    }

    // Posts the form of the last page as multipart/form-data, with a file chosen in the file input fileField.
    public string PostFile(string fileField, string fileName, byte[] data, string button)
    {
        var body = new MultipartFormDataContent();
        foreach (var kv in Inputs(Html)) body.Add(new StringContent(kv.Value), kv.Key);
        body.Add(new StringContent(button), button);
        body.Add(new ByteArrayContent(data), fileField, fileName);
        return Keep(http.PostAsync(Url, body).Result);
    }

    // Logs in through /default.aspx as a person does: user, password and the captcha shown.
    public string Login(string user, string password)
    {
        Get("/default.aspx");
        var code = Regex.Match(Html, @"id=""AuthCode1_code""[^>]*>([^<]*)<").Groups[1].Value;
        return Post(new() { ["tb_user"] = user, ["tb_password"] = password, ["AuthCode1"] = code }, "btn_ok");
    }

    public static Site LoggedIn(string user = "admin", string password = "admin")
    {
        var site = new Site();
        site.Login(user, password);
        return site;
    }

    string Keep(HttpResponseMessage r)
    {
        Url = r.RequestMessage.RequestUri.PathAndQuery;
        Html = r.Content.ReadAsStringAsync().Result;
        return Html;
    }

    // The values a browser would send: inputs of type hidden, text and password, checked boxes, selected options.
    public static Dictionary<string, string> Inputs(string html)
    {
        var d = new Dictionary<string, string>();
        foreach (Match m in Regex.Matches(html, @"<input\b[^>]*>", RegexOptions.IgnoreCase))
        {
            var tag = m.Value;
            var name = Attr(tag, "name");
            if (name == null) continue;
            var type = (Attr(tag, "type") ?? "text").ToLower();
            if (type is "submit" or "button" or "image" or "file" or "reset") continue;
            if ((type is "checkbox" or "radio") && !Regex.IsMatch(tag, @"\bchecked\b", RegexOptions.IgnoreCase)) continue;
            d[name] = WebUtility.HtmlDecode(Attr(tag, "value") ?? (type is "checkbox" or "radio" ? "on" : ""));
        }
        foreach (Match m in Regex.Matches(html, @"<select\b([^>]*)>(.*?)</select>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
        {
            var name = Attr(m.Groups[1].Value, "name");
            if (name == null) continue;
            var opts = Regex.Matches(m.Groups[2].Value, @"<option\b[^>]*>", RegexOptions.IgnoreCase);
            var pick = opts.FirstOrDefault(o => Regex.IsMatch(o.Value, @"\bselected\b", RegexOptions.IgnoreCase)) ?? opts.FirstOrDefault();
            if (pick != null) d[name] = WebUtility.HtmlDecode(Attr(pick.Value, "value") ?? "");
        }
        return d;
    }

    public static string Attr(string tag, string name)
    {
        var m = Regex.Match(tag, @"\b" + name + @"\s*=\s*(""([^""]*)""|'([^']*)'|([^\s>]+))", RegexOptions.IgnoreCase);
        return m.Success ? m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Success ? m.Groups[3].Value : m.Groups[4].Value : null;
    }

    // The index ("0.1") of the node called name in a tree rendered by the TreeView.
    public static string Node(string html, string tree, string name) =>
        Regex.Match(html, @"tvSel\('" + tree + @"','([\d.]+)',this\)[^>]*>" + Regex.Escape(name) + "<").Groups[1].Value;

    // Runs SQL on the site's database (PostgreSQL behind the SQL Server stand-in).
    public static object Sql(string sql, params (string, object)[] args)
    {
        using var c = new NpgsqlConnection($"Host=127.0.0.1;Port=55432;Username=postgres;Database={Db}");
        c.Open();
        using var cmd = new NpgsqlCommand(sql, c);
        foreach (var (n, v) in args) cmd.Parameters.AddWithValue(n, v ?? DBNull.Value);
        return cmd.ExecuteScalar();
    }

    // The messages the site has sent: the mail server on this machine keeps each as a file in
    // .data/mail/new of the repo (a Maildir).
    public static IEnumerable<string> Mails()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (dir != null && !File.Exists(Path.Combine(dir.FullName, "selraria.csproj"))) dir = dir.Parent;
        return Directory.GetFiles(Path.Combine(dir!.FullName, ".data", "mail", "new")).Select(File.ReadAllText);
    }
}
