// Stand-in for the ObneRix backend API server, which is not part of this repository: it answers
// the routes of ObneRix.Api.IUserApiService (plus ApiClient.Logout, the update appcast and its
// download) from in-memory state, so the desktop client can be run and tried end to end on one
// machine. Sign-in with Google/Apple, mail, payments and real VPN nodes are not rebuilt here: the
// nodes in the profile point at local TCP listeners that accept and close connections.
//
//   dotnet run --project stubs/ApiServer -- --port 5180 [--version 1.0.0] [--rules-db path]
//
// Every answer is HTTP 200 with the client's own model class as JSON; error.code is 0 ("ok") on
// success, or non-zero with one of the messages ServerErrorTranslator knows.
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using ObneRix.Api;
using ObneRix.Core.Models;
using ObneRix.Core.Models.Responses;
using ObneRix.Core.Models.Rules;

var port = 5180;
var version = "1.0.0";
string? rulesDb = null;
for (var i = 0; i + 1 < args.Length; i++)
{
    switch (args[i])
    {
        case "--port": port = int.Parse(args[++i]); break;
        case "--version": version = args[++i]; break;
        case "--rules-db": rulesDb = args[++i]; break;
    }
}
rulesDb ??= FindRulesDb();
if (rulesDb == null || !File.Exists(rulesDb))
{
    Console.Error.WriteLine("rules.db not found; pass --rules-db PATH (build it from ObneRix.Desktop/Assets/rules.sql)");
    return 1;
}

var baseUrl = $"http://127.0.0.1:{port}";
var json = new JsonSerializerOptions(); // defaults; the model classes carry [JsonPropertyName]
var gate = new object();
var accounts = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase); // login or bound e-mail -> account
var tokens = new Dictionary<string, Account>();
var tickets = new List<(string Email, string Message, DateTime At)>();
const string ManualTag = "❇\uFE0FManual Select";
const string AutoTag = "♻\uFE0FAuto Select";
string[] supportRegion = ["Auto", "US", "JP", "DE", "SG"];
var countries = new Dictionary<string, string>
{
    ["US"] = "United States", ["JP"] = "Japan", ["DE"] = "Germany", ["SG"] = "Singapore", ["GB"] = "United Kingdom",
};

// One listener per node, so a node's server:port accepts connections (and closes them at once).
var nodes = new List<Node>();
foreach (var (cc, flag, city) in new[]
{
    ("US", "🇺🇸", "Los Angeles"), ("US", "🇺🇸", "New York"), ("JP", "🇯🇵", "Tokyo"), ("JP", "🇯🇵", "Osaka"),
    ("DE", "🇩🇪", "Frankfurt"), ("SG", "🇸🇬", "Singapore"), ("GB", "🇬🇧", "London"),
})
{
    var listener = new TcpListener(IPAddress.Loopback, 0);
    listener.Start();
    _ = Task.Run(async () =>
    {
        while (true)
        {
            try { using var client = await listener.AcceptTcpClientAsync(); }
            catch (ObjectDisposedException) { return; }
            catch (SocketException) { }
        }
    });
    nodes.Add(new Node(cc, $"{flag} {city} 01", ((IPEndPoint)listener.LocalEndpoint).Port));
}

var downloadName = $"ObneRix-{version}.zip";
var downloadBytes = MakeZip(version);

var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = [] });
builder.Logging.ClearProviders();
var app = builder.Build();
app.Urls.Clear();
app.Urls.Add(baseUrl);

app.Use(async (ctx, next) =>
{
    await next();
    Console.WriteLine($"{DateTime.Now:HH:mm:ss} {ctx.Request.Method} {ctx.Request.Path}{ctx.Request.QueryString} -> {ctx.Response.StatusCode}");
});

