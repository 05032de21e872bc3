namespace ObneRix.Desktop.Services;

/// <summary>
/// The local store of the user's routing rules.
/// </summary>
public class MyRulesDbService
{
    public Task ClearAllRulesAsync() => Task.CompletedTask;
}
