using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls;
using PelneBex;
using SkiaSharp;
using WeltaTra;
using WeltaTra.Constants;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Utilities;
using WeltaTra.ViewModels;
using WeltaTra.Views;
using WeltaTra.Views.Popups;
using ZXing;
using static Program.Tests.WeltaTraTestKit;

namespace Program.Tests;

// The side menu's Contacts screen (ContactsView + ContactViewModel) driven through the commands its
// XAML binds: the search bar, the filter picker and CustomFilterPopup, the column headers' sort buttons, the add
// button, the header's select-all box and each row's menu (export, edit, delete, create QR). Contacts are stored
// through the app's own save call with a word of their own, which the screen's search lists alone. The screen sits
// behind the business licence: each test sets the flag itself and sets it back in finally.
[Collection("WeltaTra app")]
public class WeltaTraContactsScreenTests(WeltaTraApp app)
{
    private MainPage Page => (MainPage)app.Hosted.Window.Page!;

    private ContactsView View => (ContactsView)Page.FindByName<Grid>("gridContactsView").Children.Single();

    private ContactViewModel Contacts => (ContactViewModel)View.BindingContext;

    [Fact]
    public async Task SideMenu_ListsTheContacts_TheSearchBarFindsOne_AndNoMatchGivesAnEmptyList()
    {
        string tag = "Tag" + Word();
        var ann = Store(tag);
        var bob = Store(tag);
        await Licensed(async () =>
        {
            await app.RunAsync(() =>
            {
                var side = (MainSideView)Page.FindByName<Border>("frameSideView").Content;
                var tap = side.FindByName<Border>("frameContactsMenu").GestureRecognizers.OfType<TapGestureRecognizer>().Single();
                tap.Command.Execute(tap.CommandParameter);
                Assert.True(Page.FindByName<Grid>("gridContactsView").IsVisible);
                Assert.Same(Contacts.ContactLists, View.FindByName<CollectionView>("contactsCollectionView").ItemsSource);
                Assert.Contains(Contacts.ContactLists, c => c.Id == ann.Id && c.LastName == ann.LastName && c.Company == tag);
                Assert.Contains(Contacts.ContactLists, c => c.Id == bob.Id);

                Search(ann.LastName);
                Assert.Equal([ann.Id], Contacts.ContactLists.Select(c => c.Id));
                Search("Nomatch" + Word());
                Assert.Empty(Contacts.ContactLists);
            });
        });
    }

    [Fact]
    public async Task FilterByDays_CustomFilterSearchesTheTickedFieldsOnly_AndAHeaderSortsItsColumnUpThenDown()
    {
        string tag = "Tag" + Word();
        var ann = Store(tag);
        var bob = Store(tag);
        await Licensed(async () =>
        {
            try
            {
                await app.RunAsync(() =>
                {
                    Search(tag);
                    Filter("Last 30 Days");
                    Assert.Equal(new[] { ann.Id, bob.Id }.Order(), Contacts.ContactLists.Select(c => c.Id).Order());

                    // Custom filter, last name ticked: the last name finds the contact, its first name then finds none.
                    Contacts.SearchText = ann.LastName;
                    Filter("Custom Filter");
                });
                var popup = await Shown<CustomFilterPopup>(Page);
                await app.RunAsync(() =>
                {
                    foreach (var filter in popup.CustomFilters)
                        filter.IsSelected = filter.Filter == LanguageResourceManager.LBL_LAST_NAME;
                    popup.FindByName<Button>("btnApplyFilter").SendClicked();
                });
                await Until(() => !Modal<CustomFilterPopup>(Page).Any() && Contacts.ContactLists.Count == 1);
                await app.RunAsync(() =>
                {
                    Assert.Equal(ann.Id, Contacts.ContactLists.Single().Id);
                    Search(ann.FirstName);
                    Assert.Empty(Contacts.ContactLists);

                    Filter("All Fields");
                    Search(tag);
                    SortButton(ContactsHeader.LastName).SendClicked();
                });
                var up = new[] { ann, bob }.OrderBy(c => (object)c.LastName).Select(c => c.Id).ToList();
                await Until(() => Contacts.LastNameSortIcon == ContactSortIcons.UpIcon);
                Assert.Equal(up, Contacts.ContactLists.Select(c => c.Id));
                Assert.Equal([0, 1], Contacts.ContactLists.Select(c => c.Index));
                await app.RunAsync(() => SortButton(ContactsHeader.LastName).SendClicked());
                await Until(() => Contacts.LastNameSortIcon == ContactSortIcons.DownIcon);
                Assert.Equal(Enumerable.Reverse(up), Contacts.ContactLists.Select(c => c.Id));
                Assert.Equal(ContactSortIcons.EllipsisIcon, Contacts.FirstNameSortIcon);
            }
            finally
            {
                CustomFilterPopup.ResetCustomFiltersState();
                await app.RunAsync(() => Filter("All Fields"));
            }
        });
    }

