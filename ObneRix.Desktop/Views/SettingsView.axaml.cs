/*
 * Settings view that loads its XAML controls, then takes its view model from the app's service
 * container.
 */
using Avalonia.ReactiveUI;
using ObneRix.Desktop.ViewModels;
using Microsoft.Extensions.DependencyInjection;
using Ursa.Controls;

namespace ObneRix.Desktop.Views;

public partial class SettingsView : ReactiveUserControl<SettingsViewModel>
{
	public SettingsView()
	{
		InitializeComponent();
		// GetService gives null if no SettingsViewModel is registered.
		DataContext = App.Services.GetService<SettingsViewModel>();
	}
}
