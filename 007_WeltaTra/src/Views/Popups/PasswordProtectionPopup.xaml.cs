using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls;

namespace WeltaTra.Views.Popups;

public partial class PasswordProtectionPopup : Popup<WeltaTra.Models.PasswordOperationType>
{
    /// <summary>
    /// Set while a licence-key check runs, so repeated Apply clicks are ignored.
    /// </summary>
    private bool isApplyProcessing;

    private readonly WeltaTra.Models.PasswordOperationType operationType;

    public PasswordProtectionPopup(WeltaTra.Models.PasswordOperationType operationType)
    {
        InitializeComponent();
        this.operationType = operationType;
    }

    private void ShowPasswordEntry(object sender, TappedEventArgs e)
    {
        // Hides the option panel so only the password-entry panel shows.
        optionsBorder.IsVisible = false;
        this.passwordEntryBorder.IsVisible = true;
    }

    private void HandleShowPasswordEntryClicked(object sender, EventArgs e)
    {
        // Clicked handlers pass null for the TappedEventArgs, so ShowPasswordEntry must never read
        // its event arguments.
        this.ShowPasswordEntry(sender, null);
    }

    private void OnForgotKeyTapped(object sender, TappedEventArgs e)
    {
        // The close task is not awaited, so any failure from closing is not observed here.
        CloseAsync(WeltaTra.Models.PasswordOperationType.LostKey, default(System.Threading.CancellationToken));
    }

    private void OnForgotKeyClicked(object sender, EventArgs e)
    {
        this.OnForgotKeyTapped(sender, null);
    }

    private void ShowResultBorder(object sender, EventArgs e)
    {
        this.resultBorder.IsVisible = true;
        this.hintBorder.IsVisible = false;
    }
}
