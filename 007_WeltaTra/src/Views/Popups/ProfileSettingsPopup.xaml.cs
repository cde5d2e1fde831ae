/*
 * Runs the code-behind of a profile settings view. InitializeControls fills every label with
 * localized text from LanguageResourceManager and binds each combo box to a list on the
 * profileSettingsViewModel field, so that field must be set before it runs. Tap handlers set
 * visibility flags on that view model, build a destination, notification or printer-settings child
 * view, and place it in a content host; any exception they raise is logged instead of thrown. Two
 * unfocus handlers write the operator and station name text both to the database and to
 * GlobalSettings.
 */
using System;

using LanreviaLogHandler;
using QualaNor;
using WeltaTra.Constants;
using WeltaTra.Core;
using WeltaTra.CustomViews;
using WeltaTra.Models;
using WeltaTra.ViewModels;

using Microsoft.Maui.Controls;

namespace WeltaTra.Views.Popups
{
    public partial class ProfileSettingsPopup : ContentView
    {

        #region Methods

        #region Private

        /// <summary>
        /// Sets every label's text from LanguageResourceManager, then gives each combo box its item
        /// list from the view model; most also get a fixed popup width, but cboAgeRequirement and
        /// cboDataRetentionPeriod get only an item list, so their width comes from the control or
        /// its markup.
        /// </summary>
        private void InitializeControls()
        {
            // Page Level Labels
            lblSettingsText.Text = LanguageResourceManager.LBL_SETTINGS;
            lblEdit.Text = LanguageResourceManager.LBL_EDIT;
            lblColor.Text = LanguageResourceManager.LBL_COLOR;
            lblManualPageSize.Text = LanguageResourceManager.LBL_MANUAL_PAGE_SIZE;
            lblDpi.Text = LanguageResourceManager.LBL_DPI;
            lblShowTwainInterface.Text = LanguageResourceManager.LBL_SHOW_TWAIN_INTERFACE;
            lblScanBothSides.Text = LanguageResourceManager.LBL_SCAN_BOTH_SIDES;
            lblAutoCrop.Text = LanguageResourceManager.LBL_AUTO_CROP;
            lblAutoDeskew.Text = LanguageResourceManager.LBL_AUTO_DESKEW;
            lblAutoRotate.Text = LanguageResourceManager.LBL_AUTO_ROTATE;
            lblMergeDuplexImages.Text = LanguageResourceManager.LBL_MERGE_DUPLEX_IMAGES;
            lblBlanckPageRemoval.Text = LanguageResourceManager.LBL_BLANK_PAGE_REMOVAL;
            lblDateFormat.Text = LanguageResourceManager.LBL_DATE_FORMAT;
            lblPromptSettings.Text = LanguageResourceManager.LBL_PROMPT_SETTINGS;
            lblFileTypeSettings.Text = LanguageResourceManager.LBL_FILE_TYPE_SETTINGS;
            lblScanText.Text = LanguageResourceManager.LBL_SCAN_SETTINGS;
            lblDipslayIDData.Text = LanguageResourceManager.LBL_DISPLAY_ID_DATA;
            // LBL_DATE_FORMAT is shared by the scan date label and the ID card date label, so
            // changing that resource renames both.
            lblIdCardDateFormat.Text = LanguageResourceManager.LBL_DATE_FORMAT;
            lblIdCardFileType.Text = LanguageResourceManager.LBL_FILE_TYPE;
            lblIdCardEnableStamp.Text = LanguageResourceManager.LBL_ENABLE_STAMP;
            lblIdCardNumberasBata.Text = LanguageResourceManager.LBL_NUMBERIC;
            lblNone.Text = LanguageResourceManager.LBL_NONE;
            lblSinglePage.Text = LanguageResourceManager.LBL_SINGLE_PAGE;
            lblMultiPage.Text = LanguageResourceManager.LBL_MULTI_PAGE;
            lblEnableTagging.Text = LanguageResourceManager.LBL_ENABLE_TAGGING;
            lblProfileEdit.Text = LanguageResourceManager.LBL_PROFILE;
            lblEditProfile.Text = LanguageResourceManager.LBL_EDIT;
            lblAddProfile.Text = LanguageResourceManager.LBL_ADD_PROFILE;
            lblDeleteProfile.Text = LanguageResourceManager.LBL_DELETE_PROFILE;
            // The three destination labels share LBL_DESTINATION, just as lblEdit, lblEditProfile,
            // lblEditEmailDestination and lblEditIDDestination share LBL_EDIT; a per-label wording
            // needs its own resource key.
            lblEditDocumentDestination.Text = LanguageResourceManager.LBL_DESTINATION;
            lblEditBusinessCardDestination.Text = LanguageResourceManager.LBL_DESTINATION;
            lblEditIDCardDestination.Text = LanguageResourceManager.LBL_DESTINATION;
            lblEditEmailDestination.Text = LanguageResourceManager.LBL_EDIT;
            lblEditIDDestination.Text = LanguageResourceManager.LBL_EDIT;
            lblPromptOverWrite.Text = LanguageResourceManager.LBL_PROMPT_OVERWRITE;
            lblPromptFileName.Text = LanguageResourceManager.LBL_PROMPT_FILE_NAME;
            lblSave.Text = LanguageResourceManager.LBL_SAVE;
            lblImageSettings.Text = LanguageResourceManager.LBL_IMAGE_SETTINGS;
            lblDataExtractionSettings.Text = LanguageResourceManager.LBL_DATA_EXTRACTION_SETTINGS;
            lblAI_Poweredcardreading.Text = LanguageResourceManager.LBL_AI_POWERED_CARD_READING;
            lblEnableGPUAI.Text = LanguageResourceManager.LBL_ENABLE_GPU_AI;
            lblID_CreationFromBarcodeScanner.Text = LanguageResourceManager.LBL_ID_CREATION_FROM_BARCODE_SCANNER;
            lblIDSettingsKeepVerificationLog.Text = LanguageResourceManager.LBL_ID_SETTINGS_KEEP_VERIFICATION_LOG;
            lblIDSettingsStationName.Text = LanguageResourceManager.LBL_ID_SETTINGS_STATION_NAME;
            lblIDSettingsOperator.Text = LanguageResourceManager.LBL_ID_SETTINGS_OPERATOR;
            lblIDSettingsAgeNote.Text = LanguageResourceManager.LBL_ID_SETTINGS_AGE_NOTE;
            lblIDSettingsDoNotRetainData.Text = LanguageResourceManager.LBL_ID_SETTINGS_DO_NOT_RETAIN_DATA;
            lblIDSettingsRequireAgeCheck.Text = LanguageResourceManager.LBL_ID_SETTINGS_AGE_CHECK;
            lblIDSettingsRequireIDMatch.Text = LanguageResourceManager.LBL_ID_SETTINGS_REQUIRE_ID_MATCH;
            lblNamingConvention.Text = LanguageResourceManager.LBL_NAMING_CONVENTION;
            lblIDDataRetentionPeriodIDDataText.Text = LanguageResourceManager.LBL_ID_DATA;
            lblIDDataRetentionPeriodSettingsText.Text = LanguageResourceManager.LBL_SETTINGS;
            lblNameFormat.Text = LanguageResourceManager.LBL_NAME_FORMAT;
            lblDocumentScan.Text = LanguageResourceManager.LBL_DOCUMENT_SCAN;
            lblBusinessCardScan.Text = LanguageResourceManager.LBL_BUSINESS_CARD_SCAN;
            lblIDCardScan.Text = LanguageResourceManager.LBL_ID_CARD_SCAN;
            lblNoticeSettings.Text = LanguageResourceManager.LBL_NOTICE_SETTINGS;
            lblNotifications.Text = LanguageResourceManager.LBL_NOTIFICATIONS;
            lblNotificationSettingsText.Text = LanguageResourceManager.LBL_SETTINGS;
            lblShowDocumentPreview.Text = LanguageResourceManager.LBL_SHOW_DOCUMENT_PREVIEW;

            cboScanPageSize.PopupWidth = 200;
            cboScanPageSize.ItemsSource = profileSettingsViewModel.ScanPageSizes;

            cboAgeRequirement.ItemsSource = profileSettingsViewModel.AgeRequirements;

            cboPrinterSource.PopupWidth = 200;
            cboPrinterSource.ItemsSource = profileSettingsViewModel.PrinterSources;

            // Widths are 450 for the profile, business card destination, ID card destination, scan
            // date and ID card date lists, 300 for name format and naming convention, and 200 for
            // the rest.
            cboScanProfiles.PopupWidth = 450;
            cboScanProfiles.ItemsSource = profileSettingsViewModel.ScanProfiles;

            cboDocumentDestination.PopupWidth = 200;
            cboDocumentDestination.ItemsSource = profileSettingsViewModel.DocumentDestinations;

            cboBusinessCardDestination.PopupWidth = 450;
            cboBusinessCardDestination.ItemsSource = profileSettingsViewModel.BusinessCardDestinations;

            cboIDCardDestination.PopupWidth = 450;
            cboIDCardDestination.ItemsSource = profileSettingsViewModel.IDCardDestinations;

            cboPrintAfterScanBehaviors.PopupWidth = 200;
            cboPrintAfterScanBehaviors.ItemsSource = profileSettingsViewModel.PrintAfterScanBehaviors;

            pickerPopup.PopupWidth = 200;
            pickerPopup.ItemsSource = profileSettingsViewModel.PrintTemplateSources;

            cboScanColor.PopupWidth = 200;
            cboScanColor.ItemsSource = profileSettingsViewModel.ScanColors;

            cboScanDpi.PopupWidth = 200;
            cboScanDpi.ItemsSource = profileSettingsViewModel.DpiSources;

            cboScanDate.PopupWidth = 450;
            cboScanDate.ItemsSource = profileSettingsViewModel.DateFormats;

            cboIDCardNameFormat.PopupWidth = 300;
            cboIDCardNameFormat.ItemsSource = profileSettingsViewModel.NameFormats;

            cboIDCardDateFormat.PopupWidth = 450;
            cboIDCardDateFormat.ItemsSource = profileSettingsViewModel.IDCardDateFormats;

            cBoNamingConvention.PopupWidth = 300;
            cBoNamingConvention.ItemsSource = profileSettingsViewModel.IDCardNamingTypes;

            cboIDCardFileType.PopupWidth = 200;
            cboIDCardFileType.ItemsSource = profileSettingsViewModel.FileTypes;

            cboDataRetentionPeriod.ItemsSource = profileSettingsViewModel.DataRetentionPeriods;
        }

