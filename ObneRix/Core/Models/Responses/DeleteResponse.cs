using System.Text.Json.Serialization;

namespace ObneRix.Core.Models.Responses;

/// <summary>
/// Answer to either step of the account deletion; only the error object.
/// </summary>
public class DeleteResponse : BaseResponse
{}
