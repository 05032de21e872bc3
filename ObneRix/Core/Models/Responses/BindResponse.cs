using System.Text.Json.Serialization;

namespace ObneRix.Core.Models.Responses;

/// <summary>
/// Answer to binding an e-mail address; only the error object.
/// </summary>
public class BindResponse : BaseResponse
{}
