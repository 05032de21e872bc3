/*
 * Editor view for a rule's outbound choice: buttons set the view model's outbound type to Direct,
 * Reject or Proxy, and check icons show which is chosen. While the view is active, it subscribes
 * to the view model's OutboundType and updates the icons on each change. ViewModel is held in an
 * Avalonia property, separate from the DataContext pulled from the service container.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using ObneRix.Desktop.ViewModels.Rules;
using Microsoft.Extensions.DependencyInjection;
using ReactiveUI;

namespace ObneRix.Desktop.Views.Rules
{
    public partial class RuleEditView : UserControl, IViewFor<RuleEditViewModel>
    {
        /// <summary>
        /// Backing store for ViewModel, so the value takes part in Avalonia's property system.
        /// </summary>
        public static readonly AvaloniaProperty ViewModelProperty =
            AvaloniaProperty.Register<RuleEditView, RuleEditViewModel?>(nameof(ViewModel));

        public RuleEditViewModel? ViewModel
        {
            get
            {
                return (RuleEditViewModel?)GetValue(ViewModelProperty);
            }
            set
            {
                SetValue(ViewModelProperty, value);
            }
        }

        /// <summary>
        /// ReactiveUI's untyped access; a non-null value that is not a RuleEditViewModel makes the
        /// cast throw.
        /// </summary>
        object? IViewFor.ViewModel
        {
            get
            {
                return ViewModel;
            }
            set
            {
                ViewModel = (RuleEditViewModel?)value;
            }
        }

        public RuleEditView()
        {
            InitializeComponent();
            DataContext = App.Services.GetService<RuleEditViewModel>();
            this.WhenActivated(disposables =>
            {
                // When ViewModel is null at activation, no subscription is made and the icons keep
                // their markup state.
                if (ViewModel != null)
                {
                    // Passing the subscription to disposables ends it when the view deactivates.
                    disposables(ViewModel.WhenAnyValue(x => x.OutboundType).Subscribe(UpdateCheckIcons));
                    UpdateCheckIcons(ViewModel.OutboundType);
                }
            });
        }

        private void UpdateCheckIcons(RuleOutboundType type)
        {
            // The icons are looked up by name in the markup; any that are not found are skipped.
            Control? directIcon = this.FindControl<Control>("DirectCheckIcon");
            Control? rejectIcon = this.FindControl<Control>("RejectCheckIcon");
            if (directIcon != null)
            {
                // Proxy matches neither check, so both icons are hidden.
                directIcon.IsVisible = type == RuleOutboundType.Direct;
            }

            if (rejectIcon != null)
            {
                rejectIcon.IsVisible = type == RuleOutboundType.Reject;
            }
        }

        private void OnDirectClicked(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.SelectOutboundType(RuleOutboundType.Direct);
            }
        }

        private void OnRejectClicked(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.SelectOutboundType(RuleOutboundType.Reject);
            }
        }

        private void OnProxyServerClicked(object? sender, RoutedEventArgs e)
        {
            // The button's Tag must be a string naming the proxy server; otherwise the click does
            // nothing.
            if (sender is Button button && button.Tag is string tag && ViewModel != null)
            {
                ViewModel.SelectOutboundType(RuleOutboundType.Proxy);
                ViewModel.SelectProxyServer(tag);
            }
        }
    }
}