// ---- account ----
app.MapPost("/client/v1/signup", async (HttpRequest req) =>
{
    var body = await Read<SignupRequest>(req);
    if (body == null || !IsEmail(body.Email)) return Fail<AuthResponse>(400, "invalid email or password format");
    if (string.IsNullOrEmpty(body.Password)) return Fail<AuthResponse>(400, "password is empty");
    lock (gate)
    {
        if (accounts.ContainsKey(body.Email.Trim())) return Fail<AuthResponse>(409, "email already registered");
        var acct = new Account { Email = body.Email.Trim(), Password = body.Password };
        accounts[acct.Email] = acct;
        // No error object on success: RegisterViewModel treats any error object as a failure.
        return Send(new AuthResponse { Token = NewToken(acct) });
    }
});

app.MapPost("/client/v1/login", async (HttpRequest req) =>
{
    var body = await Read<LoginRequest>(req);
    if (body == null || !IsEmail(body.Email)) return Fail<LoginResponse>(400, "invalid email or password format");
    lock (gate)
    {
        if (!accounts.TryGetValue(body.Email.Trim(), out var acct) || acct.Password != body.Password)
            return Fail<LoginResponse>(401, "incorrect email or password");
        return Ok(new LoginResponse { Token = NewToken(acct) });
    }
});

IResult Logout(HttpRequest req)
{
    lock (gate) tokens.Remove(req.Headers["token"].ToString());
    return Ok(new LogoutResponse());
}
app.MapPost("/client/v1/logout", Logout);
app.MapPost("/api/auth/logout", Logout);

app.MapPost("/client/v1/oauth/{provider:regex(^(google|apple)$)}/login", async (string provider, HttpRequest req) =>
{
    var body = await Read<GoogleLoginRequest>(req);
    var redirect = Uri.EscapeDataString(body?.RedirectUrl ?? "");
    return Ok(new GoogleLoginResponse { OpenUrl = $"{baseUrl}/oauth/{provider}?redirect_url={redirect}" });
});
app.MapGet("/oauth/{provider}", (string provider) =>
{
    var name = WebUtility.HtmlEncode(provider.ToLowerInvariant() switch { "google" => "Google", "apple" => "Apple", _ => provider });
    return Results.Content($"<!doctype html><html><head><meta charset=\"utf-8\"><title>ObneRix</title></head><body>" +
        $"<p>Sign-in with {name} is not rebuilt in this stand-in of the ObneRix API server. Sign up or log in with an e-mail address instead.</p>" +
        "</body></html>", "text/html; charset=utf-8");
});

app.MapPost("/client/v1/account/password", async (HttpRequest req) =>
{
    var body = await Read<ChangePasswordRequest>(req);
    lock (gate)
    {
        if (Auth(req) is not { } acct) return Fail<ChangePasswordResponse>(403, "invalid token");
        if (body == null || string.IsNullOrEmpty(body.NewPassword)) return Fail<ChangePasswordResponse>(400, "new password is empty");
        if (body.Password != acct.Password) return Fail<ChangePasswordResponse>(401, "current password incorrect");
        acct.Password = body.NewPassword;
        return Ok(new ChangePasswordResponse());
    }
});

app.MapPost("/client/v1/account/forget", async (HttpRequest req) =>
{
    var body = await Read<ForgetPasswordRequest>(req);
    if (body == null || string.IsNullOrWhiteSpace(body.Email)) return Fail<ForgetResponse>(400, "email is empty");
    lock (gate)
    {
        if (!accounts.ContainsKey(body.Email.Trim())) return Fail<ForgetResponse>(404, "email not exists");
    }
    Console.WriteLine($"reset mail for {body.Email}");
    return Ok(new ForgetResponse { Forget = true });
});

app.MapPost("/client/v1/account/delete", async (HttpRequest req) =>
{
    var body = await Read<DeleteAccountRequest>(req);
    lock (gate)
    {
        if (Auth(req) is not { } acct) return Fail<DeleteResponse>(403, "invalid token");
        if (body?.Password != acct.Password) return Fail<DeleteResponse>(401, "current password incorrect");
        acct.DeleteCode = RandomNumberGenerator.GetInt32(0, 1_000_000).ToString("D6");
        Console.WriteLine($"delete code for {acct.Email}: {acct.DeleteCode}");
        return Ok(new DeleteResponse());
    }
});