    [Fact]
    public async Task AddButton_OpensAnEmptyManualPopup_AndTheSavedContactIsIndexedAndHeadsTheList()
    {
        string tag = "Tag" + Word();
        Environment.SetEnvironmentVariable("FILE_PICKER_PATH", null);
        await Licensed(async () =>
        {
            await app.RunAsync(() => View.FindByName<Button>("btnAddContact").SendClicked());
            var popup = await Shown<AddContactPopup>(Page);
            string last = "Lee" + Word();
            await app.RunAsync(() =>
            {
                Assert.Equal("", Text(popup, "FirstNameEntry"));
                ((InputView)popup.FindByName("FirstNameEntry")).Text = "Ann" + Word();
                ((InputView)popup.FindByName("LastNameEntry")).Text = last;
                ((InputView)popup.FindByName("CompanyEntry")).Text = tag;
                ((InputView)popup.FindByName("AddressEntry")).Text = $"{last}@acme.example";
                popup.FindByName<Button>("btnSaveContact").SendClicked();
            });
            await Until(() => !Modal<AddContactPopup>(Page).Any(), 60);
            await app.RunAsync(() =>
            {
                Assert.Equal((last, tag, 0), (Contacts.ContactLists[0].LastName, Contacts.ContactLists[0].Company, Contacts.ContactLists[0].Index));
                Search(tag);
                Assert.Equal(last, Contacts.ContactLists.Single().LastName);
            });
        });
    }

    [Fact]
    public async Task EditFromTheRowMenu_OpensTheContact_AndSavesTheChangeToTheIndexAndTheRow()
    {
        string tag = "Tag" + Word();
        var ann = Store(tag);
        await Licensed(async () =>
        {
            BizCardContactModel row = null!;
            await app.RunAsync(() =>
            {
                Search(tag);
                row = Contacts.ContactLists.Single();
                Menu(row, LanguageResourceManager.LBL_EDIT);
            });
            var popup = await Shown<AddContactPopup>(Page);
            await Until(() => Text(popup, "FirstNameEntry") == ann.FirstName);
            await app.RunAsync(() =>
            {
                Assert.Equal(ann.LastName, Text(popup, "LastNameEntry"));
                ((InputView)popup.FindByName("TitleEntry")).Text = "Chief Buyer";
                popup.FindByName<Button>("btnSaveContact").SendClicked();
            });
            await Until(() => !Modal<AddContactPopup>(Page).Any(), 60);
            Assert.Equal("Chief Buyer", row.Title);
            var stored = SearchUtility.GetBizCardContactById(ann.Id)!;
            Assert.Equal(("Chief Buyer", ann.LastName, ann.Email), (stored.Title, stored.LastName, stored.Email));
            await app.RunAsync(() =>
            {
                Search(tag);
                Assert.Equal("Chief Buyer", Contacts.ContactLists.Single().Title);
            });
        });
    }