        /// <summary>
        /// Reaches the shared popup host through the static MainPage.popupViewer; when that is null
        /// the tap does nothing rather than throwing.
        /// </summary>
        private void OnCloseViewerClicked(object? sender, EventArgs e)
        {
            //Hide Popup
            var popup = MainPage.popupViewer;
            if (popup is null)
            {
                return;
            }
            popup.HidePopup();
        }

        /// <summary>
        /// Opens the editor for the selected document destination, sized by destination type, and
        /// places it in destinationDocumentPopupContent.
        /// </summary>
        private void OnDocumentDestinationTapped(object? sender, EventArgs e)
        {
            try
            {
                // Both flags are raised before the child view is built, so if the build throws,
                // the flags stay true while the content host keeps its old child.
                profileSettingsViewModel.IsVisibleDestinationPoupUp = true;
                profileSettingsViewModel.IsVisibleAllDestinationPoupUp = true;
                var destinationType = profileSettingsViewModel.DocumentDestinationSelectedItem;
                DocumentDestinationPopup? documentDestinationPopup;
                // LocalFile and ICloud get a height of 350, Email also gets 350, and every other
                // type gets 500; for example, ICloud with profile value "3" yields
                // DocumentDestinationPopup(ICloud, 3) at height 350.
                if (destinationType.Value == DocumentDestinationType.LocalFile || destinationType.Value == DocumentDestinationType.ICloud)
                {
                    // int.Parse turns the selected profile's string value into the id the child
                    // needs, so "12" becomes 12; an empty or non-numeric value throws
                    // FormatException, which the catch below logs.
                    documentDestinationPopup = new DocumentDestinationPopup(destinationType.Value, int.Parse(profileSettingsViewModel.ProfileSelectedItem.Value));
                    documentDestinationPopup.HeightRequest = 350;
                }
                else if (destinationType.Value == DocumentDestinationType.Email)
                {
                    documentDestinationPopup = new DocumentDestinationPopup(destinationType.Value, int.Parse(profileSettingsViewModel.ProfileSelectedItem.Value));
                    documentDestinationPopup.HeightRequest = 350;
                }
                else
                {
                    documentDestinationPopup = new DocumentDestinationPopup(destinationType.Value, int.Parse(profileSettingsViewModel.ProfileSelectedItem.Value));
                    documentDestinationPopup.HeightRequest = 500;
                }

                // Assigning Content replaces whatever child was there before, so each tap shows a
                // fresh editor instead of stacking them.
                destinationDocumentPopupContent.Content = documentDestinationPopup;
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }

        /// <summary>
        /// Builds the business card destination editor in the same way as the document handler,
        /// with heights chosen per destination type.
        /// </summary>
        private void OnBusinessDestinationTapped(object? sender, EventArgs e)
        {
            try
            {
                profileSettingsViewModel.IsVisibleDestinationPoupUp = true;
                profileSettingsViewModel.IsVisibleAllDestinationPoupUp = true;
                var destinationType = profileSettingsViewModel.BusinessDestinationSelectedItem;
                BusinessDestinationPopup? destinationDocumentPopup;
                // MyContactsOnly gets 400 and Outlook 450; CSVExcel, Salesforce and every other
                // type get 500, so a type without its own branch still opens at 500.
                if (destinationType.Value == BusinessDestinationType.MyContactsOnly)
                {
                    destinationDocumentPopup = new BusinessDestinationPopup(destinationType.Value, int.Parse(profileSettingsViewModel.ProfileSelectedItem.Value));
                    destinationDocumentPopup.HeightRequest = 400;
                }
                else if (destinationType.Value == BusinessDestinationType.Outlook)
                {
                    destinationDocumentPopup = new BusinessDestinationPopup(destinationType.Value, int.Parse(profileSettingsViewModel.ProfileSelectedItem.Value));
                    destinationDocumentPopup.HeightRequest = 450;
                }
                else if (destinationType.Value == BusinessDestinationType.CSVExcel)
                {
                    destinationDocumentPopup = new BusinessDestinationPopup(destinationType.Value, int.Parse(profileSettingsViewModel.ProfileSelectedItem.Value));
                    destinationDocumentPopup.HeightRequest = 500;
                }
                else if (destinationType.Value == BusinessDestinationType.Salesforce)
                {
                    destinationDocumentPopup = new BusinessDestinationPopup(destinationType.Value, int.Parse(profileSettingsViewModel.ProfileSelectedItem.Value));
                    destinationDocumentPopup.HeightRequest = 500;
                }
                else
                {
                    destinationDocumentPopup = new BusinessDestinationPopup(destinationType.Value, int.Parse(profileSettingsViewModel.ProfileSelectedItem.Value));
                    destinationDocumentPopup.HeightRequest = 500;
                }
                // The local variable is named destinationDocumentPopup but holds a
                // BusinessDestinationPopup; it goes into destinationDocumentPopupContent, the same
                // host the document handler fills.
                destinationDocumentPopupContent.Content = destinationDocumentPopup;
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }

        /// <summary>
        /// Builds the ID card destination editor and places it in the shared
        /// destinationDocumentPopupContent host, replacing any document or business card editor
        /// shown there.
        /// </summary>
        private void OnIDCardDestinationTapped(object? sender, EventArgs e)
        {
            try
            {
                profileSettingsViewModel.IsVisibleDestinationPoupUp = true;
                profileSettingsViewModel.IsVisibleAllDestinationPoupUp = true;
                var destinationType = profileSettingsViewModel.IDCardDestinationSelectedItem;
                IDCardDestinationPopup? destinationDocumentPopup;
                // LocalFile gets 350, CSVExcel 450 and Zapier 500; any other type falls to the
                // else branch at 450, so only Zapier opens taller than CSVExcel.
                if (destinationType.Value == IDDestinationType.LocalFile)
                {
                    destinationDocumentPopup = new IDCardDestinationPopup(destinationType.Value, int.Parse(profileSettingsViewModel.ProfileSelectedItem.Value));
                    destinationDocumentPopup.HeightRequest = 350;
                }
                else if (destinationType.Value == IDDestinationType.CSVExcel)
                {
                    // Every branch passes the same arguments to the constructor and differs only
                    // in HeightRequest, so adding a type that needs a new height means adding a
                    // branch like this one.
                    destinationDocumentPopup = new IDCardDestinationPopup(destinationType.Value, int.Parse(profileSettingsViewModel.ProfileSelectedItem.Value));
                    destinationDocumentPopup.HeightRequest = 450;
                }
                else if (destinationType.Value == IDDestinationType.Zapier)
                {
                    destinationDocumentPopup = new IDCardDestinationPopup(destinationType.Value, int.Parse(profileSettingsViewModel.ProfileSelectedItem.Value));
                    destinationDocumentPopup.HeightRequest = 500;
                }
                else
                {
                    destinationDocumentPopup = new IDCardDestinationPopup(destinationType.Value, int.Parse(profileSettingsViewModel.ProfileSelectedItem.Value));
                    destinationDocumentPopup.HeightRequest = 450;
                }

                destinationDocumentPopupContent.Content = destinationDocumentPopup;
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }

        /// <summary>
        /// Shows the notification editor, reusing IsVisibleDestinationPoupUp alongside its own
        /// notification flag; unlike the destination handlers, it passes no profile id, so the
        /// popup does not depend on the selected profile.
        /// </summary>
        private void OnNotificationSettingsTapped(object? sender, EventArgs e)
        {
            try
            {
                profileSettingsViewModel.IsVisibleDestinationPoupUp = true;
                profileSettingsViewModel.IsVisibleNotificationPoupUp = true;
                // A new NotificationPopup is created on every tap and assigned to
                // addNotificationPopupContent, dropping the previous instance from this host.
                NotificationPopup? notificationRulesPopup = new NotificationPopup();
                addNotificationPopupContent.Content = notificationRulesPopup;
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }

        }

        private void OnToggled(object sender, Microsoft.Maui.Controls.ToggledEventArgs e)
        {
        }

        /// <summary>
        /// Raises the print settings flag and shows a new EditPrinterSettingsPopup in
        /// printerSettingsPopupContent.
        /// </summary>
        private void OnEditPrinterSettingsTapped(object? sender, EventArgs e)
        {
            try
            {
                profileSettingsViewModel.IsVisiblePrintSettingsPopup = true;
                // The lambda captures this view, so whenever the child calls the callback,
                // RefreshPrintSettings runs here and reloads this view's print values.
                EditPrinterSettingsPopup? printerSettingsPopup = new EditPrinterSettingsPopup(() =>
                {
                    RefreshPrintSettings();
                });
                printerSettingsPopupContent.Content = printerSettingsPopup;
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }

        /// <summary>
        /// Saves the operator name when its Entry loses focus; a sender that is not an Entry is
        /// ignored.
        /// </summary>
        private void OnIDDataRetainOperatorUnfocused(object? sender, FocusEventArgs e)
        {
            Entry? obj = sender as Entry;
            if (obj is null)
            {
                return;
            }
             
            // Same as !string.IsNullOrWhiteSpace: text such as "" or "   " is skipped, so clearing
            // the field leaves the stored operator unchanged, while " Ann " is stored as typed,
            // spaces included.
            if ((string.IsNullOrWhiteSpace(obj.Text)) is not true)
            {
                // The database write comes before the in-memory GlobalSettings update, so if the
                // write throws, the exception leaves this handler before GlobalSettings changes.
                DatabaseUtility.SetSystemSettings(RegexConstants.IDDataRetainOperatorSetting, obj.Text ?? string.Empty);
                GlobalSettings.IDDataRetainOperator = obj.Text ?? string.Empty;
            }
        }

        /// <summary>
        /// Mirrors the operator handler for the station name: the Entry's text is stored only when
        /// it has non-whitespace content.
        /// </summary>
        private void OnIDDataRetainStationNameUnfocused(object? sender, FocusEventArgs e)
        {
            Entry? obj = sender as Entry;
            if (obj is null)
            {
                return;
            }
             
            if ((string.IsNullOrWhiteSpace(obj.Text)) is not true)
            {
                // Writes under RegexConstants.IDDataRetainStationNameSetting and then updates
                // GlobalSettings.IDDataRetainStationName with the same text, so both hold the same
                // value after a successful save.
                DatabaseUtility.SetSystemSettings(RegexConstants.IDDataRetainStationNameSetting, obj.Text ?? string.Empty);
                GlobalSettings.IDDataRetainStationName = obj.Text ?? string.Empty;
            }
        }

        /// <summary>
        /// Rebinds cboScanProfiles to the view model's ScanProfiles property; if the view model has
        /// replaced that collection with a new instance, this points the combo box at the new one.
        /// </summary>
        private void LoadScanProfiles()
        {
            cboScanProfiles.ItemsSource = profileSettingsViewModel.ScanProfiles;
        }

        #endregion
        #endregion
    }
}
