/*
 * Keeps a local rules database and the server in step: SyncFromServerAsync pulls the server's rule
 * set and hands it to the database service, while SyncToServerAsync pushes locally pending adds,
 * updates and deletes as two batch calls. Both directions share one semaphore taken with a zero
 * timeout, so a sync that starts while another runs returns false at once instead of waiting.
 * StartBackgroundSync sets a timer that repeats the upload path. Listeners follow progress through
 * SyncStatusChanged (true at start, false when done), SyncError for upload failures, and
 * RulesChanged, which fires only through NotifyRulesChanged.
 */
using System;
using System.Linq;
using Microsoft.Extensions.Logging;
using ObneRix.Core.Models.Rules;
using ObneRix.Api;

namespace ObneRix.Desktop.Services;

/// <summary>
/// 我的规则同步服务
/// 负责本地数据库与服务器之间的数据同步
/// </summary>
public class MyRulesSyncService : IDisposable
{
    private readonly ILogger<MyRulesSyncService> _logger;
    private readonly MyRulesDbService _dbService;
    private readonly IUserApiService _apiService;
    /// <summary>
    /// Initial and maximum count of 1 makes this a single lock over both sync directions, contended
    /// by timer ticks and manual calls alike.
    /// </summary>
    private readonly SemaphoreSlim _syncLock = new(1, 1);
    /// <summary>
    /// Written only while the lock is held; exposed through IsSyncing.
    /// </summary>
    private bool _isSyncing;
    private Timer? _syncTimer;

    public event EventHandler<bool>? SyncStatusChanged;
    public event EventHandler<string>? SyncError;
    public event EventHandler? RulesChanged;

    public bool IsSyncing => _isSyncing;

    public MyRulesSyncService(
        ILogger<MyRulesSyncService> logger,
        MyRulesDbService dbService,
        IUserApiService apiService)
    {
        _logger = logger;
        _dbService = dbService;
        _apiService = apiService;
    }

    /// <summary>
    /// 启动后台同步（定时同步待同步的规则）
    /// </summary>
    public void StartBackgroundSync(TimeSpan interval)
    {
        // Disposing any earlier timer first means a second Start call replaces the schedule
        // instead of running two timers.
        _syncTimer?.Dispose();
        // Due time and period are both the interval, so with 30 seconds the first upload runs 30
        // seconds after start and then every 30 seconds; exceptions are caught inside because
        // nothing awaits this callback.
        _syncTimer = new Timer(async _ =>
        {
            try
            {
                await SyncToServerAsync();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "后台同步失败");
            }
        }, null, interval, interval);