    [Fact]
    public async Task DeleteFromTheRowMenu_RemovesThatContactAndItsCardImage_OrTheTickedOnes()
    {
        string tag = "Tag" + Word();
        string front = Path.Combine(Directory.CreateTempSubdirectory("weltatra-contacts").FullName, "front.jpg");
        File.WriteAllBytes(front, [1, 2, 3]);
        var ann = Store(tag, front);
        var bob = Store(tag);
        var cat = Store(tag);
        var dan = Store(tag);
        await Licensed(async () =>
        {
            await app.RunAsync(() =>
            {
                Search(tag);
                Menu(Contacts.ContactLists.Single(c => c.Id == ann.Id), LanguageResourceManager.LBL_DELETE);
            });
            await Confirm();
            await Until(() => Contacts.ContactLists.Count == 3);
            await app.RunAsync(() => Assert.Null(SearchUtility.GetBizCardContactById(ann.Id)));
            await Until(() => !File.Exists(front));

            // Ticked rows are deleted instead of the row whose menu is used.
            await app.RunAsync(() =>
            {
                foreach (var c in Contacts.ContactLists.Where(c => c.Id != dan.Id))
                    c.IsSelected = true;
                Menu(Contacts.ContactLists.Single(c => c.Id == bob.Id), LanguageResourceManager.LBL_DELETE);
            });
            await Confirm();
            await Until(() => Contacts.ContactLists.Count == 1);
            await app.RunAsync(() =>
            {
                Assert.False(Contacts.IsCheckedHeader);
                Search(tag);
                Assert.Equal([dan.Id], Contacts.ContactLists.Select(c => c.Id));
            });
        });
    }

    [Fact]
    public async Task SelectAll_TicksEveryRow_AndExportWritesTheTickedOnesToTheCsvTheSaveDialogNames()
    {
        string tag = "Tag" + Word();
        var ann = Store(tag);
        var bob = Store(tag);
        var cat = Store(tag);
        string folder = Directory.CreateTempSubdirectory("weltatra-contacts-export").FullName;
        Environment.SetEnvironmentVariable("FOLDER_PICKER_PATH", folder);
        try
        {
            await Licensed(async () =>
            {
                await app.RunAsync(() =>
                {
                    Search(tag);
                    var all = View.GetVisualTreeDescendants().OfType<CheckBox>().Single();
                    all.IsChecked = true;
                    Assert.All(Contacts.ContactLists, c => Assert.True(c.IsSelected));

                    // Unticking a row's box clears the header's.
                    var row = RowOf(Contacts.ContactLists.Single(c => c.Id == cat.Id));
                    row.GetVisualTreeDescendants().OfType<CheckBox>().Single().IsChecked = false;
                    Assert.False(Contacts.ContactLists.Single(c => c.Id == cat.Id).IsSelected);
                    Assert.False(Contacts.IsCheckedHeader);
                    Menu(Contacts.ContactLists.Single(c => c.Id == cat.Id), LanguageResourceManager.LBL_EXPORT_TO_CSV);
                });
                string? file = null;
                await Until(() => (file = Directory.GetFiles(folder, $"Contacts_{cat.FirstName}_{cat.LastName}_*.csv").FirstOrDefault()) != null
                    && File.ReadAllLines(file).Length == 3);
                string[] lines = File.ReadAllLines(file!);
                Assert.StartsWith("First Name,Last Name,", lines[0]);
                Assert.Equal(new[] { ann.LastName, bob.LastName }.Order(), lines[1..].Select(l => l.Split(',')[1]).Order());
            });
        }
        finally
        {
            Environment.SetEnvironmentVariable("FOLDER_PICKER_PATH", null);
        }
    }

