/*
 * Resolves DNS TXT records over HTTPS using the JSON query form (name and type parameters,
 * application/dns-json). Servers in the current region are tried first, then the rest, and the
 * first endpoint that yields any TXT strings wins. The region is static state shared by all
 * callers and changed through SetRegion. One shared HttpClient serves every request, and each
 * endpoint attempt gets its own time limit.
 */
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ObneRix.Utils;

public class DoHServer
{
    public string Id { get; }
    public string Name { get; }
    public string Url { get; }
    public DnsRegion Region { get; }

    public DoHServer(string id, string name, string url, DnsRegion region)
    {
        Id = id;
        Name = name;
        Url = url;
        Region = region;
    }
}

public class DnsOverHttps
{
    /// <summary>
    /// Two entries are tagged China and three International; within a region they are tried in this
    /// list order.
    /// </summary>
    private static readonly List<DoHServer> AllServers = new()
    {
        new DoHServer("alidns", "AliDNS", "https://223.5.5.5/resolve", DnsRegion.China),
        new DoHServer("dnspod", "DNSPod", "https://1.12.12.12/resolve", DnsRegion.China),
        new DoHServer("cloudflare", "Cloudflare", "https://cloudflare-dns.com/dns-query", DnsRegion.International),
        new DoHServer("google", "Google", "https://dns.google/resolve", DnsRegion.International),
        new DoHServer("quad9", "Quad9", "https://dns.quad9.net:5053/dns-query", DnsRegion.International)
    };

    private static readonly HttpClient _httpClient;
    /// <summary>
    /// This per-endpoint limit is shorter than the client's 30-second Timeout, so it is the one
    /// that ends a slow request.
    /// </summary>
    private static readonly int PerEndpointTimeoutMs = 5000;

    private static DnsRegion _currentRegion = DnsRegion.China;

    static DnsOverHttps()
    {
        _httpClient = new HttpClient
        {
            Timeout = TimeSpan.FromSeconds(30)
        };
        _httpClient.DefaultRequestHeaders.Accept.Add(
            new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/dns-json"));
    }

    public static void SetRegion(DnsRegion region)
    {
        _currentRegion = region;
    }

    /// <summary>
    /// Matching ignores case, so "cn" or "China" select China. Null or anything else, such as "US",
    /// selects International.
    /// </summary>
    public static void SetRegion(string regionString)
    {
        DnsRegion region;
        var upper = regionString?.ToUpperInvariant();
        if (upper == "CHINA" || upper == "CN" || upper == "中国")
        {
            region = DnsRegion.China;
        }
        else
        {
            region = DnsRegion.International;
        }

        SetRegion(region);
    }

    public static DnsRegion CurrentRegion => _currentRegion;

    private static List<DoHServer> GetSortedServers()
    {
        // OrderBy is stable, so with China selected the two China servers come first in list
        // order, followed by the three others.
        return AllServers
            .OrderBy(s => s.Region == _currentRegion ? 0 : 1)
            .ToList();
    }

    /// <summary>
    /// Throws only after every endpoint has failed or returned no TXT. The most recent exception is
    /// rethrown, and the generic one is used only if no endpoint threw.
    /// </summary>
    public static async Task<List<string>> QueryTxtRecords(string domain)
    {
        var servers = GetSortedServers();
        Exception lastException = null;

        foreach (var server in servers)
        {
            try
            {
                var results = await QueryTxtRecordsFromEndpoint(server.Url, domain);
                // An empty list (answers present but none of type TXT) is not stored as an error;
                // the next server is simply tried.
                if (results.Count > 0)
                    return results;
            }
            catch (Exception ex)
            {
                lastException = ex;
            }
        }

        throw lastException ?? new Exception($"Failed to resolve TXT records for {domain} from all DoH endpoints");
    }

    private static async Task<List<string>> QueryTxtRecordsFromEndpoint(string endpoint, string domain)
    {
        var url = $"{endpoint}?name={Uri.EscapeDataString(domain)}&type=TXT";
        // The token cancels both the request and the body read after 5000 ms; cancellation
        // surfaces as an exception that the caller's loop records.
        using var cts = new CancellationTokenSource(PerEndpointTimeoutMs);
        var response = await _httpClient.GetAsync(url, cts.Token);
        response.EnsureSuccessStatusCode();

        var jsonString = await response.Content.ReadAsStringAsync(cts.Token);
        var dohResponse = JsonSerializer.Deserialize<DohResponse>(jsonString);

        if (dohResponse == null)
            throw new Exception("Failed to parse DNS response");

        // Status is the DNS response code, where 0 is success; any other code, such as 3 for a
        // nonexistent name, fails this endpoint.
        if (dohResponse.Status != 0)
            throw new Exception($"DNS query failed with status: {dohResponse.Status}");

        if (dohResponse.Answer == null || dohResponse.Answer.Count == 0)
            throw new Exception("No TXT records found");

        var txtRecords = new List<string>();
        foreach (var answer in dohResponse.Answer)
            if (answer.Type == 16 && !string.IsNullOrEmpty(answer.Data))
            {
                // Surrounding quotes are removed, so "\"abc\"" becomes "abc".
                var txtData = answer.Data.Trim('"');
                txtRecords.Add(txtData);
            }

        return txtRecords;
    }
    /// <summary>
    /// The attributes give the exact key names, since System.Text.Json matches case-sensitively by
    /// default; only Status and Answer decide the result above.
    /// </summary>
    private class DohResponse
    {
        [JsonPropertyName("Status")]
        public int Status { get; set; }

        [JsonPropertyName("TC")]
        public bool TC { get; set; }

        [JsonPropertyName("RD")]
        public bool RD { get; set; }

        [JsonPropertyName("RA")]
        public bool RA { get; set; }

        [JsonPropertyName("AD")]
        public bool AD { get; set; }

        [JsonPropertyName("CD")]
        public bool CD { get; set; }

        [JsonPropertyName("Question")]
        public List<DohQuestion> Question { get; set; }

        [JsonPropertyName("Answer")]
        public List<DohAnswer> Answer { get; set; }
    }
    private class DohQuestion
    {
        [JsonPropertyName("name")]
        public string Name { get; set; }

        [JsonPropertyName("type")]
        public int Type { get; set; }
    }
    private class DohAnswer
    {
        [JsonPropertyName("name")]
        public string Name { get; set; }

        [JsonPropertyName("type")]
        public int Type { get; set; }

        [JsonPropertyName("TTL")]
        public int TTL { get; set; }

        [JsonPropertyName("data")]
        public string Data { get; set; }
    }
}
