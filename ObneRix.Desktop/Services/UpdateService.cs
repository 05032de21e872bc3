/*
 * Downloads an XML update feed over HTTP and turns its first item element into an UpdateInfo, a
 * plain holder for the version, download link, changelog, publish date and mandatory flag read
 * from it.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Extensions.Logging;
using ObneRix.Core.Common;

namespace ObneRix.Desktop.Services
{
    public class UpdateService
    {
        private readonly HttpClient _httpClient;
        private readonly string _appcastUrl;
        private readonly ILogger<UpdateService> _logger;

        public UpdateService(string appcastUrl, ILogger<UpdateService> logger)
        {
            // Each UpdateService creates its own HttpClient and keeps it for the service's
            // lifetime.
            _httpClient = new HttpClient();
            _appcastUrl = appcastUrl;
            _logger = logger;
        }

        public async Task<UpdateInfo?> GetLatestVersionInfoAsync()
        {
            try
            {
                var content = await _httpClient.GetStringAsync(_appcastUrl);
                var document = XDocument.Parse(content);
                
                // Descendants searches the whole document, so the first item at any depth is taken
                // and later items are ignored.
                var item = document.Descendants("item").FirstOrDefault();
                if (item != null)
                {
                    // Missing child elements give null strings, a pubDate that does not parse
                    // gives a null PubDate, and IsMandatory is true only when mandatory parses as
                    // a boolean true, so a value such as yes gives false.
                    return new UpdateInfo
                    {
                        Version = item.Element("version")?.Value,
                        DownloadUrl = item.Element("url")?.Value,
                        Changelog = item.Element("changelog")?.Value,
                        PubDate = DateTime.TryParse(item.Element("pubDate")?.Value, out var pubDate) ? pubDate : null,
                        IsMandatory = bool.TryParse(item.Element("mandatory")?.Value, out var mandatory) && mandatory
                    };
                }
                
                return null;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to get latest version info");
                // Network, HTTP status and XML parse errors all end here, so a null result can
                // mean either a feed with no item or a failed request.
                return null;
            }
        }
    }

    public class UpdateInfo
    {
        public string? Version { get; set; }
        public string? DownloadUrl { get; set; }
        public string? Changelog { get; set; }
        public DateTime? PubDate { get; set; }
        public bool IsMandatory { get; set; }
    }
}