app.MapDelete("/client/v1/account/delete", async (HttpRequest req) =>
{
    var body = await Read<ConfirmDeleteRequest>(req);
    lock (gate)
    {
        if (Auth(req) is not { } acct) return Fail<DeleteResponse>(403, "invalid token");
        if (string.IsNullOrWhiteSpace(body?.AuthCode)) return Fail<DeleteResponse>(400, "auth code is empty");
        if (acct.DeleteCode == null || body.AuthCode.Trim() != acct.DeleteCode) return Fail<DeleteResponse>(400, "auth code error");
        foreach (var key in accounts.Where(p => p.Value == acct).Select(p => p.Key).ToList()) accounts.Remove(key);
        foreach (var key in tokens.Where(p => p.Value == acct).Select(p => p.Key).ToList()) tokens.Remove(key);
        acct.Rules.Clear();
        Console.WriteLine($"account deleted: {acct.Email}");
        return Ok(new DeleteResponse());
    }
});

app.MapPost("/client/v1/ticket", async (HttpRequest req) =>
{
    var body = await Read<FeedbackRequest>(req);
    lock (gate)
    {
        if (Auth(req) is not { } acct) return Fail<FeedbackResponse>(403, "invalid token");
        if (string.IsNullOrWhiteSpace(body?.Message)) return Fail<FeedbackResponse>(400, "message is empty");
        tickets.Add((acct.Email, body.Message, DateTime.UtcNow));
        Console.WriteLine($"ticket #{tickets.Count} from {acct.Email}: {body.Message}");
        return Ok(new FeedbackResponse());
    }
});

app.MapPost("/client/v1/account/bind", async (HttpRequest req) =>
{
    var body = await Read<BindEmailRequest>(req);
    lock (gate)
    {
        if (Auth(req) is not { } acct) return Fail<BindResponse>(403, "invalid token");
        if (body == null || !IsEmail(body.Email)) return Fail<BindResponse>(400, "invalid email or password format");
        if (string.IsNullOrEmpty(body.Password)) return Fail<BindResponse>(400, "password is empty");
        if (accounts.TryGetValue(body.Email.Trim(), out var owner) && owner != acct) return Fail<BindResponse>(409, "email already exists");
        if (acct.BoundEmail != null && !acct.BoundEmail.Equals(acct.Email, StringComparison.OrdinalIgnoreCase)
            && !acct.BoundEmail.Equals(body.Email.Trim(), StringComparison.OrdinalIgnoreCase))
            return Fail<BindResponse>(409, "account already bind email");
        acct.BoundEmail = body.Email.Trim();
        acct.Password = body.Password;
        accounts[acct.BoundEmail] = acct;
        return Ok(new BindResponse());
    }
});

app.MapGet("/client/v1/plan", () => Ok(new PlanListResponse
{
    Plans =
    [
        new PlanItem { Id = 1, Name = "Monthly", Description = "Billed every month", Price = 9.99m, Months = 1 },
        new PlanItem { Id = 2, Name = "Quarterly", Description = "Billed every 3 months", Price = 24.99m, Months = 3 },
        new PlanItem { Id = 3, Name = "Yearly", Description = "Billed every 12 months", Badge = "Best value", Price = 79.99m, Months = 12 },
    ],
}));

// ---- session ----
app.MapGet("/client/v1/session", (HttpRequest req, string? region, string? template) =>
{
    lock (gate)
    {
        if (Auth(req) is not { } acct) return Fail<SessionInfoResponse>(403, "invalid token");
        var auto = string.IsNullOrWhiteSpace(region) || region.Equals("auto", StringComparison.OrdinalIgnoreCase);
        var picked = auto ? nodes : nodes.Where(n => n.Country.Equals(region, StringComparison.OrdinalIgnoreCase)).ToList();
        if (picked.Count == 0) picked = nodes;
        return Ok(new SessionInfoResponse
        {
            Session = new Session
            {
                User = new UserInfo
                {
                    Email = acct.BoundEmail ?? acct.Email, ExpiryTime = acct.Expiry.ToString("yyyy-MM-dd"),
                    IsVip = acct.IsVip, VipLevel = acct.VipLevel, IsActive = true, SupportRegion = [.. supportRegion],
                },
                Region = auto ? "auto" : region,
                NodeTranslate = new Dictionary<string, string>(countries),
                Profile = JsonSerializer.SerializeToElement(BuildProfile(picked, acct.Rules, template)),
            },
        });
    }
});

