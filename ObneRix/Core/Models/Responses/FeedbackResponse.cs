using System.Text.Json.Serialization;

namespace ObneRix.Core.Models.Responses;

/// <summary>
/// Answer to a feedback ticket; only the error object.
/// </summary>
public class FeedbackResponse : BaseResponse
{}
