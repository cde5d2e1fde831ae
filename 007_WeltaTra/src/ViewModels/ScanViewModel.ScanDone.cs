/*
 * Turns the accumulated scan batches into output once a scan finishes, and picks a path from the
 * active profile's scan type. Document scans are flattened and may be merged in duplex pairs. They
 * are then named, with optional prompts, and written as one multipage PDF, searchable PDF, DOC or
 * XLSX file, or as one file per page; each file is recorded and then emailed or deleted. ID scans
 * read each card or fall back to manual entry, then either open an add-ID popup or save the card
 * and may forward it. Other scan types show a contact popup built from the first card.
 * MainPageViewModel's IsLoading flag works as a busy guard shared with the UI.
 */
using Microsoft.Maui.Controls;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Timers;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.ComponentModel;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Maui.Extensions;
using SkiaSharp;
using Microsoft.Maui;
using System.Windows;

using PrinoDex;
using WeltaTra.Models;
using WeltaTra.Utilities;
using ZalteTor;
using WeltaTra.Views;
using WeltaTra.Core;
using BriveRen;
using WeltaTra.BindingConverters;
using System.Collections.Concurrent;
using Microsoft.Maui.ApplicationModel;
using QualaNor;
using WeltaTra.Views.Popups;
using CommunityToolkit.Maui;
using WeltaTra.Services;
using Microsoft.Maui.Storage;

