using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Logging;

namespace ObneRix.Desktop.Services;

/// <summary>
/// One of the user's rules as stored locally; ServerId is the rule set's id on the server.
/// </summary>
public class MyRuleEntity
{
    public int ServerId { get; set; }
    public string Name { get; set; } = string.Empty;
    public string? Img { get; set; }
    public string Outbound { get; set; } = string.Empty;
    public int DisplayOrder { get; set; }
    public SyncStatus SyncStatus { get; set; }
}

/// <summary>
/// The local store of the user's routing rules: its own SQLite file under the application data
/// folder, one row per rule with the sync status that MyRulesSyncService works through.
/// </summary>
public class MyRulesDbService
{
    private const string Columns = "server_id, name, img, outbound, display_order, sync_status";

    private readonly ILogger<MyRulesDbService> _logger;
    private readonly string _connectionString;

    public MyRulesDbService(ILogger<MyRulesDbService> logger)
    {
        _logger = logger;
        // A folder of its own: signing in clears the files directly in the data folder
        // (AppStore.ClearAllState), which would delete the database under its open connections.
        var dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ObneRix", "rules");
        Directory.CreateDirectory(dir);
        _connectionString = $"Data Source={Path.Combine(dir, "my_rules.db")}";
    }

    /// <summary>
    /// Opens the database and creates the table on first use.
    /// </summary>
    private async Task<SqliteConnection> OpenAsync()
    {
        var connection = new SqliteConnection(_connectionString);
        await connection.OpenAsync();
        await using var command = connection.CreateCommand();
        command.CommandText = @"CREATE TABLE IF NOT EXISTS my_rules (
                server_id INTEGER PRIMARY KEY,
                name TEXT NOT NULL,
                img TEXT,
                hash TEXT,
                url TEXT,
                outbound TEXT NOT NULL,
                display_order INTEGER NOT NULL,
                sync_status INTEGER NOT NULL)";
        await command.ExecuteNonQueryAsync();
        return connection;
    }

    private async Task<List<MyRuleEntity>> QueryAsync(string where, params (string name, object value)[] parameters)
    {
        var rules = new List<MyRuleEntity>();
        await using var connection = await OpenAsync();
        await using var command = connection.CreateCommand();
        command.CommandText = $"SELECT {Columns} FROM my_rules {where} ORDER BY display_order, server_id";
        foreach (var (name, value) in parameters)
            command.Parameters.AddWithValue(name, value);
        await using var reader = await command.ExecuteReaderAsync();
        while (await reader.ReadAsync())
        {
            rules.Add(new MyRuleEntity
            {
                ServerId = reader.GetInt32(0),
                Name = reader.GetString(1),
                Img = reader.IsDBNull(2) ? null : reader.GetString(2),
                Outbound = reader.GetString(3),
                DisplayOrder = reader.GetInt32(4),
                SyncStatus = (SyncStatus)reader.GetInt32(5)
            });
        }
        return rules;
    }

    private async Task<int> ExecuteAsync(string sql, params (string name, object? value)[] parameters)
    {
        await using var connection = await OpenAsync();
        await using var command = connection.CreateCommand();
        command.CommandText = sql;
        foreach (var (name, value) in parameters)
            command.Parameters.AddWithValue(name, value ?? DBNull.Value);
        return await command.ExecuteNonQueryAsync();
    }

    /// <summary>
    /// The rules to show: all but those waiting to be deleted, by display order.
    /// </summary>
    public Task<List<MyRuleEntity>> GetMyRulesAsync() =>
        QueryAsync("WHERE sync_status <> @deleted", ("@deleted", (int)SyncStatus.PendingDelete));

    /// <summary>
    /// The rules whose change has not reached the server yet.
    /// </summary>
    public Task<List<MyRuleEntity>> GetPendingSyncRulesAsync() =>
        QueryAsync("WHERE sync_status <> @synced", ("@synced", (int)SyncStatus.Synced));

    /// <summary>
    /// Adds a rule chosen from the catalog, to be added on the server; a rule of the same id that
    /// is still stored (e.g. waiting to be deleted) is replaced.
    /// </summary>
    public async Task AddRuleAsync(int serverId, string name, string? img, string outbound, int displayOrder)
    {
        await ExecuteAsync($@"INSERT OR REPLACE INTO my_rules ({Columns})
                VALUES (@id, @name, @img, @outbound, @order, @status)",
            ("@id", serverId), ("@name", name), ("@img", img), ("@outbound", outbound),
            ("@order", displayOrder), ("@status", (int)SyncStatus.PendingAdd));
        _logger.LogInformation("Rule {RuleId} added locally", serverId);
    }

    /// <summary>
    /// Changes a rule's outbound; a rule not yet added on the server stays pending add.
    /// </summary>
    public async Task<bool> UpdateRuleAsync(int serverId, string outbound)
    {
        var count = await ExecuteAsync(@"UPDATE my_rules SET outbound = @outbound,
                sync_status = CASE WHEN sync_status = @add THEN @add ELSE @update END
                WHERE server_id = @id",
            ("@outbound", outbound), ("@add", (int)SyncStatus.PendingAdd),
            ("@update", (int)SyncStatus.PendingUpdate), ("@id", serverId));
        return count > 0;
    }

    /// <summary>
    /// Marks a rule to be deleted on the server; a rule the server never had is removed at once.
    /// </summary>
    public async Task<bool> DeleteRuleAsync(int serverId)
    {
        var removed = await ExecuteAsync("DELETE FROM my_rules WHERE server_id = @id AND sync_status = @add",
            ("@id", serverId), ("@add", (int)SyncStatus.PendingAdd));
        if (removed > 0)
            return true;
        var marked = await ExecuteAsync("UPDATE my_rules SET sync_status = @deleted WHERE server_id = @id",
            ("@deleted", (int)SyncStatus.PendingDelete), ("@id", serverId));
        return marked > 0;
    }

    /// <summary>
    /// Saves new display orders; a synced rule whose order changes becomes pending update.
    /// </summary>
    public async Task UpdateRuleOrdersAsync(List<(int ruleId, int newOrder)> orders)
    {
        await using var connection = await OpenAsync();
        await using var transaction = connection.BeginTransaction();
        foreach (var (ruleId, newOrder) in orders)
        {
            await using var command = connection.CreateCommand();
            command.Transaction = transaction;
            command.CommandText = @"UPDATE my_rules SET display_order = @order,
                    sync_status = CASE WHEN sync_status = @synced THEN @update ELSE sync_status END
                    WHERE server_id = @id AND display_order <> @order";
            command.Parameters.AddWithValue("@order", newOrder);
            command.Parameters.AddWithValue("@synced", (int)SyncStatus.Synced);
            command.Parameters.AddWithValue("@update", (int)SyncStatus.PendingUpdate);
            command.Parameters.AddWithValue("@id", ruleId);
            await command.ExecuteNonQueryAsync();
        }
        await transaction.CommitAsync();
    }

    /// <summary>
    /// Replaces the synced rules with the server's list; rules with a pending local change are
    /// kept as they are.
    /// </summary>
    public async Task SyncFromServerAsync(
        List<(int Id, string Name, string? Img, string? Hash, string? Url, string Outbound, int DisplayOrder)> serverRules)
    {
        await using var connection = await OpenAsync();
        await using var transaction = connection.BeginTransaction();
        await using (var delete = connection.CreateCommand())
        {
            delete.Transaction = transaction;
            delete.CommandText = "DELETE FROM my_rules WHERE sync_status = @synced";
            delete.Parameters.AddWithValue("@synced", (int)SyncStatus.Synced);
            await delete.ExecuteNonQueryAsync();
        }
        foreach (var rule in serverRules)
        {
            await using var insert = connection.CreateCommand();
            insert.Transaction = transaction;
            insert.CommandText = @"INSERT OR IGNORE INTO my_rules
                    (server_id, name, img, hash, url, outbound, display_order, sync_status)
                    VALUES (@id, @name, @img, @hash, @url, @outbound, @order, @synced)";
            insert.Parameters.AddWithValue("@id", rule.Id);
            insert.Parameters.AddWithValue("@name", rule.Name ?? string.Empty);
            insert.Parameters.AddWithValue("@img", (object?)rule.Img ?? DBNull.Value);
            insert.Parameters.AddWithValue("@hash", (object?)rule.Hash ?? DBNull.Value);
            insert.Parameters.AddWithValue("@url", (object?)rule.Url ?? DBNull.Value);
            insert.Parameters.AddWithValue("@outbound", rule.Outbound ?? string.Empty);
            insert.Parameters.AddWithValue("@order", rule.DisplayOrder);
            insert.Parameters.AddWithValue("@synced", (int)SyncStatus.Synced);
            await insert.ExecuteNonQueryAsync();
        }
        await transaction.CommitAsync();
    }

    /// <summary>
    /// Marks an added or changed rule as accepted by the server, as it was sent; a rule deleted or
    /// changed meanwhile stays pending.
    /// </summary>
    public Task MarkAsSyncedAsync(int serverId, string outbound, int displayOrder) =>
        ExecuteAsync(@"UPDATE my_rules SET sync_status = @synced WHERE server_id = @id AND sync_status <> @deleted
                AND outbound = @outbound AND display_order = @order",
            ("@synced", (int)SyncStatus.Synced), ("@id", serverId), ("@deleted", (int)SyncStatus.PendingDelete),
            ("@outbound", outbound), ("@order", displayOrder));

    /// <summary>
    /// Removes the given rules, which the server has deleted, where they are still pending delete.
    /// </summary>
    public async Task PurgeDeletedRulesAsync(IEnumerable<int> serverIds)
    {
        foreach (var serverId in serverIds)
            await ExecuteAsync("DELETE FROM my_rules WHERE server_id = @id AND sync_status = @deleted",
                ("@id", serverId), ("@deleted", (int)SyncStatus.PendingDelete));
    }

    /// <summary>
    /// Empties the store, e.g. when the user logs out.
    /// </summary>
    public async Task ClearAllRulesAsync()
    {
        await ExecuteAsync("DELETE FROM my_rules");
        _logger.LogInformation("Local rules cleared");
    }
}
