/*
 * Holds the settings of one scan profile as plain auto-properties with no logic, defaults or
 * validation, so every value is whatever the caller last assigned. The int properties carry coded
 * choices whose meaning is set by the code that reads them, and the bool properties are
 * independent switches. The destination section repeats a small group of flags per destination:
 * two for the local file and three for each other one. Nothing here ties a flag to the chosen
 * Destination value.
 */
namespace WeltaTra.Models
{
    public class ProfileSettingModal
    {
        #region default settings
        public string ProfileName { get; set; }
        /// <summary>
        /// ScanType and ProfileScanType are separate values, and setting one does not change the
        /// other, so any caller that reads either must keep them in step itself.
        /// </summary>
        public int ScanType { get; set; }
        public int ProfileScanType { get; set; }
        public int ProfileColor { get; set; }
        /// <summary>
        /// Destination, PageSize and DPI are plain ints with no range check here, so a zero or
        /// negative value is stored as given.
        /// </summary>
        public int Destination { get; set; }
        public int PageSize { get; set; }
        public int DPI { get; set; }
        public bool AutoCrop { get; set; }
        public bool AutoDeskew { get; set; }
        public bool AutoRotate { get; set; }
        public bool MergeDuplexImages { get; set; }
        public bool BlankPageRemoval { get; set; }
        public bool ShowTWAINInterface { get; set; }
        public bool ScanBothSides { get; set; }

        // Post Scan Actions
        public int DateFormat { get; set; }
        public int FileType { get; set; }
        public int FileNameType { get; set; }
        public int PageType { get; set; }
        public bool EnableTagging { get; set; }
        public bool PromptOverwrite { get; set; }
        public bool PromptForFileName { get; set; }
        public int NameFormat { get; set; }
        #endregion

        #region Destination Actions
        /// <summary>
        /// The local-file destination has only the two open flags, without the SaveLocalFile flag
        /// that each remaining destination carries.
        /// </summary>
        public bool DocumentLocalFileOpenFileAfterScanning { get; set; }
        public bool DocumentLocalFileOpenDestinationFolder { get; set; }

        /// <summary>
        /// Each of these flags is read on its own, so nothing here stops several being enabled for
        /// one destination, or flags being set for a destination other than the selected one.
        /// </summary>
        public bool DocumentGoogleDriveOpenFileAfterScanning { get; set; }
        public bool DocumentGoogleDriveOpenDestinationFolder { get; set; }
        public bool DocumentGoogleDriveSaveLocalFile { get; set; }

        public bool DocumentOneDriveOpenFileAfterScanning { get; set; }
        public bool DocumentOneDriveOpenDestinationFolder { get; set; }
        public bool DocumentOneDriveSaveLocalFile { get; set; }

        public bool DocumentDropboxOpenFileAfterScanning { get; set; }
        public bool DocumentDropboxOpenDestinationFolder { get; set; }
        public bool DocumentDropboxSaveLocalFile { get; set; }

        public bool DocumentSharePointOpenFileAfterScanning { get; set; }
        public bool DocumentSharePointOpenDestinationFolder { get; set; }
        public bool DocumentSharePointSaveLocalFile { get; set; }
        
        public bool BusinessMyContactsOpenFileAfterScanning { get; set; }
        public bool BusinessMyContactsOpenDestinationFolder { get; set; }
        public bool BusinessMyContactsSaveLocalFile { get; set; }

        public bool BusinessCSVOpenFileAfterScanning { get; set; }
        public bool BusinessCSVOpenDestinationFolder { get; set; }
        public bool BusinessCSVSaveLocalFile { get; set; }

        public bool BusinessSalesforceOpenFileAfterScanning { get; set; }
        public bool BusinessSalesforceOpenDestinationFolder { get; set; }
        public bool BusinessSalesforceSaveLocalFile { get; set; }

        public bool BusinessMicrosoftOpenFileAfterScanning { get; set; }
        public bool BusinessMicrosoftOpenDestinationFolder { get; set; }
        public bool BusinessMicrosoftSaveLocalFile { get; set; }

        public bool BusinessOutlookOpenFileAfterScanning { get; set; }
        public bool BusinessOutlookOpenDestinationFolder { get; set; }
        public bool BusinessOutlookSaveLocalFile { get; set; }

        public bool BusinessGoogleOpenFileAfterScanning { get; set; }
        public bool BusinessGoogleOpenDestinationFolder { get; set; }
        public bool BusinessGoogleSaveLocalFile { get; set; }

        #endregion



    }
}
