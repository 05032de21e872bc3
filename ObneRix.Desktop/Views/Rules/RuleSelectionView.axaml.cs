/*
 * Shows a two-tab rule list (tab index 0 or 1) that loads more items as the user scrolls. The
 * constructor takes its DataContext from the app's service container and, on each activation,
 * hooks the scroll viewer's ScrollChanged event, unhooking it on deactivation. Tab clicks set the
 * tab index and scroll back to the top, while scrolling near the bottom asks the view model to
 * load more.
 */
using System;
using System.Reactive.Disposables;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia;
using ReactiveUI;
using ObneRix.Desktop.ViewModels.Rules;
using Microsoft.Extensions.DependencyInjection;
using Serilog;

namespace ObneRix.Desktop.Views.Rules;

public partial class RuleSelectionView : UserControl, IViewFor<RuleSelectionViewModel>
{
    /// <summary>
    /// Registered one-way so that ViewModel is read through GetValue; it is kept apart from
    /// DataContext.
    /// </summary>
    public static readonly AvaloniaProperty ViewModelProperty =
        AvaloniaProperty.Register<RuleSelectionView, RuleSelectionViewModel>(nameof(ViewModel), defaultBindingMode: BindingMode.OneWay);

    public RuleSelectionViewModel ViewModel
    {
        get => (RuleSelectionViewModel)GetValue(ViewModelProperty);
        set => SetValue(ViewModelProperty, value);
    }

    /// <summary>
    /// Untyped IViewFor access, where assigning any other type throws an InvalidCastException from
    /// the cast.
    /// </summary>
    object IViewFor.ViewModel
    {
        get => ViewModel;
        set => ViewModel = (RuleSelectionViewModel)value;
    }

    public RuleSelectionView()
    {
        InitializeComponent();
        DataContext = App.Services.GetService<RuleSelectionViewModel>();

        this.WhenActivated(d =>
        {
            // Подписываемся на события прокрутки
            var scrollViewer = this.FindControl<ScrollViewer>("RuleScrollViewer");
            if (scrollViewer != null)
            {
                scrollViewer.ScrollChanged += OnScrollChanged;
                // Detaching on deactivation keeps repeated activations from stacking duplicate
                // handlers.
                d(Disposable.Create(() => scrollViewer.ScrollChanged -= OnScrollChanged));
            }
        });
    }

    private void OnGeoSiteTabClick(object? sender, RoutedEventArgs e)
    {
        if (ViewModel != null)
        {
            ViewModel.SelectedTabIndex = 0;
            // Each new tab's list starts from the top.
            ScrollToTop();
        }
    }

    private void OnGeoIPTabClick(object? sender, RoutedEventArgs e)
    {
        if (ViewModel != null)
        {
            ViewModel.SelectedTabIndex = 1;
            ScrollToTop();
        }
    }

    private void ScrollToTop()
    {
        var scrollViewer = this.FindControl<ScrollViewer>("RuleScrollViewer");
        scrollViewer?.ScrollToHome();
    }

    /// <summary>
    /// The handler is async void, so the try/catch logs failures that would otherwise be rethrown
    /// on the UI synchronization context.
    /// </summary>
    private async void OnScrollChanged(object? sender, ScrollChangedEventArgs e)
    {
        try
        {
            if (sender is ScrollViewer scrollViewer && ViewModel != null)
            {
                // For example, offset 500, viewport 400 and extent 1000 give 900 >= 900, so a load
                // starts, but offset 499 does not; no load starts while IsLoadingMore is true.
                var scrollY = scrollViewer.Offset.Y;
                var viewportHeight = scrollViewer.Viewport.Height;
                var extentHeight = scrollViewer.Extent.Height;

                // Проверяем, нужно ли загружать еще (когда осталось 100 пикселей до конца)
                if (scrollY + viewportHeight >= extentHeight - 100 && !ViewModel.IsLoadingMore)
                {
                    await ViewModel.LoadMoreAsync();
                }
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Error in OnScrollChanged");
        }
    }
}