// ---- rules ----
app.MapGet("/client/v1/account/rule/set", (HttpRequest req) =>
{
    lock (gate)
    {
        if (Auth(req) is not { } acct) return Fail<MyRulesResponse>(403, "invalid token");
        return Ok(new MyRulesResponse { RuleSet = acct.Rules.OrderBy(r => r.DisplayOrder).Select(Copy).ToList() });
    }
});
app.MapGet("/client/v1/singbox/rule/set/{category:regex(^(geosite|geoip)$)}",
    (string category, int? page, int? limit, string? keyword) => Ok(QueryCatalog(category, page ?? 1, limit ?? 20, keyword)));

app.MapPost("/client/v1/account/rule/set", async (HttpRequest req) =>
{
    var body = await Read<RuleSetUpdateRequest>(req);
    var found = body?.RuleSet.Select(r => (Item: r, Entry: FindRule(r.RuleId))).ToList();
    lock (gate)
    {
        if (Auth(req) is not { } acct) return Fail<UpdateRuleResponse>(403, "invalid token");
        if (found == null || found.Count == 0) return Fail<UpdateRuleResponse>(400, "input is empty");
        if (found.Any(f => f.Entry == null)) return Fail<UpdateRuleResponse>(404, "rule not found");
        if (found.Any(f => string.IsNullOrWhiteSpace(f.Item.Outbound))) return Fail<UpdateRuleResponse>(400, "input data invalid");
        foreach (var (item, entry) in found)
        {
            acct.Rules.RemoveAll(r => r.Id == item.RuleId);
            acct.Rules.Add(new MyRuleItem
            {
                Id = item.RuleId, Name = entry!.Name, Img = entry.Img, Hash = entry.Hash, Url = entry.Url,
                Outbound = item.Outbound, DisplayOrder = item.DisplayOrder,
            });
        }
        return Ok(new UpdateRuleResponse { Ok = true });
    }
});

app.MapDelete("/client/v1/account/rule/set", async (HttpRequest req) =>
{
    var body = await Read<DeleteRulesRequest>(req);
    lock (gate)
    {
        if (Auth(req) is not { } acct) return Fail<UpdateRuleResponse>(403, "invalid token");
        if (body == null) return Fail<UpdateRuleResponse>(400, "input is empty");
        acct.Rules.RemoveAll(r => body.Rules.Contains(r.Id));
        return Ok(new UpdateRuleResponse { Ok = true });
    }
});

// ---- updates ----
app.MapGet("/client/v1/update/windows/appcast.xml", () => Results.Content($"""
    <?xml version="1.0" encoding="utf-8"?>
    <rss version="2.0" xmlns:sparkle="http://www.andymatuschak.org/xml-namespaces/sparkle">
      <channel>
        <title>ObneRix</title>
        <item>
          <title>ObneRix {version}</title>
          <pubDate>{DateTime.UtcNow:r}</pubDate>
          <sparkle:version>{version}</sparkle:version>
          <enclosure url="{baseUrl}/downloads/{downloadName}" sparkle:version="{version}" sparkle:os="windows" length="{downloadBytes.Length}" type="application/octet-stream"/>
        </item>
      </channel>
    </rss>
    """, "application/xml; charset=utf-8"));
app.MapGet("/downloads/{file}", (string file) => file == downloadName
    ? Results.File(downloadBytes, "application/octet-stream", downloadName)
    : Results.NotFound());

