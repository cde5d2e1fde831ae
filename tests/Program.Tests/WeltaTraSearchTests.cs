using Microsoft.Maui.Controls;
using QualaNor;
using WeltaTra;
using WeltaTra.Constants;
using WeltaTra.Core;
using WeltaTra.CustomViews;
using WeltaTra.Models;
using WeltaTra.Utilities;
using WeltaTra.ViewModels;
using WeltaTra.Views;
using WeltaTra.Views.Popups;
using static Program.Tests.WeltaTraTestKit;

namespace Program.Tests;

// The Search screen: the scan history the app's save made, listed, searched, filtered, sorted, opened and
// deleted through the commands as SearchView's XAML binds them, on the screen the side menu shows.
[Collection("WeltaTra app")]
public class WeltaTraSearchTests(WeltaTraApp app)
{
    private MainPage Page => (MainPage)app.Hosted.Window.Page!;
    private SearchView View => (SearchView)Page.FindByName<Grid>("gridSearchView").Children.Single();
    private SearchViewModel Search => ViewModel<SearchViewModel>(Page, "gridSearchView");

    // Sixteen letters drawn from sixteen, far more than the two edits of the history's fuzzy search from any other word.
    private static string NewWord() => "kestrel" + string.Concat(Guid.NewGuid().ToString("N")[..16].Select(c => (char)('a' + Convert.ToInt32(c.ToString(), 16))));

    // A document scan as the save does it (FileUtility.SaveScanData): a DOC file in a new folder, its text in the history.
    private async Task<string> SaveScan(string name, string text, int pages = 1, DocumentDestinationType destination = DocumentDestinationType.LocalFile)
    {
        string file = Path.Combine(Directory.CreateTempSubdirectory("weltatra-search-").FullName, name + ".doc");
        File.WriteAllText(file, text);
        var profile = new Profile { Name = "Search test", ScanType = (int)ScanType.DocumentScan, Destination = (int)destination, FileType = (int)FileType.DOC };
        await app.Hosted.Dispatcher.DispatchAsync(() => FileUtility.SaveScanData(profile, file, true, false, false, pages, text));
        return file;
    }

    // The side menu's Search entry, as the user opens the screen.
    private Task OpenScreen() => app.RunAsync(() =>
    {
        var side = (MainSideView)Page.FindByName<Border>("frameSideView").Content;
        var tap = side.FindByName<Border>("frameSearchMenu").GestureRecognizers.OfType<TapGestureRecognizer>().Single();
        tap.Command.Execute(tap.CommandParameter);
        Assert.True(Page.FindByName<Grid>("gridSearchView").IsVisible);
    });

    // Types the text into the search bar and presses its search button.
    private Task SearchFor(string text) => app.RunAsync(() =>
    {
        var bar = View.FindByName<SearchBar>("searchBar");
        bar.Text = text;
        ((ISearchBarController)bar).OnSearchButtonPressed();
    });

    private List<string> Names() => Search.ScanHistories.Select(h => h.Name).ToList();

    // A row of the list as its item template makes it, in the list.
    private Grid Row(ScanHistoryModel item)
    {
        var list = View.FindByName<CollectionView>("scanHistoryCollectionView");
        var row = (Grid)list.ItemTemplate.CreateContent();
        row.BindingContext = item;
        row.Parent = list;
        return row;
    }

    private Task PickFilter(string text) => app.RunAsync(() =>
    {
        var picker = View.FindByName<PickerPopup>("filterPopup");
        picker.ItemTappedCommand.Execute(Search.FilterOptions.Single(o => o.Text == text));
    });

    private async Task<MessagePopup> Message(string text)
    {
        var message = await Shown<MessagePopup>(Page);
        await app.RunAsync(() => Assert.Equal(text, message.FindByName<Label>("lblMessage").Text));
        return message;
    }

    private async Task Click(MessagePopup message, string button)
    {
        await app.RunAsync(() => message.FindByName<Button>(button).SendClicked());
        await Until(() => !Modal<MessagePopup>(Page).Contains(message));
    }

    private async Task<string> Printed(Func<Task> action, string waitFor)
    {
        var printed = new StringWriter();
        var console = Console.Out;
        Console.SetOut(printed);
        try
        {
            await action();
            await Until(() => printed.ToString().Contains(waitFor), 10);
            return printed.ToString();
        }
        finally { Console.SetOut(console); }
    }

