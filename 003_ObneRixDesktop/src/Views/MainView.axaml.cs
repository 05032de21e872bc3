using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using Avalonia.ReactiveUI;
using ObneRix.Desktop.ViewModels;
using Microsoft.Extensions.DependencyInjection;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.LogicalTree;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.Styling;
using ReactiveUI;
using SkiaSharp;
using Window = Avalonia.Controls.Window;
using Avalonia.Controls.Presenters;
using Material.Icons.Avalonia;
using Ursa.Controls;

namespace ObneRix.Desktop.Views;

public class MainView : UserControl, IViewFor<MainViewModel>
{
    [GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.3.1.0")]
    internal global::Avalonia.Controls.ListBox MenuList;

    public MainView()
    {
        InitializeComponent();
        ViewModel = App.Services.GetRequiredService<MainViewModel>();
        this.WhenActivated(disposables =>
        {
            if (ViewModel != null)
            {
                ViewModel.Activator.Activate();
            }
        });
    }

    public MainViewModel ViewModel
    {
        get => (MainViewModel)DataContext!;
        set => DataContext = value;
    }

    object? IViewFor.ViewModel
    {
        get => ViewModel;
        set => ViewModel = (MainViewModel)value!;
    }

    [GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.3.1.0")]
    [ExcludeFromCodeCoverage]
    public void InitializeComponent(bool loadXaml = true)
    {
        if (loadXaml)
        {
            AvaloniaXamlLoader.Load(this);
        }
        var nameScope = this.FindNameScope();
        MenuList = nameScope?.Find<global::Avalonia.Controls.ListBox>("MenuList");
    }
}
