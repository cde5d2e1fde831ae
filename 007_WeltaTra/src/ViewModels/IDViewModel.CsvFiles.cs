/*
 * Exports ID cards and verification log entries to CSV, imports ID cards from a CSV file, and
 * forwards sort and update requests for the ID list. Each export first asks the user for a target
 * location through the platform file-save dialog, passing an empty stream. It then hands the
 * returned path to the CSV service, which writes the actual content. For card actions, any cards
 * marked selected in IDLists take precedence over the card whose row raised the event. The clicked
 * card is used alone only when nothing is selected.
 */
using LanreviaLogHandler;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Utilities;
using WeltaTra.Views.Popups;
using CommunityToolkit.Maui.Storage;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Storage;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace WeltaTra.ViewModels
{
    public partial class IDViewModel : INotifyPropertyChanged
    {
        private async void OpenFolder_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The clicked control's binding context identifies the row's card; events from
                // controls bound to anything else are ignored.
                if (sender is View view && view.BindingContext is IDCardModel idModel && idModel != null)
                {
                    var idModelList = IDLists.Where(x => x.IsSelected == true).ToList();

                    string fileName;

                    // When several cards are exported, no single name fits, so the file name
                    // carries only the date; a lone card adds its first and last name.
                    if (idModelList.Count > 0)
                        fileName = $"ID_{DateTime.Now:yyyyMMdd}.csv";
                    else
                        fileName = $"ID_{idModel.FirstName}_{idModel.LastName}_{DateTime.Now:yyyyMMdd}.csv";

                    // The empty MemoryStream only creates the file at the chosen location; its
                    // contents are written afterwards by the CSV service at result.FilePath.
                    var result = await FileSaver.Default.SaveAsync(GlobalUtility.GetRootFolderPath(string.Empty), fileName, new MemoryStream());

                    if (result.IsSuccessful)
                    {
                        if (!string.IsNullOrEmpty(result.FilePath))
                        {
                            bool created;

                            // The selected cards are exported if any exist; otherwise a
                            // one-element list holding the clicked card is passed, so the service
                            // receives a list in both cases.
                            if (idModelList != null && idModelList.Count > 0)
                                created = _csvService.CreateNewIDCsv(result.FilePath, idModelList);
                            else
                                created = _csvService.CreateNewIDCsv(result.FilePath, new List<IDCardModel>() { idModel });

                            if (created)
                            {
                                LogHandler.LogInfo("Exporting contacts was successful.");
                            }
                        }
                    }

                    // Checked outside the success branch, so a failed or cancelled save can still
                    // log its exception.
                    if (result.Exception != null)
                    {
                        LogHandler.LogError(result.Exception);
                    }
                }
            }
            catch (Exception err)
            {
                LogHandler.LogError(err);
            }
        }

        private async void OpenFolder()
        {
            // With no verification entries, no save dialog is shown and nothing is written.
            if (VerificationEntries.Any())
            {
                var result = await FileSaver.Default.SaveAsync(GlobalUtility.GetRootFolderPath(string.Empty), $"LogEntry_{DateTime.Now:yyyyMMdd}.csv", new MemoryStream());

                if (result.IsSuccessful)
                {
                    if (!string.IsNullOrEmpty(result.FilePath))
                    {
                        if (_csvService.CreateLogEntryCsv(result.FilePath, VerificationEntries.ToList()))
                        {
                            LogHandler.LogInfo("Exporting logentries was successful.");
                        }
                    }
                }

                if (result.Exception != null)
                {
                    LogHandler.LogError(result.Exception);
                }
            }
        }

        private async void ImportCsv_Clicked(object sender, EventArgs e)
        {
            // The picker filter is built from the ImportFileFormat names, lowercased, for Windows
            // and Mac Catalyst.
            var extensions = Enum.GetNames(typeof(ImportFileFormat)).ToList();
            var csvFilter = extensions.Select(x => $"{x.ToLower()}").AsEnumerable();

            var customFileTypeOptionsPopup = new FilePickerFileType(new Dictionary<DevicePlatform, IEnumerable<string>>
            {
                { DevicePlatform.WinUI, csvFilter.Select(y => $"{y.ToLower()}") },
                { DevicePlatform.MacCatalyst, csvFilter },
            });

            PickOptions options = new PickOptions()
            {
                FileTypes = customFileTypeOptionsPopup
            };

            var file = await FilePicker.Default.PickAsync(options);

            if (file is not null)
            {
                // The extension is lowercased before comparing, so a file named DATA.CSV passes
                // while data.txt shows the error message and stops the import.
                var fileType = Path.GetExtension(file.FullPath).ToLower();

                if (!fileType.Equals(".csv"))
                {
                    await UIUtility.ShowMessage(LanguageResourceManager.MSG_CSV_ERROR, MessageType.Information);
                    return;
                }

                if (await _csvService.ReadIDCsvFile(file.FullPath))
                {
                    LogHandler.LogInfo("Import IDCards was successful.");
                    // The card list is reloaded only when the service reports a successful read,
                    // so the view shows the imported cards.
                    LoadIdCards();
                }
            }
        }

        private async void SortList_Clicked(object sender, EventArgs e)
        {
            // Here the sender carries the sort key string itself rather than a control.
            if (sender is string value && value != null)
            {
                await SortIDs(value);
            }
        }

        private async void OpenExportFolder_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (sender is View view && view.BindingContext is IDCardModel idModel && idModel != null)
                {
                    var selectedIdCards = IDLists.Where(x => x.IsSelected == true).ToList();

                    // Same selection rule as the CSV export: selected cards win, else only the
                    // clicked card is passed to UpdateNextEvent.
                    if (selectedIdCards != null && selectedIdCards.Count > 0)
                        await UpdateNextEvent(selectedIdCards);
                    else
                        await UpdateNextEvent(new List<IDCardModel>() { idModel });
                }
            }
            catch (Exception err)
            {
                LogHandler.LogError(err);
            }
        }
    }
}