    [Fact]
    public async Task CreateQrFromTheRowMenu_SavesTheContactsVCardAsAQrImageInDownloads()
    {
        string tag = "Tag" + Word();
        var ann = Store(tag);
        // The user's Downloads folder, which the host makes as Windows has it.
        string downloads = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
        await Licensed(async () =>
        {
            await app.RunAsync(() =>
            {
                Search(tag);
                Menu(Contacts.ContactLists.Single(), LanguageResourceManager.LBL_CREATE_QR);
            });
            string? file = null;
            await Until(() => (file = Directory.GetFiles(downloads, $"{ann.FirstName}_{ann.LastName}_*.jpg").FirstOrDefault()) != null);
            await Until(() => SKBitmap.Decode(file) != null);
            using var bitmap = SKBitmap.Decode(file).Copy(SKColorType.Bgra8888);
            string? text = new BarcodeReaderGeneric().Decode(
                new RGBLuminanceSource(bitmap.Bytes, bitmap.Width, bitmap.Height, RGBLuminanceSource.BitmapFormat.BGRA32))?.Text;
            Assert.NotNull(text);
            Assert.StartsWith($"BEGIN:VCARD\nVERSION:2.1\nN:{ann.LastName};{ann.FirstName};;;\n", text);
            Assert.Contains($"EMAIL:{ann.Email}\n", text);
            Assert.Contains($"TEL;CELL:{ann.MobilePhone}\nTEL;WORK:{ann.OfficePhone}\n", text);
            Assert.Contains($"ORG:{ann.Company}\n", text);
            Assert.EndsWith("END:VCARD", text);
            File.Delete(file!);
        });
    }

    /// <summary>Types the text into the search bar and presses its search button.</summary>
    private void Search(string text)
    {
        var bar = View.FindByName<SearchBar>("searchBar");
        bar.Text = text;
        bar.OnSearchButtonPressed();
    }

    /// <summary>Chooses the filter picker's option of the text.</summary>
    private void Filter(string text)
    {
        var picker = View.FindByName<WeltaTra.CustomViews.PickerPopup>("filterPopup");
        picker.ItemTappedCommand.Execute(Contacts.FilterOptions.Single(o => o.Text == text));
    }

    private ImageButton SortButton(string header) =>
        View.GetVisualTreeDescendants().OfType<ImageButton>().Single(b => Equals(b.CommandParameter, header));

    /// <summary>The list's row for the contact, made from its item template as the list makes it.</summary>
    private View RowOf(BizCardContactModel contact)
    {
        var row = (View)View.FindByName<CollectionView>("contactsCollectionView").ItemTemplate.CreateContent();
        row.BindingContext = contact;
        return row;
    }

    /// <summary>Runs the item of the text in the row's context menu.</summary>
    private void Menu(BizCardContactModel contact, string text)
    {
        var menu = (MenuFlyout)FlyoutBase.GetContextFlyout(RowOf(contact));
        ((IMenuItemController)menu.OfType<MenuFlyoutItem>().Single(i => i.Text == text)).Activate();
    }

    /// <summary>Answers the confirmation the screen asks with its first button (yes).</summary>
    private async Task Confirm()
    {
        var message = await Shown<MessagePopup>(Page);
        await app.RunAsync(() => message.FindByName<Button>("btn1").SendClicked());
        await Until(() => !Modal<MessagePopup>(Page).Contains(message));
    }

    /// <summary>A contact stored as the app stores one (in My contacts), with the tag as its company.</summary>
    private static SearchModelBizCardContact Store(string tag, string front = "")
    {
        string last = "Lee" + Word();
        var contact = new SearchModelBizCardContact
        {
            FirstName = "Ann" + Word(), LastName = last, Title = "Sales Manager", Company = tag, Email = $"{last}@acme.example",
            OfficePhone = "555-0100", MobilePhone = "555-0101", PathFront = front,
        };
        SearchUtility.AddBizCardIndexFile(contact);
        return contact;
    }

    /// <summary>A unique word of letters (the index is shared by every run).</summary>
    private static string Word() =>
        new(Guid.NewGuid().ToString("N")[..8].Select(c => (char)('a' + Convert.ToInt32(c.ToString(), 16))).ToArray());

    private static string Text(AddContactPopup popup, string name) => ((InputView)popup.FindByName(name)).Text ?? "";

    private async Task Licensed(Func<Task> test)
    {
        GlobalSettings.IsBizLicenseValid = true;
        try
        {
            await test();
        }
        finally
        {
            GlobalSettings.IsBizLicenseValid = false;
            await app.RunAsync(() =>
            {
                Search(string.Empty);
                MainPageViewModel.CurrentInstance!.NavigateView(NavigationMenu.Scan);
            });
        }
    }
}