Console.WriteLine($"ObneRix API stand-in on {baseUrl} (appcast version {version}, catalog {rulesDb})");
Console.WriteLine("nodes: " + string.Join(", ", nodes.Select(n => $"{n.Tag} -> 127.0.0.1:{n.Port}")));
app.Run();
return 0;

// ---- helpers ----
IResult Send(BaseResponse body) => Results.Text(JsonSerializer.Serialize(body, body.GetType(), json), "application/json; charset=utf-8");
IResult Ok(BaseResponse body) { body.Error = new ErrorInfo { Code = 0, Message = "ok" }; return Send(body); }
IResult Fail<T>(int code, string message) where T : BaseResponse, new() => Send(new T { Error = new ErrorInfo { Code = code, Message = message } });

async Task<T?> Read<T>(HttpRequest req) where T : class
{
    try { return await JsonSerializer.DeserializeAsync<T>(req.Body, json); }
    catch (JsonException) { return null; }
}

Account? Auth(HttpRequest req) => tokens.GetValueOrDefault(req.Headers["token"].ToString()); // caller holds gate

string NewToken(Account acct)
{
    var token = Guid.NewGuid().ToString("N");
    tokens[token] = acct;
    return token;
}

static bool IsEmail(string? s) => s != null && Regex.IsMatch(s.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$");

static MyRuleItem Copy(MyRuleItem r) => new()
{
    Id = r.Id, Name = r.Name, Img = r.Img, Hash = r.Hash, Url = r.Url, Outbound = r.Outbound, DisplayOrder = r.DisplayOrder,
};

JsonObject BuildProfile(List<Node> picked, List<MyRuleItem> rules, string? template)
{
    var tags = picked.Select(n => n.Tag).ToList();
    var outbounds = new JsonArray
    {
        new JsonObject
        {
            ["type"] = "selector", ["tag"] = ManualTag,
            ["outbounds"] = new JsonArray([JsonValue.Create(AutoTag), .. tags.Select(t => JsonValue.Create(t))]), ["default"] = AutoTag,
        },
        new JsonObject { ["type"] = "urltest", ["tag"] = AutoTag, ["outbounds"] = new JsonArray([.. tags.Select(t => JsonValue.Create(t))]) },
    };
    foreach (var n in picked)
        outbounds.Add(new JsonObject
        {
            ["type"] = "shadowsocks", ["tag"] = n.Tag, ["server"] = "127.0.0.1", ["server_port"] = n.Port,
            ["method"] = "aes-128-gcm", ["password"] = "obnerix-stand-in",
        });
    outbounds.Add(new JsonObject { ["type"] = "direct", ["tag"] = "direct" });
    outbounds.Add(new JsonObject { ["type"] = "block", ["tag"] = "block" });

    var ruleSets = new JsonArray();
    var routeRules = new JsonArray();
    foreach (var r in rules.OrderBy(r => r.DisplayOrder))
    {
        ruleSets.Add(new JsonObject { ["tag"] = r.Name, ["type"] = "remote", ["format"] = "binary", ["url"] = r.Url });
        var rule = new JsonObject { ["rule_set"] = new JsonArray(JsonValue.Create(r.Name)) };
        if (r.Outbound.Equals("reject", StringComparison.OrdinalIgnoreCase)) rule["action"] = "reject";
        else if (r.Outbound.Equals("direct", StringComparison.OrdinalIgnoreCase)) rule["outbound"] = "direct";
        // A node left out by the region filter falls back to the selector, so the profile stays valid.
        else rule["outbound"] = tags.Contains(r.Outbound) || r.Outbound == AutoTag ? r.Outbound : ManualTag;
        routeRules.Add(rule);
    }

    return new JsonObject
    {
        ["template"] = template ?? "",
        ["log"] = new JsonObject { ["level"] = "info" },
        ["experimental"] = new JsonObject { ["clash_api"] = new JsonObject { ["external_controller"] = "127.0.0.1:9090" } },
        ["outbounds"] = outbounds,
        ["route"] = new JsonObject { ["rule_set"] = ruleSets, ["rules"] = routeRules, ["final"] = ManualTag },
    };
}

SqliteConnection OpenCatalog()
{
    var conn = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = rulesDb, Mode = SqliteOpenMode.ReadOnly }.ToString());
    conn.Open();
    return conn;
}

