// Stand-in for Irihi.Avalonia.Shared (its served versions need Avalonia 12): only the members ObneRix uses.
namespace Irihi.Avalonia.Shared.Contracts;

/// <summary>A view model shown in a dialog; it asks its host to close it through RequestClose.</summary>
public interface IDialogContext
{
    /// <summary>Raised with the dialog result when the view model wants its dialog closed.</summary>
    event EventHandler<object?>? RequestClose;

    /// <summary>Closes the dialog without a result.</summary>
    void Close();
}
