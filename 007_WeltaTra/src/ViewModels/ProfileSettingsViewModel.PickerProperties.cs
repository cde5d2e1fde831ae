/*
 * Exposes the scan-profile settings screen's toggles, colors, icons and picker selections as
 * bindable properties. Each property reads and writes a backing member declared elsewhere in the
 * class, whose name often differs from the property's, and calls OnPropertyChanged with the
 * property's own name. Picker "SelectedItem" setters drive the rest: they copy the item's text and
 * icons into the matching text and icon properties, then look up its position in the source
 * collection to set the index property. A few setters also write settings to the database or
 * GlobalSettings, or derive other flags: both-side scanning gates merge-duplex, and multi-page
 * feeds document-preview visibility.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using WeltaTra.Constants;
using WeltaTra.Core;
using WeltaTra.CustomViews;
using WeltaTra.Models;
using PrinoDex;
using QualaNor;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace WeltaTra.ViewModels;

public partial class ProfileSettingsViewModel : INotifyPropertyChanged
{
    /// <summary>
    /// The setter updates the bound value, then mirrors it into GlobalSettings so other code
    /// reading the global sees it at once, then persists it. The getter reads
    /// IsIdCreationFromBarcodeEnabled, not GlobalSettings, so the two can differ if either is
    /// changed elsewhere.
    /// </summary>
    public bool IdCreationFromBarcodeScanner
    {
        get => IsIdCreationFromBarcodeEnabled;
        set
        {
            IsIdCreationFromBarcodeEnabled = value;
            OnPropertyChanged(nameof(IdCreationFromBarcodeScanner));
            GlobalSettings.IsIdCreationFromBarcodeScanner = value;
            // bool.ToString stores "True" or "False", so whatever reads this setting back must
            // parse that form.
            DatabaseUtility.SetSystemSettings("IsIdCreationFromBarcodeScanner", value.ToString());
        }
    }

    /// <summary>
    /// Backed by isLoading, so any other write to isLoading changes this value without raising a
    /// ShowDocumentPreview notification. It is persisted like the property above but, unlike it, is
    /// not copied into GlobalSettings.
    /// </summary>
    public bool ShowDocumentPreview
    {
        get => isLoading;
        set
        {
            isLoading = value;
            OnPropertyChanged(nameof(ShowDocumentPreview));
            DatabaseUtility.SetSystemSettings("ShowDocumentPreview", value.ToString());
        }
    }

    /// <summary>
    /// From here on, most setters only store and notify, with no database or GlobalSettings write,
    /// and they notify even when the new value equals the old one.
    /// </summary>
    public bool IsMergeDuplexImagesVisible
    {
        get => IsDocumentScanAvailable;
        set
        {
            IsDocumentScanAvailable = value;
            OnPropertyChanged(nameof(IsMergeDuplexImagesVisible));
        }
    }

    public bool IsEnableManualPageSize
    {
        get => IsIdCardScanAvailable;
        set
        {
            IsIdCardScanAvailable = value;
            OnPropertyChanged(nameof(IsEnableManualPageSize));
        }
    }

    public bool IsEnableIDDataSettings
    {
        get => IsBusinessCardScanAvailable;
        set
        {
            IsBusinessCardScanAvailable = value;
            OnPropertyChanged(nameof(IsEnableIDDataSettings));
        }
    }

    public bool IsEnableDPI
    {
        get => IsCloseAvailable;
        set
        {
            IsCloseAvailable = value;
            OnPropertyChanged(nameof(IsEnableDPI));
        }
    }

    public bool IsEnableDisplayIDDataAfterScan
    {
        get => IsSaveAvailable;
        set
        {
            IsSaveAvailable = value;
            OnPropertyChanged(nameof(IsEnableDisplayIDDataAfterScan));
        }
    }

    public bool StatusShowTWAIN
    {
        get => isRefreshing;
        set
        {
            isRefreshing = value;
            OnPropertyChanged(nameof(StatusShowTWAIN));
        }
    }

    /// <summary>
    /// Unlike its neighbours this is a double, stored in ImageQualityPercent.
    /// </summary>
    public double ShowTWAINHeight
    {
        get => ImageQualityPercent;
        set
        {
            ImageQualityPercent = value;
            OnPropertyChanged(nameof(ShowTWAINHeight));
        }
    }

    /// <summary>
    /// Turning both-side scanning off clears merge-duplex through its property setter, so bindings
    /// on StatusMergeDuplexImages are refreshed too. Turning it on leaves merge-duplex as it was.
    /// </summary>
    public bool StatusScanBothSide
    {
        get => isEditing;
        set
        {
            isEditing = value;
            // The merge flag is cleared before this property's own notification, so listeners see
            // merge-duplex off by the time both-side scanning reports off.
            if (!isEditing)
                StatusMergeDuplexImages = false;
            OnPropertyChanged(nameof(StatusScanBothSide));
        }
    }

    public bool StatusAutoCrop
    {
        get => isDirty;
        set
        {
            isDirty = value;
            OnPropertyChanged(nameof(StatusAutoCrop));
        }
    }

    public bool StatusAutoDeskew
    {
        get => isSplashVisible;
        set
        {
            isSplashVisible = value;
            OnPropertyChanged(nameof(StatusAutoDeskew));
        }
    }

    public bool StatusAutoRotate
    {
        get => isPreviewLoaded;
        set
        {
            isPreviewLoaded = value;
            OnPropertyChanged(nameof(StatusAutoRotate));
        }
    }

    public bool StatusMergeDuplexImages
    {
        get => isSelectionActive;
        set
        {
            // Equivalent to value && StatusScanBothSide. Example: value true with both-side on
            // stores true, value true with both-side off stores false, and value false stores
            // false. The notification is raised even when a true request is rejected, so a bound
            // switch turned on snaps back to off.
            isSelectionActive = value ? (StatusScanBothSide ? value : false) : false;
            OnPropertyChanged(nameof(StatusMergeDuplexImages));
        }
    }

    public bool StatusBlankPageRemoval
    {
        get => isScanEnabled;
        set
        {
            isScanEnabled = value;
            OnPropertyChanged(nameof(StatusBlankPageRemoval));
        }
    }

    public bool StatusEnableStamp
    {
        get => isPopupOpen;
        set
        {
            isPopupOpen = value;
            OnPropertyChanged(nameof(StatusEnableStamp));
        }
    }

    public bool StatusNumeric
    {
        get => isDestinationChanged;
        set
        {
            isDestinationChanged = value;
            OnPropertyChanged(nameof(StatusNumeric));
        }
    }

    public bool StatusNone
    {
        get => isFormatChanged;
        set
        {
            isFormatChanged = value;
            OnPropertyChanged(nameof(StatusNone));
        }
    }

    public bool StatusSinglePage
    {
        get => isPageSizeChanged;
        set
        {
            isPageSizeChanged = value;
            OnPropertyChanged(nameof(StatusSinglePage));
        }
    }

    public bool StatusMultiPage
    {
        get => isDpiChanged;
        set
        {
            isDpiChanged = value;
            // Preview visibility is true only when the destination is visible, multi-page is on
            // and the page type is visible. Example: true, true, false gives false. It is
            // recomputed only when StatusMultiPage is written, not when the other two members
            // change.
            IsVisibleDocumentPreview = IsVisibleDocumentDestination ? isDpiChanged ? IsVisiblePageType : false : false;
            OnPropertyChanged(nameof(StatusMultiPage));
        }
    }

    public bool StatusEnableTagging
    {
        get => isColorChanged;
        set
        {
            isColorChanged = value;
            OnPropertyChanged(nameof(StatusEnableTagging));
        }
    }

    public bool StatusPromptOverwrite
    {
        get => isNameChanged;
        set
        {
            isNameChanged = value;
            OnPropertyChanged(nameof(StatusPromptOverwrite));
        }
    }

    public bool StatusPromptForFileName
    {
        get => isDateChanged;
        set
        {
            isDateChanged = value;
            OnPropertyChanged(nameof(StatusPromptForFileName));
        }
    }

    public string ProfileSelectedItemText
    {
        get => ProfileTitle;
        set
        {
            ProfileTitle = value;
            OnPropertyChanged(nameof(ProfileSelectedItemText));
        }
    }

    public ImageSource ProfileSelectedItemIcon
    {
        get => HeaderIconSource;
        set
        {
            HeaderIconSource = value;
            OnPropertyChanged(nameof(ProfileSelectedItemIcon));
        }
    }

    public ImageSource ProfileTypeSelectedItemIcon
    {
        get => FooterIconSource;
        set
        {
            FooterIconSource = value;
            OnPropertyChanged(nameof(ProfileTypeSelectedItemIcon));
        }
    }

    /// <summary>
    /// Only stores and notifies. The index is normally set by the ProfileSelectedItem setter, not
    /// by the view.
    /// </summary>
    public int ProfileSelectedItemIndex
    {
        get => profileSelectedItemIndex;
        set
        {
            profileSelectedItemIndex = value;
            OnPropertyChanged(nameof(ProfileSelectedItemIndex));
        }
    }

    /// <summary>
    /// Runs only when the value differs from the current item. The new item's text, icon, index and
    /// profile-type icon are pushed through their own properties so each raises its notification,
    /// and the item's own notification is raised last. The value must not be null once it differs,
    /// since its Text is read without a check.
    /// </summary>
    public PickerItem<string> ProfileSelectedItem
    {
        get => profileSelectedItem;
        set
        {
            if (profileSelectedItem != value)
            {
                profileSelectedItem = value;
                ProfileSelectedItemText = profileSelectedItem.Text;
                // Icon and ProfileTypeIcon are cast to ImageSource, so the item must carry
                // ImageSource instances there (null also passes the cast).
                ProfileSelectedItemIcon = (ImageSource)profileSelectedItem.Icon;
                // The index is the item's position in ScanProfiles, so the item must be one of
                // that collection's entries for the index to match.
                ProfileSelectedItemIndex = ScanProfiles.IndexOf(profileSelectedItem);
                ProfileTypeSelectedItemIcon = (ImageSource)profileSelectedItem.ProfileTypeIcon;
                OnPropertyChanged(nameof(ProfileSelectedItem));
            }
        }
    }

    public string DocumentImageSource
    {
        get => HeaderText;
        set
        {
            HeaderText = value;
            OnPropertyChanged(nameof(DocumentImageSource));
        }
    }

    public Color DocumentBackgroundColor
    {
        get => AccentColor;
        set
        {
            AccentColor = value;
            OnPropertyChanged(nameof(DocumentBackgroundColor));
        }
    }

    public Color DocumentTextColor
    {
        get => AccentTextColor;
        set
        {
            AccentTextColor = value;
            OnPropertyChanged(nameof(DocumentTextColor));
        }
    }

    public string CardImageSource
    {
        get => SubtitleText;
        set
        {
            SubtitleText = value;
            OnPropertyChanged(nameof(CardImageSource));
        }
    }

    /// <summary>
    /// Setting this color also derives IsBizCardSelected, after the color's own notification.
    /// </summary>
    public Color CardBackgroundColor
    {
        get => SubtitleColor;
        set
        {
            SubtitleColor = value;
            OnPropertyChanged(nameof(CardBackgroundColor));
            // Any color other than Colors.White marks the business card as selected. Example:
            // setting Colors.White gives false, and any other color gives true.
            IsBizCardSelected = SubtitleColor != Colors.White;
        }
    }

    public bool IsBizCardSelected
    {
        get => isBizCardSelected;
        set
        {
            isBizCardSelected = value;
            OnPropertyChanged(nameof(IsBizCardSelected));
        }
    }

    /// <summary>
    /// Unlike most flags here, this setter returns early on an unchanged value, so no notification
    /// is raised when the same value is written again.
    /// </summary>
    public bool IsAIPoweredCardReadingEnabled
    {
        get => IsAutoCropEnabled;
        set
        {
            if (IsAutoCropEnabled == value)
                return;

            IsAutoCropEnabled = value;
            OnPropertyChanged(nameof(IsAIPoweredCardReadingEnabled));
        }
    }

    public Color BusinessCardTextColor
    {
        get => ButtonColor;
        set
        {
            ButtonColor = value;
            OnPropertyChanged(nameof(BusinessCardTextColor));
        }
    }

    public Color IDCardBackgroundColor
    {
        get => ButtonTextColor;
        set
        {
            ButtonTextColor = value;
            OnPropertyChanged(nameof(IDCardBackgroundColor));
        }
    }

    public Color IDCardTextColor
    {
        get => BorderColor;
        set
        {
            BorderColor = value;
            OnPropertyChanged(nameof(IDCardTextColor));
        }
    }

    public string IDCardImageSource
    {
        get => PageSizeLabel;
        set
        {
            PageSizeLabel = value;
            OnPropertyChanged(nameof(IDCardImageSource));
        }
    }

    public string ColorSelectedItemText
    {
        get => ColorLabel;
        set
        {
            ColorLabel = value;
            OnPropertyChanged(nameof(ColorSelectedItemText));
        }
    }

    public int ColorSelectedItemIndex
    {
        get => colorSelectedItemIndex;
        set
        {
            colorSelectedItemIndex = value;
            OnPropertyChanged(nameof(ColorSelectedItemIndex));
        }
    }

    /// <summary>
    /// Same pattern as the profile picker but with no icon: text and index follow the chosen
    /// option. The index is its position in ScanColors, and the value must not be null once it
    /// differs from the current one.
    /// </summary>
    public PickerOption<string, ScanColor> ColorSelectedItem
    {
        get => colorSelectedItem;
        set
        {
            if (colorSelectedItem != value)
            {
                colorSelectedItem = value;
                ColorSelectedItemText = colorSelectedItem.Text;
                ColorSelectedItemIndex = ScanColors.IndexOf(colorSelectedItem);
                OnPropertyChanged(nameof(ColorSelectedItem));
            }
        }
    }

    public string DocumentDestinationSelectedItemText
    {
        get => DocumentDestinationLabel;
        set
        {
            DocumentDestinationLabel = value;
            OnPropertyChanged(nameof(DocumentDestinationSelectedItemText));
        }
    }

    public ImageSource DocumentDestinationSelectedItemIcon
    {
        get => DocumentIconSource;
        set
        {
            DocumentIconSource = value;
            OnPropertyChanged(nameof(DocumentDestinationSelectedItemIcon));
        }
    }

    public int DocumentDestinationSelectedItemIndex
    {
        get => documentDestinationSelectedItemIndex;
        set
        {
            documentDestinationSelectedItemIndex = value;
            OnPropertyChanged(nameof(DocumentDestinationSelectedItemIndex));
        }
    }

    /// <summary>
    /// Besides its own text, icon and index, this setter overwrites ProfileSelectedItemIcon and
    /// ProfileTypeSelectedItemIcon, the same properties the profile picker sets. Whichever of the
    /// profile, document, business or ID pickers was set last therefore decides those two icons.
    /// </summary>
    public PickerItem<DocumentDestinationType> DocumentDestinationSelectedItem
    {
        get => documentDestinationSelectedItem;
        set
        {
            if (documentDestinationSelectedItem != value)
            {
                documentDestinationSelectedItem = value;
                DocumentDestinationSelectedItemText = documentDestinationSelectedItem.Text;
                // The item's single Icon feeds both the shared profile icon and this destination's
                // own icon.
                ProfileSelectedItemIcon = (ImageSource)documentDestinationSelectedItem.Icon;
                DocumentDestinationSelectedItemIcon = (ImageSource)documentDestinationSelectedItem.Icon;
                // The index is its position in DocumentDestinations, so the item must come from
                // that collection.
                DocumentDestinationSelectedItemIndex =
                    DocumentDestinations.IndexOf(documentDestinationSelectedItem);
                ProfileTypeSelectedItemIcon = (ImageSource)documentDestinationSelectedItem.ProfileTypeIcon;
                OnPropertyChanged(nameof(DocumentDestinationSelectedItem));
            }
        }
    }

    public string BusinessDestinationSelectedItemText
    {
        get => BusinessDestinationLabel;
        set
        {
            BusinessDestinationLabel = value;
            OnPropertyChanged(nameof(BusinessDestinationSelectedItemText));
        }
    }

    public string IDCardDestinationSelectedItemText
    {
        get => DestinationLabel;
        set
        {
            DestinationLabel = value;
            OnPropertyChanged(nameof(IDCardDestinationSelectedItemText));
        }
    }

    public ImageSource BusinessDestinationSelectedItemIcon
    {
        get => BusinessIconSource;
        set
        {
            BusinessIconSource = value;
            OnPropertyChanged(nameof(BusinessDestinationSelectedItemIcon));
        }
    }

    public ImageSource IDCardDestinationSelectedItemIcon
    {
        get => IdIconSource;
        set
        {
            IdIconSource = value;
            OnPropertyChanged(nameof(IDCardDestinationSelectedItemIcon));
        }
    }

    public int BusinessDestinationSelectedItemIndex
    {
        get => businessDestinationSelectedItemIndex;
        set
        {
            businessDestinationSelectedItemIndex = value;
            OnPropertyChanged(nameof(BusinessDestinationSelectedItemIndex));
        }
    }

    public int IDCardDestinationSelectedItemIndex
    {
        get => idCardDestinationSelectedItemIndex;
        set
        {
            idCardDestinationSelectedItemIndex = value;
            OnPropertyChanged(nameof(IDCardDestinationSelectedItemIndex));
        }
    }

    /// <summary>
    /// The business-card picker follows the same steps as the document destination in a different
    /// order, with the same result. It also replaces the shared profile and profile-type icons, and
    /// its index comes from BusinessCardDestinations.
    /// </summary>
    public PickerItem<BusinessDestinationType> BusinessDestinationSelectedItem
    {
        get => businessDestinationSelectedItem;
        set
        {
            if (businessDestinationSelectedItem != value)
            {
                businessDestinationSelectedItem = value;
                BusinessDestinationSelectedItemText = businessDestinationSelectedItem.Text;
                ProfileSelectedItemIcon = (ImageSource)businessDestinationSelectedItem.Icon;
                ProfileTypeSelectedItemIcon = (ImageSource)businessDestinationSelectedItem.ProfileTypeIcon;
                BusinessDestinationSelectedItemIndex =
                    BusinessCardDestinations.IndexOf(businessDestinationSelectedItem);
                BusinessDestinationSelectedItemIcon = (ImageSource)businessDestinationSelectedItem.Icon;
                OnPropertyChanged(nameof(BusinessDestinationSelectedItem));
            }
        }
    }

    /// <summary>
    /// The ID-card picker sets its own icon, text and index from IDCardDestinations. It also
    /// replaces the shared profile-type and profile icons, so selecting an ID destination changes
    /// the header icons set by the other pickers.
    /// </summary>
    public PickerItem<IDDestinationType> IDCardDestinationSelectedItem
    {
        get => idCardDestinationSelectedItem;
        set
        {
            if (idCardDestinationSelectedItem != value)
            {
                idCardDestinationSelectedItem = value;
                IDCardDestinationSelectedItemIcon = (ImageSource)idCardDestinationSelectedItem.Icon;
                IDCardDestinationSelectedItemText = idCardDestinationSelectedItem.Text;
                ProfileTypeSelectedItemIcon = (ImageSource)idCardDestinationSelectedItem.ProfileTypeIcon;
                IDCardDestinationSelectedItemIndex = IDCardDestinations.IndexOf(idCardDestinationSelectedItem);
                ProfileSelectedItemIcon = (ImageSource)idCardDestinationSelectedItem.Icon;
                OnPropertyChanged(nameof(IDCardDestinationSelectedItem));
            }
        }
    }

    /// <summary>
    /// Stored in TemplateName and set by ManualPageSizeSelectedItem below.
    /// </summary>
    public string ManualPageSizeSelectedItemText
    {
        get => TemplateName;
        set
        {
            TemplateName = value;
            OnPropertyChanged(nameof(ManualPageSizeSelectedItemText));
        }
    }

    public int ManualPageSizeSelectedItemIndex
    {
        get => manualPageSizeSelectedItemIndex;
        set
        {
            manualPageSizeSelectedItemIndex = value;
            OnPropertyChanged(nameof(ManualPageSizeSelectedItemIndex));
        }
    }

    /// <summary>
    /// Text and index follow the chosen page size, and the index is its position in ScanPageSizes.
    /// The value must not be null once it differs from the current one.
    /// </summary>
    public PickerOption<string, PageSize> ManualPageSizeSelectedItem
    {
        get => manualPageSizeSelectedItem;
        set
        {
            if (manualPageSizeSelectedItem != value)
            {
                manualPageSizeSelectedItem = value;
                ManualPageSizeSelectedItemText = manualPageSizeSelectedItem.Text;
                ManualPageSizeSelectedItemIndex = ScanPageSizes.IndexOf(manualPageSizeSelectedItem);
                OnPropertyChanged(nameof(ManualPageSizeSelectedItem));
            }
        }
    }

    public string DPISelectedItemText
    {
        get => DpiLabel;
        set
        {
            DpiLabel = value;
            OnPropertyChanged(nameof(DPISelectedItemText));
        }
    }

    public int DPISelectedItemIndex
    {
        get => dpiSelectedItemIndex;
        set
        {
            dpiSelectedItemIndex = value;
            OnPropertyChanged(nameof(DPISelectedItemIndex));
        }
    }

    /// <summary>
    /// Text and index follow the chosen DPI option, and the index is its position in DpiSources.
    /// The same non-null requirement applies on change.
    /// </summary>
    public PickerOption<string, DPI> DPISelectedItem
    {
        get => dpiSelectedItem;
        set
        {
            if (dpiSelectedItem != value)
            {
                dpiSelectedItem = value;
                DPISelectedItemText = dpiSelectedItem.Text;
                DPISelectedItemIndex = DpiSources.IndexOf(dpiSelectedItem);
                OnPropertyChanged(nameof(DPISelectedItem));
            }
        }
    }

    /// <summary>
    /// The date, ID-date, naming-convention and name-format text and index properties below only
    /// store and notify. Of these, only the date format is driven by a selected-item setter.
    /// </summary>
    public string DateFormatSelectedItemText
    {
        get => DateFormatLabel;
        set
        {
            DateFormatLabel = value;
            OnPropertyChanged(nameof(DateFormatSelectedItemText));
        }
    }

    public string IDDateFormatSelectedItemText
    {
        get => IdDateFormatLabel;
        set
        {
            IdDateFormatLabel = value;
            OnPropertyChanged(nameof(IDDateFormatSelectedItemText));
        }
    }

    public string NamingConventionSelectedItemText
    {
        get => NamingConventionLabel;
        set
        {
            NamingConventionLabel = value;
            OnPropertyChanged(nameof(NamingConventionSelectedItemText));
        }
    }

    public string NameFormatSelectedItemText
    {
        get => NameFormatLabel;
        set
        {
            NameFormatLabel = value;
            OnPropertyChanged(nameof(NameFormatSelectedItemText));
        }
    }

    public int DateFormatSelectedItemIndex
    {
        get => dateFormatSelectedItemIndex;
        set
        {
            dateFormatSelectedItemIndex = value;
            OnPropertyChanged(nameof(DateFormatSelectedItemIndex));
        }
    }

    public int IDDateFormatSelectedItemIndex
    {
        get => idDateFormatSelectedItemIndex;
        set
        {
            idDateFormatSelectedItemIndex = value;
            OnPropertyChanged(nameof(IDDateFormatSelectedItemIndex));
        }
    }

    public int NamingConventionSelectedItemIndex
    {
        get => namingConventionSelectedItemIndex;
        set
        {
            namingConventionSelectedItemIndex = value;
            OnPropertyChanged(nameof(NamingConventionSelectedItemIndex));
        }
    }

    public int NameFormatSelectedItemIndex
    {
        get => nameFormatSelectedItemIndex;
        set
        {
            nameFormatSelectedItemIndex = value;
            OnPropertyChanged(nameof(NameFormatSelectedItemIndex));
        }
    }

    /// <summary>
    /// Text and index follow the chosen date format, and the index is its position in DateFormats.
    /// The value must not be null once it differs from the current one.
    /// </summary>
    public PickerOption<string, DateFormatType> DateFormatSelectedItem
    {
        get => dateFormatSelectedItem;
        set
        {
            if (dateFormatSelectedItem != value)
            {
                dateFormatSelectedItem = value;
                DateFormatSelectedItemText = dateFormatSelectedItem.Text;
                DateFormatSelectedItemIndex = DateFormats.IndexOf(dateFormatSelectedItem);
                OnPropertyChanged(nameof(DateFormatSelectedItem));
            }
        }
    }
}
