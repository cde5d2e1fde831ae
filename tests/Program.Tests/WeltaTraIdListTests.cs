using Microsoft.Maui.Controls;
using PelneBex;
using QualaNor;
using WeltaTra;
using WeltaTra.Constants;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Utilities;
using WeltaTra.ViewModels;
using WeltaTra.Views;
using WeltaTra.Views.Popups;
using static Program.Tests.WeltaTraTestKit;

namespace Program.Tests;

// The ID list and verification log (IDView, IDViewModel): list, search, filter, sort, view, edit and status,
// delete, export (list, selected cards, log), import, reprint. The cards are made through the app's own save call
// (SearchUtility.AddIDCardIndexFile) under names of their own; the index is shared, so nothing else is touched. The ID
// screen sits behind the ID licence: each test sets the flag itself and sets it back in finally.
[Collection("WeltaTra app")]
public class WeltaTraIdListTests(WeltaTraApp app)
{
    private MainPage Page => (MainPage)app.Hosted.Window.Page!;

    private IDView View => (IDView)Page.FindByName<Grid>("gridIDView").Children.Single();

    private IDViewModel Ids => (IDViewModel)View.BindingContext;

    [Fact]
    public async Task SideMenu_ListsTheSavedCards()
    {
        string tag = Tag();
        var cards = Save(Card("Anna " + tag, tag), Card("Bert " + tag, tag));
        await OnIdScreen(async () =>
        {
            await app.RunAsync(() =>
            {
                Assert.True(Page.FindByName<Grid>("gridIDView").IsVisible);
                foreach (var card in cards)
                    Assert.Contains(Ids.IDLists, c => c.DD == card.DD && c.FirstName == card.FirstName && c.LIC == card.LIC);
                Assert.Equal(Ids.IDLists.Count, Ids.TotalIDLists);
            });
        });
    }

    [Fact]
    public async Task SearchBar_FindsTheCardsByText_AndANoMatchGivesAnEmptyList()
    {
        string tag = Tag();
        var cards = Save(Card("Anna " + tag, tag), Card("Bert " + tag, tag));
        await OnIdScreen(async () =>
        {
            await app.RunAsync(() =>
            {
                var changed = new List<string?>();
                Ids.PropertyChanged += (_, e) => changed.Add(e.PropertyName);
                Search(tag);
                Assert.Contains(nameof(IDViewModel.SearchText), changed);
                Assert.Equal(cards.Select(c => c.DD).Order(), Ids.IDLists.Select(c => c.DD).Order());

                Search("nomatch" + Tag());
                Assert.Empty(Ids.IDLists);
            });
        });
    }

    [Fact]
    public async Task FilterPicker_LooksForTheTextInTheChosenField()
    {
        string u = Tag();
        var first = Card("Ann" + u, "Roe" + u, address: u + " Elm Street", lic: "L1" + u);
        var second = Card("Bob" + u, "Ann" + u, address: "1 Oak Road", lic: "L2" + u, status: IDStatus.Banned);
        Save(first, second);
        await OnIdScreen(async () =>
        {
            await app.RunAsync(() =>
            {
                Assert.Equal([first.DD], Filter("First Name", "ann" + u));
                Assert.Equal([second.DD], Filter("Last Name", "Ann" + u));
                Assert.Equal([first.DD], Filter("Address", u + " elm"));
                Assert.Equal([second.DD], Filter("License Number", "L2" + u));
                Assert.Equal([first.DD], Filter("D.L. Number", first.DD));
                // Status: the text names the status; the banned card is among the banned ones, the other is not.
                var banned = Filter("Status", "banned");
                Assert.Contains(second.DD, banned);
                Assert.DoesNotContain(first.DD, banned);
                // Scan Type (no such field on a card) searches every field: both names hold "Ann…".
                Assert.Equal(new[] { first.DD, second.DD }.Order(), Filter("Scan Type", "Ann" + u).Order());
                // No text: every card.
                Assert.Contains(second.DD, Filter("First Name", string.Empty));
            });
        });
    }

    [Fact]
    public async Task SortHeader_OrdersTheListByTheColumn()
    {
        string tag = Tag();
        Save(Card("Cleo " + tag, tag), Card("Adam " + tag, tag), Card("Bert " + tag, tag));
        await OnIdScreen(async () =>
        {
            await app.RunAsync(() =>
            {
                Search(tag);
                View.FindByName<Grid>("gridHeaders").Children.OfType<Button>()
                    .Single(b => (string?)b.CommandParameter == IDHeader.FirstName).SendClicked();
            });
            await Until(() => Ids.IDLists.Select(c => c.FirstName).SequenceEqual(["Adam " + tag, "Bert " + tag, "Cleo " + tag]));
            Assert.Equal([0, 1, 2], Ids.IDLists.Select(c => c.Index));
        });
    }

