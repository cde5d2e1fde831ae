/*
 * Shows one person's print history in a popup. A search bar filters the in-memory item list by
 * template or printer name, a stats panel totals prints, copies and distinct templates, and an
 * export writes the list to a CSV file the user saves. The item list is the shared state that
 * filtering, statistics and export all read, and ApplyFilter rebinds the collection view after
 * each search change.
 */
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Maui.Storage;
using System.Text;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Storage;
using WeltaTra.Models;
using WeltaTra.Utilities;
using LanreviaLogHandler;
using WeltaTra.Core;

namespace WeltaTra.Views.Popups;

public partial class PrintHistoryPopup : Popup<object>
{
    private readonly string _personDD;
    private readonly string _personName;
    /// <summary>
    /// Unfiltered source list. Filtering builds a new list instead of changing this one, so
    /// clearing the search brings every item back.
    /// </summary>
    private readonly List<PrintHistoryDisplayItem> _historyItems = new List<PrintHistoryDisplayItem>();

    public PrintHistoryPopup(string personName, string dd)
    {
        InitializeComponent();
        _personDD = dd;
        _personName = personName;

        LoadPersonInfo(personName, dd!);
    }

    private void LoadPersonInfo(string personName, string dd)
    {
    }

    private void ApplyFilter()
    {
        string searchText = searchBarHistory?.Text?.Trim() ?? string.Empty;
        // A search that is empty after trimming binds the source list itself. Otherwise an item
        // matches on a case-insensitive substring of its template or printer name, so "lab"
        // matches "Label A".
        List<PrintHistoryDisplayItem> list = ((!string.IsNullOrEmpty(searchText)) ? _historyItems.Where((PrintHistoryDisplayItem item) => item.TemplateName.Contains(searchText, StringComparison.OrdinalIgnoreCase) || item.PrinterName.Contains(searchText, StringComparison.OrdinalIgnoreCase)).ToList() : _historyItems);
        historyCollectionView.ItemsSource = list;
        // The record count follows the filtered list, while the buttons below follow the
        // unfiltered list, so export and clear stay visible when a search matches nothing.
        lblTotalRecords.Text = string.Format(LanguageResourceManager.MSG_RECORD_COUNT, list.Count);
        btnClearHistory.IsVisible = _historyItems.Count > 0;
        btnExportHistory.IsVisible = _historyItems.Count > 0;
    }

    private void UpdateStatistics()
    {
        if (_historyItems.Count == 0)
        {
            borderStats.IsVisible = false;
            return;
        }
        borderStats.IsVisible = true;
        lblStatTotalPrints.Text = _historyItems.Count.ToString();
        // Copies are summed over all items: three prints of 2, 1 and 1 copies show 3 prints and 4
        // copies. The template count uses distinct names compared case-sensitively.
        lblStatTotalCopies.Text = _historyItems.Sum((PrintHistoryDisplayItem item) => item.Copies).ToString();
        lblStatTemplates.Text = _historyItems.Select((PrintHistoryDisplayItem item) => item.TemplateName).Distinct().Count()
            .ToString();
    }

    private void OnSearchTextChanged(object sender, TextChangedEventArgs e)
    {
        ApplyFilter();
    }

    private async void OnExportCsvClicked(object sender, EventArgs e)
    {
        try
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendLine($"{LanguageResourceManager.LBL_TEMPLATE},{LanguageResourceManager.LBL_PRINTER},{LanguageResourceManager.LBL_COPIES},{LanguageResourceManager.LBL_DATE}");
            // Exports every loaded item, not only those matching the current search.
            foreach (PrintHistoryDisplayItem item in _historyItems)
            {
                stringBuilder.AppendLine($"\"{EscapeCsvValue(item.TemplateName)}\",\"{EscapeCsvValue(item.PrinterName)}\",{item.Copies},\"{EscapeCsvValue(item.PrintedDateDisplay)}\"");
            }
            // Spaces in the name become underscores, and a null or empty name becomes "Unknown".
            string personPart = (string.IsNullOrEmpty(_personName) ? "Unknown" : _personName.Replace(' ', '_'));
            string fileName = $"Print_History_{personPart}_{DateTime.Now:yyyyMMdd_HHmmss}.csv";
            string rootFolderPath = GlobalUtility.GetRootFolderPath(string.Empty);

            var result = await FileSaver.Default.SaveAsync(rootFolderPath, fileName, new MemoryStream(Encoding.UTF8.GetBytes(stringBuilder.ToString())), CancellationToken.None);
            // A cancelled or failed save gives an unsuccessful result, and no message is shown.
            if (result.IsSuccessful)
            {
                await UIUtility.ShowMessage(LanguageResourceManager.MSG_HISTORY_EXPORTED, MessageType.Information);
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
            await UIUtility.ShowMessage(LanguageResourceManager.MSG_HISTORY_EXPORT_FAILED, MessageType.Information);
        }
    }

    private static string EscapeCsvValue(string value)
    {
        // Commas become spaces so that a value cannot split into extra columns.
        return value.Replace(',', ' ');
    }

    private async void OnClearHistoryClicked(object sender, EventArgs e)
    {
    }

    private void OnCloseClicked(object sender, EventArgs e)
    {
        CloseAsync();
    }
}
