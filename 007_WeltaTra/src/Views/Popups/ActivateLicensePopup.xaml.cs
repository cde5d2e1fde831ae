/*
 * A popup that lets the user activate a business or driver license online, retry registration, or
 * register manually. For manual registration, the user types a registration number against a
 * configuration number shown on screen. The constructor stores the license type and check-only
 * flag, then calls UpdateUI, which lays out the controls for the message type and sets taskType.
 * OnOKClicked branches on taskType and licenseType to pick the serial key file. It validates
 * through LicenseComponent, updates the matching GlobalSettings flag and closes with a
 * LicenseResult. While activating, OnTextChanged reshapes the typed key into dash-separated
 * groups.
 */
using BriveRen;
using WeltaTra.Core;
using WeltaTra.ViewModels;
using WeltaTra.Models;
using CommunityToolkit.Maui.Views;
using System.Text;
using System.Diagnostics.CodeAnalysis;


namespace WeltaTra.Views.Popups;

public partial class ActivateLicensePopup : Popup<LicenseResult>
{
    /// <summary>
    /// Mode code set by UpdateUI: 1 for business or driver activation, 2 for registration retry, 3
    /// for manual registration. It stays 0 for other message types, and then OK only shows and
    /// hides the loader.
    /// </summary>
    int taskType = 0;
    MainPageViewModel mainPageViewModel;
    /// <summary>
    /// Re-entrancy guard, because OnTextChanged assigns txtLicenseKey.Text, which raises
    /// TextChanged again.
    /// </summary>
    private bool _isFormatting;
    /// <summary>
    /// Chooses the serial key file and which of IsBizLicenseValid or IsIdLicenseValid OnOKClicked
    /// updates.
    /// </summary>
    LicenseType licenseType;

    /// <summary>
    /// Passed to RegisterLicenseManually in manual mode; when true, the GlobalSettings flags are
    /// left unchanged.
    /// </summary>
    bool _isKeyValidityCheckOnly = false;
    public ActivateLicensePopup(MessageType msgType, LicenseType type = LicenseType.Business, bool isKeyValidityCheckOnly = false)
    {
        InitializeComponent();
        mainPageViewModel = App.GetService<MainPageViewModel>();

        licenseType = type;
        _isKeyValidityCheckOnly = isKeyValidityCheckOnly;
        // Must follow InitializeComponent, since UpdateUI writes to the named XAML controls; the
        // layout depends only on msgType.
        UpdateUI(msgType, type);
    }