    [Fact]
    public async Task ViewButton_ShowsTheCardsDetails_AndCloseHidesThem()
    {
        string tag = Tag();
        var card = Save(Card("Dora " + tag, "Doe", status: IDStatus.Banned))[0];
        await OnIdScreen(async () =>
        {
            await app.RunAsync(() =>
            {
                Search(tag);
                RowButton(card.DD, "btnView").SendClicked();
                Assert.True(Ids.IsDetailPanelVisible);
                Assert.Equal(("Dora " + tag + " Doe", card.LIC, "SACRAMENTO, CA", "Not Allowed"),
                    (Ids.DetailFullName, Ids.DetailLicense, Ids.DetailCityState, Ids.DetailStatusText));
                View.FindByName<Button>("btnDetailClose").SendClicked();
                Assert.False(Ids.IsDetailPanelVisible);
            });
        });
    }

    [Fact]
    public async Task EditAndChangeStatus_SaveTheCardToTheIndex()
    {
        string tag = Tag();
        var card = Save(Card("Emil " + tag, tag))[0];
        await OnIdScreen(async () =>
        {
            // Edit: the data fields are editable, the status section is hidden; Save writes the card.
            await app.RunAsync(() => { Search(tag); RowButton(card.DD, "btnEdit").SendClicked(); });
            var popup = await Shown<AddIDPopup>(Page);
            await app.RunAsync(() =>
            {
                Assert.False(popup.FindByName<VerticalStackLayout>("statusPanel").IsVisible);
                var first = popup.FindByName<Entry>("txtFirstName");
                Assert.False(first.IsReadOnly);
                first.Text = "Emilia " + tag;
                Save(popup);
            });
            await Until(() => SearchUtility.GetIDCardContactById(card.DD)?.FirstName == "Emilia " + tag && !Modal<AddIDPopup>(Page).Any());

            // Change status: Banned, with its ban duration and reason.
            await app.RunAsync(() => { Search(tag); RowButton(card.DD, "btnChangeStatus").SendClicked(); });
            popup = await Shown<AddIDPopup>(Page);
            await app.RunAsync(() =>
            {
                Assert.True(popup.FindByName<VerticalStackLayout>("statusPanel").IsVisible);
                popup.FindByName<Picker>("pickerStatus").SelectedIndex = (int)IDStatus.Banned;
                popup.FindByName<Picker>("pickerBanDuration").SelectedIndex = (int)BanDuration.TwentyDays;
                popup.FindByName<Entry>("txtReasonForBan").Text = "Fake ID";
                Save(popup);
            });
            await Until(() => SearchUtility.GetIDCardContactById(card.DD)?.Status == ((int)IDStatus.Banned).ToString());
            var stored = SearchUtility.GetIDCardContactById(card.DD)!;
            Assert.Equal(("Emilia " + tag, "Fake ID", ((int)BanDuration.TwentyDays).ToString()), (stored.FirstName, stored.ReasonForBan, stored.BanDuration));
            await Until(() => Ids.IDLists.Any(c => c.DD == card.DD && c.Status == IDStatus.Banned));
        });
    }

    [Fact]
    public async Task DeleteButton_AfterConfirmation_RemovesTheCardFromTheListAndTheIndex()
    {
        string tag = Tag();
        var cards = Save(Card("Finn " + tag, tag), Card("Gina " + tag, tag));
        await OnIdScreen(async () =>
        {
            await app.RunAsync(() => { Search(tag); RowButton(cards[0].DD, "btnDelete").SendClicked(); });
            var message = await Shown<MessagePopup>(Page);
            await app.RunAsync(() => message.FindByName<Button>("btn1").SendClicked());
            await Until(() => SearchUtility.GetIDCardContactById(cards[0].DD) == null);
            Assert.DoesNotContain(Ids.IDLists, c => c.DD == cards[0].DD);
            Assert.NotNull(SearchUtility.GetIDCardContactById(cards[1].DD));
        });
    }

