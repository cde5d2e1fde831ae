using CommunityToolkit.Maui.Views;

namespace WeltaTra.Views.Popups;

/// <summary>
/// Lets the user edit a file name. Closes with the edited name on Save and with an empty string on
/// Cancel, which the caller treats as "unchanged".
/// </summary>
public partial class EditFileNamePopup : Popup<string>
{
    public EditFileNamePopup(string fileName)
    {
        InitializeComponent();
        txtFileName.Text = fileName;
    }

    private void OnSaveClicked(object? sender, EventArgs e)
    {
        CloseAsync(txtFileName.Text?.Trim() ?? string.Empty);
    }

    private void OnCancelClicked(object? sender, EventArgs e)
    {
        CloseAsync(string.Empty);
    }
}
