using System.Text.Json;
using System.Text.Json.Nodes;
using ObneRix.Business.Utils;

namespace ObneRix.Tests;

public class ProfileUtilsTests
{
    [Fact]
    public void UpdateConfig_sets_log_and_port_and_keeps_only_rule_sets_with_local_files()
    {
        var rulesDir = Path.Combine(AppContext.BaseDirectory, "Rules");
        Directory.CreateDirectory(rulesDir);
        var keptPath = Path.Combine(rulesDir, "geosite-kept.srs");
        File.WriteAllBytes(keptPath, [1, 2, 3]);

        const string profile = """
        {
          "log": { "level": "debug" },
          "experimental": { "cache_file": { "enabled": true }, "clash_api": { "external_controller": "0.0.0.0:1" } },
          "outbounds": [ { "type": "direct", "tag": "direct" } ],
          "route": {
            "rule_set": [
              { "tag": "geosite-kept", "type": "remote", "url": "https://x/kept.srs", "format": "binary" },
              { "tag": "geosite-missing", "type": "remote", "url": "https://x/missing.srs" },
              { "tag": "geosite-kept", "type": "remote", "url": "https://x/again.srs" }
            ],
            "rules": [
              { "rule_set": [ "geosite-kept" ], "outbound": "first" },
              { "rule_set": [ "geosite-missing" ], "outbound": "dropped" },
              { "rule_set": [ "geosite-kept", "geosite-missing" ], "outbound": "dropped-too" },
              { "rule_set": [ "geosite-kept" ], "outbound": "repeated" },
              { "protocol": "dns", "outbound": "no-rule-set" }
            ]
          }
        }
        """;

        using var doc = JsonDocument.Parse(profile);
        var root = JsonNode.Parse(ProfileUtils.UpdateConfig(doc, 9123))!;

        Assert.Equal("info", (string?)root["log"]!["level"]);
        Assert.EndsWith("BelnoTro.log", (string?)root["log"]!["output"]);
        Assert.Equal("127.0.0.1:9123", (string?)root["experimental"]!["clash_api"]!["external_controller"]);
        Assert.NotNull(root["experimental"]!["cache_file"]);

        var ruleSet = Assert.Single(root["route"]!["rule_set"]!.AsArray())!;
        Assert.Equal("geosite-kept", (string?)ruleSet["tag"]);
        Assert.Equal("local", (string?)ruleSet["type"]);
        Assert.Equal(keptPath, (string?)ruleSet["path"]);
        Assert.Null(ruleSet["url"]);

        var outbounds = root["route"]!["rules"]!.AsArray().Select(r => (string?)r!["outbound"]).ToList();
        Assert.Equal(["first", "no-rule-set"], outbounds);
    }

    [Fact]
    public void UpdateConfig_adds_clash_api_when_the_profile_has_no_experimental_section()
    {
        using var doc = JsonDocument.Parse("""{ "outbounds": [] }""");
        var root = JsonNode.Parse(ProfileUtils.UpdateConfig(doc, 9555))!;

        Assert.Equal("127.0.0.1:9555", (string?)root["experimental"]!["clash_api"]!["external_controller"]);
        Assert.Null(root["route"]);
    }
}
