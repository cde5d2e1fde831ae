/*
 * Holds the bindable state of a profile settings page: picker selections, visibility flags and two
 * persisted toggles. Each picker setter stores the chosen option, then copies its Text and its
 * position in the matching option list into companion text and index properties, and raises its
 * own change notification last, so bound controls stay in step. The plain flag properties wrap a
 * backing member and raise PropertyChanged on every set, even when the value is unchanged. Two
 * toggles also write their value to system settings through DatabaseUtility and to GlobalSettings,
 * but only when it differs from the stored one.
 */
using WeltaTra.Constants;
using WeltaTra.Core;
using WeltaTra.Models;
using QualaNor;
using Google;
using Microsoft.Maui.Storage;
using System;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Net.Mail;
using WeltaTra.BindingConverters;
using Task = System.Threading.Tasks.Task;

namespace WeltaTra.ViewModels
{
    public partial class ProfileSettingsViewModel : INotifyPropertyChanged
    {
        #region Public PRoperties
        /// <summary>
        /// Re-assigning the option already held (as judged by !=) does nothing. Otherwise the index
        /// comes from the option's position in IDCardDateFormats. A null value that differs from
        /// the current one reaches .Text and throws NullReferenceException.
        /// </summary>
        public PickerOption<string, DateFormatType> IDDateFormatSelectedItem
        {
            get => idDateFormatOption;

            set
            {
                if (idDateFormatOption != value)
                {
                    idDateFormatOption = value;

                    IDDateFormatSelectedItemIndex = IDCardDateFormats.IndexOf(idDateFormatOption);
                    IDDateFormatSelectedItemText = idDateFormatOption.Text;
                    OnPropertyChanged(nameof(IDDateFormatSelectedItem));
                }
            }
        }

        /// <summary>
        /// Same pattern as the date format picker, except that the text is set before the index.
        /// The position is looked up in IDCardNamingTypes.
        /// </summary>
        public PickerOption<string, FileNameType> IDCardFileNameTypeSelectedItem
        {
            get => idCardFileNameOption;

            set
            {
                if (idCardFileNameOption != value)
                {
                    idCardFileNameOption = value;

                    NamingConventionSelectedItemText = idCardFileNameOption.Text;
                    NamingConventionSelectedItemIndex = IDCardNamingTypes.IndexOf(idCardFileNameOption);
                    OnPropertyChanged(nameof(IDCardFileNameTypeSelectedItem));
                }
            }
        }
        /// <summary>
        /// The index is looked up in NameFormats before the text is copied.
        /// </summary>
        public PickerOption<string, NameFormatType> NameFormatSelectedItem
        {
            get => nameFormatOption;

            set
            {
                if (nameFormatOption != value)
                {
                    nameFormatOption = value;
                    NameFormatSelectedItemIndex = NameFormats.IndexOf(nameFormatOption);
                    NameFormatSelectedItemText = nameFormatOption.Text;
                    OnPropertyChanged(nameof(NameFormatSelectedItem));
                }
            }
        }

        /// <summary>
        /// The text lives in FileTypeLabel, and every set raises the notification, whether or not
        /// the value changed.
        /// </summary>
        public string FileTypeSelectedItemText
        {
            get => FileTypeLabel;
            set
            {
                FileTypeLabel = value;
                OnPropertyChanged(nameof(FileTypeSelectedItemText));
            }
        }
        /// <summary>
        /// Every set notifies, including assigning the same index again.
        /// </summary>
        public int FileTypeSelectedItemIndex
        {
            get => fileTypeIndex;
            set
            {
                fileTypeIndex = value;
                OnPropertyChanged(nameof(FileTypeSelectedItemIndex));
            }
        }
        /// <summary>
        /// The chosen option decides whether the page type control shows. The text is copied first
        /// because the extension checks below read it back through FileTypeSelectedItemText.
        /// </summary>
        public PickerOption<string, FileType> FileTypeSelectedItem
        {
            get => fileTypeOption;

            set
            {
                if (fileTypeOption != value)
                {
                    fileTypeOption = value;
                    FileTypeSelectedItemText = fileTypeOption.Text;
                    // The comparison is an exact, case-sensitive string match. Text equal to
                    // ExtensionStr.PDF, PNG, JPEG or WEBP hides the page type, and any other text
                    // shows it.
                    if (FileTypeSelectedItemText.Equals(ExtensionStr.PDF) ||
                    FileTypeSelectedItemText.Equals(ExtensionStr.PNG) ||
                    FileTypeSelectedItemText.Equals(ExtensionStr.JPEG) ||
                    FileTypeSelectedItemText.Equals(ExtensionStr.WEBP))
                        IsVisiblePageType = false;
                    else
                        IsVisiblePageType = true;
                    // The index is updated only after IsVisiblePageType, so visibility listeners
                    // run before the index and item notifications.
                    FileTypeSelectedItemIndex = FileTypes.IndexOf(fileTypeOption);
                    OnPropertyChanged(nameof(FileTypeSelectedItem));
                }
            }
        }

