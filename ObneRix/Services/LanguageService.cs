using System.Globalization;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using ObneRix.Core.Resx;
using ObneRix.Store;

namespace ObneRix.Services;

/// <summary>
/// Process-wide singleton that sets the thread and default cultures, saves nothing itself and
/// pushes each change to subscribers of LanguageChanged.
/// </summary>
public class LanguageService
{
    private static LanguageService? _instance;
    private static readonly object _lock = new object();

    public static LanguageService Instance
    {
        get
        {
            if (_instance == null)
            {
                lock (_lock)
                {
                    // Second null check inside the lock so two threads racing past the first check
                    // build only one instance.
                    if (_instance == null)
                    {
                        try
                        {
                            // If normal construction throws, a fallback instance on the invariant
                            // culture is used so the getter still returns an instance.
                            _instance = new LanguageService();
                        }
                        catch
                        {
                            // 如果初始化失败，创建一个基础的实例作为后备
                            _instance = new LanguageService(fallbackMode: true);
                        }
                    }
                }
            }
            return _instance;
        }
    }

    private readonly Subject<CultureInfo> _languageChanged = new();

    public static readonly Dictionary<string, string> SupportedLanguages = new()
    {
        {"en", "English"},
        {"zh-Hans", "简体中文"},
        {"zh-Hant", "繁體中文"},
        {"ar", "العربية" },
        {"es", "Español" },
        {"fr", "Français" },
        {"hi", "हिन्दी"},
        {"ja", "日本語"},
        {"ru", "Русский"}
    };

    /// <summary>
    /// Fallback mode skips the saved-language lookup and any exception is swallowed, so
    /// construction cannot fail here.
    /// </summary>
    private LanguageService(bool fallbackMode = false)
    {
        // 如果是后备模式，使用最简化的初始化
        if (fallbackMode)
        {
            try
            {
                // 设置为默认文化，不依赖资源文件
                Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                // 确保资源管理器也使用默认文化
                IxtalioUI.Culture = CultureInfo.InvariantCulture;
            }
            catch
            {
                // 静默处理异常以确保应用程序能够启动
            }
            return;
        }

        // 正常初始化流程
        InitializeSystemLanguage();
    }

    /// <summary>
    /// 初始化系统语言设置
    /// </summary>
    private void InitializeSystemLanguage()
    {
        // 首先从存储中获取保存的语言
        string? savedLanguage = null;

        // 获取保存的语言（同步方式）
        Task.Run(async () => { savedLanguage = await GetSavedLanguage(); }).Wait();

        // A saved code not among the supported keys is ignored and the system language is detected
        // instead.
        if (!string.IsNullOrEmpty(savedLanguage) && SupportedLanguages.ContainsKey(savedLanguage))
        {
            // 如果有保存的语言，使用保存的语言
            ChangeLanguage(savedLanguage);
        }
        else
        {
            // 如果没有保存的语言，检测系统语言
            string systemLanguage = DetectSystemLanguage();
            ChangeLanguage(systemLanguage);
        }

        // Reads back the thread UI culture that ChangeLanguage just set, so the resource culture
        // matches it.
        IxtalioUI.Culture = CurrentCulture;
    }
    /// <summary>
    /// 检测系统语言
    /// </summary>
    /// <returns>支持的语言代码</returns>
    public static string DetectSystemLanguage()
    {
        // Reads the current UI culture, so the result depends on the thread that calls it.
        var systemCulture = CultureInfo.CurrentUICulture;

        // 获取语言代码
        string languageCode = systemCulture.TwoLetterISOLanguageName.ToLower();

        // 处理中文的特殊情况
        if (systemCulture.Name.StartsWith("zh"))
        {
            // Chinese is matched by script or region before the two-letter code, because "zh"
            // alone cannot tell simplified from traditional.
            if (systemCulture.Name == "zh-CN" || systemCulture.Name == "zh-Hans" || systemCulture.Name == "zh-CHS")
            {
                return "zh-Hans";  // 简体中文
            }
            else if (systemCulture.Name == "zh-TW" || systemCulture.Name == "zh-Hant" ||
                     systemCulture.Name == "zh-CHT" || systemCulture.Name == "zh-HK" || systemCulture.Name == "zh-MO")
            {
                return "zh-Hant";  // 繁体中文
            }
            else
            {
                // 其他中文变体默认使用简体中文
                return "zh-Hans";
            }
        }

        // 将系统语言映射到支持的语言列表
        return languageCode switch
        {
            "ar" => "ar",
            "es" => "es",
            "fr" => "fr",
            "hi" => "hi",
            "ja" => "ja",
            "ru" => "ru",
            _ => "en" // 默认英文
        };
    }