RuleSetResponse QueryCatalog(string category, int page, int limit, string? keyword)
{
    page = Math.Max(page, 1);
    limit = limit is < 1 or > 100 ? 20 : limit;
    var where = "WHERE category = @category";
    if (!string.IsNullOrWhiteSpace(keyword))
        where += " AND (lower(name) LIKE @keyword OR lower(displayName) LIKE @keyword OR lower(ifnull(keywords, '')) LIKE @keyword)";
    using var conn = OpenCatalog();
    using var cmd = conn.CreateCommand();
    cmd.Parameters.AddWithValue("@category", category);
    cmd.Parameters.AddWithValue("@keyword", $"%{keyword?.Trim().ToLowerInvariant()}%");
    cmd.Parameters.AddWithValue("@limit", limit);
    cmd.Parameters.AddWithValue("@offset", (page - 1) * limit);
    cmd.CommandText = $"SELECT COUNT(*) FROM rule_set_catalog {where}";
    var total = Convert.ToInt32(cmd.ExecuteScalar());
    cmd.CommandText = $"SELECT serverId, name, img, hash, url FROM rule_set_catalog {where} ORDER BY displayOrder, id LIMIT @limit OFFSET @offset";
    var items = new List<RuleSetInfo>();
    using var reader = cmd.ExecuteReader();
    while (reader.Read())
        items.Add(new RuleSetInfo
        {
            Id = reader.GetInt32(0), Name = reader.GetString(1), Img = reader.IsDBNull(2) ? null : reader.GetString(2),
            Hash = reader.IsDBNull(3) ? null : reader.GetString(3), Url = reader.IsDBNull(4) ? null : reader.GetString(4),
        });
    var response = new RuleSetResponse { RuleSet = items, Total = total };
    response.Error = new ErrorInfo { Code = 0, Message = "ok" };
    return response;
}

RuleSetInfo? FindRule(int serverId)
{
    using var conn = OpenCatalog();
    using var cmd = conn.CreateCommand();
    cmd.CommandText = "SELECT name, img, hash, url FROM rule_set_catalog WHERE serverId = @id";
    cmd.Parameters.AddWithValue("@id", serverId);
    using var reader = cmd.ExecuteReader();
    if (!reader.Read()) return null;
    return new RuleSetInfo
    {
        Id = serverId, Name = reader.GetString(0), Img = reader.IsDBNull(1) ? null : reader.GetString(1),
        Hash = reader.IsDBNull(2) ? null : reader.GetString(2), Url = reader.IsDBNull(3) ? null : reader.GetString(3),
    };
}

static string? FindRulesDb()
{
    for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
    {
        var candidate = Path.Combine(dir.FullName, "ObneRix.Desktop", "Assets", "rules.db");
        if (File.Exists(candidate)) return candidate;
    }
    return null;
}

static byte[] MakeZip(string version)
{
    using var ms = new MemoryStream();
    using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, leaveOpen: true))
    {
        var entry = zip.CreateEntry("README.txt");
        entry.LastWriteTime = new DateTimeOffset(2025, 1, 1, 0, 0, 0, TimeSpan.Zero);
        using var w = new StreamWriter(entry.Open(), new UTF8Encoding(false));
        w.Write($"ObneRix {version}\nPlaceholder update package served by the stand-in API server (stubs/ApiServer).\n");
    }
    return ms.ToArray();
}

class Account
{
    public string Email { get; set; } = "";
    public string Password { get; set; } = "";
    public string? BoundEmail { get; set; }
    public bool IsVip { get; set; } = true;
    public int VipLevel { get; set; } = 1;
    public DateTime Expiry { get; set; } = DateTime.UtcNow.Date.AddDays(30);
    public string? DeleteCode { get; set; }
    public List<MyRuleItem> Rules { get; } = [];
}

record Node(string Country, string Tag, int Port);
