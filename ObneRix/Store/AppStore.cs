/*
 * Holds the application's reactive state (user, settings, proxy mode, current node and group, the
 * proxy group items and the session data) and saves most changes through AppDataStoreManager.
 * Initialize loads the saved user, settings and proxy state at startup and passes the API port and
 * region on to ClashApiHandler and DnsOverHttps. FetchSession handles one request at a time using
 * a semaphore. It requests a session for the current region and template, falls back to the auto
 * region on a 5xx, refreshes user info, writes the profile with the API port to a per-user file,
 * and rebuilds the group items from the profile's outbounds. Other parts of the app get signals
 * through MessageBus: menu updates, VPN stop, cache clearing and delay results.
 */
using System.Collections.ObjectModel;
using System.Net;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using ObneRix.Api;
using ObneRix.Business.Utils;
using ObneRix.Core.Common;
using ObneRix.Core.Handlers;
using ObneRix.Core.Models;
using ObneRix.Utils;
using Microsoft.Extensions.Logging;
using ReactiveUI;
using Refit;

namespace ObneRix.Store
{
    /// <summary>
    /// Extends ReactiveObject, so each property setter that uses RaiseAndSetIfChanged notifies
    /// bound views only when the value or reference actually changes.
    /// </summary>
    public class AppStore : ReactiveObject
    {
        /// <summary>
        /// Taken from the singleton in the constructor rather than injected, so every AppStore
        /// shares the same persistence backend.
        /// </summary>
        private readonly AppDataStoreManager _appDataStoreManager;
        private readonly ApiClient _apiClient;
        private readonly ILogger<AppStore> _logger;

        /// <summary>
        /// Empty placeholder until Initialize replaces it with the saved user state.
        /// </summary>
        private UserState _userState = new();
        private SettingsState _settingsState = new();
        private string _proxyMode = string.Empty;
        private string _templateName = string.Empty;
        /// <summary>
        /// Default core version used in the template name until UpdateCoreVersion is called.
        /// </summary>
        private string _coreVersion = "1.12";
        private string _currentNode = string.Empty;
        /// <summary>
        /// Default group name, shown until Initialize loads the saved group or FetchSession takes
        /// one from the profile.
        /// </summary>
        private string _currentGroup = "❇\uFE0FManual Select";
        private string _selectNode = string.Empty;
        /// <summary>
        /// Keyed by node tag; _groupItemsList mirrors the same entries as an observable list, and
        /// every update method writes both so they stay in step.
        /// </summary>
        private Dictionary<string, GroupItem> _groupItems = new();
        private ObservableCollection<KeyValuePair<string, GroupItem>> _groupItemsList = new();
        /// <summary>
        /// Both timestamps are Unix milliseconds and start at construction time; Initialize does
        /// not load them, so they only change through UpdateUpdatedAt and UpdateCheckUpdatedAt.
        /// </summary>
        public long UpdatedAt { get; private set; } = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        public long CheckUpdateAt { get; private set; } = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        /// <summary>
        /// Empty until FetchSession saves a profile, and FetchSession reports InvalidData while it
        /// is still empty. Once set, it keeps its value across later fetches.
        /// </summary>
        public string ConfigFilePath { get; private set; } = string.Empty;

        /// <summary>
        /// Filled with core version and region; for example version 1.12 and region "us" give
        /// "windows.1.12.us.json".
        /// </summary>
        private const string _templateNameFormat = "windows.{0}.{1}.json";

        private Dictionary<string, string> _nodeTranslate = [];
        private List<string> _supportRegion = [];
        /// <summary>
        /// Zero means no port has been assigned yet; Initialize and FetchSession both test for that
        /// value.
        /// </summary>
        private int _clashApiPort;

        public AppStore(ApiClient apiClient, ILoggerFactory loggerFactory)
        {
            _appDataStoreManager = AppDataStoreManager.Instance;
            _apiClient = apiClient;
            _logger = loggerFactory.CreateLogger<AppStore>();
        }

