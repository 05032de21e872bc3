/*
 * Rewrites a parsed JSON configuration and returns it as a JSON string. It replaces the "log"
 * section with one that points at a local log file, and puts a loopback "clash_api" controller on
 * the given port into "experimental". In "route", every rule_set entry is pointed at a local
 * binary .srs file found through SrsFileManager, and entries with no such file are dropped. Rules
 * are then filtered against the tags that survived. The set of valid tags links the rule_set pass
 * to the rules pass, so the two passes must keep this order.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using Serilog;

namespace ObneRix.Business.Utils;

public class ProfileUtils
{
    private static readonly string BasePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Rules");

    /// <summary>
    /// The root must be a JSON object. The document must stay undisposed until this returns,
    /// because the JsonElements copied into the dictionaries still point into it.
    /// </summary>
    public static string UpdateConfig(JsonDocument document, int availablePort)
    {
        var rootElement = document.RootElement;
        var rootDict = new Dictionary<string, JsonElement>();

        // Copying the top-level properties into a dictionary lets whole sections be swapped out;
        // if a name repeats, the later value wins.
        foreach (var rootProp in rootElement.EnumerateObject())
            rootDict[rootProp.Name] = rootProp.Value;

        // Build desired log configuration
        try
        {
            var logFilePath = ObneRix.Core.Common.Utils.GetLogPath("BelnoTro.log");
            // Truncate log file if too large
            ObneRix.Core.Common.Utils.TruncateLogFile(logFilePath, 10485760L, 2097152L);
            // Backslashes become forward slashes, so C:\app\logs\BelnoTro.log is written as
            // C:/app/logs/BelnoTro.log.
            logFilePath = logFilePath.Replace("\\", "/");
            rootDict["log"] = JsonSerializer.SerializeToElement(
                new { disabled = false, level = "info", output = logFilePath, timestamp = true });
        }
        catch (Exception ex)
        {
            // If building the log block fails, the input's own "log" section, if any, is left as
            // it was.
            Log.Error(ex, "Failed to add log config");
        }

        // Handle experimental section
        if (!rootDict.ContainsKey("experimental"))
        {
            var experimental = new Dictionary<string, JsonElement>
            {
                ["clash_api"] = JsonSerializer.SerializeToElement(
                    new { external_controller = $"127.0.0.1:{availablePort}", default_mode = "Rule" })
            };

            rootDict["experimental"] = JsonSerializer.SerializeToElement(experimental);
        }
        else
        {
            var originalExp = rootDict["experimental"];
            var experimental = new Dictionary<string, JsonElement>();
            foreach (var prop in originalExp.EnumerateObject())
                experimental[prop.Name] = prop.Value;

            experimental["clash_api"] = JsonSerializer.SerializeToElement(
                new { external_controller = $"127.0.0.1:{availablePort}", default_mode = "Rule" });
            rootDict["experimental"] = JsonSerializer.SerializeToElement(experimental);
        }

        // Handle route section
        if (rootDict.ContainsKey("route"))
        {
            var originalRoute = rootDict["route"];
            var routeDict = new Dictionary<string, JsonElement>();

            foreach (var routeProp in originalRoute.EnumerateObject())
                routeDict[routeProp.Name] = routeProp.Value;

            // Holds the tags that got a local file in the rule_set pass. If the route has no
            // rule_set, it stays empty and every rule that names a tag is dropped below.
            var validRuleSetTags = new HashSet<string>();

            // Handle rule_set
            if (routeDict.ContainsKey("rule_set"))
            {
                var newRuleSets = new JsonArray();
                var originalRuleSets = routeDict["rule_set"];
                var tagsAdded = new HashSet<string>();

                // Entries without a string tag, with a tag already added, or with no local file
                // are dropped. For example, {"tag":"ads","type":"remote","url":"…"} with
                // Rules/ads.srs present becomes
                // {"tag":"ads","type":"local","path":"…/ads.srs","format":"binary"}, with its
                // other properties kept.
                foreach (var rule in originalRuleSets.EnumerateArray())
                    if (rule.TryGetProperty("tag", out var tagProp) && tagProp.ValueKind == JsonValueKind.String)
                    {
                        var tag = tagProp.GetString();
                        if (!tagsAdded.Contains(tag))
                        {
                            var path = SrsFileManager.GetRulesetPath(tag);
                            if (path != null)
                            {
                                var newRule = new JsonObject();
                                foreach (var ruleProp in rule.EnumerateObject())
                                    if (ruleProp.Name != "url")
                                        newRule[ruleProp.Name] = JsonNode.Parse(ruleProp.Value.GetRawText());

                                newRule["type"] = "local";
                                newRule["path"] = path;
                                newRule["format"] = "binary";

                                newRuleSets.Add(JsonSerializer.SerializeToElement(newRule));
                                tagsAdded.Add(tag);
                                validRuleSetTags.Add(tag);
                            }
                        }
                    }

                routeDict["rule_set"] = JsonSerializer.SerializeToElement(newRuleSets);
            }

            // Handle rules
            if (routeDict.ContainsKey("rules"))
            {
                var originalRules = routeDict["rules"];
                var newRules = new JsonArray();
                var seenRuleSetCombinations = new HashSet<string>();

                foreach (var rule in originalRules.EnumerateArray())
                {
                    if (rule.TryGetProperty("rule_set", out var ruleSetProp) &&
                        ruleSetProp.ValueKind == JsonValueKind.Array)
                    {
                        var ruleSetTags = new List<string>();
                        foreach (var item in ruleSetProp.EnumerateArray())
                            if (item.ValueKind == JsonValueKind.String)
                                ruleSetTags.Add(item.GetString());

                        // A rule naming any tag dropped above is removed. An empty rule_set array
                        // passes, because All over no items is true.
                        var allTagsValid = ruleSetTags.All(tag => validRuleSetTags.Contains(tag));
                        if (!allTagsValid)
                            continue;

                        // Sorting makes the check order-insensitive: ["b","a"] and ["a","b"] both
                        // give "a,b", so only the first such rule is kept. Rules whose rule_set is
                        // absent or not an array skip these checks and are copied unchanged.
                        var normalizedCombination = string.Join(",", ruleSetTags.OrderBy(t => t));
                        if (seenRuleSetCombinations.Contains(normalizedCombination))
                            continue;
                        seenRuleSetCombinations.Add(normalizedCombination);
                    }

                    newRules.Add(JsonNode.Parse(rule.GetRawText()));
                }

                routeDict["rules"] = JsonSerializer.SerializeToElement(newRules);
            }

            rootDict["route"] = JsonSerializer.SerializeToElement(routeDict);
        }

        return JsonSerializer.Serialize(rootDict);
    }
}