    private void UpdateUI(MessageType type, LicenseType licenseType = LicenseType.Business)
    {
        switch (type)
        {
            // Both activation layouts use a 540 by 500 popup with the key entry visible and the
            // manual button hidden.
            case MessageType.BusinessActivation:
                lblTitle.Text = LanguageResourceManager.LBL_ACTIVATE_BUSINESS;
                activatePopup.WidthRequest = 540;
                activatePopup.HeightRequest = 500;
                lblImportant.IsVisible = true;
                lblMessage.Text = LanguageResourceManager.MSG_LICENSE_BUSINESS;
                lblEntryTitle.Text = LanguageResourceManager.LBL_ENTER_LICENSE_KEY;
                stackLayoutEntry.IsVisible = true;
                btnManual.IsVisible = false;
                // Info text is three spans: a lead-in, an underlined "click here" span whose tap
                // runs OnPurchase, and a tail filled with the purchase text.
                var formattedString = new FormattedString();
                lblImportant.Text = string.Format(LanguageResourceManager.MSG_LICENSE_IMPORTANT, AppManager.PurchaseText);
                lblInfo.IsVisible = true;
                formattedString.Spans.Add(new Span { Text = LanguageResourceManager.MSG_LICENSE_INFO1, TextColor = Colors.Black });
                formattedString.Spans.Add(new Span
                {
                    Text = LanguageResourceManager.LBL_CLICK_HERE,
                    TextColor = Colors.Blue,

                    TextDecorations = TextDecorations.Underline,
                    GestureRecognizers = { new TapGestureRecognizer { Command = new Command(() => OnPurchase()) } }
                });
                formattedString.Spans.Add(new Span { Text = string.Format(LanguageResourceManager.MSG_LICENSE_INFO2, AppManager.PurchaseText), TextColor = Colors.Black });
                lblInfo.FormattedText = formattedString;
                btn1.Text = LanguageResourceManager.LBL_ACTIVATE;
                btn2.Text = LanguageResourceManager.LBL_SKIP;
                taskType = 1;
                break;
            // Same layout as business activation, but with the ID purchase text and a link that
            // runs OnPurchase2.
            case MessageType.DriverActivation:
                lblTitle.Text = LanguageResourceManager.LBL_ACTIVATE_DRIVER;
                activatePopup.WidthRequest = 540;
                activatePopup.HeightRequest = 500;
                lblImportant.IsVisible = true;
                lblMessage.Text = LanguageResourceManager.MSG_LICENSE_DRIVER;
                lblEntryTitle.Text = LanguageResourceManager.LBL_ENTER_LICENSE_KEY;
                stackLayoutEntry.IsVisible = true;
                btnManual.IsVisible = false;
                var formattedString1 = new FormattedString();
                lblImportant.Text = string.Format(LanguageResourceManager.MSG_LICENSE_IMPORTANT, AppManager.IDPurchaseText);
                lblInfo.IsVisible = true;
                formattedString1.Spans.Add(new Span { Text = LanguageResourceManager.MSG_LICENSE_INFO1, TextColor = Colors.Black });
                formattedString1.Spans.Add(new Span
                {
                    Text = LanguageResourceManager.LBL_CLICK_HERE,
                    TextColor = Colors.Blue,

                    TextDecorations = TextDecorations.Underline,
                    GestureRecognizers = { new TapGestureRecognizer { Command = new Command(() => OnPurchase2()) } }
                });
                formattedString1.Spans.Add(new Span { Text = string.Format(LanguageResourceManager.MSG_LICENSE_INFO2, AppManager.IDPurchaseText), TextColor = Colors.Black });
                lblInfo.FormattedText = formattedString1;
                btn1.Text = LanguageResourceManager.LBL_ACTIVATE;
                btn2.Text = LanguageResourceManager.LBL_SKIP;
                taskType = 1;
                break;

            // No key entry and no second button are shown, so OK closes with Retry and the Manual
            // button closes with Manual.
            case MessageType.Registration:
                btn2.IsVisible = false;
                btnManual.IsVisible = true;
                lblTitle.Text = LanguageResourceManager.LBL_REGISTRATION;
                lblMessage.Text = LanguageResourceManager.MSG_REGISTRATION;
                btn1.Text = LanguageResourceManager.LBL_RETRY;
                btnManual.Text = LanguageResourceManager.LBL_MANUAL;
                taskType = 2;
                break;
            // Shows the configuration number returned by ValidateHardware so the user can copy it,
            // then collects a registration number in the key entry.
            case MessageType.ManualRegister:
                btnManual.IsVisible = false;
                lblTitle.Text = LanguageResourceManager.LBL_REGISTER;
                lblMessage.Text = LanguageResourceManager.MSG_REGISTER_MANUAL;
                stackLayoutConfiguration.IsVisible = true;
                taskType = 3;
                string systemSerialNumber = LicenseComponent.ValidateHardware();
                // Label text is "label- serial"; OnCopyClicked relies on the first dash to cut the
                // label off again.
                lblConfiguration.Text = LanguageResourceManager.LBL_CONFIGURATION_NUMBER + "- " + systemSerialNumber;
                lblEntryTitle.Text = LanguageResourceManager.LBL_REGISTRATION_NUMBER;
                lblConfiguration.IsVisible = true;
                btnCopy.Text = LanguageResourceManager.LBL_COPY;
                btn1.Text = LanguageResourceManager.LBL_OK;
                stackLayoutEntry.IsVisible = true;
                btn2.Text = LanguageResourceManager.LBL_CANCEL;


                systemSerialNumber = string.Empty;

                break;
        }
    }

    private void OnCancelClicked(object sender, EventArgs e)
    {
        // The close task is discarded; the caller receives Cancel as the popup result.
        _ = CloseAsync(LicenseResult.Cancel);
    }

