using Avalonia.Controls;

namespace ObneRix.Desktop.Views;

public partial class ServerListActionsView : UserControl
{
    public ServerListActionsView()
    {
        InitializeComponent();
    }
}
