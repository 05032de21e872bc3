using System.Text.Json.Serialization;

namespace ObneRix.Core.Models.Responses;

/// <summary>
/// Answer to a password change; only the error object.
/// </summary>
public class ChangePasswordResponse : BaseResponse
{}
