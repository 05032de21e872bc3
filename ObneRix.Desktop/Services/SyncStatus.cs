namespace ObneRix.Desktop.Services;

/// <summary>
/// Where a locally stored rule stands against the server: in step, or waiting to be added,
/// changed or removed there.
/// </summary>
public enum SyncStatus
{
    Synced = 0,
    PendingAdd = 1,
    PendingUpdate = 2,
    PendingDelete = 3
}
