using LanreviaLogHandler;
using SelriNo;
using PrinoDex;
using QualaNor;
using WeltaTra.CustomViews;
using WeltaTra.Models;
using System.ComponentModel;
using Microsoft.Maui.Graphics;
using Font = Microsoft.Maui.Font;
using Task = System.Threading.Tasks.Task;
using WeltaTra.Core;

#if WINDOWS
using Microsoft.UI.Xaml;
#endif

namespace WeltaTra.ViewModels;

public partial class ProfileSettingsViewModel : INotifyPropertyChanged
{
    private void ApplyScanTypeSettings(ScanType scanType, bool isReset = true)
    {
        try
        {
            ShowTWAINHeight = GetTwainHeight(scanType);
            UpdateFileTypes(scanType, isReset);

            if (scanType == ScanType.DocumentScan)
            {
                IsFileSettingsEnabled = true;
                SelectedScanType = ScanType.DocumentScan;
                DocumentTextColor = Colors.White;
                DocumentBackgroundColor = Color.FromRgb(203, 104, 40);
                DocumentImageSource = "documents_icon_white";

                IDCardTextColor = Color.FromRgb(203, 104, 40);
                IDCardBackgroundColor = Colors.White;
                IDCardImageSource = "documents_icon";

                BusinessCardTextColor = Color.FromRgb(203, 104, 40);
                CardBackgroundColor = Colors.White;
                CardImageSource = "card_icon";

                IsVisibleNameFormat = false;
                IsVisibleFileNameSetting = true;
                IsVisibleNamingConvention = false;
                IsVisibleNotification = false;
                IsVisibleScanSetting = true;
                IsVisiblePrintSettings = false;
                IsVisiblePromptFileName = true;
                IsVisibleIDDateFormat = false;
                IsVisibleDateFormat = true;
                IsVisibleBusinessCardDestination = false;
                IsVisibleIDCardDestination = false;
                IsVisibleIDDataSettings = false;
                IsVisibleDocumentDestination = true;
                IsVisibleDisplayIDDataAfterScan = false;
                IsVisibleColor = true;
                IsVisibleImgSettings = true;
                IsVisibleManualPageSize = true;
                IsVisibleDPI = true;

                IsMergeDuplexImagesVisible = true;

                FileTypeSelectedItemText = fileTypeOption.Text;

                ProfileSelectedItemIcon = DocumentDestinationSelectedItemIcon;
                ProfileTypeSelectedItemIcon = "documents_dark";

                if (DocumentDestinationSelectedItem == null)
                {
                    var firstDestinationItem = DocumentDestinations.FirstOrDefault();
                    if (firstDestinationItem != null)
                    {
                        DocumentDestinationSelectedItem = firstDestinationItem;
                    }
                }

                DpiSources.Clear();
                DpiSources.Add(new PickerOption<string, DPI>() { Text = "100 DPI", Value = DPI.DPI_100 });
                DpiSources.Add(new PickerOption<string, DPI>() { Text = "200 DPI", Value = DPI.DPI_200 });
                DpiSources.Add(new PickerOption<string, DPI>() { Text = "300 DPI", Value = DPI.DPI_300 });
                DpiSources.Add(new PickerOption<string, DPI>() { Text = "600 DPI", Value = DPI.DPI_600 });

                if (DateFormatSelectedItem == null)
                {
                    DateFormatSelectedItem = DateFormats[0];
                }
            }
            else if (scanType == ScanType.IDScan)
            {
                IsFileSettingsEnabled = !IsIDDataRetainEnabled;
                SelectedScanType = ScanType.IDScan;
                DocumentTextColor = Color.FromRgb(203, 104, 40);
                DocumentBackgroundColor = Colors.White;
                DocumentImageSource = "documents_icon";

                IDCardTextColor = Colors.White;
                IDCardBackgroundColor = Color.FromRgb(203, 104, 40);
                IDCardImageSource = "documents_icon_white";

                BusinessCardTextColor = Color.FromRgb(203, 104, 40);
                CardBackgroundColor = Colors.White;
                CardImageSource = "card_icon";

                IsVisibleDateFormat = false;
                IsVisibleFileNameSetting = false;
                IsVisibleNamingConvention = true;
                IsVisibleNotification = true;
                IsVisibleScanSetting = false;
                IsVisiblePrintSettings = true;
                IsVisiblePromptFileName = false;
                IsVisibleIDDateFormat = true;
                IsVisibleNameFormat = true;
                IsVisibleBusinessCardDestination = false;
                IsVisibleIDCardDestination = true;
                IsVisibleIDDataSettings = true;
                IsVisibleDocumentDestination = false;
                IsVisibleDisplayIDDataAfterScan = true;
                IsVisibleColor = false;
                IsVisibleImgSettings = true;
                IsVisibleManualPageSize = false;
                IsVisibleDPI = true;

                IsMergeDuplexImagesVisible = true;
                IsVisibleImgSettingsLine = false;

                ProfileSelectedItemIcon = IDCardDestinationSelectedItemIcon;
                ProfileTypeSelectedItemIcon = "id_card";

                if (IDCardDestinationSelectedItem == null)
                {
                    var firstDestinationItem = IDCardDestinations.FirstOrDefault();
                    if (firstDestinationItem != null)
                    {
                        IDCardDestinationSelectedItem = firstDestinationItem;
                    }
                }

                DpiSources.Clear();
                DpiSources.Add(new PickerOption<string, DPI>() { Text = "300 DPI", Value = DPI.DPI_300 });
                DpiSources.Add(new PickerOption<string, DPI>() { Text = "600 DPI", Value = DPI.DPI_600 });

                if (IDDateFormatSelectedItem == null)
                {
                    IDDateFormatSelectedItem = IDCardDateFormats[0];
                }

                if (ProfileSelectedItem != null && int.TryParse(ProfileSelectedItem.Value, out var profileId))
                {
                    LoadPrintSettings(profileId);
                }
            }
            else
            {
                IsFileSettingsEnabled = true;
                SelectedScanType = ScanType.BusinessScan;
                BusinessCardTextColor = Colors.White;
                CardBackgroundColor = Color.FromRgb(203, 104, 40);
                CardImageSource = "card_icon_white";

                DocumentTextColor = Color.FromRgb(203, 104, 40);
                DocumentBackgroundColor = Colors.White;
                DocumentImageSource = "documents_icon";

                IDCardTextColor = Color.FromRgb(203, 104, 40);
                IDCardBackgroundColor = Colors.White;
                IDCardImageSource = "documents_icon";

                IsVisibleNameFormat = false;
                IsVisibleFileNameSetting = true;
                IsVisibleNamingConvention = false;
                IsVisibleNotification = false;
                IsVisibleScanSetting = true;
                IsVisiblePrintSettings = false;
                IsVisiblePromptFileName = true;
                IsVisibleIDDateFormat = false;
                IsVisibleDateFormat = true;
                IsVisibleBusinessCardDestination = true;
                IsVisibleIDCardDestination = false;
                IsVisibleIDDataSettings = false;
                IsVisibleDocumentDestination = false;
                IsVisibleDisplayIDDataAfterScan = false;
                IsVisibleColor = false;
                IsVisibleImgSettings = false;
                IsVisibleManualPageSize = false;
                IsVisibleDPI = false;

                IsMergeDuplexImagesVisible = false;

                FileTypeSelectedItemText = fileTypeOption.Text.Equals(StringResources.Lookup(77236)) || fileTypeOption.Text.Equals(StringResources.Lookup(77251)) ? StringResources.Lookup(76847) : fileTypeOption.Text;

                ProfileSelectedItemIcon = BusinessDestinationSelectedItemIcon;
                ProfileTypeSelectedItemIcon = "scan_bizcard";

                if (BusinessDestinationSelectedItem == null)
                {
                    var firstDestinationItem = BusinessCardDestinations.FirstOrDefault();
                    if (firstDestinationItem != null)
                    {
                        BusinessDestinationSelectedItem = firstDestinationItem;
                    }
                }

                DpiSources.Clear();
                DpiSources.Add(new PickerOption<string, DPI>() { Text = "100 DPI", Value = DPI.DPI_100 });
                DpiSources.Add(new PickerOption<string, DPI>() { Text = "200 DPI", Value = DPI.DPI_200 });
                DpiSources.Add(new PickerOption<string, DPI>() { Text = "300 DPI", Value = DPI.DPI_300 });
                DpiSources.Add(new PickerOption<string, DPI>() { Text = "600 DPI", Value = DPI.DPI_600 });

                if (DateFormatSelectedItem == null)
                {
                    DateFormatSelectedItem = DateFormats[0];
                }
            }
        }
        catch (Exception e)
        {
            LogHandler.LogError(e);
        }
    }
    private void LoadGlobalSettings()
    {
        LogHandler.LogInfo("LoadSettingData() called...");
        // 1. Scanner Settings
        InitializeScannerSettings();

        // 3. Profile
        InitializeSettings(0);

        ActionSingleton.Instance.UpdateProfilePickerAction?.Invoke();

        // 5. ID Data Settings
        IsSettingsLocked = GlobalSettings.IsIDDataRetainEnabled;
        IsIDDataRetainEnabled = IsSettingsLocked;

        // 6. AI to extract data from the ID Card/Business Card
        IsAIPoweredCardReadingEnabled = bool.TryParse(DatabaseUtility.GetSystemSettings(StringResources.Lookup(79113)), out var isAIPoweredCardReadingEnabled) ? isAIPoweredCardReadingEnabled : false;

        ShowDocumentPreview = bool.TryParse(DatabaseUtility.GetSystemSettings(StringResources.Lookup(79169)), out var t) ? t : false;
    }