    public IObservable<CultureInfo> LanguageChanged => _languageChanged;

    /// <summary>
    /// Returns "en" when settings are null or reading fails, so a broken store falls back to
    /// English rather than the system language.
    /// </summary>
    private async Task<string?> GetSavedLanguage()
    {
        try
        {
            var settings = await AppDataStoreManager.Instance.GetSettingsStateAsync();
            return settings != null ? settings.Language : "en";
        }
        catch
        {
            return "en";
        }
    }

    private async Task SaveLanguageAsync(string languageCode)
    {
        try
        {
            var settings = await AppDataStoreManager.Instance.GetSettingsStateAsync();
            // Nothing is written when no settings state exists yet.
            if (settings != null)
            {
                await AppDataStoreManager.Instance.SaveLanguageAsync(languageCode);
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Unknown codes become "en"; for example "de" switches to English, not German.
    /// </summary>
    public void ChangeLanguage(string cultureName)
    {
        // 检查是否是支持的语言
        if (!SupportedLanguages.ContainsKey(cultureName))
        {
            cultureName = "en"; // 默认使用英文
        }

        var culture = new CultureInfo(cultureName);
        Thread.CurrentThread.CurrentUICulture = culture;
        Thread.CurrentThread.CurrentCulture = culture;
        // The default cultures are set as well so threads created later also pick up the language,
        // not only the calling thread.
        CultureInfo.DefaultThreadCurrentUICulture = culture;
        CultureInfo.DefaultThreadCurrentCulture = culture;

        IxtalioUI.Culture = culture;
        // Subscribers are notified only after every culture and the resource culture have been
        // updated.
        _languageChanged.OnNext(culture);
    }

    /// <summary>
    /// 获取当前文化设置
    /// </summary>
    public CultureInfo CurrentCulture
    {
        get
        {
            try
            {
                return Thread.CurrentThread.CurrentUICulture ?? CultureInfo.InvariantCulture;
            }
            catch
            {
                return CultureInfo.InvariantCulture;
            }
        }
    }

    /// <summary>
    /// 获取当前语言代码
    /// </summary>
    public string CurrentLanguageCode
    {
        get
        {
            try
            {
                var culture = CurrentCulture;
                // 如果当前语言在支持列表中，则返回它
                if (SupportedLanguages.ContainsKey(culture.Name))
                {
                    return culture.Name;
                }

                // 检查两字母语言代码
                var twoLetterCode = culture.TwoLetterISOLanguageName.ToLower();
                if (SupportedLanguages.ContainsKey(twoLetterCode))
                {
                    return twoLetterCode;
                }

                // 默认返回英文
                return "en";
            }
            catch
            {
                return "en";
            }
        }
    }

    /// <summary>
    /// 获取本地化字符串
    /// </summary>
    /// <param name="key">资源键</param>
    /// <returns>本地化字符串，如果未找到则返回键名</returns>
    public string GetString(string key)
    {
        try
        {
            // A null or empty key gives an empty string, while a missing key gives the key itself.
            if (string.IsNullOrEmpty(key))
                return string.Empty;

            // 从资源管理器中获取字符串
            return IxtalioUI.ResourceManager?.GetString(key, CurrentCulture) ?? key;
        }
        catch
        {
            // 如果出现异常，返回键名作为后备
            return key;
        }
    }


}
