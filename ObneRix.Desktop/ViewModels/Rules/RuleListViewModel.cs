/*
 * Shows the user's saved rules as a searchable, reorderable list. Rules are read from the local
 * database into item view models, filtered by search text, and reloaded after a successful server
 * sync, a rules-changed event, a language change or view activation. Each rule's name and outbound
 * are localized for display, and outbound flags set how each item shows its target. A move changes
 * both the visible and the full list, then renumbers every rule from 1, writes the orders to the
 * database and starts a sync. Entering edit mode records the visible order, so leaving it can tell
 * whether anything needs saving.
 */
using System.Collections.ObjectModel;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Resources;
using Avalonia.Threading;
using ObneRix.Business.Models;
using ObneRix.Core.Resx;
using ObneRix.Desktop.Services;
using ObneRix.Services;
using ObneRix.Store;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using ReactiveUI;

namespace ObneRix.Desktop.ViewModels.Rules;

/// <summary>
/// 规则名称本地化服务
/// 用于将远程服务器返回的英文规则名称转换为用户所选语言
/// </summary>
public static class RuleNameLocalizer
{
    /// <summary>
    /// Lookups use the IxtalioUI resource set from the assembly that defines IxtalioUI, and each
    /// call resolves against the current UI culture, so names follow a language switch on the next
    /// load.
    /// </summary>
    private static readonly ResourceManager _resourceManager = new("ObneRix.Core.Resx.IxtalioUI", typeof(IxtalioUI).Assembly);
    
    /// <summary>
    /// 获取本地化的规则名称
    /// </summary>
    /// <param name="ruleName">原始规则名称（英文）</param>
    /// <returns>本地化后的规则名称</returns>
    public static string GetLocalizedRuleName(string? ruleName)
    {
        // Null or empty input is handed back as it came, so a null name comes back as null.
        if (string.IsNullOrEmpty(ruleName))
            return ruleName!;
            
        // Hyphens become underscores to form the key, e.g. "ad-block" looks up "RuleSet_ad_block".
        // A missing or empty resource, or any lookup exception, falls back to the original name.
        try
        {
            // 将规则名称转换为资源 key 格式
            // 例如: "global" -> "RuleSet_global"
            // "google" -> "RuleSet_google"
            var resourceKey = "RuleSet_" + ruleName.Replace("-", "_");
            
            // 尝试从资源文件获取本地化字符串
            var localizedName = _resourceManager.GetString(resourceKey, System.Globalization.CultureInfo.CurrentUICulture);
            
            // 如果找到本地化字符串，返回它；否则返回原字符串
            return !string.IsNullOrEmpty(localizedName) ? localizedName : ruleName;
        }
        catch
        {
            // 如果出现任何异常，返回原始名称
            return ruleName;
        }
    }
}

/// <summary>
/// Rules is the visible, possibly filtered list; _allRules holds every loaded rule. Delete and
/// edit-mode snapshots work on Rules; a reorder moves the rule in both lists and renumbers
/// _allRules.
/// </summary>
public class RuleListViewModel : ViewModelBase, IRoutableViewModel, IDisposable
{
    private readonly ILogger<RuleListViewModel> _logger;
    private readonly AppStore _appStore;
    private readonly MyRulesDbService _myRulesDbService;
    private readonly MyRulesSyncService _syncService;
    /// <summary>
    /// Holds the throttled search and language subscriptions so Dispose ends them together.
    /// </summary>
    private readonly CompositeDisposable _disposables = new();
    
    public ReactiveCommand<Unit, Unit> BackCommand { get; }
    public ReactiveCommand<Unit, Unit> AddRuleCommand { get; }
    public ReactiveCommand<Unit, Unit> ToggleEditModeCommand { get; }
    public ReactiveCommand<Unit, Unit> RefreshCommand { get; }
    
    /// <summary>
    /// Move indexes passed to MoveRule and the edit-mode snapshot both refer to positions in this
    /// collection, not in _allRules.
    /// </summary>
    public ObservableCollection<RuleItemViewModel> Rules { get; } = new();
    
    #region IRoutableViewModel Implementation
    
    public string UrlPathSegment => "rule_list";
    
    public IScreen HostScreen { get; }
    
    #endregion
    
    private string _searchText = string.Empty;
    public string SearchText
    {
        get => _searchText;
        set => this.RaiseAndSetIfChanged(ref _searchText, value);
    }
    
    private bool _isLoading = false;
    public bool IsLoading
    {
        get => _isLoading;
        set => this.RaiseAndSetIfChanged(ref _isLoading, value);
    }
    
