using System.Collections.ObjectModel;
using System.Reactive;
using System.Reactive.Disposables;
using Microsoft.Extensions.Logging;
using ObneRix.Api;
using ObneRix.Core.Models.Responses;
using ObneRix.Core.Resx;
using ReactiveUI;
using Ursa.Controls;

namespace ObneRix.Desktop.ViewModels;

/// <summary>
/// The subscription plans screen: the plans from the server, one of them selected. There is no
/// billing here, so subscribing only says that the purchase is not available.
/// </summary>
public class PlanViewModel : ViewModelBase, IRoutableViewModel
{
    private readonly ILogger<PlanViewModel> _logger;
    private readonly ApiClient _apiClient;

    public string UrlPathSegment => "plan";
    public IScreen HostScreen { get; }

    public ObservableCollection<PlanItemViewModel> Plans { get; } = new();

    public ReactiveCommand<PlanItemViewModel, Unit> SelectPlanCommand { get; }
    public ReactiveCommand<Unit, Unit> SubscribeCommand { get; }
    public ReactiveCommand<Unit, Unit> OpenTermsOfServiceCommand { get; }
    public ReactiveCommand<Unit, Unit> OpenPrivacyPolicyCommand { get; }
    public ReactiveCommand<Unit, Unit> OpenRefundPolicyCommand { get; }

    public PlanViewModel(IScreen hostScreen, ILogger<PlanViewModel> logger, ApiClient apiClient)
    {
        HostScreen = hostScreen;
        _logger = logger;
        _apiClient = apiClient;

        SelectPlanCommand = ReactiveCommand.Create<PlanItemViewModel>(SelectPlan);
        SubscribeCommand = ReactiveCommand.CreateFromTask(async () =>
        {
            await MessageBox.ShowAsync(IxtalioUI.SubscriptionNotAvailable, IxtalioUI.SubscriptionTitle, MessageBoxIcon.Warning);
        });
        OpenTermsOfServiceCommand = ReactiveCommand.Create(() => OpenUrl("https://docs.vendor.example/legal/terms-of-use"));
        OpenPrivacyPolicyCommand = ReactiveCommand.Create(() => OpenUrl("https://docs.vendor.example/legal/privacy-policy"));
        OpenRefundPolicyCommand = ReactiveCommand.Create(() => OpenUrl("https://docs.vendor.example/legal/refund-policy"));

        this.WhenActivated((CompositeDisposable disposables) => { _ = LoadPlansAsync(); });
    }

    /// <summary>
    /// Fills the list from the GetPlanList API and selects the first plan.
    /// </summary>
    public async Task LoadPlansAsync()
    {
        try
        {
            var response = await _apiClient.GetApiService().GetPlanList();
            if (response.IsSuccessStatusCode && response.Content?.Error?.Code == 0)
            {
                Plans.Clear();
                foreach (var plan in response.Content.Plans)
                    Plans.Add(new PlanItemViewModel(plan));
                if (Plans.Count > 0)
                    SelectPlan(Plans[0]);
            }
            else
            {
                _logger.LogError("Failed to load plans: {Message}", response.Content?.Error?.Message);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to load plans");
        }
    }

    private void SelectPlan(PlanItemViewModel selected)
    {
        foreach (var plan in Plans)
            plan.IsSelected = plan == selected;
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

/// <summary>
/// One plan of the list, and whether it is the selected one.
/// </summary>
public class PlanItemViewModel : ReactiveObject
{
    public PlanItem Plan { get; }

    public string Name => Plan.Name;
    public string? Description => Plan.Description;
    public string? Badge => Plan.Badge;

    private bool _isSelected;
    public bool IsSelected
    {
        get => _isSelected;
        set => this.RaiseAndSetIfChanged(ref _isSelected, value);
    }

    public PlanItemViewModel(PlanItem plan)
    {
        Plan = plan;
    }
}