    [Fact]
    public async Task SearchBar_FindsTheSavedScanByItsText_AndNoMatchGivesAnEmptyList()
    {
        string word = NewWord();
        string file = await SaveScan("Search " + word, "Quarterly report " + word);
        await OpenScreen();
        await app.RunAsync(() => Assert.Equal(LanguageResourceManager.DAYS_FILTER, Search.SelectFilterItemText));

        await SearchFor(word);
        var found = Assert.Single(Search.ScanHistories);
        Assert.Equal((Path.GetFileName(file), Path.GetDirectoryName(file), "1"), (found.Name, found.Destination, found.PageCount));
        Assert.Equal(Search.ScanHistories.Count, Search.TotalSearchFileList);

        await SearchFor("zq" + NewWord());
        Assert.Empty(Search.ScanHistories);
        await app.RunAsync(() => Assert.Empty(Modal<MessagePopup>(Page)));
    }

    [Fact]
    public async Task Filters_LastDaysKeepTodaysScan_ACustomRangeOfYesterdayDropsIt_AndTodaysKeepsIt()
    {
        string word = NewWord();
        string file = await SaveScan("Filter " + word, word);
        await OpenScreen();
        await SearchFor(word);
        Assert.Single(Search.ScanHistories);

        foreach (var filter in new[] { LanguageResourceManager.TIME_PERIOD_COMPACT_FILTER, LanguageResourceManager.FORMATS_FILTER })
        {
            await app.RunAsync(() => Search.ScanHistories.Clear());
            await PickFilter(filter);
            Assert.Equal(filter, Search.SelectFilterItemText);
            Assert.Equal(Path.GetFileName(file), Assert.Single(Search.ScanHistories).Name);
        }

        // The custom range: the popup's dates; the search bar then searches in the same range.
        DateTime today = DateTime.Today;
        foreach (var (start, end, count) in new[] { (today.AddDays(-1), today.AddDays(-1), 0), (today, today, 1) })
        {
            await PickFilter(LanguageResourceManager.TIME_PERIOD_FILTER);
            var popup = await Shown<CustomSearchPopup>(Page);
            await app.RunAsync(() =>
            {
                // The pickers cap each other: the later date moves first.
                var (startPicker, endPicker) = (popup.FindByName<DatePicker>("startDatePicker"), popup.FindByName<DatePicker>("endDatePicker"));
                if (start < startPicker.Date) { startPicker.Date = start; endPicker.Date = end; }
                else { endPicker.Date = end; startPicker.Date = start; }
                popup.FindByName<Button>("btnSearch").SendClicked();
            });
            await Until(() => !Modal<CustomSearchPopup>(Page).Any() && Search.ScanHistories.Count == count);
            Assert.Equal((start, end), (CustomSearchPopup.ContactStartDate, CustomSearchPopup.ContactEndDate));
            await app.RunAsync(() => Search.ScanHistories.Clear());
            await SearchFor(word);
            Assert.Equal(count, Search.ScanHistories.Count);
        }

        // Another filter drops the custom range.
        await PickFilter(LanguageResourceManager.DAYS_FILTER);
        Assert.Single(Search.ScanHistories);
        Assert.Equal(DateTime.Today, CustomSearchPopup.ContactStartDate.Date);
    }

    [Fact]
    public async Task ColumnHeaders_SortByNameAndByPageCountAsNumbers_AscendingThenDescending()
    {
        string word = NewWord();
        foreach (var (name, pages) in new[] { ("B", 10), ("C", 1), ("A", 2) })
            await SaveScan(name + word, word, pages);
        await OpenScreen();
        await SearchFor(word);
        Assert.Equal(3, Search.ScanHistories.Count);

        async Task SortBy(string button, string[] expected)
        {
            await app.RunAsync(() => View.FindByName<Button>(button).SendClicked());
            await Until(() => Search.ScanHistories.Select(h => h.Name[0].ToString()).SequenceEqual(expected));
            Assert.Equal(Enumerable.Range(0, 3), Search.ScanHistories.Select(h => h.Index));
        }
        await SortBy("btnSortName", ["A", "B", "C"]);
        Assert.Equal(UIConstants.SortOrderAscending, Search.NameSortIcon);
        await SortBy("btnSortName", ["C", "B", "A"]);
        Assert.Equal(UIConstants.SortOrderDescending, Search.NameSortIcon);
        await SortBy("btnSortPageCount", ["C", "A", "B"]);
        Assert.Equal((UIConstants.SortIconDefault, UIConstants.SortOrderAscending), (Search.NameSortIcon, Search.PageCountSortIcon));
        await SortBy("btnSortPageCount", ["B", "A", "C"]);
    }

