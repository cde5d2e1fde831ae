using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls;
using QualaNor;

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
        // Enabled and Created set a new password; the other modes first ask for the stored one.
        bool isNewPassword = operationType == WeltaTra.Models.PasswordOperationType.Enabled || operationType == WeltaTra.Models.PasswordOperationType.Created;
        hintBorder.IsVisible = !isNewPassword;
        newPasswordBorder.IsVisible = isNewPassword;
    }

    /// <summary>
    /// Checks the typed password against the stored one: a wrong one marks the field red and keeps the popup open.
    /// Disabling answers Created (the callers' "confirmed"), password settings go on to change/delete.
    /// </summary>
    private void OnPasswordOkClicked(object sender, EventArgs e)
    {
        var storedPassword = DatabaseUtility.GetSystemSettings(StringConstants.PdfPassword);
        if (string.IsNullOrEmpty(passwordEntry.Text) || passwordEntry.Text != storedPassword)
        {
            passwordBorder.Stroke = Microsoft.Maui.Graphics.Colors.Red;
            passwordEntry.Text = string.Empty;
            return;
        }
        if (operationType == WeltaTra.Models.PasswordOperationType.Settings)
            ShowResultBorder(sender, e);
        else if (operationType == WeltaTra.Models.PasswordOperationType.Login)
            CloseAsync(WeltaTra.Models.PasswordOperationType.Login);
        else
            CloseAsync(WeltaTra.Models.PasswordOperationType.Created);
    }

    /// <summary>Stores the new password when both fields hold the same non-blank text.</summary>
    private void OnPasswordSaveClicked(object sender, EventArgs e)
    {
        if (string.IsNullOrWhiteSpace(newPasswordEntry.Text) || newPasswordEntry.Text != confirmPasswordEntry.Text)
        {
            newPasswordBorder.Stroke = Microsoft.Maui.Graphics.Colors.Red;
            return;
        }
        DatabaseUtility.SetSystemSettings(StringConstants.PdfPassword, newPasswordEntry.Text);
        CloseAsync(WeltaTra.Models.PasswordOperationType.Created);
    }

    private void OnChangePasswordClicked(object sender, EventArgs e)
    {
        resultBorder.IsVisible = false;
        newPasswordBorder.IsVisible = true;
    }

    private void OnDeletePasswordClicked(object sender, EventArgs e)
    {
        DatabaseUtility.SetSystemSettings(StringConstants.PdfPassword, string.Empty);
        CloseAsync(WeltaTra.Models.PasswordOperationType.Delete);
    }

    /// <summary>
    /// Forgotten password: the recovery options show; a valid licence key (OnPasswordApplyClicked) brings back the
    /// password section, now asking for a new password.
    /// </summary>
    private void OnForgotPasswordTapped(object sender, TappedEventArgs e)
    {
        passwordContentView.IsVisible = false;
        hintBorder.IsVisible = false;
        newPasswordBorder.IsVisible = true;
        optionsBorder.IsVisible = true;
    }

    private void OnCancelClicked(object sender, EventArgs e)
    {
        CloseAsync(WeltaTra.Models.PasswordOperationType.Cancel);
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
