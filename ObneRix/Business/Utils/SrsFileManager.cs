/*
 * Maps rule-set tags to .srs files under a Rules folder in the application directory. The map is
 * filled eagerly when the class first loads and again on RefreshCache, and is extended lazily on a
 * cache miss. ProfileUtils.UpdateConfig uses GetRulesetPath to decide which rule sets survive.
 */
using System.Collections.Generic;

namespace ObneRix.Business.Utils;

public class SrsFileManager
{
    private static readonly string BasePath;
    private static readonly Dictionary<string, string> _rulesetCache;

    static SrsFileManager()
    {
        BasePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Rules");
        _rulesetCache = new Dictionary<string, string>();

        // 确保Rules目录存在
        if (!Directory.Exists(BasePath))
        {
            Directory.CreateDirectory(BasePath);
        }

        // 预加载所有srs文件路径
        var srsFiles = Directory.GetFiles(BasePath, "*.srs", SearchOption.AllDirectories);
        foreach (var filePath in srsFiles)
        {
            // The tag is the file name without extension, so Rules/sub/ads.srs becomes "ads"; when
            // two folders hold the same name, whichever is enumerated later overwrites the other.
            var tag = Path.GetFileNameWithoutExtension(filePath);
            _rulesetCache[tag] = filePath;
        }
    }

    public static string GetRulesetPath(string tag)
    {
        if (string.IsNullOrEmpty(tag))
        {
            return null;
        }

        // 直接从缓存中获取
        if (_rulesetCache.TryGetValue(tag, out var path))
        {
            return path;
        }

        // 如果缓存中没有，尝试在文件系统中查找
        var fileName = tag + ".srs";
        var files = Directory.GetFiles(BasePath, fileName, SearchOption.AllDirectories);
        if (files.Length > 0)
        {
            var foundPath = files[0];
            _rulesetCache[tag] = foundPath; // 添加到缓存
            return foundPath;
        }

        return null;
    }

    public static void ClearCache()
    {
        _rulesetCache.Clear();
    }

    /// <summary>
    /// Rebuilding from disk also drops entries whose files have been deleted.
    /// </summary>
    public static void RefreshCache()
    {
        ClearCache();
        var srsFiles = Directory.GetFiles(BasePath, "*.srs", SearchOption.AllDirectories);
        foreach (var filePath in srsFiles)
        {
            var tag = Path.GetFileNameWithoutExtension(filePath);
            _rulesetCache[tag] = filePath;
        }
    }
}