        /// <summary>
        /// Replacing the object notifies bindings, but UpdateLoginState and UpdateToken change
        /// fields of the existing object, which raises no notification for this property.
        /// </summary>
        public UserState UserState
        {
            get => _userState;
            private set => this.RaiseAndSetIfChanged(ref _userState, value);
        }

        /// <summary>
        /// Most settings updates below change the existing object in place; only replacement here,
        /// or the manual RaisePropertyChanged in UpdateSystemRegion, notifies bindings.
        /// </summary>
        public SettingsState SettingsState
        {
            get => _settingsState;
            private set => this.RaiseAndSetIfChanged(ref _settingsState, value);
        }

        public string ProxyMode
        {
            get => _proxyMode;
            private set => this.RaiseAndSetIfChanged(ref _proxyMode, value);
        }

        public string TemplateName
        {
            get => _templateName;
            private set => this.RaiseAndSetIfChanged(ref _templateName, value);
        }

        public string CoreVersion
        {
            get => _coreVersion;
            private set => this.RaiseAndSetIfChanged(ref _coreVersion, value);
        }

        public string CurrentNode
        {
            get => _currentNode;
            private set => this.RaiseAndSetIfChanged(ref _currentNode, value);
        }

        public string CurrentGroup
        {
            get => _currentGroup;
            private set => this.RaiseAndSetIfChanged(ref _currentGroup, value);
        }

        /// <summary>
        /// Unlike CurrentNode, this selection is held in memory only and never saved.
        /// </summary>
        public string SelectNode
        {
            get => _selectNode;
            protected set => this.RaiseAndSetIfChanged(ref _selectNode, value);
        }

        public Dictionary<string, GroupItem> GroupItems
        {
            get => _groupItems;
            private set => this.RaiseAndSetIfChanged(ref _groupItems, value);
        }

        /// <summary>
        /// Views bind to this same instance: UpdateGroupItems clears and refills it rather than
        /// assigning a new collection.
        /// </summary>
        public ObservableCollection<KeyValuePair<string, GroupItem>> GroupItemsList
        {
            get => _groupItemsList;
            private set => this.RaiseAndSetIfChanged(ref _groupItemsList, value);
        }

        public string CurrentProfile { get; private set; }

        public Dictionary<string, string> NodeTranslate
        {
            get => _nodeTranslate;
            private set => this.RaiseAndSetIfChanged(ref _nodeTranslate, value);
        }

        public List<string> SupportRegion
        {
            get => _supportRegion;
            private set => this.RaiseAndSetIfChanged(ref _supportRegion, value);
        }

        public int ClashApiPort
        {
            get => _clashApiPort;
            private set => this.RaiseAndSetIfChanged(ref _clashApiPort, value);
        }

        /// <summary>
        /// Loads the user, settings and proxy state one after another before publishing the proxy
        /// values. All of these assignments go through the notifying setters.
        /// </summary>
        public async Task Initialize()
        {
            UserState = await _appDataStoreManager.GetUserStateAsync();
            SettingsState = await _appDataStoreManager.GetSettingsStateAsync();
            ProxyState state = await _appDataStoreManager.GetProxyStateAsync();
            ProxyMode = state.ProxyMode;
            CurrentNode = state.CurrentNode;
            CurrentGroup = state.CurrentGroup;
            ClashApiPort = state.ClashApiPort;

            // A saved port of zero means none was assigned yet; FetchSession picks one later, so
            // the handler URL is only set here for a real port.
            if (ClashApiPort > 0)
            {
                ClashApiHandler.Instance.UpdateApiUrl(ClashApiPort);
            }

            // Initialize DNS-over-HTTPS region if known
            if (!string.IsNullOrEmpty(UserState.Region))
            {
                DnsOverHttps.SetRegion(UserState.Region);
            }
        }

        /// <summary>
        /// The in-memory value is set before the save, so bindings see the new mode even if saving
        /// fails.
        /// </summary>
        public async Task UpdateProxyMode(string proxyMode)
        {
            ProxyMode = proxyMode;
            await _appDataStoreManager.SaveProxyModeAsync(proxyMode);
        }

