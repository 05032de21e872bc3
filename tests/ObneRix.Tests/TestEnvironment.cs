using System.Runtime.CompilerServices;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ObneRix.Tests;

/// <summary>
/// Points the application data folder at a fresh temporary folder before any test runs, so the
/// state files the program writes never touch the user's own, and picks the language as the
/// program does.
/// </summary>
internal static class TestEnvironment
{
    public static readonly string AppDataRoot = Path.Combine(Path.GetTempPath(), "obnerix-tests-" + Guid.NewGuid().ToString("N"));

    [ModuleInitializer]
    internal static void Initialize()
    {
        Directory.CreateDirectory(AppDataRoot);
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", AppDataRoot);
        // As at the program's start: the language service sets the culture the API client sends.
        _ = ObneRix.Services.LanguageService.Instance;
    }

    public static string StateFile(string name) => Path.Combine(AppDataRoot, "ObneRix", name);
}