    private bool _isEditMode = false;
    public bool IsEditMode
    {
        get => _isEditMode;
        set => this.RaiseAndSetIfChanged(ref _isEditMode, value);
    }
    
    /// <summary>
    /// Has no setter of its own, so ToggleEditModeCommand raises its change by hand after flipping
    /// IsEditMode.
    /// </summary>
    public string EditModeButtonText => IsEditMode ? IxtalioUI.EditModeComplete : IxtalioUI.EditModeEdit;
    
    // 保存列表加载时的原始顺序用于检测变化
    private List<int> _originalOrder = new();
    
    // 保存完整规则列表用于搜索过滤
    private ObservableCollection<RuleItemViewModel> _allRules = new();
    
    public RuleListViewModel(
        IScreen hostScreen,
        ILogger<RuleListViewModel> logger,
        AppStore appStore,
        MyRulesDbService myRulesDbService,
        MyRulesSyncService syncService)
    {
        HostScreen = hostScreen;
        _logger = logger;
        _appStore = appStore;
        _myRulesDbService = myRulesDbService;
        _syncService = syncService;
        
        // 初始化返回命令
        BackCommand = ReactiveCommand.Create(() =>
        {
            HostScreen.Router.NavigateBack.Execute();
        });
        
        // 初始化添加规则命令
        AddRuleCommand = ReactiveCommand.Create(() =>
        {
            _logger.LogInformation("打开添加规则页面");
            // The selection page is resolved from the app's service container on each press, not
            // held by this view model.
            var ruleSelectionViewModel = App.Services.GetRequiredService<RuleSelectionViewModel>();
            HostScreen.Router.Navigate.Execute(ruleSelectionViewModel).Subscribe();
        });
        
        // 初始化刷新命令
        RefreshCommand = ReactiveCommand.CreateFromTask(async () =>
        {
            _logger.LogInformation("刷新规则列表");
            // The list reloads only when the sync reports success; on failure the current items
            // stay as they are.
            var success = await _syncService.SyncFromServerAsync();
            if (success)
            {
                await LoadRulesAsync();
            }
        });
        
        // 初始化编辑模式切换命令
        ToggleEditModeCommand = ReactiveCommand.CreateFromTask(async () =>
        {
            // 如果从编辑模式切换到正常模式，检查顺序是否有变化
            if (IsEditMode)
            {
                // Leaving edit mode compares the visible order against the snapshot taken on entry
                // and saves only if it differs.
                await SaveRuleOrderIfChangedAsync();
            }
            else
            {
                // 进入编辑模式时，保存当前顺序
                _originalOrder = Rules.Select(r => r.Id).ToList();
            }
            
            // The flip happens after the branch above, so IsEditMode still holds the old mode
            // while the branch decides between save and snapshot.
            IsEditMode = !IsEditMode;
            this.RaisePropertyChanged(nameof(EditModeButtonText));
            _logger.LogInformation("编辑模式: {Mode}", IsEditMode ? "开启" : "关闭");
        });
        
        // 使用 Throttle 延迟搜索，避免频繁触发
        this
            .WhenAnyValue(x => x.SearchText)
            .Throttle(TimeSpan.FromMilliseconds(300))
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(_ => FilterRules())
            .DisposeWith(_disposables);
        
        // 订阅同步服务事件
        _syncService.SyncError += OnSyncError;
        // The service's events keep a reference to this instance until Dispose removes both
        // handlers.
        _syncService.RulesChanged += OnRulesChanged;
        
        // 订阅语言变化事件
        LanguageService.Instance.LanguageChanged.Subscribe(culture =>
        {
            _logger.LogInformation("语言已更改为 {Culture}，刷新规则列表", culture.Name);
            // The reload runs on the UI thread, which owns the bound lists.
            Dispatcher.UIThread.InvokeAsync(async () =>
            {
                try
                {
                    await LoadRulesAsync();
                }
                catch (System.Exception ex)
                {
                    _logger.LogError(ex, "Error refreshing rules after language change");
                }
            });
        }).DisposeWith(_disposables);
        
        // 当视图激活时刷新数据
        this.WhenActivated((CompositeDisposable disposables) =>
        {
            _logger.LogInformation("RuleListViewModel 激活");
            // Every activation reloads from the local database. The returned task is not awaited,
            // but LoadRulesAsync catches and logs its own errors.
            LoadRulesAsync();
        });
        
        // 初始化
        _ = InitializeAsync();
    }
    