        public void UpdateSelectNode(string selectNode)
        {
            SelectNode = selectNode;
        }

        /// <summary>
        /// Updates the property, then saves it; SelectNode is the unsaved counterpart.
        /// </summary>
        public async Task UpdateCurrentNode(string currentNode)
        {
            CurrentNode = currentNode;
            await _appDataStoreManager.SaveCurrentNodeAsync(currentNode);
        }

        /// <summary>
        /// Assigning GroupItems raises a property change; the list is then rebuilt in place with
        /// one Add per entry, in the dictionary's enumeration order, so each Add raises a
        /// collection change on the same instance.
        /// </summary>
        public void UpdateGroupItems(Dictionary<string, GroupItem> newGroupItems)
        {
            GroupItems = newGroupItems;
            _groupItemsList.Clear();
            foreach (var item in newGroupItems)
            {
                _groupItemsList.Add(item);
            }
        }

        /// <summary>
        /// A null or empty region becomes "auto" and any other region is lower-cased. For example,
        /// with CoreVersion "1.12" and region "JP" the name is "windows.1.12.jp.json".
        /// </summary>
        public void UpdateTemplateName()
        {
            string region = string.IsNullOrEmpty(SettingsState.Region) ? "auto" : SettingsState.Region.ToLower();
            TemplateName = string.Format(_templateNameFormat, CoreVersion, region);
        }

        /// <summary>
        /// Recomputes the template name right away so it always matches the new core version.
        /// </summary>
        public void UpdateCoreVersion(string coreVersion)
        {
            CoreVersion = coreVersion;
            UpdateTemplateName();
        }

        /// <summary>
        /// Finds the key's position with a linear scan of the list. A key that is not already in
        /// the list is ignored entirely; it is not added to either collection. Writing the list
        /// slot raises a Replace notification for that entry.
        /// </summary>
        public void UpdateGroupItem(string key, GroupItem newValue)
        {
            int? index = _groupItemsList
                .Select((item, idx) => new { item, idx })
                .FirstOrDefault(x => x.item.Key == key)?.idx;

            if (index != null)
            {
                _groupItems[key] = newValue;
                _groupItemsList[index.Value] = new KeyValuePair<string, GroupItem>(key, newValue);
            }
        }

        /// <summary>
        /// Sets the delay on the item taken from the dictionary, then writes a fresh pair into the
        /// same list slot. Writing the slot is what raises the list's Replace notification. Tags
        /// missing from the dictionary are ignored.
        /// </summary>
        public void UpdateNodeDelay(string nodeKey, int newDelay)
        {
            if (_groupItems.TryGetValue(nodeKey, out var group))
            {
                group.UrlTestDelay = newDelay;

                var index = _groupItemsList
                    .Select((item, idx) => new { item, idx })
                    .FirstOrDefault(x => x.item.Key == nodeKey)?.idx;

                if (index != null)
                {
                    _groupItemsList[index.Value] = new KeyValuePair<string, GroupItem>(nodeKey, group);
                }
            }
        }

        /// <summary>
        /// Sets the property first, then saves; FetchSession calls this with the first selector's
        /// tag.
        /// </summary>
        public async Task UpdateCurrentGroup(string currentGroup)
        {
            CurrentGroup = currentGroup;
            await _appDataStoreManager.SaveCurrentGroupAsync(currentGroup);
        }

        /// <summary>
        /// This and the next three setters write straight into the existing settings object, which
        /// raises no SettingsState notification, and then save only the one changed value.
        /// </summary>
        public async Task UpdateThemeMode(string themeMode)
        {
            _settingsState.ThemeMode = themeMode;
            await _appDataStoreManager.SaveThemeModeAsync(themeMode);
        }

        public async Task UpdateLaunchAtLogin(bool launchAtLogin)
        {
            _settingsState.LaunchAtLogin = launchAtLogin;
            await _appDataStoreManager.SaveLaunchAtLoginAsync(launchAtLogin);
        }

