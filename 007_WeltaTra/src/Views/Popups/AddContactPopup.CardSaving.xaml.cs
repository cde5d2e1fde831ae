/*
 * Saves the contact cards gathered in the add-contact popup: it stores the entry values on the
 * current card, works out a destination folder and file path from the profile, and may ask the
 * user for a file name. It then walks the cards, writes processed front and back images and the
 * contact record for each, and gives each later card a numbered path. Afterwards it may post the
 * entries to a Zapier URL, may call SaveContact for scans, and closes the popup. Any exception is
 * logged, and the popup then stays open.
 */
using LanreviaLogHandler;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Services;
using WeltaTra.Utilities;
using PelneBex;
using QualaNor;
using CommunityToolkit.Maui.Views;

namespace WeltaTra.Views.Popups;

public partial class AddContactPopup : Popup
{
    /// <summary>
    /// Being async void, callers cannot await it or catch its errors, so every failure is caught
    /// and logged inside the method.
    /// </summary>
    private async void ApplyProfileAsync(Profile profile)
    {
        try
        {
            // Builds the contact from the popup's entry controls, field by field as mapped here.
            var businessLogCardModel = new BizCardContactModel()
            {
                FirstName = FirstNameEntry.Text,
                LastName = LastNameEntry.Text,
                Company = CompanyEntry.Text,
                Title = TitleEntry.Text,
                Address = NotesEditor.Text,
                Email = AddressEntry.Text,
                OfficePhone = EmailEntry.Text,
                MobilePhone = PhoneEntry.Text,
                Fax = MobileEntry.Text,
                Website = WebsiteEntry.Text,
                Notes = SocialEditor.Text,
            };

            // Only the card at CurrentIndex gets these entry values; the loop below saves each
            // card's own BizCardContactModel.
            Cards[CurrentIndex].BizCardContactModel = businessLogCardModel;

            // Reads the folder, the open-after-save flags and isFromNative from the profile
            // through out parameters.
            FileUtility.GetDestinationSettings(
                profile,
                out string destinationPath,
                out bool openAfterSave,
                out bool openLocationAfterSave,
                out bool isFromNative);

            // A blank destination falls back to the application's root folder.
            destinationPath = string.IsNullOrWhiteSpace(destinationPath)
                ? GlobalUtility.GetRootFolderPath(string.Empty)
                : destinationPath;

            // A blank global scan name falls back to the localized default name.
            var fileName = string.IsNullOrWhiteSpace(GlobalSettings.ScanFileName)
                ? LanguageResourceManager.GetString("SCAN_FILE_NAME")
                : GlobalSettings.ScanFileName;

            var filePath = string.Empty;
            var scanPath = string.Empty;
            var selectedFileType = FileType.JPG;
            isFromNative = true;

            if (isFromNative)
            {
                // The stored integer is cast to FileType; BMP, TIFF, JPG and JPEG are kept, and
                // any other value becomes JPG.
                switch ((FileType)profile.FileType)
                {
                    case FileType.BMP:
                        selectedFileType = FileType.BMP;
                        break;
                    case FileType.TIFF:
                        selectedFileType = FileType.TIFF;
                        break;
                    case FileType.JPG:
                        selectedFileType = FileType.JPG;
                        break;
                    case FileType.JPEG:
                        selectedFileType = FileType.JPEG;
                        break;
                    default:
                        // If the saved value isn't matching, reset to JPG
                        selectedFileType = FileType.JPG;
                        break;
                }

                // Builds the full output path from the file type, the profile's naming scheme, its
                // date format, the base name and the folder.
                filePath = FileUtility.GetFileName(
                    selectedFileType,
                    (FileNameType)profile.FileNameType,
                    (DateFormatType)profile.DateFormat,
                    fileName: fileName,
                    outputFolder: destinationPath);

                // Holds the name with its extension, for example "Scan.jpg" from
                // "C:\Out\Scan.jpg", which is the text swapped out below.
                string fileNameNoExtension = Path.GetFileName(filePath);
                // With overwrite prompting on, an existing file leads to the overwrite prompt; if
                // the file is missing, the plain file-name prompt is shown when that option is
                // enabled.
                if (profile.IsPromptOverwrite)
                {
                    if (File.Exists(filePath))
                    {
                        var name = await UIUtility.ShowEntryMessage(
                            LanguageResourceManager.MSG_FILE_NAME_EXISTS,
                            MessageType.PromptFileOverWrite,
                            filePath);
                        // A blank reply keeps the generated path; otherwise "C:\Out\Scan.jpg" with
                        // the reply "Acme" becomes "C:\Out\Acme.jpg", keeping the original
                        // extension.
                        if (!string.IsNullOrWhiteSpace(name))
                        {
                            string extension = Path.GetExtension(filePath);
                            fileName = name;
                            filePath = filePath.Replace(fileNameNoExtension, name + extension);
                        }
                    }
                    else if (profile.IsPromptForFileName)
                    {
                        var name = await UIUtility.ShowEntryMessage(
                                string.Empty,
                                MessageType.PromptFileName,
                                filePath);

                        if (!string.IsNullOrWhiteSpace(name))
                        {
                            string extension = Path.GetExtension(filePath);
                            fileName = name;
                            filePath = filePath.Replace(fileNameNoExtension, name + extension);
                        }
                    }
                }
                else if (profile.IsPromptForFileName)
                {
                    // This path applies when overwrite prompting is off; fileName is left
                    // unchanged here.
                    var name = await UIUtility.ShowEntryMessage(
                            string.Empty,
                            MessageType.PromptFileName,
                            filePath);

                    if (!string.IsNullOrWhiteSpace(name))
                    {
                        string extension = Path.GetExtension(filePath);
                        filePath = filePath.Replace(fileNameNoExtension, name + extension);
                    }
                }
            }

            // Counts the cards handled so far, to build the numbered suffix for the next card's
            // path.
            int count = 0;
            foreach (var item in Cards)
            {
                // Only cards marked Update, None or New are saved; any other operation type is
                // skipped and does not advance the count.
                if (item.CardOperationType != CardOperationType.Update && item.CardOperationType != CardOperationType.None && item.CardOperationType != CardOperationType.New)
                    continue;

                // Cleared for each card so a back path from an earlier card is not passed on.
                scanPath = string.Empty;
                // Keeps this card's path, because filePath may be blanked below and the next path
                // is built from this value.
                var cardPath = filePath;
                if (item.FrontImage != null)
                {
                    // Works on a copy, disposed at the end of the block, so the card's own image
                    // stays untouched while scan options are applied and saved.
                    using var processedFrontImage = item.FrontImage.Copy();
                    var isSaveSuccess = await Task.Run(async () =>
                    {
                        var saveFrontImages = await ImageProcessingUtility.ApplyScanOptions(
                        processedFrontImage,
                        profile,
                        filePath,
                        skID1,
                        skID2,
                        isPreview: false);

                        return saveFrontImages;
                    });

                    if (item.BackImage != null)
                    {
                        using var processedBackImage = item.BackImage.Copy();
                        // The back side goes into the destination folder with "_BackSide" before
                        // the extension, so "Card.jpg" gives "Card_BackSide.jpg".
                        var backScanPath = System.IO.Path.Combine(destinationPath,
                            $"{System.IO.Path.GetFileNameWithoutExtension(filePath)}_BackSide{System.IO.Path.GetExtension(filePath)}");

                        var isSaveBackScan = await Task.Run(async () =>
                        {
                            var saveBackImages = await ImageProcessingUtility.ApplyScanOptions(
                                processedBackImage,
                                profile,
                                backScanPath,
                                skID1,
                                skID2,
                                isPreview: false);

                            return saveBackImages;
                        });

                        // scanPath is set only when the back save succeeds. Otherwise it stays
                        // empty.
                        if (isSaveBackScan == true)
                        {
                            scanPath = backScanPath;
                        }
                    }
                }
                else
                {
                    // A card without a front image has no image file, so the save below gets an
                    // empty path and the open steps are skipped.
                    filePath = string.Empty;
                }

                // The old record is deleted first and then saved again from the card model. The
                // lookup uses the card's own email, so dbData is null when no stored contact
                // matches it.
                if (item.CardOperationType == CardOperationType.Update)
                {
                    var dbData = SearchUtility.GetBizCardContactByEmail(item.BizCardContactModel?.Email);
                    var data = new BizCardContactModel()
                    {
                        PathFront = dbData?.PathFront ?? string.Empty,
                        PathBack = dbData?.PathBack ?? string.Empty,
                        FirstName = FirstNameEntry.Text,
                        LastName = LastNameEntry.Text,
                        Address = NotesEditor.Text,
                        MobilePhone = PhoneEntry.Text,
                        OfficePhone = EmailEntry.Text,
                        Company = CompanyEntry.Text,
                        Email = AddressEntry.Text,
                        Fax = MobileEntry.Text,
                        Notes = SocialEditor.Text,
                        Website = WebsiteEntry.Text,
                        Title = TitleEntry.Text,
                        Id = dbData?.Id ?? string.Empty
                    };

                    var deleteData = new BizCardContactModel()
                    {
                        PathFront = dbData?.PathFront ?? string.Empty,
                        PathBack = dbData?.PathBack ?? string.Empty,
                        FirstName = dbData?.FirstName ?? string.Empty,
                        LastName = dbData?.LastName ?? string.Empty,
                        Address = dbData?.Address ?? string.Empty,
                        MobilePhone = dbData?.MobilePhone ?? string.Empty,
                        OfficePhone = dbData?.OfficePhone ?? string.Empty,
                        Company = dbData?.Company ?? string.Empty,
                        Email = dbData?.Email ?? string.Empty,
                        Fax = dbData?.Fax ?? string.Empty,
                        Notes = dbData?.Notes ?? string.Empty,
                        Website = dbData?.Website ?? string.Empty,
                        Title = dbData?.Title ?? string.Empty,
                        Id = dbData?.Id ?? string.Empty
                    };

                    // The stored record is removed through the delete action, if one is set,
                    // before the card's model is saved again; with no match every field is empty.
                    ActionSingleton.Instance.DeleteContactAction?.Invoke(deleteData);
                    // Saves the card's own model, not the copy of the entry values built above.
                    await FileUtility.SaveBusinessScanData(
                        profile,
                        item?.BizCardContactModel,
                        filePath,
                        scanPath,
                        BizCardOperationType);
                }
                else if (item.CardOperationType == CardOperationType.New || item.CardOperationType == CardOperationType.None)
                {
                    await FileUtility.SaveBusinessScanData(
                        profile,
                        item.BizCardContactModel,
                        filePath,
                        scanPath,
                        BizCardOperationType);

                    // Opening the file or its folder happens only for new or unmarked cards that
                    // have a saved front image path.
                    if (!string.IsNullOrWhiteSpace(filePath) && isFromNative)
                    {
                        if (openAfterSave)
                        {
                            await FileUtility.OpenFile(filePath);
                        }

                        if (openLocationAfterSave)
                        {
                            FileUtility.OpenFileLocation(filePath);
                        }
                    }
                }

                // Each suffix is added to the previous path, so "Card.jpg" becomes "Card_1.jpg"
                // and then "Card_1_2.jpg"; a card without a front image passes its path on unused.
                count++;
                filePath = Path.Combine(destinationPath,
                    $"{Path.GetFileNameWithoutExtension(cardPath)}_{count}{Path.GetExtension(cardPath)}");
            }

            // Only a profile whose destination value is 7 sends the card to Zapier, and only when
            // that profile has a non-blank ZapierURL setting.
            if (profile.Destination == 7)
            {
                var zapierURL = DatabaseUtility.GetProfileSettings("ZapierURL", profile.ProfileId);
                if (!string.IsNullOrWhiteSpace(zapierURL))
                {
                    // The card id ends in a fresh GUID, so each send has its own id.
                    var guid = Guid.NewGuid();
                    var uniqueKey = guid.ToString();

                    var data = new BusinessCardData()
                    {
                        CardId = "Robin_BizScanX_" + uniqueKey,
                        FirstName = FirstNameEntry.Text,
                        LastName = LastNameEntry.Text,
                        Title = TitleEntry.Text,
                        Company = CompanyEntry.Text,
                        Address = NotesEditor.Text,
                        Email = AddressEntry.Text,
                        OfficePhone = EmailEntry.Text,
                        MobilePhone = PhoneEntry.Text,
                        Fax = MobileEntry.Text,
                        Website = WebsiteEntry.Text,
                        Notes = SocialEditor.Text,
                    };
                    // The sent data comes from the entry controls, not from the saved cards.
                    await ZapierService.Instance.SendBusinessCardData(zapierURL, data);
                    GlobalSettings.ZohoService.UpdateZapierData(0, 1, 0, 0, 0, 0);
                }
            }

            // A missing or unparsable IsShowPopup setting counts as true; only an explicit false
            // skips SaveContact.
            if (!bool.TryParse(DatabaseUtility.GetSystemSettings("IsShowPopup"), out bool isShowPopup) || isShowPopup)
            {
                // SaveContact runs only for the Scan operation type.
                if (BizCardOperationType == BizCardOperationType.Scan)
                {
                    SaveContact();
                }
            }

            // Reached only when nothing above throws; an exception skips the close.
            await CloseAsync();
        }
        catch (Exception ex)
        {
            // The error is logged and swallowed, so the caller sees no failure.
            LogHandler.LogError(ex);
        }
    }
}