    /// <summary>
    /// The language chosen on the settings screen; SettingsViewModel sets these and then calls
    /// RefreshSettings, which reloads the editor.
    /// </summary>
    public PickerOption<string, Language>? LanguageSelectedItem { get; set; }

    public string LanguageSelectedItemText { get; set; }

    public Task RefreshSettings()
    {
        LoadGlobalSettings();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Create scan profile using current settings
    /// </summary>
    /// <returns></returns>
    private Profile BuildScanProfile(string profileId)
    {
        var profilex = DatabaseUtility.GetScanProfileById(int.Parse(profileId));

        if(profilex == null)
            return null;

        // Static Settings
        profilex.Color = (int)ColorSelectedItem.Value!;
        profilex.PageSize = 10; // Should not be 0

        if (IsEnableDPI || IsEnableManualPageSize)
        {
            profilex.PageSize = (int)ManualPageSizeSelectedItem.Value;
            profilex.DPI = (int)DPISelectedItem.Value!;
        }

        if (SelectedScanType == ScanType.DocumentScan)
        {
            profilex.ScanType = 0;
            profilex.Destination = DocumentDestinationSelectedItem != null ? (int)DocumentDestinationSelectedItem.Value! : 1;
        }
        else if (SelectedScanType == ScanType.IDScan)
        {
            profilex.ScanType = 2;
            profilex.Destination = IDCardDestinationSelectedItem != null ? (int)IDCardDestinationSelectedItem.Value! : 1;
        }
        else
        {
            profilex.ScanType = 1;
            profilex.Destination = BusinessDestinationSelectedItem != null ? (int)BusinessDestinationSelectedItem.Value! : 1;
        }

        profilex.IsScanBothSides = StatusScanBothSide;

        // Toolbar Settings

        profilex.IsShowTWAINInterface = StatusShowTWAIN;
        profilex.IsAutoCrop = StatusAutoCrop;
        profilex.IsBlankPageRemoval = StatusBlankPageRemoval;
        profilex.IsMergeDuplexImages = StatusMergeDuplexImages;
        profilex.IsAutoDeskew = StatusAutoDeskew;
        profilex.IsAutoRotate = StatusAutoRotate;

        if (profilex.ScanType == 2)
        {
            profilex.DateFormat = (int)IDDateFormatSelectedItem.Value!;
        }
        else
        {
            profilex.DateFormat = (int)DateFormatSelectedItem.Value!;
        }


        // Choosen file type
        profilex.FileType = (int)FileTypeSelectedItem.Value!;

        // File Name Settings
        if (profilex.ScanType == 2)
        {
            profilex.FileNameType = IDCardFileNameTypeSelectedItem != null ? (int)IDCardFileNameTypeSelectedItem.Value! : (int)FileNameType.Numeric;
        }
        else
        {
            if (StatusEnableStamp)
            {
                profilex.FileNameType = (int)FileNameType.DATE_TIME;
            }
            else
            {
                if (StatusNumeric)
                {
                    profilex.FileNameType = (int)FileNameType.Numeric;
                }
                else
                {
                    profilex.FileNameType = (int)FileNameType.None;
                }
            }
        }


        if (StatusSinglePage)
        {
            profilex.PageType = 0;
        }
        else
        {
            if (StatusMultiPage)
            {
                profilex.PageType = 1;
            }
        }

        profilex.IsEnableTagging = StatusEnableTagging;

        profilex.IsPromptOverwrite = StatusPromptOverwrite;
        profilex.IsPromptForFileName = StatusPromptForFileName;

        return profilex;
    }

    private int GetTwainHeight(ScanType scanType)
    {
        if (DatabaseUtility.GetScanProfileById(ProfileSelectedItem.Value) == null)
            return 0;

        if (scanType == ScanType.DocumentScan)
            return 50;

        if (scanType == ScanType.BusinessScan)
        {
            var isParsed = bool.TryParse(DatabaseUtility.GetSystemSettings(StringResources.Lookup(79259)), out var settingValue);
            return !isParsed || settingValue ? 0 : 50;
        }

        return 0;
    }

    /// <summary>
    /// Set default scan settings based on selected profile
    /// </summary>
    private void LoadPrintSettings(int profileId)
    {
        try
        {
            var profile = DatabaseUtility.GetScanProfileById(profileId);

            IsPrintEnabled = (string)ProfileSelectedItem.Text == UtilityFunctions.db("KTMnGGmH");

            var isEncrypt = DatabaseUtility.GetSystemSettings(UtilityFunctions.db("mKTnHakH"));
            var printer = DatabaseUtility.GetSystemSettings(UtilityFunctions.db("EMPaHJUH"));

            PrintPrinterName = string.IsNullOrEmpty(printer) ? "" : printer;

            var savedTemplateId = DatabaseUtility.GetSystemSettings(UtilityFunctions.db("RBfTIQMCUbfGWY0R"));
            if (savedTemplateId != null && int.TryParse(savedTemplateId, out int templateId))
            {
                var template = DatabaseUtility.GetPrintTemplateById(templateId);
                if (template != null)
                {
                    PrintTemplateName = template.Name;
                }
            }
            else
            {
                // Fallback to default template if no valid ID is found
                var defaultTemplate = DatabaseUtility.GetDefaultPrintTemplate();
                PrintTemplateName = defaultTemplate?.Name ?? UtilityFunctions.db("MEZHkBeS");
            }

            var printAfterScanBehaviorId = DatabaseUtility.GetSystemSettings(UtilityFunctions.db("dMTMCHkU"));

            if (int.TryParse(printAfterScanBehaviorId, out var behaviorId))
            {
                var printAfterScanBehavior = PrintAfterScanBehaviors.FirstOrDefault(x => (int)x.Value == behaviorId);

                if (printAfterScanBehavior != null)
                {
                    PrintAfterScanSelectedItem = printAfterScanBehavior;
                    PrintAfterScanBehavior = printAfterScanBehavior.Text;
                }
            }
            else
            {
                PrintAfterScanSelectedItem = PrintAfterScanBehaviors[0];
                PrintAfterScanBehavior = PrintAfterScanBehaviors[0].Text;
            }


            RefreshPrintSettings();
            LoadPrintTemplates();
        }
        catch (Exception e)
        {
            LanreviaLogHandler.LogHandler.LogError(e);
        }
    }

    public List<BadgePrinterInfo> Printers
    {
        get => badgePrinters;
        set => badgePrinters = value;
    }

    private async void RefreshPrintSettings()
    {
        try
        {
            var selectedPrinterName = PrintPrinterName;

            // Log the state of the picker before populating
            LogHandler.LogInfo($"RefreshPrinters: {Printers.Count} printers before enumeration");

            IEnumerable<BadgePrinterInfo> printers = await BadgePrinterEnumeration.EnumeratePrintersAsync(Printers, true);

            if (printers != null && printers.Any())
            {
                LogHandler.LogInfo($"RefreshPrinters: {printers.Count()} printers");

                Printers = [.. printers];


                if (Printers.Any(p => p.PrinterName == selectedPrinterName))
                {
                    PrintPrinterName = selectedPrinterName;
                }

                if (string.IsNullOrEmpty(PrintPrinterName) && Printers.Any())
                {
                    PrintPrinterName = Printers.First().PrinterName;
#if WINDOWS
                    PrintManager.SelectedPrinterName = Printers.First().PrinterName;
#endif
                }
            }
            else
            {
                LogHandler.LogWarning("RefreshPrinters: No printers detected");
            }
        }
        catch (Exception e)
        {
            LogHandler.LogError(e);
        }
    }
    /// <summary>
    /// The template picker entry whose text is the saved template's name.
    /// </summary>
    private bool TemplateTextMatches(PickerOption<string, string> option) => option.Text == PrintTemplateName;

    private void LoadPrintTemplates()
    {
        try
        {
            PrintTemplateSources.Clear();
            foreach (var template in QualaNor.DatabaseUtility.GetPrintTemplates())
            {
                PrintTemplateSources.Add(new PickerOption<string, string>()
                {
                    Text = template.Name,
                    Value = template.TemplateId.ToString()
                });
            }

            var defaultItem = PrintTemplateSources.FirstOrDefault(TemplateTextMatches);
            if (defaultItem != null)
            {
                PrintTemplateSelectedItem = defaultItem;
            }
            else if (PrintTemplateSources.Count > 0)
            {
                PrintTemplateSelectedItem = PrintTemplateSources[0];
            }
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }
    protected virtual void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