        public async Task UpdateLanguage(string language)
        {
            _settingsState.Language = language;
            await _appDataStoreManager.SaveLanguageAsync(language);
        }

        public async Task UpdateNotificationsEnabled(bool enabled)
        {
            _settingsState.NotificationsEnabled = enabled;
            await _appDataStoreManager.SaveNotificationsEnabledAsync(enabled);
        }

        /// <summary>
        /// Keeps the public timestamp, the settings copy and the saved value equal.
        /// </summary>
        public async Task UpdateUpdatedAt(long updated)
        {
            UpdatedAt = updated;
            _settingsState.UpdateAt = updated;
            await _appDataStoreManager.SaveUpdatedAtAsync(updated);
        }

        /// <summary>
        /// Same three-way update as UpdateUpdatedAt, for the last update check.
        /// </summary>
        public async Task UpdateCheckUpdatedAt(long updated)
        {
            CheckUpdateAt = updated;
            _settingsState.CheckUpdateAt = updated;
            await _appDataStoreManager.SaveCheckUpdatedAtAsync(updated);
        }

        /// <summary>
        /// "Auto" (exact case) is stored as null, and UpdateTemplateName turns null back into
        /// "auto". CurrentNode is reset to the first group tag, or null when there are no groups,
        /// and is not saved here. The notification is raised by hand because the settings object is
        /// modified, not replaced. The template name is recomputed only after the save finishes.
        /// </summary>
        public async Task UpdateSystemRegion(string region)
        {
            if (region == "Auto")
                region = null;
            CurrentNode = GroupItems.Keys.FirstOrDefault();
            _settingsState.Region = region;
            this.RaisePropertyChanged(nameof(SettingsState));
            await _appDataStoreManager.SaveSystemRegionAsync(region);
            UpdateTemplateName();
        }

        /// <summary>
        /// Returns null when the region is auto or was never set; FetchSession passes that straight
        /// to the API.
        /// </summary>
        public string GetSystemRegion() => SettingsState.Region;

        public async Task ClearSettingsState()
        {
            SettingsState = new SettingsState();
            await _appDataStoreManager.ClearSettingsDataAsync();
        }

        /// <summary>
        /// The "UpdateMenu" message is sent only after the flag has been saved, so listeners read
        /// the stored value.
        /// </summary>
        public async Task UpdateLoginState(bool isLoggedIn)
        {
            _userState.IsLoggedIn = isLoggedIn;
            await _appDataStoreManager.SaveLoginStateAsync(isLoggedIn);
            MessageBus.Current.SendMessage("UpdateMenu");
        }

        /// <summary>
        /// The login flag follows the token: a null or empty token means logged out. The whole user
        /// state is saved, not just the token.
        /// </summary>
        public async Task UpdateToken(string token)
        {
            _userState.Token = token;
            _userState.IsLoggedIn = !string.IsNullOrEmpty(token);
            await _appDataStoreManager.SaveUserStateAsync(_userState);
        }

        /// <summary>
        /// Zero is rejected because elsewhere it means "no port assigned"; the saved port is reused
        /// by Initialize on the next start.
        /// </summary>
        public async Task UpdateClashApiPort(int port)
        {
            if (port == 0)
            {
                _logger.LogWarning("ClashApiPort cannot be 0. Please provide a valid port number.");
                return;
            }
            ClashApiPort = port;
            await _appDataStoreManager.SaveClashApiPortAsync(port);
        }

