/*
 * Code-behind for a rules list. It takes its DataContext from the app's service container and
 * handles each row's move-up, move-down and delete buttons. Each handler reads the rule id from
 * the clicked button's Tag and looks that rule up in the view model's Rules collection. It then
 * calls MoveRule with the neighbouring index, or, after a warning confirmation, DeleteRuleAsync.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using ObneRix.Core.Resx;
using ObneRix.Desktop.ViewModels.Rules;
using Microsoft.Extensions.DependencyInjection;
using ReactiveUI;
using Serilog;
using System;
using System.Linq;
using Ursa.Controls;

namespace ObneRix.Desktop.Views.Rules;

public partial class RuleListView : UserControl, IViewFor<RuleListViewModel>, IActivatableView
{
    public static readonly AvaloniaProperty ViewModelProperty =
        AvaloniaProperty.Register<RuleListView, RuleListViewModel?>(nameof(ViewModel));

    public RuleListView()
    {
        InitializeComponent();
        // The handlers below read the ViewModel property, not DataContext, and do nothing while it
        // is null.
        DataContext = App.Services.GetService<RuleListViewModel>();
    }

    public RuleListViewModel? ViewModel
    {
        get => (RuleListViewModel?)GetValue(ViewModelProperty);
        set => SetValue(ViewModelProperty, value);
    }

    object? IViewFor.ViewModel
    {
        get => ViewModel;
        set => ViewModel = (RuleListViewModel?)value;
    }

    #region 操作按钮事件

    private void OnMoveUpClick(object? sender, RoutedEventArgs e)
    {
        if (sender is Button { Tag: int ruleId } && ViewModel != null)
        {
            // The event is marked handled once a tagged button and a view model are present, even
            // if no rule with that id is found.
            e.Handled = true;
            var rule = ViewModel.Rules.FirstOrDefault(r => r.Id == ruleId);
            if (rule != null)
            {
                var index = ViewModel.Rules.IndexOf(rule);
                // The first row (index 0) has nothing above it, so it stays in place.
                if (index > 0)
                {
                    ViewModel.MoveRule(index, index - 1);
                }
            }
        }
    }

    private void OnMoveDownClick(object? sender, RoutedEventArgs e)
    {
        if (sender is Button { Tag: int ruleId } && ViewModel != null)
        {
            e.Handled = true;
            var rule = ViewModel.Rules.FirstOrDefault(r => r.Id == ruleId);
            if (rule != null)
            {
                var index = ViewModel.Rules.IndexOf(rule);
                // With 5 rules, index 4 is the last one and is not moved.
                if (index < ViewModel.Rules.Count - 1)
                {
                    ViewModel.MoveRule(index, index + 1);
                }
            }
        }
    }

    /// <summary>
    /// This handler is async void, so failures from the dialog or the delete are caught and logged
    /// here.
    /// </summary>
    private async void OnDeleteClick(object? sender, RoutedEventArgs e)
    {
        try
        {
            if (sender is Button { Tag: int ruleId } && ViewModel != null)
            {
                e.Handled = true;
                var rule = ViewModel.Rules.FirstOrDefault(r => r.Id == ruleId);
                if (rule != null)
                {
                    var result = await MessageBox.ShowAsync(
                        string.Format(IxtalioUI.RuleDeleteConfirmMessage, rule.Name),
                        IxtalioUI.RuleDeleteConfirmTitle,
                        MessageBoxIcon.Warning,
                        MessageBoxButton.OKCancel);

                    // Only OK deletes; any other result leaves the list unchanged.
                    if (result == MessageBoxResult.OK)
                    {
                        await ViewModel.DeleteRuleAsync(ruleId);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Error in OnDeleteClick");
        }
    }

    #endregion
}
