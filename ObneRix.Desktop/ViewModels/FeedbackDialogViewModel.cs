using System.Reactive;
using Microsoft.Extensions.Logging;
using ObneRix.Api;
using ObneRix.Core.Common;
using ObneRix.Core.Resx;
using ReactiveUI;
using Ursa.Controls;

namespace ObneRix.Desktop.ViewModels;

/// <summary>
/// Backs the feedback dialog of the Help screen: sends the text through SubmitFeedback.
/// RequestClose is raised with true once the server has taken it.
/// </summary>
public class FeedbackDialogViewModel : ViewModelBase
{
    /// <summary>
    /// The longest feedback text sent.
    /// </summary>
    public const int MaxLength = 500;

    private readonly ILogger<FeedbackDialogViewModel> _logger;
    private readonly ApiClient _apiClient;
    private readonly ObservableAsPropertyHelper<bool> _canSubmit;

    private string _feedbackText = string.Empty;
    public string FeedbackText
    {
        get => _feedbackText;
        set
        {
            this.RaiseAndSetIfChanged(ref _feedbackText, value);
            this.RaisePropertyChanged(nameof(ValidationMessage));
            this.RaisePropertyChanged(nameof(IsValid));
        }
    }

    private bool _isSubmitting;
    public bool IsSubmitting
    {
        get => _isSubmitting;
        set => this.RaiseAndSetIfChanged(ref _isSubmitting, value);
    }

    /// <summary>
    /// The length of the text against the limit.
    /// </summary>
    public string ValidationMessage => $"{FeedbackText?.Length ?? 0}/{MaxLength}";

    /// <summary>
    /// False once the text is longer than the limit.
    /// </summary>
    public bool IsValid => (FeedbackText?.Length ?? 0) <= MaxLength;

    /// <summary>
    /// True for a text that is not blank and within the limit.
    /// </summary>
    public bool CanSubmit => _canSubmit.Value;

    public ReactiveCommand<Unit, Unit> SubmitFeedbackCommand { get; }

    public event Action<bool>? RequestClose;

    public FeedbackDialogViewModel(ILogger<FeedbackDialogViewModel> logger, ApiClient apiClient)
    {
        _logger = logger;
        _apiClient = apiClient;

        var canSubmit = this.WhenAnyValue(x => x.FeedbackText,
            text => !string.IsNullOrWhiteSpace(text) && text.Length <= MaxLength);
        _canSubmit = canSubmit.ToProperty(this, x => x.CanSubmit);

        SubmitFeedbackCommand = ReactiveCommand.CreateFromTask(SubmitFeedbackAsync, canSubmit);
    }

    private async Task SubmitFeedbackAsync()
    {
        IsSubmitting = true;
        try
        {
            var response = await _apiClient.GetApiService().SubmitFeedback(new FeedbackRequest { Message = FeedbackText });

            if (response.IsSuccessStatusCode && response.Content?.Error?.Code == 0)
            {
                await MessageBox.ShowAsync(IxtalioUI.FeedbackSubmitSuccess, IxtalioUI.SuccessTitle, MessageBoxIcon.Success);
                RequestClose?.Invoke(true);
            }
            else
            {
                var errorMessage = ServerErrorTranslator.Translate(response.Content?.Error?.Message);
                await MessageBox.ShowAsync(errorMessage, IxtalioUI.ErrorTitle, MessageBoxIcon.Error);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to send feedback");
            await MessageBox.ShowAsync(IxtalioUI.SendingFeedbackFailed, IxtalioUI.ErrorTitle, MessageBoxIcon.Error);
        }
        finally
        {
            IsSubmitting = false;
        }
    }
}