        /// <summary>
        /// The DNS region is set before anything else. A new UserState object is built so the
        /// property raises a change. Null email or expiry become empty strings. Token and login
        /// flag are copied from the previous state so that refreshing user info keeps the session.
        /// </summary>
        public async Task UpdateUserInfo(UserInfo user, string region)
        {
            DnsOverHttps.SetRegion(region);
            UserState = new UserState
            {
                Email = user.Email ?? string.Empty,
                VipExpiry = user.ExpiryTime ?? string.Empty,
                IsOauth = user.IsAuth,
                IsActive = user.IsActive,
                IsVip = user.IsVip,
                VipLevel = user.VipLevel,
                SupportRegion = user.SupportRegion.ToArray(),
                Region = region,
                Token = _userState.Token,
                IsLoggedIn = _userState.IsLoggedIn
            };
            await _appDataStoreManager.SaveUserInfoAsync(UserState);
        }

        /// <summary>
        /// "StopVpn" is sent before any state is cleared. Then node, selection, group dictionary,
        /// list and user state are reset, and saved user data is removed. "ClearUserRulesCache" is
        /// sent last. SettingsState is left unchanged.
        /// </summary>
        public async Task ClearUserState()
        {
            MessageBus.Current.SendMessage("StopVpn");
            CurrentNode = string.Empty;
            SelectNode = string.Empty;
            GroupItems = new Dictionary<string, GroupItem>();
            GroupItemsList.Clear();
            UserState = new UserState();
            await _appDataStoreManager.ClearUserDataAsync();
            MessageBus.Current.SendMessage("ClearUserRulesCache");
        }

        /// <summary>
        /// Resets the user and settings objects in memory and clears all saved data; node and group
        /// state are not touched.
        /// </summary>
        public async Task ClearAllState()
        {
            UserState = new UserState();
            SettingsState = new SettingsState();
            await _appDataStoreManager.ClearAllDataAsync();
        }

        /// <summary>
        /// Turns every group item into a ClashProxyModel and hands the list to the handler along
        /// with a callback for each result. The handler call is not awaited, and awaiting the
        /// completed task only lets the method be async.
        /// </summary>
        public async Task ProxiesDelayTest(bool blAll = true)
        {
            var list = GroupItems.Values.Select(item => item.ToClashProxyModel()).ToList();
            ClashApiHandler.Instance.ClashProxiesDelayTest(blAll, list, (ClashProxyModel item, string result) =>
            {
                // Results with no item or an empty string are skipped.
                if (item == null || StringEx.IsNullOrEmpty(result))
                {
                    return;
                }
                try
                {
                    using var jObj = JsonDocument.Parse(result);
                    var root = jObj.RootElement;
                    // For example, a result of {"delay":120} for node "A" publishes the tuple
                    // ("A", 120) and stores 120 as A's delay. A result without "delay" changes
                    // nothing.
                    if (root.TryGetProperty("delay", out var delayProp))
                    {
                        var delay = delayProp.GetInt32();
                        MessageBus.Current.SendMessage((item.Name, delay));
                        if (item.Name != null)
                        {
                            UpdateNodeDelay(item.Name, delay);
                        }
                    }
                }
                catch
                {
                    // ignored
                }
            });
            await Task.CompletedTask;
        }

