using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Platform.Storage;
using Avalonia.ReactiveUI;
using Avalonia.Threading;
using ObneRix.Core.Resx;
using ObneRix.Desktop.Services;
using ObneRix.Desktop.ViewModels;
using Microsoft.Extensions.DependencyInjection;
using ReactiveUI;
using System;

namespace ObneRix.Desktop.Views;

/// <summary>
/// The log viewer window.
/// </summary>
public partial class LogViewerWindow : ReactiveWindow<LogViewerViewModel>
{
	private ScrollViewer? _scrollViewer;

	/// <summary>
	/// Initializes a new instance of the <see cref="LogViewerWindow"/> class.
	/// </summary>
	public LogViewerWindow()
	{
		InitializeComponent();
		// GetService may return null; the window then runs without autoscroll.
		var viewModel = App.Services.GetService<LogViewerViewModel>();
		DataContext = viewModel;

		// Get the ScrollViewer from XAML
		_scrollViewer = this.FindControl<ScrollViewer>("LogScrollViewer");

		// Subscribe to content changes
		viewModel?.WhenAnyValue(x => x.LogContent).Subscribe(_ =>
		{
			// AutoScroll is read on every change, so toggling it needs no resubscription.
			if (viewModel.AutoScroll && _scrollViewer != null)
			{
				// Posted rather than run inline, so scrolling happens after the current change is
				// processed, once the new text can be laid out.
				Dispatcher.UIThread.Post(() => _scrollViewer.ScrollToEnd());
			}
		});

		Loaded += (s, e) =>
		{
			WindowCompatibilityHelper.SetupWindowBorderForCompatibility(this, "WindowBorder");
		};

		Closed += OnWindowClosed;
	}

	private void OnWindowClosed(object? sender, EventArgs e)
	{
		if (DataContext is LogViewerViewModel viewModel)
		{
			viewModel.StopWatching();
		}
	}
}