    [Fact]
    public async Task ExportToCsv_WritesTheSelectedCards_AndTheLogExportWritesTheVerificationLog()
    {
        string tag = Tag();
        var cards = Save(Card("Hugo " + tag, tag), Card("Iris " + tag, tag), Card("Jack " + tag, tag));
        string folder = Directory.CreateTempSubdirectory("weltatra-idlist").FullName;
        Environment.SetEnvironmentVariable("FOLDER_PICKER_PATH", folder);
        try
        {
            await OnIdScreen(async () =>
            {
                // The selected cards, from a row's Export to CSV.
                await app.RunAsync(() =>
                {
                    Search(tag);
                    foreach (var row in Ids.IDLists.Where(c => c.DD != cards[2].DD))
                        row.IsSelected = true;
                    RowButton(cards[0].DD, "btnExportToCsv").SendClicked();
                });
                string file = Path.Combine(folder, $"ID_{DateTime.Now:yyyyMMdd}.csv");
                await Until(() => File.Exists(file) && File.ReadAllText(file).Contains(cards[1].DD));
                Assert.Contains(cards[0].DD, File.ReadAllText(file));
                Assert.DoesNotContain(cards[2].DD, File.ReadAllText(file));

                // With ID data retention on the screen shows the verification log; its export writes the entries.
                string entry = "Log " + tag;
                SearchUtility.AddLogEntry(new SearchModelLogEntry
                {
                    Entry = entry, Station = "Door", Operator = "Op", Check = "21+", Input = "L" + tag,
                    IDVerificationStatus = ((int)IDVerificationStatus.Approved).ToString(), IDMatchStatus = string.Empty,
                });
                GlobalSettings.IsIDDataRetainEnabled = true;
                try
                {
                    await app.RunAsync(() =>
                    {
                        TapIdMenu();
                        Assert.True(View.FindByName<Grid>("gridVerificationLog").IsVisible);
                        Assert.False(View.FindByName<CollectionView>("idCollectionView").IsVisible);
                        Assert.Contains(Ids.VerificationEntries, e => e.Entry == entry && e.Result == "Approved");
                        View.FindByName<Button>("btnExportIdLog").SendClicked();
                    });
                    string log = Path.Combine(folder, $"LogEntry_{DateTime.Now:yyyyMMdd}.csv");
                    await Until(() => File.Exists(log) && File.ReadAllText(log).Contains(entry));
                    Assert.Contains("Door", File.ReadAllText(log));
                }
                finally
                {
                    GlobalSettings.IsIDDataRetainEnabled = false;
                    await app.RunAsync(TapIdMenu);
                }
            });
        }
        finally
        {
            Environment.SetEnvironmentVariable("FOLDER_PICKER_PATH", null);
        }
    }

    [Fact]
    public async Task ExportedList_ImportsBack_TheCardsAfterTheyWereDeleted()
    {
        string tag = Tag();
        var cards = Save(Card("Kate " + tag, tag, status: IDStatus.Accepted), Card("Liam " + tag, tag, status: IDStatus.Banned));
        string folder = Directory.CreateTempSubdirectory("weltatra-idlist").FullName;
        string file = Path.Combine(folder, $"IDScanList [{DateTime.Now:M-d-yyyy}].csv");
        Environment.SetEnvironmentVariable("FOLDER_PICKER_PATH", folder);
        try
        {
            await OnIdScreen(async () =>
            {
                // Export the list as the search shows it: the two cards.
                await app.RunAsync(() => { Search(tag); View.FindByName<Button>("btnExportIDs").SendClicked(); });
                await Until(() => File.Exists(file) && cards.All(c => File.ReadAllText(file).Contains(c.DD)));

                // Delete both (the checked ones), so the index no longer holds them.
                await app.RunAsync(() =>
                {
                    foreach (var row in Ids.IDLists)
                        row.IsSelected = true;
                    RowButton(cards[0].DD, "btnDelete").SendClicked();
                });
                var message = await Shown<MessagePopup>(Page);
                await app.RunAsync(() => message.FindByName<Button>("btn1").SendClicked());
                await Until(() => cards.All(c => SearchUtility.GetIDCardContactById(c.DD) == null));

                // Import the file: the same cards come back, in the index and in the list.
                Environment.SetEnvironmentVariable("FILE_PICKER_PATH", file);
                await app.RunAsync(() => View.FindByName<Button>("btnImportIDs").SendClicked());
                await Until(() => cards.All(c => SearchUtility.GetIDCardContactById(c.DD) != null));
                foreach (var card in cards)
                {
                    var back = SearchUtility.GetIDCardContactById(card.DD)!;
                    Assert.Equal(Fields(card), Fields(back));
                }
                await Until(() => cards.All(c => Ids.IDLists.Any(row => row.DD == c.DD)));
            });
        }
        finally
        {
            Environment.SetEnvironmentVariable("FOLDER_PICKER_PATH", null);
            Environment.SetEnvironmentVariable("FILE_PICKER_PATH", null);
        }
    }