        /// <summary>
        /// Makes one pass over the profile outbounds. It returns the servers referenced by
        /// selectors, every selector member tag in order (duplicates included), and the first
        /// selector's tag. Timing data for tags already in servers is carried over so a refresh
        /// keeps earlier delay results. AsObject throws if an element is not a JSON object;
        /// FetchSession catches that.
        /// </summary>
        private (Dictionary<string, GroupItem>, List<string>, string) ParseOutbounds(JsonArray outbounds, Dictionary<string, GroupItem> servers)
        {
            var serverList = new Dictionary<string, GroupItem>();
            var tmpServerList = new Dictionary<string, GroupItem>();
            var groupNode = new List<string>();
            string currentGroupName = string.Empty;
            string firstUrltestTag = string.Empty;

            for (int i = 0; i < outbounds.Count; i++)
            {
                var item = outbounds[i].AsObject();

                // Only the first selector's tag becomes the group name, but members of every
                // selector are appended to groupNode.
                if (item.ContainsKey("type") && item["type"].ToString() == "selector")
                {
                    if (item.ContainsKey("tag"))
                    {
                        string tag = item["tag"].ToString();
                        if (string.IsNullOrEmpty(currentGroupName))
                        {
                            currentGroupName = tag;
                        }
                    }
                    if (item.ContainsKey("outbounds") && item["outbounds"] is JsonArray)
                    {
                        foreach (var node in item["outbounds"].AsArray())
                        {
                            if (node != null)
                            {
                                groupNode.Add(node.ToString());
                            }
                        }
                    }
                }
                // Records urltest groups by tag; the general branch below then overwrites each
                // with an equal entry.
                if (item.ContainsKey("type") && item["type"].ToString() == "urltest")
                {
                    if (item.ContainsKey("tag"))
                    {
                        string tag = item["tag"].ToString();
                        if (string.IsNullOrEmpty(firstUrltestTag))
                        {
                            firstUrltestTag = tag;
                        }

                        long urlTestTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                        int urlTestDelay = 0;
                        // Known tags keep their previous test time and delay; new tags get the
                        // current time and delay 0.
                        if (servers.TryGetValue(tag, out var existingServer))
                        {
                            urlTestTime = existingServer.UrlTestTime;
                            urlTestDelay = existingServer.UrlTestDelay;
                        }

                        var server = new GroupItem
                        {
                            Tag = tag,
                            Type = "urltest",
                            UrlTestTime = urlTestTime,
                            UrlTestDelay = urlTestDelay,
                        };
                        tmpServerList[tag] = server;
                    }
                }
                // Every outbound that has both a type and a tag lands in tmpServerList, selectors
                // included, and a later duplicate tag overwrites the earlier one.
                if (item.ContainsKey("type") && item.ContainsKey("tag"))
                {
                    string type = item["type"].ToString();
                    string tag = item["tag"].ToString();
                    long urlTestTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                    int urlTestDelay = 0;
                    if (servers.TryGetValue(tag, out var existingServer))
                    {
                        urlTestTime = existingServer.UrlTestTime;
                        urlTestDelay = existingServer.UrlTestDelay;
                    }

                    var server = new GroupItem
                    {
                        Tag = tag,
                        Type = type,
                        UrlTestTime = urlTestTime,
                        UrlTestDelay = urlTestDelay,
                    };
                    tmpServerList[tag] = server;
                }
            }

            // Keeps only the entries that some selector lists. For example, outbounds [selector
            // "Proxy" → ["A","B","direct"], vmess "A", vless "B"] give serverList {A, B} and group
            // name "Proxy"; "direct" is dropped because it has no entry of its own.
            if (groupNode.Count > 0)
            {
                foreach (string tag in groupNode)
                {
                    if (tmpServerList.TryGetValue(tag, out var server))
                    {
                        serverList[tag] = server;
                    }
                }
            }

            return (serverList, groupNode, currentGroupName);
        }

        /// <summary>
        /// Writes the profile to ApplicationData\ObneRix\&lt;user SID&gt;.json, one file per
        /// Windows user, replacing any earlier file. The write runs on a thread-pool thread.
        /// </summary>
        private async Task<string> SaveProfile(string content)
        {
            string appDataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ObneRix");
            Directory.CreateDirectory(appDataDir);
            var userSid = ApiClient.GetWindowsUserSid();
            string filePath = Path.Combine(appDataDir, $"{userSid}.json");
            
            // Write file asynchronously
            await Task.Run(() => File.WriteAllText(filePath, content));
            
            // Verify file was written by checking existence and size with retry
            const int maxRetries = 50;
            // Checks up to 50 times, 100 ms apart (about five seconds), that the file exists and
            // is not empty. An IOException during the check counts as one failed attempt.
            for (int i = 0; i < maxRetries; i++)
            {
                try
                {
                    if (File.Exists(filePath) && new FileInfo(filePath).Length > 0)
                    {
                        return filePath;
                    }
                }
                catch (IOException)
                {
                    // File might be locked, continue retrying
                }
                await Task.Delay(100);
            }
            
            // If verification fails after retries, still return path but log warning
            _logger.LogWarning("Profile file write timeout: {Path}", filePath);
            // The path is returned even when the check never succeeds; FetchSession only tests
            // that the path is non-empty.
            return filePath;
        }