    private void OnManualClicked(object sender, EventArgs e)
    {
        _ = CloseAsync(LicenseResult.Manual);
    }
    /// <summary>
    /// async void event handler: the buttons are hidden and the loader shown for the whole
    /// operation, and finally restores them on every exit path.
    /// </summary>
    private async void OnOKClicked(object sender, EventArgs e)
    {
        try
        {
            loaderIndicator.IsRunning = true;
            loaderIndicator.IsVisible = true;
            buttonGroup.IsVisible = false;
            // Yields so the loader can render before the synchronous LicenseComponent calls run on
            // this thread.
            await Task.Delay(200);
            string licenseFilePath = string.Empty;
            if (licenseType == LicenseType.Business)
                licenseFilePath = GlobalFunctions.GetLicenseCodePath(WeltaTraBizzCardConstants.BIZ_SERIAL_KEY_FILE_NAME);
            else
                licenseFilePath = GlobalFunctions.GetLicenseCodePath(WeltaTraBizzCardConstants.ID_SERIAL_KEY_FILE_NAME);

            // Strips the grouping dashes, so "ABCDE-12345" becomes "ABCDE12345"; a missing entry
            // or text becomes an empty key.
            string? licenseKey = txtLicenseKey?.Text?.Trim()?.Replace("-", string.Empty);
            if (licenseKey == null)
                licenseKey = string.Empty;

            switch (taskType)
            {
                // Without internet access the popup closes with Failure and neither GlobalSettings
                // flag is touched.
                case 1:
                    //Check whether System having any internet connection
                    if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                    {

                        await CloseAsync(LicenseResult.Failure);
                    }
                    else
                    {
                        bool isActiveLicense = LicenseComponent.ValidateLicense(licenseFilePath, licenseType, licenseKey, false);
                        if (isActiveLicense)
                        {
                            // Only after a successful validation; for a driver license, the
                            // encrypted key and the file's registration number are stored together
                            // under "ScanLicenseKey", joined by an underscore.
                            string registrationNumber = LicenseComponent.ReadSerialKeyFromFile(licenseFilePath);
                            string encryptedLicenseKey = LicenseComponent.EncryptString(licenseKey, encrypt: true);


                            if (licenseType == LicenseType.Driver)
                            {
                                QualaNor.DatabaseUtility.SetSystemSettings("ScanLicenseKey", encryptedLicenseKey + "_" + registrationNumber);
                            }
                        }

                        // Written on success and on failure, so a rejected key sets a previously
                        // valid flag back to false.
                        if (licenseType == LicenseType.Business)
                        {
                            GlobalSettings.IsBizLicenseValid = isActiveLicense;
                        }
                        else
                        {
                            GlobalSettings.IsIdLicenseValid = isActiveLicense;
                        }
                        if (isActiveLicense)
                            await CloseAsync(LicenseResult.Success);
                        else
                            await CloseAsync(LicenseResult.Failure);
                    }
                    break;
                case 2:
                    await CloseAsync(LicenseResult.Retry);
                    break;
                case 3:
                    // An empty or blank registration number only turns the entry border red; the
                    // popup stays open.
                    if (!string.IsNullOrWhiteSpace(licenseKey))
                    {
                        bool isValidLicenseManual = LicenseComponent.RegisterLicenseManually(licenseFilePath, licenseType, licenseKey, _isKeyValidityCheckOnly);
                        // Normal manual registration: the flag follows the result, and an invalid
                        // number marks the border red while keeping the popup open for another
                        // try.
                        if (!_isKeyValidityCheckOnly)
                        {
                            if (licenseType == LicenseType.Business)
                            {
                                GlobalSettings.IsBizLicenseValid = isValidLicenseManual;
                            }
                            else
                            {

                                GlobalSettings.IsIdLicenseValid = isValidLicenseManual;
                            }

                            if (!isValidLicenseManual)
                            {
                                borderTxtLicenseKey.Stroke = Colors.Red;
                            }
                            else
                            {
                                await CloseAsync(LicenseResult.Success);

                            }
                        }
                        else
                        {
                            // Check-only mode leaves the GlobalSettings flags as they were; only a
                            // valid number closes the popup with Success.
                            if (isValidLicenseManual)
                                await CloseAsync(LicenseResult.Success);
                            borderTxtLicenseKey.Stroke = Colors.Red;
                        }
                    }
                    else
                        borderTxtLicenseKey.Stroke = Colors.Red;
                    break;
            }
        }
        finally
        {
            // Runs even after CloseAsync, so the buttons are visible again whenever the popup is
            // left open.
            loaderIndicator.IsRunning = false;
            loaderIndicator.IsVisible = false;
            buttonGroup.IsVisible = true;
        }
    }
    private void OnSkipClicked(object sender, EventArgs e)
    {
        _ = CloseAsync(LicenseResult.Cancel);
    }
    /// <summary>
    /// Tap handler for the business link: reports the click through ZohoService with the Business
    /// type and 1, then opens the purchase URL. Any exception, including a failed launch, is logged
    /// instead of escaping the async void method.
    /// </summary>
    private async void OnPurchase()
    {
        try
        {
            GlobalSettings.ZohoService.UpdateLicenseMoreInfo(LicenseType.Business, 1);
            await Launcher.Default.OpenAsync(AppManager.PurchaseUrl);
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }
    /// <summary>
    /// Driver counterpart of OnPurchase: reports with the Driver type and opens the ID purchase
    /// URL.
    /// </summary>
    private async void OnPurchase2()
    {
        try
        {
            GlobalSettings.ZohoService.UpdateLicenseMoreInfo(LicenseType.Driver, 1);
            await Launcher.Default.OpenAsync(AppManager.IDPurchaseUrl);
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }

    }
    /// <summary>
    /// Live key formatting, active only in activation mode. Non-alphanumeric characters are
    /// dropped, letters are upper-cased, the result is cut to 31 characters and grouped by five.
    /// For example, "abcde-1234 5x" becomes "ABCDE-12345-X", and 31 characters give six full groups
    /// plus one, 37 characters in all.
    /// </summary>
    private void OnTextChanged(object sender, TextChangedEventArgs e)
    {
        if (_isFormatting || taskType != 1 || (e.NewTextValue == null)) return;

        try
        {
            _isFormatting = true;
            // Cursor position is captured before the rewrite and is not shifted for dashes added
            // or removed.
            int cursor = txtLicenseKey.CursorPosition;
            string oldText = e.OldTextValue ?? string.Empty;
            string newText = e.NewTextValue;

            StringBuilder sb = new StringBuilder(newText.Length);
            foreach (char c in newText)
            {
                if (char.IsLetterOrDigit(c))
                    sb.Append(char.ToUpperInvariant(c));
            }

            // Caps the raw key at 31 characters; any extra typed characters are discarded.
            string raw = sb.Length > 31 ? sb.ToString(0, 31) : sb.ToString();

            StringBuilder formatted = new();
            for (int i = 0; i < raw.Length; i += 5)
            {
                // A dash goes before every group except the first, and the last group may be
                // shorter than five.
                if (i > 0) formatted.Append('-');
                var length = Math.Min(5, raw.Length - i);
                formatted.Append(raw.Substring(i, length));
            }

            string final = formatted.ToString();

            // Assigning only when the text differs avoids a needless rewrite once the text is
            // already formatted.
            if (final != txtLicenseKey.Text)
            {
                txtLicenseKey.Text = final;

                // Queued on the main thread so the cursor is set after the entry has applied the
                // new Text.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    txtLicenseKey.CursorPosition = cursor;
                });
            }
        }
        finally
        {
            _isFormatting = false;
        }
    }
    private void OnCopyClicked(object sender, EventArgs e)
    {
        try
        {
            if (!string.IsNullOrEmpty(lblConfiguration.Text))
            {
                string textToCopy = lblConfiguration.Text;
                // "label- ABC123" copies as "ABC123"; text with no dash is copied whole. The
                // clipboard task is not awaited, so only synchronous errors reach the catch.
                string? text = textToCopy.Contains("-") ? textToCopy.Substring(textToCopy.IndexOf("-") + 1).Trim() : textToCopy;
                Clipboard.SetTextAsync(text);
            }
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }
}
