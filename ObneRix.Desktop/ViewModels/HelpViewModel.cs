using System.Reactive;
using Microsoft.Extensions.Logging;
using ReactiveUI;

namespace ObneRix.Desktop.ViewModels;

/// <summary>
/// The Help screen: each entry opens its page in the browser. Its view opens the feedback dialog.
/// </summary>
public class HelpViewModel : ViewModelBase, IRoutableViewModel
{
    private readonly ILogger<HelpViewModel> _logger;

    public string UrlPathSegment => "help";
    public IScreen HostScreen { get; }

    public ReactiveCommand<Unit, Unit> OpenHelpCenterCommand { get; }
    public ReactiveCommand<Unit, Unit> RequestRefundCommand { get; }
    public ReactiveCommand<Unit, Unit> ContactSupportCommand { get; }
    public ReactiveCommand<Unit, Unit> OpenFaqCommand { get; }
    public ReactiveCommand<Unit, Unit> MissingPurchaseCommand { get; }
    public ReactiveCommand<Unit, Unit> CancelSubscriptionCommand { get; }
    public ReactiveCommand<Unit, Unit> OpenTermsOfUseCommand { get; }
    public ReactiveCommand<Unit, Unit> OpenPrivacyPolicyCommand { get; }

    public HelpViewModel(IScreen hostScreen, ILogger<HelpViewModel> logger)
    {
        HostScreen = hostScreen;
        _logger = logger;

        OpenHelpCenterCommand = ReactiveCommand.Create(() => OpenUrl("https://docs.vendor.example/help"));
        RequestRefundCommand = ReactiveCommand.Create(() => OpenUrl("https://docs.vendor.example/help/refund"));
        ContactSupportCommand = ReactiveCommand.Create(() => OpenUrl("https://docs.vendor.example/help/contact"));
        OpenFaqCommand = ReactiveCommand.Create(() => OpenUrl("https://docs.vendor.example/help/faq"));
        MissingPurchaseCommand = ReactiveCommand.Create(() => OpenUrl("https://docs.vendor.example/help/missing-purchase"));
        CancelSubscriptionCommand = ReactiveCommand.Create(() => OpenUrl("https://docs.vendor.example/help/cancel-subscription"));
        OpenTermsOfUseCommand = ReactiveCommand.Create(() => OpenUrl("https://docs.vendor.example/legal/terms-of-use"));
        OpenPrivacyPolicyCommand = ReactiveCommand.Create(() => OpenUrl("https://docs.vendor.example/legal/privacy-policy"));
    }

    private void OpenUrl(string url)
    {
        try
        {
            Core.Common.Utils.OpenUrl(url);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to open URL: {Url}", url);
        }
    }
}