        /// <summary>
        /// Setting this also recomputes IsVisibleDocumentPreview, so assigning it again with the
        /// same value can still change the preview.
        /// </summary>
        public bool IsVisiblePageType
        {
            get => isBadgePrintEnabled;

            set
            {
                isBadgePrintEnabled = value;

                // The preview shows only when all three hold: IsVisibleDocumentDestination is
                // false, isDpiChanged is false, and the new value is true. For example, true with
                // the destination hidden and the DPI unchanged gives true, while the same input
                // with isDpiChanged set gives false.
                IsVisibleDocumentPreview = (!IsVisibleDocumentDestination && !isDpiChanged && isBadgePrintEnabled) ? isBadgePrintEnabled : false;
                OnPropertyChanged(nameof(IsVisiblePageType));
            }
        }
        public bool IsVisibleNotificationPoupUp
        {
            get => isBadgeListVisible;

            set
            {
                isBadgeListVisible = value;
                OnPropertyChanged(nameof(IsVisibleNotificationPoupUp));
            }
        }
        public bool IsVisibleNameFormat
        {
            get => isBadgeBusy;

            set
            {
                isBadgeBusy = value;
                OnPropertyChanged(nameof(IsVisibleNameFormat));
            }
        }
        public bool IsVisibleNamingConvention
        {
            get => isBadgeConnected;
            set
            {
                isBadgeConnected = value;
                OnPropertyChanged(nameof(IsVisibleNamingConvention));
            }
        }
        public bool IsVisibleFileNameSetting
        {
            get => fileNameSettingVisible;
            set
            {
                fileNameSettingVisible = value;
                OnPropertyChanged(nameof(IsVisibleFileNameSetting));
            }
        }
        /// <summary>
        /// The value is kept in IsAutoPrintOptionEnabled.
        /// </summary>
        public bool IsVisiblePromptFileName
        {
            get => IsAutoPrintOptionEnabled;
            set
            {
                IsAutoPrintOptionEnabled = value;
                OnPropertyChanged(nameof(IsVisiblePromptFileName));
            }
        }
        public bool IsBusinessCardScanVisible
        {
            get => IsDefaultProfileEnabled;
            set
            {
                IsDefaultProfileEnabled = value;
                OnPropertyChanged(nameof(IsBusinessCardScanVisible));
            }
        }
        public bool IsIDCardScanVisible
        {
            get => IsSharingEnabled;
            set
            {
                IsSharingEnabled = value;
                OnPropertyChanged(nameof(IsIDCardScanVisible));
            }
        }
        public bool IsGPUAIAccelerationVisible
        {
            get => gpuAccelerationVisible;
            set
            {
                gpuAccelerationVisible = value;
                OnPropertyChanged(nameof(IsGPUAIAccelerationVisible));
            }
        }
        public bool IsGPUAIAccelerationEnabled
        {
            get => IsMultiPageEnabled;
            set
            {
                IsMultiPageEnabled = value;
                OnPropertyChanged(nameof(IsGPUAIAccelerationEnabled));
            }
        }

        public bool IsLoading
        {
            get => isBadgeVisible;
            set
            {
                isBadgeVisible = value;
                OnPropertyChanged(nameof(IsLoading));
            }
        }
        public bool IsFileSettingsEnabled
        {
            get => fileSettingsEnabled;
            set
            {
                fileSettingsEnabled = value;
                OnPropertyChanged(nameof(IsFileSettingsEnabled));
            }
        }

        /// <summary>
        /// The setting is persisted only on a real change, as the string "True" or "False". The
        /// field update and notification happen on every set.
        /// </summary>
        public bool IsIDDataRetainEnabled
        {
            get => IsSettingsLocked;

            set
            {
                if (IsSettingsLocked != value)
                {
                    DatabaseUtility.SetSystemSettings(GlobalSettingsConstants.IsIDDataRetainEnabled, value.ToString());
                    GlobalSettings.IsIDDataRetainEnabled = value;
                }
                IsSettingsLocked = value;
                OnPropertyChanged(nameof(IsIDDataRetainEnabled));
                // File settings are enabled only while ID data retention is off. This runs after
                // the retention notification, so listeners see the two changes in that order.
                IsFileSettingsEnabled = !IsSettingsLocked;
            }
        }

        /// <summary>
        /// Same persist-on-change pattern as IsIDDataRetainEnabled, stored in
        /// IsSearchablePdfEnabled, with no dependent flag.
        /// </summary>
        public bool IsRequireIdMatch
        {
            get => IsSearchablePdfEnabled;

            set
            {
                if (IsSearchablePdfEnabled != value)
                {
                    DatabaseUtility.SetSystemSettings(GlobalSettingsConstants.IsRequireIdMatch, value.ToString());
                    GlobalSettings.IsRequireIdMatch = value;
                }
                IsSearchablePdfEnabled = value;
                OnPropertyChanged(nameof(IsRequireIdMatch));
            }
        }
        #endregion
    }
}