        _logger.LogInformation($"后台同步已启动，间隔: {interval.TotalSeconds} 秒");
    }

    /// <summary>
    /// 停止后台同步
    /// </summary>
    public void StopBackgroundSync()
    {
        _syncTimer?.Dispose();
        _syncTimer = null;
        _logger.LogInformation("后台同步已停止");
    }

    /// <summary>
    /// 从服务器同步规则到本地
    /// </summary>
    public async Task<bool> SyncFromServerAsync()
    {
        // A zero timeout returns immediately; false means another sync holds the lock, and this
        // call returns without raising any status event.
        if (!await _syncLock.WaitAsync(0))
        {
            _logger.LogWarning("同步正在进行中，跳过此次同步");
            return false;
        }

        try
        {
            _isSyncing = true;
            SyncStatusChanged?.Invoke(this, true);

            _logger.LogInformation("开始从服务器同步规则...");

            // 调用 API 获取服务器上的规则
            var response = await _apiService.getMyRules();

            // A null response, content or rule set all take the warning path and return false,
            // while an empty rule list still counts as success.
            if (response?.Content?.RuleSet != null)
            {
                // 转换为同步用的数据结构
                var serverRules = response.Content.RuleSet.Select(r => (
                    r.Id,
                    r.Name,
                    r.Img,
                    r.Hash,
                    r.Url,
                    r.Outbound,
                    r.DisplayOrder)).ToList();

                // 与本地数据库同步
                await _dbService.SyncFromServerAsync(serverRules);

                _logger.LogInformation($"从服务器同步完成: {serverRules.Count} 条规则");
                return true;
            }

            _logger.LogWarning("服务器返回空数据");
            return false;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "从服务器同步失败");
            return false;
        }
        finally
        {
            // Runs after success, failure or exception, so listeners always get false after true,
            // and only the call that acquired the lock releases it.
            _isSyncing = false;
            SyncStatusChanged?.Invoke(this, false);
            _syncLock.Release();
        }
    }

    /// <summary>
    /// 同步本地变更到服务器（双向同步的上行部分）
    /// </summary>
    public async Task<bool> SyncToServerAsync()
    {
        if (!await _syncLock.WaitAsync(0))
        {
            _logger.LogWarning("同步正在进行中，跳过此次同步");
            return false;
        }

        // Collected across both batches so a failed add/update batch does not stop the delete
        // batch from being tried; errorMessage keeps the last failure seen.
        var hasError = false;
        string? errorMessage = null;

        try
        {
            _isSyncing = true;
            SyncStatusChanged?.Invoke(this, true);

            // 获取待同步的规则
            var pendingRules = await _dbService.GetPendingSyncRulesAsync();
            // Returns true with no server call; the finally block still raises the false status.
            if (pendingRules.Count == 0)
            {
                _logger.LogDebug("没有待同步的规则");
                return true;
            }

            _logger.LogInformation($"开始同步 {pendingRules.Count} 条规则到服务器...");

            // 1. 批量处理添加和更新
            var addUpdateRules = pendingRules
                .Where(r => r.SyncStatus == SyncStatus.PendingAdd || r.SyncStatus == SyncStatus.PendingUpdate)
                .ToList();

            if (addUpdateRules.Count > 0)
            {
                try
                {
                    // 构造批量更新请求体
                    var updateRequest = new RuleSetUpdateRequest
                    {
                        RuleSet = addUpdateRules.Select(r => new RuleUpdateItem
                        {
                            RuleId = r.ServerId,
                            Outbound = r.Outbound,
                            DisplayOrder = r.DisplayOrder
                        }).ToList()
                    };

                    // One request carries every pending add and update alike, each identified by
                    // ServerId with its outbound and display order.
                    var response = await _apiService.updateRules(updateRequest);
                    
                    // Ok must be exactly true; on null or false no rule is marked synced, so the
                    // whole batch stays pending and is sent again on the next run.
                    if (response?.Content?.Ok == true)
                    {
                        // 批量更新成功，同步本地状态
                        foreach (var rule in addUpdateRules)
                        {
                            // Each rule is marked one at a time with the same values that were
                            // sent in the request.
                            await _dbService.MarkAsSyncedAsync(rule.ServerId, rule.Outbound, rule.DisplayOrder);
                        }
                        _logger.LogInformation($"批量添加/更新同步成功: {addUpdateRules.Count} 条");
                    }
                    else
                    {
                        hasError = true;
                        errorMessage = response?.Content?.Error?.Message;
                        _logger.LogWarning($"批量添加/更新同步失败: {errorMessage}");
                    }
                }
                catch (Exception ex)
                {
                    hasError = true;
                    errorMessage = ex.Message;
                    _logger.LogError(ex, "批量添加/更新同步异常");
                }
            }

            // 2. 批量处理删除
            var deleteRules = pendingRules.Where(r => r.SyncStatus == SyncStatus.PendingDelete).ToList();
            // Rules whose status is none of the three pending kinds fall into neither batch.
            if (deleteRules.Count > 0)
            {
                try
                {
                    var deleteRequest = new DeleteRulesRequest
                    {
                        Rules = deleteRules.Select(r => r.ServerId).ToList()
                    };
                    var response = await _apiService.deleteRules(deleteRequest);
                    
                    // On success only the ids just sent are purged; a rule deleted meanwhile
                    // stays pending for the next sync.
                    if (response?.Content?.Ok == true)
                    {
                        // 标记为已处理
                        await _dbService.PurgeDeletedRulesAsync(deleteRequest.Rules);
                        _logger.LogInformation($"批量删除同步成功: {deleteRules.Count} 条");
                    }
                    else
                    {
                        hasError = true;
                        errorMessage = response?.Content?.Error?.Message;
                        _logger.LogWarning($"批量删除同步失败: {errorMessage}");
                    }
                }
                catch (Exception ex)
                {
                    hasError = true;
                    errorMessage = ex.Message;
                    _logger.LogError(ex, "批量删除同步异常");
                }
            }

            // If either batch failed, SyncError fires once with the last message, or a default
            // text when the server supplied none.
            if (hasError)
            {
                SyncError?.Invoke(this, errorMessage ?? "同步失败");
                return false;
            }

            _logger.LogInformation("同步到服务器完成");
            return true;
        }
        catch (Exception ex)
        {
            // Reached only by failures outside the two batch blocks, such as reading the pending
            // rules.
            _logger.LogError(ex, "同步到服务器失败");
            SyncError?.Invoke(this, ex.Message);
            return false;
        }
        finally
        {
            _isSyncing = false;
            SyncStatusChanged?.Invoke(this, false);
            _syncLock.Release();
        }
    }

    /// <summary>
    /// 手动触发同步
    /// </summary>
    public async Task TriggerSyncAsync()
    {
        // Runs only the upload direction and drops its result; downloading needs
        // SyncFromServerAsync.
        await SyncToServerAsync();
    }

    /// <summary>
    /// 手动触发广播（通知界面刷新）
    /// </summary>
    public void NotifyRulesChanged()
    {
        _logger.LogInformation("通知规则已变更");
        // No sync method here raises this event, so callers decide when rules count as changed.
        RulesChanged?.Invoke(this, EventArgs.Empty);
    }

    public void Dispose()
    {
        // The timer is disposed before the semaphore it would otherwise try to take.
        _syncTimer?.Dispose();
        _syncLock.Dispose();
    }
}
