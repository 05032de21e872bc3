using System.Text.Json.Serialization;
using ObneRix.Core.Models;

namespace ObneRix.Store;

[JsonSourceGenerationOptions(WriteIndented = true, PropertyNameCaseInsensitive = true, DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull)]
[JsonSerializable(typeof(UserState))]
[JsonSerializable(typeof(SettingsState))]
[JsonSerializable(typeof(ProxyState))]
[JsonSerializable(typeof(string))]
internal partial class AppDataJsonContext : JsonSerializerContext
{
}