    [Fact]
    public async Task ImportOfACsvWithABadRow_AddsNothing_AndTheListStays()
    {
        string tag = Tag();
        var kept = Save(Card("Mona " + tag, tag))[0];
        string good = NewDD("G"), bad = NewDD("G");
        string file = Path.Combine(Directory.CreateTempSubdirectory("weltatra-idlist").FullName, "bad.csv");
        File.WriteAllText(file,
            "FirstName,LastName,Validation Status,DOB,Address,City,State,Zip,LIC,Expiration,Portrait,Full ID Image,Sex,Height,Weight,Eyes,Class,ClassEnd,Rest,Iss,DD,PathPortrait,PathBack,PathFront\n" +
            $"Nina {tag},{tag},OK,01/01/1980,1 Elm,Reno,NV,89501,N1,01/01/2030,False,False,Female,,,,,,,,{good},,,\n" +
            $"Otto {tag},{tag},NotAStatus,01/01/1980,1 Elm,Reno,NV,89501,N2,01/01/2030,False,False,Male,,,,,,,,{bad},,,\n");
        Environment.SetEnvironmentVariable("FILE_PICKER_PATH", file);
        try
        {
            await OnIdScreen(async () =>
            {
                await app.RunAsync(() => { Search(tag); View.FindByName<Button>("btnImportIDs").SendClicked(); });
                await Task.Delay(2000);
                Assert.Null(SearchUtility.GetIDCardContactById(good));
                Assert.Null(SearchUtility.GetIDCardContactById(bad));
                await app.RunAsync(() => Assert.Equal([kept.DD], Ids.IDLists.Select(c => c.DD)));
            });
        }
        finally
        {
            Environment.SetEnvironmentVariable("FILE_PICKER_PATH", null);
        }
    }

    [Fact]
    public async Task ReprintBadge_PrintsTheCardsBadge_OnlyWhilePrintingIsOn()
    {
        string tag = Tag();
        var card = Save(Card("Pia " + tag, tag))[0];
        DatabaseUtility.SetSystemSettings(DatabaseKeyConstants.KEY_PRINTER_MODEL_NAME, "PDF");
        DatabaseUtility.SetSystemSettings(DatabaseKeyConstants.KEY_SELECTED_PRINT_TEMPLATE, DatabaseUtility.GetDefaultPrintTemplate()!.TemplateId.ToString());
        DatabaseUtility.SetSystemSettings(DatabaseKeyConstants.KEY_AGE_FLAGGING_ENABLED, "False");
        try
        {
            await OnIdScreen(async () =>
            {
                // Printing off (the profile editor's print switch): the app says so and shows no popup.
                DatabaseUtility.SetSystemSettings(ASSettings.KeyPrintEnabled, "0");
                await app.RunAsync(() => { Search(tag); RowButton(card.DD, "btnReprintBadge").SendClicked(); });
                var message = await Shown<MessagePopup>(Page);
                await app.RunAsync(() =>
                {
                    Assert.Equal(LanguageResourceManager.MSG_PRINT_NOT_ENABLED, message.FindByName<Label>("lblMessage").Text);
                    message.FindByName<Button>("btn1").SendClicked();
                });
                await Until(() => !Modal<MessagePopup>(Page).Any());

                // Printing on: the reprint popup names the holder, its preview leads to the print on the PDF printer.
                DatabaseUtility.SetSystemSettings(ASSettings.KeyPrintEnabled, "1");
                int printed = PrintedFiles();
                await app.RunAsync(() => RowButton(card.DD, "btnReprintBadge").SendClicked());
                var popup = await Shown<ReprintBadgePopup>(Page);
                await Until(() => popup.FindByName<Picker>("pickerPrinter").SelectedIndex >= 0);
                await app.RunAsync(() =>
                {
                    Assert.Equal("Pia " + tag + " " + tag, popup.FindByName<Label>("lblPersonName").Text);
                    popup.FindByName<Button>("btnReprint").SendClicked();
                });
                var preview = await Shown<PrintPreviewPopup>(Page);
                await app.RunAsync(() => preview.FindByName<Button>("btnPrint").SendClicked());
                await Until(() => !Modal<ReprintBadgePopup>(Page).Any());
                await Until(() => PrintedFiles() > printed, 60);
            });
        }
        finally
        {
            DatabaseUtility.SetSystemSettings(ASSettings.KeyPrintEnabled, "0");
        }
    }

