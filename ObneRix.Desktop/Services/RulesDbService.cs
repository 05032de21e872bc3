/*
 * Reads a rule-set catalog from a SQLite file under the application's Assets folder and returns it
 * one page at a time. RuleSetItem holds one catalog row. GetRuleSetsAsync builds a single WHERE
 * clause, runs it first as a count and then as a page query ordered by display order and id,
 * opening a new connection for each call. Any failure is logged and the method returns whatever it
 * had gathered, so callers see an error as an empty or partial result.
 */
using System.Data;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Logging;

namespace ObneRix.Desktop.Services;

/// <summary>
/// 规则集信息类
/// </summary>
public class RuleSetItem
{
    public int Id { get; set; }
    /// <summary>
    /// Server-side id, separate from the local Id; it is what excludeServerIds filters on.
    /// </summary>
    public int ServerId { get; set; }
    public string Name { get; set; } = string.Empty;
    public string DisplayName { get; set; } = string.Empty;
    public string Category { get; set; } = string.Empty;
    public string? Url { get; set; }
    public string? Hash { get; set; }
    public string? Img { get; set; }
    public string? Keywords { get; set; }
}

/// <summary>
/// 本地规则数据库服务
/// </summary>
public class RulesDbService
{
    private readonly ILogger<RulesDbService> _logger;
    private readonly string _dbPath;

    public RulesDbService(ILogger<RulesDbService> logger)
    {
        _logger = logger;
        // 数据库文件位于应用程序目录/Assets/rules.db
        var appDir = AppDomain.CurrentDomain.BaseDirectory;
        _dbPath = Path.Combine(appDir, "Assets",  "rules.db");
        
        // A missing file is only logged; construction continues and later queries land in the
        // catch block.
        if (!File.Exists(_dbPath))
        {
            _logger.LogWarning($"数据库文件不存在: {_dbPath}");
        }
    }

    /// <summary>
    /// 分页获取规则集
    /// </summary>
    public async Task<(List<RuleSetItem> items, int total)> GetRuleSetsAsync(
        string category, 
        int page = 1, 
        int pageSize = 20,
        string? keyword = null,
        IEnumerable<int>? excludeServerIds = null)
    {
        var items = new List<RuleSetItem>();
        var total = 0;

        try
        {
            await using var connection = new SqliteConnection($"Data Source={_dbPath}");
            await connection.OpenAsync();

            // 构建查询条件
            var whereClause = "WHERE category = @category";
            // A whitespace-only keyword is treated as no keyword.
            if (!string.IsNullOrWhiteSpace(keyword))
            {
                // One parameter serves all three columns and is later wrapped in percent signs, so
                // a match anywhere in name, display name or keywords qualifies.
                whereClause += " AND (name LIKE @keyword OR displayName LIKE @keyword OR keywords LIKE @keyword)";
            }
            
            var excludeList = excludeServerIds?.ToList();
            if (excludeList != null && excludeList.Count > 0)
            {
                // The ids are integers written straight into the SQL text, not parameters; ids 3
                // and 7 give "serverId NOT IN (3,7)".
                whereClause += " AND serverId NOT IN (" + string.Join(",", excludeList) + ")";
            }

            // 先查询总数
            var countSql = $"SELECT COUNT(*) FROM rule_set_catalog {whereClause}";
            await using (var countCommand = connection.CreateCommand())
            {
                countCommand.CommandText = countSql;
                countCommand.Parameters.AddWithValue("@category", category);
                
                // The keyword parameter is added only under the same test that added it to the
                // clause; both commands must repeat that test.
                if (!string.IsNullOrWhiteSpace(keyword))
                {
                    countCommand.Parameters.AddWithValue("@keyword", $"%{keyword}%");
                }

                var result = await countCommand.ExecuteScalarAsync();
                // Total counts every matching row, not only the returned page.
                total = result != null ? Convert.ToInt32(result) : 0;
            }

            // 再查询分页数据
            var offset = (page - 1) * pageSize;
            var sql = $@"
                    SELECT id, serverId, name, displayName, category, url, hash, img, keywords
                    FROM rule_set_catalog
                    {whereClause}
                    ORDER BY displayOrder, id
                    LIMIT @limit OFFSET @offset";

            await using (var pageCommand = connection.CreateCommand())
            {
                pageCommand.CommandText = sql;
                pageCommand.Parameters.AddWithValue("@category", category);
                pageCommand.Parameters.AddWithValue("@limit", pageSize);
                pageCommand.Parameters.AddWithValue("@offset", offset);
                
                if (!string.IsNullOrWhiteSpace(keyword))
                {
                    pageCommand.Parameters.AddWithValue("@keyword", $"%{keyword}%");
                }

                await using var reader = await pageCommand.ExecuteReaderAsync();
                // Columns are read by position in SELECT order; the first five are read without a
                // null check, the last four allow null.
                while (await reader.ReadAsync())
                {
                    items.Add(new RuleSetItem
                    {
                        Id = reader.GetInt32(0),
                        ServerId = reader.GetInt32(1),
                        Name = reader.GetString(2),
                        DisplayName = reader.GetString(3),
                        Category = reader.GetString(4),
                        Url = reader.IsDBNull(5) ? null : reader.GetString(5),
                        Hash = reader.IsDBNull(6) ? null : reader.GetString(6),
                        Img = reader.IsDBNull(7) ? null : reader.GetString(7),
                        Keywords = reader.IsDBNull(8) ? null : reader.GetString(8)
                    });
                }
            }

            _logger.LogInformation($"从数据库读取 {category} 规则: page={page}, pageSize={pageSize}, total={total}, returned={items.Count}");
        }
        catch (Exception ex)
        {
            // If the page query fails after the count, the caller gets a nonzero total with an
            // empty or partial list.
            _logger.LogError(ex, $"读取数据库失败: {_dbPath}");
        }

        return (items, total);
    }
}
