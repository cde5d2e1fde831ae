using LanreviaLogHandler;
using PrinoDex;
using CommunityToolkit.Maui.Views;

namespace WeltaTra.Views.Popups;

/// <summary>
/// Popup to trigger the scanner calibration of the scanner.
/// </summary>
public partial class CalibrateScanPopup : Popup
{
    private readonly IScannerService _scannerService;
    /// <summary>
    /// This stays false until a calibration returns SiResult.Success.
    /// </summary>
    private bool _calibrationSucceeded;

    private bool _isPaperPresent;
    /// <summary>
    /// The setter only assigns on change and raises no change notification.
    /// </summary>
    public bool IsPaperPresent { get => _isPaperPresent; set { if (_isPaperPresent != value) { _isPaperPresent = value; } } }

    /// <summary>
    /// Constructor
    /// </summary>
    public CalibrateScanPopup()
    {
        InitializeComponent();
        _scannerService = App.GetService<IScannerService>();
        this.SetLanguageTexts();
    }

    /// <summary>
    /// Method to set the localized texts of the popup when it opens
    /// </summary>
    private void SetLanguageTexts()
    {
        try
        {
            lblCalibrateTitle.Text = Core.LanguageResourceManager.LBL_CALIBRATE_SCANNER;
            lblCalibrateMsg.Text = Core.LanguageResourceManager.MSG_CALIBRATE_INSERT_PAPER;
            btnCancel.Text = Core.LanguageResourceManager.LBL_CANCEL;
            btnOK.Text = Core.LanguageResourceManager.LBL_OK;
            btnCalibrate.Text = Core.LanguageResourceManager.LBL_CALIBRATE;
        }
        catch (Exception ex) { LogHandler.LogError(ex); }
    }

    /// <summary>
    /// Method to calibrate the scanner when paper is loaded in the feeder.
    /// </summary>
    /// <param name="sender">Reference to parent control</param>
    /// <param name="e">Additional Parameters</param>
    private async void OnCalibrateClicked(object sender, EventArgs e)
    {
        try
        {
            if (_scannerService.IsFeederLoaded())
            {
                IsPaperPresent = true;
                lblCalibrateMsg.Text = Core.LanguageResourceManager.MSG_CALIBRATE_PROGRESS;
                btnOK.IsVisible = false;
                btnCancel.IsVisible = false;
                btnCalibrate.IsVisible = false;
                // Task.Run keeps the UI thread free while Calibrate blocks. The code after the
                // await updates the label and buttons, and all three buttons stay hidden
                // meanwhile, so the user cannot start a second run or close the popup
                // mid-calibration.
                var result = await Task.Run(CalibrateScanner);
                if (result != SiResult.SirSuccess)
                {
                    lblCalibrateMsg.Text = Core.LanguageResourceManager.MSG_CALIBRATE_FAILED;
                    // This is reset on every failure so that an earlier success cannot let OK
                    // close the popup.
                    _calibrationSucceeded = false;
                }
                else
                {
                    lblCalibrateMsg.Text = Core.LanguageResourceManager.MSG_CALIBRATE_SUCCESS;
                    _calibrationSucceeded = true;
                }
            }
            else
            {
                // This path leaves _calibrationSucceeded untouched, but the false paper flag alone
                // still forces a retry in OnOkClicked.
                IsPaperPresent = false;
                lblCalibrateMsg.Text = Core.LanguageResourceManager.MSG_CALIBRATE_NO_PAPER;
            }
            // This runs for both outcomes, so OK is always the only way on. OnOkClicked then
            // decides whether to close or to offer a retry.
            btnOK.IsVisible = true;
            btnCancel.IsVisible = false;
            btnCalibrate.IsVisible = false;
        }
        catch (Exception ex) { LogHandler.LogError(ex); }

    }

    /// <summary>
    /// Method to close the popup
    /// </summary>
    /// <param name="sender">Reference to parent control</param>
    /// <param name="e">Additional Parameters</param>
    private void OnCancelClicked(object sender, EventArgs e)
    {
        // The popup closes without returning a result.
        CloseAsync();
    }

    /// <summary>
    /// Method to let the user retry the calibration, or close the popup once it succeeded
    /// </summary>
    /// <param name="sender">Reference to parent control</param>
    /// <param name="e">Additional Parameters</param>
    private void OnOkClicked(object sender, EventArgs e)
    {
        try
        {
            // The popup closes only when paper was present and the last calibration returned
            // Success. Any other case restores the initial insert-paper state with Calibrate and
            // Cancel.
            if (!IsPaperPresent || !_calibrationSucceeded)
            {
                lblCalibrateMsg.Text = Core.LanguageResourceManager.MSG_CALIBRATE_INSERT_PAPER;
                btnCalibrate.IsVisible = true;
                btnOK.IsVisible = false;
                btnCancel.IsVisible = true;
            }
            else
            {
                CloseAsync();
            }
        }
        catch (Exception ex) { LogHandler.LogError(ex); }
    }

    /// <summary>
    /// Method to calibrate the scanner and return the result
    /// </summary>
    /// <returns>SiResult</returns>
    private PrinoDex.SiResult CalibrateScanner()
    {
        return _scannerService.Calibrate();
    }
}