    private static string Tag() => "Qz" + Guid.NewGuid().ToString("N")[..10];

    /// <summary>A card as a scan saves it, under a new DD.</summary>
    private static SearchModelIDCard Card(string first, string last, string address = "123 MAIN ST", string? lic = null, IDStatus status = IDStatus.OK) => new()
    {
        FirstName = first, LastName = last, Status = ((int)status).ToString(), DOB = "06/15/1990", Address = address,
        City = "SACRAMENTO", State = "CA", Zip = "95814", LIC = lic ?? "L" + Guid.NewGuid().ToString("N")[..8], Expiration = "06/15/2030",
        Sex = Gender.Female.ToString(), Height = "070 IN", Weight = "150", Eyes = "BRO", Class = "C", Iss = "01/15/2020",
        DD = NewDD("L"), LastVisit = DateTime.Now.Ticks.ToString(), Scans = "1",
    };

    private static SearchModelIDCard[] Save(params SearchModelIDCard[] cards)
    {
        foreach (var card in cards)
            SearchUtility.AddIDCardIndexFile(card);
        return cards;
    }

    /// <summary>The fields the list's CSV carries (sex as the list reads it: a name or a number).</summary>
    private static object Fields(SearchModelIDCard c) =>
        (c.FirstName, c.LastName, c.Status, c.DOB, c.Address, c.City, c.State, c.Zip, c.LIC, c.Expiration,
            Enum.Parse<Gender>(c.Sex, true), c.Height, c.Weight, c.Eyes, c.Class, c.Iss, c.DD);

    /// <summary>With the ID licence, the side menu's ID item shows the ID screen (and reloads it); then back to Scan.</summary>
    private async Task OnIdScreen(Func<Task> body)
    {
        GlobalSettings.IsIdLicenseValid = true;
        try
        {
            await app.RunAsync(TapIdMenu);
            await body();
        }
        finally
        {
            GlobalSettings.IsIdLicenseValid = false;
            await app.RunAsync(() =>
            {
                Ids.FilterSelectedItem = Ids.IDFilterPickerOptions[0];
                Ids.SearchText = string.Empty;
                MainPageViewModel.CurrentInstance!.NavigateView(NavigationMenu.Scan);
            });
        }
    }

    private void TapIdMenu()
    {
        var side = (MainSideView)Page.FindByName<Border>("frameSideView").Content;
        var tap = side.FindByName<Border>("frameIdMenu").GestureRecognizers.OfType<TapGestureRecognizer>().Single();
        tap.Command.Execute(tap.CommandParameter);
    }

    /// <summary>Types the text in the search bar and presses its search key.</summary>
    private void Search(string text)
    {
        var bar = View.FindByName<SearchBar>("searchBar");
        bar.Text = text;
        bar.OnSearchButtonPressed();
    }

    /// <summary>Picks the filter option with the search text typed; the DDs of the list it gives.</summary>
    private List<string> Filter(string option, string text)
    {
        Ids.SearchText = text;
        var picked = Ids.IDFilterPickerOptions.Single(o => o.Text == option);
        var picker = View.FindByName<WeltaTra.CustomViews.PickerPopup>("filterPopup");
        picker.SelectedItem = picked;
        picker.ItemTappedCommand.Execute(picked);
        Assert.Equal(option, Ids.SelectFilterItemText);
        return Ids.IDLists.Select(c => c.DD).ToList();
    }

    /// <summary>The list's row of the card (its item template, as the list shows it), and the row's button.</summary>
    private Button RowButton(string dd, string name)
    {
        var list = View.FindByName<CollectionView>("idCollectionView");
        var row = (View)list.ItemTemplate.CreateContent();
        row.BindingContext = Ids.IDLists.Single(c => c.DD == dd);
        row.Parent = list;
        return row.FindByName<Button>(name);
    }

    private static void Save(AddIDPopup popup) =>
        popup.GetVisualTreeDescendants().OfType<Button>().First(b => b.Text == LanguageResourceManager.LBL_SAVE).SendClicked();

    /// <summary>The PDF files cups-pdf has written for this user.</summary>
    private static int PrintedFiles()
    {
        string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
        return Directory.Exists(folder) ? Directory.GetFiles(folder, "*.pdf").Length : 0;
    }
}