namespace WeltaTra.ViewModels
{
    public partial class ScanViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Handles one finished scan from scanBatches, which holds one list of bitmaps per scanned
        /// item. Exceptions are caught and logged here, so callers never see them. scanBatches is
        /// cleared at the end, whether the work succeeds or throws. Early returns skip that clear.
        /// </summary>
        private async Task AfterScanSuccess()
        {
            // A second call that arrives while a previous run, or any other work, holds IsLoading
            // returns at once. That call does not touch scanBatches, so the pending batches stay
            // for the run in progress.
            if (MainPageViewModel.CurrentInstance.IsLoading)
                return;

            MainPageViewModel.CurrentInstance.IsLoading = true;

            // Give the spinner time to paint
            await Task.Delay(100);

            try
            {
                // With no batches or no active profile, nothing is written. Control goes straight
                // to clearing the scan messages and resetting the busy flag.
                if (scanBatches.Any() && GlobalSettings.ActiveProfile != null)
                {
                    string filePath;
                    bool overwriteExisting;
                    List<SKBitmap> bitmapList;
                    bool zipCode;
                    bool destinationFlag;

                    var profile = GlobalSettings.ActiveProfile;

                    // Three branches follow: DocumentScan, IDScan, and everything else, which is
                    // handled as business cards.
                    if (profile.ScanType == (int)ScanType.DocumentScan)
                    {
                        // Duplex support is asked of the scanner service here. Merging below
                        // happens only when the hardware cannot scan both sides itself.
                        bool isDuplexSupported = scannerService.IsDuplexSupported();

                        bitmapList = new List<SKBitmap>();
                        // Flatten the list
                        var rawBitmapList = new List<SKBitmap>();
                        // Batch boundaries are dropped, so pages are paired across batches purely
                        // by their position in the flattened list.
                        foreach (var item in scanBatches)
                        {
                            rawBitmapList.AddRange(item);
                        }

                        // Duplex merge check
                        if (!isDuplexSupported && profile.IsScanBothSides && rawBitmapList.Count > 1 && profile.IsMergeDuplexImages)
                        {
                            // Pages are taken two at a time as front and back. Example: five pages
                            // give the pairs (0,1) and (2,3), and page 4 is left alone. That makes
                            // three output images when both merges succeed, or five when both
                            // merges return null.
                            for (int i = 0; i < rawBitmapList.Count; i += 2)
                            {
                                if (i + 1 < rawBitmapList.Count)
                                {
                                    var bitmap1 = rawBitmapList[i];
                                    var bitmap2 = rawBitmapList[i + 1];

                                    var combined = imageEditingService.Merge2Bitmap(bitmap1, bitmap2);
                                    // When a merge returns null, both pages of that pair are kept
                                    // unmerged.
                                    if (combined != null)
                                        bitmapList.Add(combined);
                                    else
                                        bitmapList.AddRange([bitmap1, bitmap2]);
                                }
                                else
                                {
                                    // An odd page left at the end has no partner, so it is passed
                                    // through unmerged.
                                    bitmapList.Add(rawBitmapList[i]);
                                }
                            }
                        }
                        else
                        {
                            // No merge was asked for, or it cannot apply, so every page goes
                            // through in scan order.
                            bitmapList.AddRange(rawBitmapList);
                        }

                        // Handle file path and overwrite
                        FileUtility.GetDestinationSettings(profile, out filePath, out zipCode, out destinationFlag, out overwriteExisting);

                        // An empty or whitespace-only destination folder falls back to
                        // GlobalUtility.GetRootFolderPath with an empty argument.
                        filePath = string.IsNullOrWhiteSpace(filePath) ? GlobalUtility.GetRootFolderPath(string.Empty) : filePath;

                        // A scan file name set in GlobalSettings wins. Otherwise the base name is
                        // the app name plus the current local time in yyyy.MM.dd_HH.mm.ss form.
                        string initialScanFileName = string.IsNullOrWhiteSpace(GlobalSettings.ScanFileName)
                            ? $"{AppName.APP_NAME}_{DateTime.Now:yyyy.MM.dd_HH.mm.ss}"
                            : GlobalSettings.ScanFileName;

                        // The PDF, searchable PDF, DOC and XLSX types with the MultiPage setting
                        // put all pages into one file. Every other combination goes to the else
                        // branch, which writes one file per bitmap.
                        if ((profile.FileType == (int)FileType.PDF || 
                             profile.FileType == (int)FileType.SearchablePDF || 
                             profile.FileType == (int)FileType.DOC || 
                             profile.FileType == (int)FileType.XLSX) && (profile.PageType == (int)PageType.MultiPage))
                        {
                            // Produces a full path in filePath. The bare name is kept separately
                            // because the prompts below replace that part of the path.
                            string scanFileName = FileUtility.GetFileName((FileType)profile.FileType, (FileNameType)profile.FileNameType, (DateFormatType)profile.DateFormat, initialScanFileName, filePath);
                            string name = Path.GetFileName(scanFileName);

                            // At most one prompt is shown. If the file exists, the overwrite
                            // prompt appears. If it does not exist and name prompting is on, the
                            // name prompt appears. If overwrite prompting is off, only the name
                            // prompt in the next block can appear.
                            if (profile.IsPromptOverwrite)
                            {
                                if (File.Exists(scanFileName))
                                {
                                    // A non-blank answer becomes the new base name, and the
                                    // original extension is kept. Example: the path
                                    // C:\Scans\Doc_1.pdf with the answer Invoice becomes
                                    // C:\Scans\Invoice.pdf. A blank answer keeps the generated
                                    // name, so the existing file is targeted.
                                    var res = await UIUtility.ShowEntryMessage(LanguageResourceManager.MSG_FILE_NAME_EXISTS, MessageType.PromptFileOverWrite, scanFileName);
                                    if (!string.IsNullOrWhiteSpace(res))
                                    {
                                        var savedFileExtension = Path.GetExtension(scanFileName);
                                        scanFileName = scanFileName.Replace(name, res + savedFileExtension);
                                    }
                                }
                                else if (profile.IsPromptForFileName)
                                {
                                    // The file does not exist yet, but the profile still asks for
                                    // a name. The answer replaces the name in the same way as the
                                    // overwrite prompt.
                                    var res = await UIUtility.ShowEntryMessage(string.Empty, MessageType.PromptFileName, scanFileName);
                                    if (!string.IsNullOrWhiteSpace(res))
                                    {
                                        var savedFileExtension = Path.GetExtension(scanFileName);
                                        scanFileName = scanFileName.Replace(name, res + savedFileExtension);
                                    }
                                }
                            }

                            // Covers profiles that ask for a name without overwrite prompting. The
                            // file's existence is not checked here.
                            if (!profile.IsPromptOverwrite && profile.IsPromptForFileName)
                            {
                                var res = await UIUtility.ShowEntryMessage(string.Empty, MessageType.PromptFileName, scanFileName);
                                if (!string.IsNullOrWhiteSpace(res))
                                {
                                    var savedFileExtension = Path.GetExtension(scanFileName);
                                    scanFileName = scanFileName.Replace(name, res + savedFileExtension);
                                }
                            }

                            // A missing or unparsable APPLY_BLANK_PAGE_FILTER setting leaves the
                            // filter on.
                            bool applyBlankPageFilter = true;
                            if (bool.TryParse(DatabaseUtility.GetSystemSettings(UtilityName.APPLY_BLANK_PAGE_FILTER), out bool value))
                                applyBlankPageFilter = value;

                            string comment = string.Empty;
                            if (applyBlankPageFilter)
                            {
                                // The processing popup gets every page and the base name without
                                // its extension. It returns a string that is used below as the
                                // final base name.
                                var res = await App.MainPage.ShowPopupAsync<string>(new DocumentProcessingPopup(bitmapList, Path.GetFileNameWithoutExtension(scanFileName)), new PopupOptions { Shape = null });
                                comment = res.Result;

                                // An empty result cancels the save. The method returns here,
                                // before ClearScanMessages and the final scanBatches.Clear, so
                                // this scan's batches and bitmaps are left in place.
                                if (string.IsNullOrEmpty(comment))
                                {
                                    MainPageViewModel.CurrentInstance.IsLoading = false;
                                    return;
                                }
                            }

                            // After the check above, this runs when the filter is off or the popup
                            // returned text. A popup result made only of whitespace passes the
                            // empty check but fails this test, so nothing is written for it.
                            if (!string.IsNullOrWhiteSpace(comment) || !applyBlankPageFilter)
                            {
                                if (!string.IsNullOrWhiteSpace(comment))
                                {
                                    // The popup's text replaces the whole file name. The directory
                                    // and the extension stay the same.
                                    scanFileName = Path.Combine(Path.GetDirectoryName(scanFileName), comment + Path.GetExtension(scanFileName));
                                }

                                // The file-type checks below are independent ifs. Because FileType
                                // holds one value, only one of them writes a file.
                                if (profile.FileType == (int)FileType.SearchablePDF)
                                {
                                    int pdfPagesCount = await App.GetService<IImageEditingService>().CreatePDF(bitmapList, scanFileName, true);
                                    // CreatePDF returns how many of its steps ran (6 when the
                                    // searchable PDF is complete), so the scan data is recorded
                                    // only for a finished file, as for the other file types.
                                    if (pdfPagesCount > 5)
                                    {
                                        await FileUtility.SaveScanData(profile, scanFileName, overwriteExisting, zipCode, destinationFlag, bitmapList.Count);
                                    }
                                }

                                // CreatePdfFromBitmaps reports success as a bool. The scan is
                                // recorded only when the PDF was written.
                                if (profile.FileType == (int)FileType.PDF && FileUtility.CreatePdfFromBitmaps(bitmapList, scanFileName))
                                {
                                    await FileUtility.SaveScanData(profile, scanFileName, overwriteExisting, zipCode, destinationFlag, bitmapList.Count);
                                }

                                if (profile.FileType == (int)FileType.DOC)
                                {
                                    // CreateWordFile also returns text through an out value. That
                                    // text is passed into the scan record along with the page
                                    // count.
                                    if (FileUtility.CreateWordFile(bitmapList, scanFileName, out string text))
                                    {
                                        await FileUtility.SaveScanData(profile, scanFileName, overwriteExisting, zipCode, destinationFlag, bitmapList.Count, text);
                                    }
                                }

                                if (profile.FileType == (int)FileType.XLSX)
                                {
                                    // Same pattern as the Word file: the text from CreateExcelFile
                                    // goes into SaveScanData only on success.
                                    if (FileUtility.CreateExcelFile(bitmapList, scanFileName, out string text))
                                    {
                                        await FileUtility.SaveScanData(profile, scanFileName, overwriteExisting, zipCode, destinationFlag, bitmapList.Count, text);
                                    }
                                }

                                // Emailed files are kept, and the email destination counter is
                                // raised once per saved document. For any other destination, the
                                // file stays on disk only when overwriteExisting is true.
                                if (profile.Destination == (int)DocumentDestinationType.Email)
                                {
                                    await EmailService.Default.ShareFilesInEmailWin(new List<string> { scanFileName });
                                    GlobalSettings.ZohoService.UpdateDocumentScanDestinationCounts(DocumentDestinationType.Email);
                                }
                                else if (overwriteExisting == false)
                                {
                                    // Runs after SaveScanData has finished with the file, because
                                    // the deletion comes last in this block.
                                    File.Delete(scanFileName);
                                }
                            }

                            scanFileName = null;
                            name = null;
                        }
                        else
                        {
                            // fileNameList holds the bare names already used in this run.
                            // finalFiles holds the full paths that were written, or were meant to
                            // be written, so email or deletion can handle them after the loop.
                            List<string> fileNameList = new List<string>();
                            List<string> finalFiles = new List<string>();
                            
                            // Each bitmap gets its own name, prompts, save and scan record, and
                            // counts as one page.
                            foreach (var bitmapObject in bitmapList)
                            {
                                string scanFileName = FileUtility.GetFileName((FileType)profile.FileType, (FileNameType)profile.FileNameType, (DateFormatType)profile.DateFormat, initialScanFileName, filePath);
                                // GetFileName is called again until it returns a bare name not yet
                                // used in this run. The loop ends only once GetFileName yields a
                                // new name.
                                while (fileNameList.Where(x => x == Path.GetFileName(scanFileName)).Any())
                                {
                                    scanFileName = FileUtility.GetFileName((FileType)profile.FileType, (FileNameType)profile.FileNameType, (DateFormatType)profile.DateFormat, initialScanFileName, filePath);
                                }
                                string name = Path.GetFileName(scanFileName);

                                // Same single-prompt rule as the multipage branch, shown once for
                                // every page file.
                                if (profile.IsPromptOverwrite)
                                {
                                    if (File.Exists(scanFileName))
                                    {
                                        var res = await UIUtility.ShowEntryMessage(LanguageResourceManager.MSG_FILE_NAME_EXISTS, MessageType.PromptFileOverWrite, scanFileName);
                                        if (!string.IsNullOrWhiteSpace(res))
                                        {
                                            var savedFileExtension = Path.GetExtension(scanFileName);
                                            scanFileName = scanFileName.Replace(name, res + savedFileExtension);
                                        }
                                    }
                                    else if (profile.IsPromptForFileName)
                                    {
                                        var res = await UIUtility.ShowEntryMessage(string.Empty, MessageType.PromptFileName, scanFileName);
                                        if (!string.IsNullOrWhiteSpace(res))
                                        {
                                            var savedFileExtension = Path.GetExtension(scanFileName);
                                            scanFileName = scanFileName.Replace(name, res + savedFileExtension);
                                        }
                                    }
                                }

                                if (!profile.IsPromptOverwrite && profile.IsPromptForFileName)
                                {
                                    var res = await UIUtility.ShowEntryMessage(string.Empty, MessageType.PromptFileName, scanFileName);
                                    if (!string.IsNullOrWhiteSpace(res))
                                    {
                                        var savedFileExtension = Path.GetExtension(scanFileName);
                                        scanFileName = scanFileName.Replace(name, res + savedFileExtension);
                                    }
                                }

                                // The name is recorded after any prompt, so later pages are
                                // checked against the name the user actually chose.
                                fileNameList.Add(Path.GetFileName(scanFileName));
                                
                                StringBuilder text = new StringBuilder();
                                // Saves at quality 100, and the MultiPage flag is passed through.
                                // The StringBuilder collects any text SaveImage produces for the
                                // scan record.
                                bool success = await FileUtility.SaveImage(bitmapObject, (FileType)profile.FileType, 100, scanFileName, profile.PageType == (int)PageType.MultiPage, text);

                                if (success)
                                {
                                    // Each page file is recorded with a page count of 1 and the
                                    // text gathered by SaveImage.
                                    await FileUtility.SaveScanData(profile, scanFileName, overwriteExisting, zipCode, destinationFlag, 1, text.ToString());
                                }
                                
                                // The path is added whether or not the save succeeded, so the
                                // email and delete steps below also see paths from failed saves.
                                finalFiles.Add(scanFileName);
                                scanFileName = null;
                                name = null;
                                text = null;
                            }

                            // All page files go into one email share, and the email counter is
                            // raised once for the whole batch.
                            if (profile.Destination == (int)DocumentDestinationType.Email)
                            {
                                await EmailService.Default.ShareFilesInEmailWin(finalFiles);
                                GlobalSettings.ZohoService.UpdateDocumentScanDestinationCounts(DocumentDestinationType.Email);
                            }
                            else
                            {
                                // When not emailing, every page file is deleted if
                                // overwriteExisting is false.
                                foreach (var finalFile in finalFiles)
                                {
                                    if (overwriteExisting == false)
                                        File.Delete(finalFile);
                                }
                            }
                            fileNameList = null;
                            finalFiles = null;
                        }
                        
                        // Bitmaps are cleaned up only after every file has been written. Merged
                        // images and the pages that were passed through are all handled through
                        // bitmapList.
                        FileUtility.CleanUpImage(bitmapList);
                        
                        // Memory cleanup
                        bitmapList = null;
                        filePath = null;
                        initialScanFileName = null;
                    }
                    else if (profile.ScanType == (int)ScanType.IDScan)
                    {
                        if (scanBatches.Any())
                        {
                            // A missing INCLUDE_ISSUE_DATE setting counts as false. The parsed
                            // value is only passed to the manual entry popup.
                            string includeIssueDate = DatabaseUtility.GetSystemSettings(UtilityName.INCLUDE_ISSUE_DATE);

                            if (includeIssueDate == null)
                                includeIssueDate = "false";

                            bool manualEntry = GlobalUtility.StringToBool(includeIssueDate);

                            // Each batch is one card. Its first bitmap is the front, its second,
                            // if present, is the back, and any further bitmaps are ignored.
                            foreach (var item in scanBatches)
                            {
                                SKBitmap frontImage = null;
                                SKBitmap backImage = null;

                                frontImage = item[0];
                                List<SKBitmap> idCardImages = new List<SKBitmap>();
                                idCardImages.Add(frontImage);
                                if (item.Count > 1)
                                {
                                    backImage = item[1];
                                    idCardImages.Add(backImage);
                                }

                                // Front and back images are read together. A null result means no
                                // data was found, and the user is asked to enter it by hand.
                                var idCardData = GlobalUtility.ReadIDCardBarcodeData(idCardImages);
                                
                                bool idCardExist = false;
                                
                                if (idCardData == null)
                                {
                                    // The manual entry popup gets the front image only.
                                    var res = await App.MainPage.ShowPopupAsync<object>(new ManualEntryPopup(frontImage, null, manualEntry), new PopupOptions { Shape = null });
                                    
                                    // Cancelling, or a result that is not a ManualEntryResult,
                                    // leaves idCardData null, and this card is skipped below.
                                    if (res.Result is ManualEntryResult entryResult && entryResult.Action != ManualEntryAction.Cancel)
                                    {
                                        // Manually entered cards get a new GUID in N format as
                                        // their DD value. That is 32 hex digits without hyphens.
                                        idCardData = new PelneBex.SearchModelIDCard
                                        {
                                            DD = Guid.NewGuid().ToString("N"),
                                            FirstName = entryResult.FirstName,
                                            LastName = entryResult.LastName,
                                            DOB = entryResult.DOB,
                                            LIC = entryResult.LicenseNumber,
                                            State = entryResult.State,
                                            Expiration = entryResult.Expiration
                                        };
                                        
                                        // SaveOnly marks the card so that no portrait copy is made
                                        // and the back-processing step after the add-ID popup is
                                        // skipped.
                                        if (entryResult.Action == ManualEntryAction.SaveOnly)
                                        {
                                            idCardExist = true;
                                        }
                                    }
                                }
                                else
                                {
                                    // Notifications are shown only for cards that were read
                                    // automatically, never for ones entered by hand.
                                    await GlobalUtility.ShowNotifications(idCardData.DOB, idCardData.State, idCardData.Zip, idCardData.Expiration, idCardData.DD);
                                }

                                if (idCardData != null)
                                {
                                    // The portrait is taken from the same front and back images
                                    // that were read.
                                    var portraitImg = GlobalUtility.GetPortrait(idCardImages);

                                    // A missing IS_IDCARD_SEARCH setting counts as false. In that
                                    // case the card is saved directly instead of going through the
                                    // add-ID popup.
                                    string idCardSearch = DatabaseUtility.GetSystemSettings(UtilityName.IS_IDCARD_SEARCH);
                                    if (idCardSearch == null)
                                        idCardSearch = "false";

                                    if (GlobalUtility.StringToBool(idCardSearch))
                                    {
                                        // Index 0, Accepted status and a twenty-day ban duration
                                        // are fixed defaults for the new record. Sex maps to
                                        // Female only for the text FEMALE in any letter case. Null
                                        // or any other value gives Male.
                                        var manualEntryModel = new IDCardModel
                                        {
                                            Index = 0,
                                            FirstName = idCardData.FirstName,
                                            LastName = idCardData.LastName,
                                            Status = IDStatus.Accepted,
                                            DOB = idCardData.DOB,
                                            Address = idCardData.Address,
                                            State = idCardData.State,
                                            Zip = idCardData.Zip,
                                            LIC = idCardData.LIC,
                                            Expiration = idCardData.Expiration,
                                            PathFront = idCardData.FullIDImageFrontPath,
                                            PathBack = idCardData.FullIDImageBackPath,
                                            PathPortrait = idCardData.PortraitImagePath,
                                            Height = idCardData.Height,
                                            Weight = idCardData.Weight,
                                            Eyes = idCardData.Eyes,
                                            Class = idCardData.Class,
                                            ClassEnd = idCardData.ClassEnd,
                                            Rest = idCardData.Rest,
                                            Iss = idCardData.Iss,
                                            City = idCardData.City,
                                            DD = idCardData.DD,
                                            Scans = idCardData.Scans,
                                            Incidents = idCardData.Incidents,
                                            ReasonForBan = idCardData.ReasonForBan,
                                            BanDuration = BanDuration.TwentyDays,
                                            LastVisit = idCardData.LastVisit,
                                            CreatedDate = idCardData.CreatedDate,
                                            Sex = !string.Equals(idCardData.Sex, "FEMALE", StringComparison.OrdinalIgnoreCase) ? Gender.Male : Gender.Female
                                        };

                                        // A separate bitmap copy of the portrait is taken before
                                        // the popup receives portraitImg. ProcessIdCardBackAsync
                                        // then works on its own bitmap.
                                        SKBitmap portraitCopy = null;
                                        if (idCardExist == false)
                                        {
                                            if (portraitImg != null)
                                                portraitCopy = portraitImg.Copy();
                                        }
                                        
                                        // A one-second pause comes before the popup opens. A
                                        // further half-second pause comes after it closes and
                                        // before back-processing.
                                        await Task.Delay(1000);
                                        
                                        var addIDPopup = new AddIDPopup(manualEntryModel, CRUDType.Create, frontImage, backImage, portraitImg);

                                        await App.MainPage.ShowPopupAsync(addIDPopup, new PopupOptions { Shape = null });

                                        if (idCardExist == false)
                                        {
                                            await Task.Delay(500);

                                            await ProcessIdCardBackAsync(idCardData, portraitCopy);
                                        }
                                    }
                                    else
                                    {
                                        // Stores the images and card data under the profile first,
                                        // then runs front-side processing with the same portrait.
                                        await FileUtility.SaveIDCardData(profile, frontImage, backImage, portraitImg, idCardData);

                                        await ProcessIdCardFrontAsync(idCardData, portraitImg);
                                        
                                        // The card is forwarded only when this destination is set
                                        // and a non-blank key is stored for this profile.
                                        if (profile.Destination == (int)IDDestinationType.Zapier)
                                        {
                                            var appKey = DatabaseUtility.GetProfileSettings(AppKey.ZAPIER_URL_KEY, profile.ProfileId);
                                            if (string.IsNullOrWhiteSpace(appKey) == false)
                                            {
                                                var id = Guid.NewGuid();

                                                // ScanId joins the license prefix with a GUID in its
                                                // default hyphenated form. The remaining fields map
                                                // one-to-one from the card data, and the field names
                                                // differ only where the two models name them
                                                // differently.
                                                var zapierData = new LicenseScanData
                                                {
                                                    ScanId = ZapierPrefix.SCAN_LICENSE + id,
                                                    FirstName = idCardData.FirstName,
                                                    LastName = idCardData.LastName,
                                                    DateOfBirth = idCardData.DOB,
                                                    Address = idCardData.Address,
                                                    State = idCardData.State,
                                                    Zip = idCardData.Zip,
                                                    LicenseNumber = idCardData.LIC,
                                                    Expiration = idCardData.Expiration,
                                                    Sex = idCardData.Sex,
                                                    Height = idCardData.Height,
                                                    Weight = idCardData.Weight,
                                                    Eyes = idCardData.Eyes,
                                                    Class = idCardData.Class,
                                                    ClassEnd = idCardData.ClassEnd,
                                                    Restrictions = idCardData.Rest,
                                                    IssueDate = idCardData.Iss,
                                                    City = idCardData.City,
                                                    Dd = idCardData.DD
                                                };
                                                await ZapierService.Instance.SendIDCardData(appKey, zapierData);
                                                // The data counter is updated with a single unit in
                                                // the third of its six positions after each send.
                                                GlobalSettings.ZohoService.UpdateZapierData(0, 0, 1, 0, 0, 0);
                                            }
                                        }
                                    }

                                    // Counted once per card that produced data. Cards that were
                                    // cancelled in manual entry are not counted.
                                    GlobalSettings.ZohoService.UpdateScanOperationsCount(ZohoAnalyticsScanOperation.TotalIdScans);

                                    portraitImg = null;
                                }
                                
                                // Memory cleanup
                                idCardData = null;
                                frontImage = null;
                                backImage = null;
                            }
                        }
                    }
                    else
                    {
                        // Every batch becomes one business-card model, with a front image and, if
                        // the batch has a second bitmap, a back image.
                        if (scanBatches.Any())
                        {
                            var bizCardImageModels = new List<BizCardPopupModel>();
                            foreach (var item in scanBatches)
                            {
                                BizCardPopupModel bizCardImageModel = new BizCardPopupModel();
                                SKBitmap frontImage = null;
                                SKBitmap backImage = null;

                                frontImage = item[0];

                                if (item.Count > 1)
                                {
                                    backImage = item[1];
                                    bizCardImageModel.BackImage = backImage;
                                }

                                bizCardImageModel.FrontImage = frontImage;
                                bizCardImageModels.Add(bizCardImageModel);
                            }

                            // The business-card total is reported as the number of batches,
                            // whether or not any contact data is read.
                            int bizcardCount = scanBatches.Count;
                            GlobalSettings.ZohoService.UpdateBizCardTotal(bizcardCount);

                            // Only the first batch is read for contact data. The result is
                            // attached to the first model, but the popup receives the models for
                            // every batch.
                            var contactModel = await GlobalUtility.ReadBizCardData(scanBatches[0]);
                            // When the first card yields no contact data, no popup is shown. The
                            // models are dropped without being saved.
                            if (contactModel != null)
                            {
                                bizCardImageModels[0].BizCardContactModel = contactModel;
                                var addContactPopup = new AddContactPopup(bizCardImageModels, CRUDType.Create, BizCardOperationType.Scan);
                                await App.MainPage.ShowPopupAsync(addContactPopup, new PopupOptions { Shape = null });
                            }
                            
                            bizCardImageModels = null;
                        }
                    }

                    // The total-scans counter grows by the number of batches for every scan type.
                    // It runs before scanBatches is cleared at the end.
                    GlobalSettings.ZohoService.UpdateScanOperationsCount(ZohoAnalyticsScanOperation.TotalScans, scanBatches?.Count ?? 0);
                    
                    // Memory cleanup
                    profile = null;
                }

                // ClearScanMessages is queued to the main thread, while the busy flag is reset
                // right away.
                MainThread.BeginInvokeOnMainThread(ClearScanMessages);
                MainPageViewModel.CurrentInstance.IsLoading = false;
            }
            catch (Exception ex)
            {
                // Any failure in the branches above lands here. The busy flag is reset so a later
                // scan can run, and the method then falls through to clear the batches.
                MainPageViewModel.CurrentInstance.IsLoading = false;
                LanreviaLogHandler.LogHandler.LogError(ex);
            }

            // This runs after a normal finish or a caught exception. It does not run after the
            // early returns, so each new scan starts from an empty list only on those paths.
            scanBatches?.Clear();
        }
    }
}
