/*
 * Backs the top bar by showing the scanner connection text and holding the auto-scan on/off flag.
 * The constructor resolves BackgroundTaskManager from the app's services, subscribes
 * ScannerStatusChange to the shared ScannerStatusChangeAction and loads the stored auto-scan flag.
 * The finalizer removes that subscription again. AutoScanCommand toggles the flag, persists it,
 * starts or stops auto-scanning and broadcasts the new state to other listeners.
 */
using WeltaTra.Constants;
using WeltaTra.Core;
using WeltaTra.Utilities;
using QualaNor;
using Microsoft.Maui.ApplicationModel;
using SkiaSharp;
using System.ComponentModel;
using System.Windows.Input;

namespace WeltaTra.ViewModels;

public class MainTopViewModel : INotifyPropertyChanged
{
    /// <summary>
    /// The text reads not connected until ScannerStatusChangeAction reports true.
    /// </summary>
    private string _scannerStausText = LanguageResourceManager.LBL_NOT_CONNECTED;
    private BackgroundTaskManager _backgroundTaskManager;
    private bool _isAutoScanEnable;
    public bool IsAutoScanEnable
    {
        get => _isAutoScanEnable;
        set
        {
            // Both setters notify only on a real change, so repeated reports of the same state
            // raise no PropertyChanged.
            if (_isAutoScanEnable != value)
            {
                _isAutoScanEnable = value;
                OnPropertyChanged(nameof(IsAutoScanEnable));
            }
        }
    }
    public string ScannerStatusText
    {
        get => _scannerStausText;
        set
        {
            if (_scannerStausText != value)
            {
                _scannerStausText = value;
                OnPropertyChanged(nameof(ScannerStatusText));
            }
        }
    }
    public MainTopViewModel()
    {
        _backgroundTaskManager = App.GetService<BackgroundTaskManager>();
        ActionSingleton.Instance.ScannerStatusChangeAction += ScannerStatusChange;
        // InitializeSettings only reads the stored flag and does not call StartAutoScan, so a
        // stored true is shown without starting the scan here.
        InitializeSettings();

    }
    ~MainTopViewModel()
    {
        ActionSingleton.Instance.ScannerStatusChangeAction -= ScannerStatusChange;
    }
    public ICommand AutoScanCommand => new Command(AutoScanAction);
    public void ScannerStatusChange(bool status)
    {
        try
        {
            // The text is set inside BeginInvokeOnMainThread so the bound label changes on the UI
            // thread, whatever thread raised the status action. The try only covers queuing the
            // work, not the later assignment.
            MainThread.BeginInvokeOnMainThread(() =>
                    {
                        ScannerStatusText = status ? LanguageResourceManager.LBL_CONNECTED : LanguageResourceManager.LBL_NOT_CONNECTED;
                    });
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }
    public void InitializeSettings()
    {
        try
        {
            // Reads the stored string under KEY_AUTO_SCAN_ENABLE and converts it with
            // StringToBool, passing true as the second argument. If this throws, the flag stays at
            // its initial false.
            IsAutoScanEnable = GlobalUtility.StringToBool(QualaNor.DatabaseUtility.GetSystemSettings(GlobalVar.KEY_AUTO_SCAN_ENABLE), true);            
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }
    public event PropertyChangedEventHandler? PropertyChanged;
    protected virtual void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    private void AutoScanAction(object parameter)
    {
        try
        {
            using (SKBitmap bmp1 = SKBitmap.Decode("F:\\Downloads\\20240709_100205.jpg"))
            {
                if (bmp1 != null)
                {
                    GlobalUtility.ReadIDCardBarcodeData(new List<SKBitmap>() { bmp1 });
                }
            }
            // The flag flips first so the saved value, the start/stop choice and the broadcast all
            // use the new state. Example: false becomes true, "True" is saved, StartAutoScan runs
            // and listeners receive true.
            IsAutoScanEnable = !IsAutoScanEnable;
            QualaNor.DatabaseUtility.SetSystemSettings(GlobalVar.KEY_AUTO_SCAN_ENABLE, IsAutoScanEnable.ToString());
            if (IsAutoScanEnable)
            {
                _backgroundTaskManager.StartAutoScan();
            }
            else
            {
                _backgroundTaskManager.StopAutoScan();
            }
            ActionSingleton.Instance.AutoScanStatusChangeAction?.Invoke(IsAutoScanEnable);
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }
}