    [Fact]
    public async Task OpenAndDoubleClick_OpenTheFileThroughTheLauncher_AMissingFileOrAnotherDestinationIsReported()
    {
        string word = NewWord();
        string local = await SaveScan("Local " + word, word);
        string missing = await SaveScan("Missing " + word, word);
        File.Delete(missing);
        await SaveScan("Mailed " + word, word, destination: DocumentDestinationType.Email);
        await OpenScreen();
        await SearchFor(word);
        Assert.Equal(3, Search.ScanHistories.Count);
        ScanHistoryModel Item(string name) => Search.ScanHistories.Single(h => h.Name.StartsWith(name));

        string opened = "Launcher.OpenAsync: " + new Uri(local);
        await Printed(() => app.RunAsync(() => Row(Item("Local")).FindByName<Button>("btnOpenScan").SendClicked()), opened);
        await Printed(() => app.RunAsync(() =>
        {
            var tap = Row(Item("Local")).GestureRecognizers.OfType<TapGestureRecognizer>().Single();
            Assert.Equal(2, tap.NumberOfTapsRequired);
            tap.Command.Execute(tap.CommandParameter);
        }), opened);

        await app.RunAsync(() => Row(Item("Missing")).FindByName<Button>("btnOpenScan").SendClicked());
        await Click(await Message(LanguageResourceManager.MSG_FILE_NOT_EXISTS), "btn1");
        await app.RunAsync(() => Row(Item("Mailed")).FindByName<Button>("btnOpenScan").SendClicked());
        var mailed = Item("Mailed");
        await Click(await Message(string.Format(LanguageResourceManager.MSG_OPEN_SCAN_FILE, mailed.Name, mailed.Destination, mailed.Destination)), "btn1");
    }

    [Fact]
    public async Task Delete_AskedFirst_RemovesTheClickedScanOrTheCheckedOnes_FromTheListAndTheIndex()
    {
        string word = NewWord();
        var files = new List<string>();
        foreach (var name in new[] { "One", "Two", "Three" })
            files.Add(await SaveScan(name + " " + word, word));
        await OpenScreen();
        await SearchFor(word);
        Assert.Equal(3, Search.ScanHistories.Count);
        ScanHistoryModel Item(string name) => Search.ScanHistories.Single(h => h.Name.StartsWith(name));
        Task Delete(string name) => app.RunAsync(() => Row(Item(name)).FindByName<Button>("btnDeleteScan").SendClicked());
        // The index as the app's thread sees it once the delete is done.
        async Task<List<string>> Indexed()
        {
            List<string> names = [];
            await app.RunAsync(() => names = SearchUtility.SearchScanHistory(word, PelneBex.SortOption.Date).Select(h => h.FileName).Order().ToList());
            return names;
        }

        // Cancel keeps it.
        await Delete("One");
        await Click(await Message(LanguageResourceManager.MSG_CONTACT_DELETE), "btn2");
        Assert.Equal(3, Search.ScanHistories.Count);

        await Delete("One");
        await Click(await Message(LanguageResourceManager.MSG_CONTACT_DELETE), "btn1");
        await Until(() => Search.ScanHistories.Count == 2);
        Assert.Equal(files.Skip(1).Select(Path.GetFileName).Order(), await Indexed());
        // The file goes with its entry, as SearchUtility.DeleteScanHistoryFromIndex does it.
        await Until(() => !File.Exists(files[0]));

        // Checked rows go instead of the clicked one.
        await app.RunAsync(() => Item("Three").IsSelected = true);
        await Delete("Two");
        await Click(await Message(LanguageResourceManager.MSG_CONTACT_DELETE), "btn1");
        await Until(() => Search.ScanHistories.Count == 1);
        Assert.Equal([Path.GetFileName(files[1])], await Indexed());
        Assert.Equal((Path.GetFileName(files[1]), 0, 1), (Search.ScanHistories[0].Name, Search.ScanHistories[0].Index, Search.TotalSearchFileList));
    }
}