    /// <summary>
    /// Event handlers must return void, so this is async void. The try/catch keeps a failed message
    /// box from escaping as an unhandled exception.
    /// </summary>
    private async void OnSyncError(object? sender, string errorMessage)
    {
        try
        {
            _logger.LogWarning("同步错误: {ErrorMessage}", errorMessage);
            await Ursa.Controls.MessageBox.ShowAsync(
                message: $"{IxtalioUI.SyncError}: {ObneRix.Core.Common.ServerErrorTranslator.Translate(errorMessage)}",
                title: "",
                icon: Ursa.Controls.MessageBoxIcon.Warning,
                button: Ursa.Controls.MessageBoxButton.OK);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error in OnSyncError");
        }
    }
    
    /// <summary>
    /// Returns at once. The reload is queued, and a failure there is only logged.
    /// </summary>
    private void OnRulesChanged(object? sender, EventArgs e)
    {
        _logger.LogInformation("规则已变更，刷新列表");
        // The reload runs on the UI thread, which owns the bound lists.
        Dispatcher.UIThread.InvokeAsync(async () =>
        {
            try
            {
                await LoadRulesAsync();
            }
            catch (System.Exception ex)
            {
                _logger.LogError(ex, "Error refreshing rules after change");
            }
        });
    }
    
    /// <summary>
    /// Local rules load first so the list fills without waiting for the network. A second load
    /// after a successful sync picks up what the server returned.
    /// </summary>
    private async Task InitializeAsync()
    {
        try
        {
            // 先从本地加载规则
            await LoadRulesAsync();
            
            // 然后尝试从服务器同步
            var success = await _syncService.SyncFromServerAsync();
            if (success)
            {
                await LoadRulesAsync();
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "初始化规则列表失败");
        }
    }
    
