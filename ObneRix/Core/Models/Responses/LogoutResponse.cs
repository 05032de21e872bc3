using System.Text.Json.Serialization;

namespace ObneRix.Core.Models.Responses;

/// <summary>
/// Answer to a logout; only the error object.
/// </summary>
public class LogoutResponse : BaseResponse
{}
