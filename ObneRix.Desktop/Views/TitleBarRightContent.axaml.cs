/*
 * Right title-bar view whose click handler opens the product homepage in the system's default
 * browser.
 */
using System;
using System.Diagnostics;
using Avalonia.Controls;
using Avalonia.Interactivity;

namespace ObneRix.Desktop.Views;

public partial class TitleBarRightContent : UserControl
{
    public TitleBarRightContent()
    {
        InitializeComponent();
    }

    private async void OpenHomepage(object sender, RoutedEventArgs e)
    {
        try
        {
            // UseShellExecute lets the operating system open the address with its default handler;
            // any exception from the launch is caught and ignored.
            Process.Start(new ProcessStartInfo
            {
                FileName = "https://www.product-home.example/",
                UseShellExecute = true
            });
        }
        catch (Exception)
        {
            
        }
    }
}