    /// <summary>
    /// Rebuilds both lists from the database in the order it returns them. Rules gets every rule,
    /// not the filtered set, until SearchText next changes. IsLoading is cleared in finally, so the
    /// loading state ends even when the load throws.
    /// </summary>
    private async Task LoadRulesAsync()
    {
        try
        {
            IsLoading = true;
            
            // 从本地数据库获取规则列表
            _logger.LogInformation("从本地数据库加载规则列表");
            
            var localRules = await _myRulesDbService.GetMyRulesAsync();
            
            // 清空现有数据
            _allRules.Clear();
            Rules.Clear();
            
            // 添加规则到列表
            foreach (var ruleItem in localRules)
            {
                // Id takes the server id, which lookups, deletes and order saves all use. Name and
                // Outbound are localized for display, while RawOutbound keeps the stored value for
                // the edit page.
                var ruleViewModel = new RuleItemViewModel(OnRuleSelected)
                {
                    Id = ruleItem.ServerId,
                    Name = RuleNameLocalizer.GetLocalizedRuleName(ruleItem.Name),
                    Img = ruleItem.Img,
                    Outbound = GetLocalizedOutbound(ruleItem.Outbound),
                    RawOutbound = ruleItem.Outbound,  // 保存原始 outbound 值用于导航
                    DisplayOrder = ruleItem.DisplayOrder,
                    IsSelected = false
                };
                
                // 设置 outbound 显示属性
                SetOutboundDisplayProperties(ruleViewModel, ruleItem.Outbound);
                
                _allRules.Add(ruleViewModel);
                Rules.Add(ruleViewModel);
            }
            
            _logger.LogInformation($"成功加载 {Rules.Count} 条规则");
            // Move flags depend on position in Rules, so they are recomputed after every rebuild.
            UpdateMoveButtonStates();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "加载规则列表失败");
        }
        finally
        {
            IsLoading = false;
        }
    }
    
    public async Task RefreshAsync()
    {
        await LoadRulesAsync();
    }
    
    /// <summary>
    /// Matching is a case-insensitive substring test on the localized name or the localized
    /// outbound text, e.g. "goo" matches a rule named "Google". Matches keep their order from
    /// _allRules, and whitespace-only text counts as no search.
    /// </summary>
    private void FilterRules()
    {
        if (string.IsNullOrWhiteSpace(SearchText))
        {
            // 没有搜索文本，显示所有规则
            Rules.Clear();
            foreach (var rule in _allRules)
            {
                Rules.Add(rule);
            }
        }
        else
        {
            // 过滤规则名称或出站方向
            var filtered = _allRules.Where(r => 
                r.Name.Contains(SearchText, StringComparison.OrdinalIgnoreCase) ||
                r.Outbound.Contains(SearchText, StringComparison.OrdinalIgnoreCase));
            
            Rules.Clear();
            foreach (var rule in filtered)
            {
                Rules.Add(rule);
            }
        }
        
        UpdateMoveButtonStates();
    }
    
    /// <summary>
    /// With three visible rules the (up, down) flags come out as (false, true), (true, true),
    /// (true, false). A single rule gets false for both.
    /// </summary>
    private void UpdateMoveButtonStates()
    {
        for (int i = 0; i < Rules.Count; i++)
        {
            Rules[i].CanMoveUp = i > 0;
            Rules[i].CanMoveDown = i < Rules.Count - 1;
        }
    }
    
    /// <summary>
    /// 将 outbound 值转换为本地化字符串
    /// </summary>
    private string GetLocalizedOutbound(string? outbound)
    {
        // The comparison ignores case through ToLower. Any other value, such as a node name, is
        // shown unchanged, and null becomes an empty string.
        return outbound?.ToLower() switch
        {
            "direct" => IxtalioUI.RuleEditDirect,
            "reject" => IxtalioUI.RuleEditReject,
            _ => outbound ?? string.Empty
        };
    }

    /// <summary>
    /// Sets exactly one of the direct, reject and proxy flags. For proxy, an auto-select outbound
    /// shows the node currently chosen in the app store, and any other node shows its own country
    /// code and cleaned name. An empty outbound leaves every flag at its default.
    /// </summary>
    private void SetOutboundDisplayProperties(RuleItemViewModel ruleViewModel, string? outbound)
    {
        if (string.IsNullOrEmpty(outbound))
            return;
            
        var outboundLower = outbound.ToLower();
        
        if (outboundLower == "direct")
        {
            ruleViewModel.IsOutboundDirect = true;
            ruleViewModel.IsOutboundReject = false;
            ruleViewModel.IsOutboundProxy = false;
            ruleViewModel.IsOutboundAutoSelect = false;
        }
        else if (outboundLower == "reject")
        {
            ruleViewModel.IsOutboundDirect = false;
            ruleViewModel.IsOutboundReject = true;
            ruleViewModel.IsOutboundProxy = false;
            ruleViewModel.IsOutboundAutoSelect = false;
        }
        else
        {
            ruleViewModel.IsOutboundDirect = false;
            ruleViewModel.IsOutboundReject = false;
            ruleViewModel.IsOutboundProxy = true;
            
            // 检查是否为"自动选择节点"
            var isAutoSelect = CountryCodeHelper.IsAutoSelectNode(outbound);
            ruleViewModel.IsOutboundAutoSelect = isAutoSelect;
            
            if (isAutoSelect)
            {
                // 如果是自动选择节点，使用用户当前选择的节点来显示
                var selectedNode = _appStore.SelectNode;
                // With no node chosen in the store, an auto-select item gets no country code or
                // name.
                if (!string.IsNullOrEmpty(selectedNode))
                {
                    ruleViewModel.OutboundSelectNodeCountryCode = CountryCodeHelper.ExtractCountryCode(selectedNode);
                    ruleViewModel.OutboundSelectNodeCleanName = CountryCodeHelper.CleanNodeName(selectedNode);
                }
            }
            else
            {
                // 如果是特定节点，直接使用它的名称
                ruleViewModel.OutboundCountryCode = CountryCodeHelper.ExtractCountryCode(outbound);
                ruleViewModel.OutboundCleanName = CountryCodeHelper.CleanNodeName(outbound);
            }
        }
    }
    
    /// <summary>
    /// The rule is looked up in Rules, so it must be among the visible items. The edit page gets
    /// the raw outbound plus the fixed arguments "geosite" and false.
    /// </summary>
    private void OnRuleSelected(int ruleId)
    {
        try
        {
            _logger.LogInformation("规则被选中: {RuleId}", ruleId);
            
            var selectedRule = Rules.FirstOrDefault(r => r.Id == ruleId);
            if (selectedRule != null)
            {
                // 导航到规则编辑页面
                var ruleEditViewModel = App.Services.GetRequiredService<RuleEditViewModel>();
                ruleEditViewModel.InitializeRule(selectedRule.Id, selectedRule.Name, selectedRule.Img, 
                    selectedRule.RawOutbound, selectedRule.DisplayOrder, "geosite", false);
                HostScreen.Router.Navigate.Execute(ruleEditViewModel).Subscribe();
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "选择规则失败");
        }
    }
    
    /// <summary>
    /// Returns true only when the rule is visible and the database delete succeeds. The item then
    /// leaves both lists, and a sync starts without being awaited. An unknown id, a failed delete
    /// or an exception returns false and leaves the lists as they were.
    /// </summary>
    public async Task<bool> DeleteRuleAsync(int ruleId)
    {
        try
        {
            _logger.LogInformation("删除规则: {RuleId}", ruleId);
            
            // 找到要删除的规则
            var ruleToDelete = Rules.FirstOrDefault(r => r.Id == ruleId);
            if (ruleToDelete != null)
            {
                // 本地数据库删除
                var success = await _myRulesDbService.DeleteRuleAsync(ruleId);
                if (success)
                {
                    Rules.Remove(ruleToDelete);
                    _allRules.Remove(ruleToDelete);
                    UpdateMoveButtonStates();
                    
                    _logger.LogInformation("规则已从本地删除: {RuleName}", ruleToDelete.Name);
                    
                    // 触发同步删除服务器上的规则
                    _syncService.TriggerSyncAsync();
                    
                    return true;
                }
            }
            
            return false;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "删除规则失败");
            return false;
        }
    }
    
    /// <summary>
    /// 移动规则位置
    /// </summary>
    public async void MoveRule(int oldIndex, int newIndex)
    {
        // Indexes refer to Rules, and any out-of-range index ends the call without a change. As
        // async void, callers can't await the save, so failures are only logged.
        try
        {
            if (oldIndex < 0 || oldIndex >= Rules.Count || newIndex < 0 || newIndex >= Rules.Count)
                return;

            _logger.LogInformation("移动规则: {OldIndex} -> {NewIndex}", oldIndex, newIndex);

            // With Rules [A,B,C] and a move from 0 to 2, A takes the place C holds in _allRules.
            // RemoveAt then Insert leaves Rules as [B,C,A].
            var moveItem = Rules[oldIndex];
            // The full list takes the same move, to the place of the rule now at newIndex, so
            // clearing the search keeps it.
            _allRules.Move(_allRules.IndexOf(moveItem), _allRules.IndexOf(Rules[newIndex]));
            
            // 从原位置移除
            Rules.RemoveAt(oldIndex);
            
            // 插入到新位置
            Rules.Insert(newIndex, moveItem);

            // 立即更新按钮状态，让用户看到UI已经更新
            UpdateMoveButtonStates();
            _logger.LogInformation("规则顺序已更新（本地）");
            
            // 检查并保存顺序到本地数据库
            await SaveRuleOrderIfChangedAsync();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "移动规则失败");
        }
    }
    
    /// <summary>
    /// 检查规则顺序是否改变，如果改变则保存到本地数据库
    /// </summary>
    private async Task SaveRuleOrderIfChangedAsync()
    {
        // A count mismatch also counts as a change, so while the snapshot is still its initial
        // empty list, any non-empty order is saved.
        try
        {
            // 获取当前规则顺序
            var currentOrder = Rules.Select(r => r.Id).ToList();
            
            // 检查顺序是否有变化
            if (_originalOrder.Count != currentOrder.Count || 
                !_originalOrder.SequenceEqual(currentOrder))
            {
                // The snapshot is replaced with the visible order once saved, so a second call
                // with no further move writes nothing.
                _logger.LogInformation("检测到规则顺序变化，保存到本地数据库");

                // 构建新的顺序列表
                var orders = new List<(int ruleId, int newOrder)>();
                for (int i = 0; i < _allRules.Count; i++)
                {
                    var rule = _allRules[i];
                    // Orders are renumbered densely from 1 across all rules, hidden ones included,
                    // e.g. [B,C,A] gives B=1, C=2, A=3.
                    orders.Add((rule.Id, i + 1)); // displayOrder 从 1 开始
                    rule.DisplayOrder = i + 1;
                }
                
                // 保存到本地数据库
                await _myRulesDbService.UpdateRuleOrdersAsync(orders);
                
                _logger.LogInformation("规则顺序已保存到本地数据库");
                
                // 更新原始顺序为当前顺序
                _originalOrder = currentOrder;
                
                // 触发同步服务上传到服务器
                _syncService.TriggerSyncAsync();
            }
            else
            {
                _logger.LogInformation("规则顺序未变化，无需保存");
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "保存规则顺序失败");
        }
    }
    
    /// <summary>
    /// Detaches both sync handlers and disposes the throttled search and language subscriptions.
    /// </summary>
    public void Dispose()
    {
        _syncService.SyncError -= OnSyncError;
        _syncService.RulesChanged -= OnRulesChanged;
        _disposables.Dispose();
    }
}