        /// <summary>
        /// Fetches session from API, updates user info, and saves profile file.
        /// </summary>
        /// <returns>FetchError indicating success or failure type</returns>
        public async Task<FetchError> FetchSession()
        {
            // Tries to take the lock without waiting; if another fetch holds it, waits up to 30
            // seconds. On timeout it returns Network before the try block, so the finally does not
            // release a lock this call never took.
            if (!await _fetchSessionLock.WaitAsync(0))
            {
                _logger.LogDebug("FetchSession already in progress, waiting...");
                if (!await _fetchSessionLock.WaitAsync(TimeSpan.FromSeconds(30)))
                {
                    _logger.LogError("FetchSession wait timeout");
                    return FetchError.Network;
                }
            }

            try
            {
                string region = GetSystemRegion();
                _logger.LogDebug("Fetching session for region: {Region}", region);
                // Run before the request so TemplateName matches the current region and core
                // version.
                UpdateTemplateName();

                ApiResponse<SessionInfoResponse> response;
                try
                {
                    response = await _apiClient.GetApiService().GetSession(region, TemplateName);

                    // Fallback to auto region if server returns 500 for non-auto region
                    if (!string.IsNullOrEmpty(region) && !region.Equals("auto", StringComparison.OrdinalIgnoreCase)
                        && (int?)response?.StatusCode >= 500)
                    {
                        _logger.LogWarning("Region {Region} returned 500, fallback to auto", region);
                        string fallbackTemplateName = string.Format(_templateNameFormat, CoreVersion, "auto");
                        response = await _apiClient.GetApiService().GetSession(null, fallbackTemplateName);
                    }
                }
                catch (HttpRequestException ex)
                {
                    _logger.LogError(ex, "FetchSession network request failed");
                    return FetchError.Network;
                }
                catch (TaskCanceledException ex)
                {
                    _logger.LogError(ex, "FetchSession request timeout");
                    return FetchError.Network;
                }

                // Success needs both a success status and a session in the body; anything else
                // goes to the 403 or status-code branches below.
                if (response.IsSuccessStatusCode && response?.Content?.Session != null)
                {
                    var sessionInfo = response.Content.Session;
                    if (sessionInfo != null)
                    {
                        _logger.LogDebug("Session fetched successfully");
                        // Awaited, so a failure to update or save the user info fails the fetch.
                        await UpdateUserInfo(sessionInfo.User, sessionInfo.Region ?? "");
                        // Both values are replaced on every successful fetch, even when the
                        // profile below fails to parse.
                        NodeTranslate = sessionInfo.NodeTranslate;
                        SupportRegion = sessionInfo.User?.SupportRegion;

                        string jsonContent = sessionInfo.Profile.ToString();
                        if (!string.IsNullOrEmpty(jsonContent))
                        {
                            try
                            {
                                using (var doc = JsonDocument.Parse(jsonContent))
                                {
                                    // A port is assigned once, from GetFreePort(9090), saved, and
                                    // pushed to the handler before the profile is rewritten with
                                    // it.
                                    if (ClashApiPort == 0)
                                    {
                                        await UpdateClashApiPort(ObneRix.Core.Common.Utils.GetFreePort(9090));
                                        ClashApiHandler.Instance.UpdateApiUrl(ClashApiPort);
                                    }
                                    // If UpdateConfig returns null, nothing is saved and
                                    // ConfigFilePath keeps its earlier value.
                                    string updatedJson = ObneRix.Business.Utils.ProfileUtils.UpdateConfig(doc, ClashApiPort);
                                    if (updatedJson != null)
                                    {
                                        ConfigFilePath = await SaveProfile(updatedJson);
                                        _logger.LogDebug("Profile saved: {Path}", ConfigFilePath);
                                    }

                                    // Outbounds are read from the original document, not from the
                                    // rewritten JSON.
                                    var root = doc.RootElement;
                                    if (root.TryGetProperty("outbounds", out var outboundsElement) && outboundsElement.ValueKind == JsonValueKind.Array)
                                    {
                                        var nodeArray = JsonArray.Create(outboundsElement);
                                        // An empty outbounds array aborts with InvalidData, even
                                        // though the profile file has already been saved.
                                        if (nodeArray.Count == 0)
                                        {
                                            _logger.LogError("FetchSession failed: outbounds array is empty");
                                            return FetchError.InvalidData;
                                        }

                                        // The current GroupItems are passed in so delay results
                                        // survive the refresh.
                                        var (serverList, groupNodes, currentGroupName) = ParseOutbounds(nodeArray, GroupItems);

                                        if (serverList.Count > 0 && groupNodes.Count > 0)
                                        {
                                            // A tag listed by two selectors is kept once.
                                            var filteredGroupItems = groupNodes
                                                .Where(tag => serverList.TryGetValue(tag, out _))
                                                .Distinct()
                                                .ToDictionary(tag => tag, tag => serverList[tag]);

                                            // Group items and the current group are replaced only
                                            // when at least one listed tag matched; otherwise the
                                            // old items stay.
                                            if (filteredGroupItems.Count > 0)
                                            {
                                                UpdateGroupItems(filteredGroupItems);
                                                if (!string.IsNullOrEmpty(currentGroupName))
                                                {
                                                    UpdateCurrentGroup(currentGroupName);
                                                }
                                            }
                                            else
                                            {
                                                _logger.LogWarning("No valid group items found in profile");
                                            }
                                        }
                                        else
                                        {
                                            _logger.LogWarning("No servers found in profile outbounds");
                                        }
                                    }
                                    else
                                    {
                                        _logger.LogWarning("Profile missing or invalid outbounds property");
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                _logger.LogError(ex, "Failed to parse profile JSON");
                            }
                        }
                        else
                        {
                            _logger.LogWarning("Profile content is empty");
                        }
                    }
                    else
                    {
                        _logger.LogWarning("Session is null");
                    }
                }
                else if (response?.Content?.Error != null && response.Content.Error.Code == (int)HttpStatusCode.Forbidden)
                {
                    _logger.LogWarning("Session fetch failed: 403 {Message}", response.Content.Error.Message);
                    MessageBus.Current.SendMessage("NavigateToLanding");
                }
                else
                {
                    // A missing response maps to status 0. Status 500 and above is Server;
                    // anything else, such as 404 or 0, is Network.
                    int statusCode = (int?)response?.StatusCode ?? 0;
                    _logger.LogError("FetchSession failed: StatusCode={StatusCode}", statusCode);
                    if (statusCode >= 500)
                        return FetchError.Server;
                    return FetchError.Network;
                }

                // The path may come from an earlier fetch, so this check only fails when no
                // profile has been saved since startup.
                if (string.IsNullOrEmpty(ConfigFilePath))
                {
                    _logger.LogError("FetchSession failed: ConfigFilePath not set");
                    return FetchError.InvalidData;
                }

                _logger.LogInformation("FetchSession completed: {Path}", ConfigFilePath);
                return FetchError.None;
            }
            catch (HttpRequestException ex)
            {
                _logger.LogError(ex, "FetchSession network error");
                return FetchError.Network;
            }
            catch (JsonException ex)
            {
                _logger.LogError(ex, "FetchSession JSON parse error");
                return FetchError.InvalidData;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "FetchSession unexpected error");
                return FetchError.Network;
            }
            finally
            {
                // Reached only after the lock was acquired, because the timeout return comes
                // before the try block.
                _fetchSessionLock.Release();
            }
        }

        /// <summary>
        /// One permit with a maximum of one allows a single FetchSession at a time; as a field
        /// initializer it exists from construction onward.
        /// </summary>
        private readonly SemaphoreSlim _fetchSessionLock = new(1, 1);
    }
}
