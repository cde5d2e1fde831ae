/*
 * Handles the apply button of a password-protection popup. It checks for internet access and a
 * non-blank license key, removes a looked-up substring from the trimmed key and validates it. On
 * success it hides the key entry and shows the password content. Every exit path resets
 * isApplyProcessing, including the exception path, so the button can be pressed again. Each
 * failure marks the key border red.
 */
using CommunityToolkit.Maui.Views;
using System;
using System.Linq;
using System.Threading.Tasks;
using BriveRen;
using LanreviaLogHandler;
using WeltaTra.Models;
using WeltaTra.Utilities;

namespace WeltaTra.Views.Popups;

public partial class PasswordProtectionPopup : Popup<PasswordOperationType>
{
    async void OnPasswordApplyClicked(object sender, System.EventArgs e)
    {
        try
        {
            //prevent multiple times clicked.
            if (isApplyProcessing) return;
            isApplyProcessing = true;
            // Being offline is treated like a rejected key: red border and return before any
            // validation.
            if (Microsoft.Maui.Networking.Connectivity.NetworkAccess != Microsoft.Maui.Networking.NetworkAccess.Internet) {
                licenseKeyBorder.Stroke = Microsoft.Maui.Graphics.Colors.Red;
                isApplyProcessing = false;
                return;
            }
            if (string.IsNullOrWhiteSpace(licenseKeyEntry.Text?.Trim()))
            {
                licenseKeyBorder.Stroke = Microsoft.Maui.Graphics.Colors.Red;
                isApplyProcessing = false; // 재시도 가능하도록
                return;
            }
            var licenseKey = licenseKeyEntry.Text.Trim().Replace(StringResources.Lookup(130938), string.Empty);
            // The awaits let the UI thread run, so the indicator can appear before the synchronous
            // validation call.
            await System.Threading.Tasks.Task.Delay(50);
            applyActivityIndicator.IsRunning = true;
            await System.Threading.Tasks.Task.Delay(50);
            var _ = GlobalFunctions.GetLicenseCodePath(WeltaTraBizzCardConstants.ID_SERIAL_KEY_FILE_NAME);
            var is_valid_licence_key = GlobalUtility.ValidateIDLicenceKey(licenseKey);
            
            // The indicator is stopped before branching, so both outcomes leave it off.
            applyActivityIndicator.IsRunning = false;
            if (!is_valid_licence_key)
            {
                licenseKeyBorder.Stroke = Microsoft.Maui.Graphics.Colors.Red;
                isApplyProcessing = false; // 재시도 가능하도록
                return;
            }
            else
            {
                passwordEntryBorder.IsVisible = false;
                licenseKeyEntry.Text = string.Empty;
                isApplyProcessing = false;
                passwordContentView.IsVisible = true;
                licenseKey = null;
                return;
            }

        }
        catch(Exception ex)
        {
            // An exception may be thrown after the indicator starts, so it is stopped here too.
            LogHandler.LogError(ex);
            isApplyProcessing = false;
            applyActivityIndicator.IsRunning = false;
        }
    }
}
