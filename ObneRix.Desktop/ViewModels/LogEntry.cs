/*
 * Holds one log line as timestamp, level and message strings, plus the full line.
 */
namespace ObneRix.Desktop.ViewModels;

public class LogEntry
{
    public string Timestamp { get; set; } = string.Empty;
    public string Level { get; set; } = string.Empty;
    public string Message { get; set; } = string.Empty;
    public string FullLine { get; set; } = string.Empty;
}
