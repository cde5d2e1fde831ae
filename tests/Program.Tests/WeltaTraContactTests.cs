using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using PrinoDex;
using QualaNor;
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

// Reviewing and saving business cards in AddContactPopup, shown as the app shows it (App.MainPage.ShowPopupAsync) and
// driven by clicking its buttons. Business features sit behind the business licence: each test sets the flag itself
// and sets it back in finally.
[Collection("WeltaTra app")]
public class WeltaTraContactTests(WeltaTraApp app)
{
    private MainPage Page => (MainPage)app.Hosted.Window.Page!;

    [Fact]
    public async Task ScannedCards_BackAndNext_SaveEachCardToTheCsvInItsColumns_ToMyContacts_AndItsImage()
    {
        var (profile, folder) = NewBusinessProfile(BusinessDestinationType.CSVExcel);
        var first = NewContact();
        var second = NewContact();
        await Licensed(async () =>
        {
            await Choose(profile);
            // No file name on the scan screen: the images take the default scan name, numbered within the save.
            await app.RunAsync(() => ViewModel<ScanViewModel>(Page, "gridScanView").ScanFileName = string.Empty);
            var (popup, shown) = await Show([Card(first, 300), Card(second, 400)], BizCardOperationType.Scan);

            await app.RunAsync(() =>
            {
                // Each entry sits under the caption of the field it holds.
                foreach (var (caption, entry) in new[] { (LanguageResourceManager.LBL_EMAIL, "AddressEntry"),
                    (LanguageResourceManager.LBL_OFFICE_PHONE, "EmailEntry"), (LanguageResourceManager.LBL_MOBILE_PHONE, "PhoneEntry"),
                    (LanguageResourceManager.LBL_FAX, "MobileEntry"), (LanguageResourceManager.LBL_ADDRESS, "NotesEditor") })
                {
                    var stack = (Layout)((View)popup.FindByName(entry)).Parent.Parent;
                    int at = stack.Children.IndexOf((IView)((View)popup.FindByName(entry)).Parent);
                    Assert.Equal(caption, ((Label)stack.Children[at - 1]).Text);
                }
                AssertForm(popup, first);
                Assert.Equal("1 of 2", popup.FindByName<Label>("lblPaginateCount").Text);
                // Save is offered on the last card only, once every card has been seen.
                Assert.False(popup.FindByName<Button>("btnBack").IsEnabled);
                Assert.False(popup.FindByName<Button>("btnSaveContact").IsEnabled);
                popup.FindByName<Button>("btnNext").SendClicked();
            });
            await Until(() => Text(popup, "FirstNameEntry") == second.FirstName);
            await app.RunAsync(() =>
            {
                AssertForm(popup, second);
                Assert.Equal("2 of 2", popup.FindByName<Label>("lblPaginateCount").Text);
                popup.FindByName<Button>("btnBack").SendClicked();
            });
            await Until(() => Text(popup, "FirstNameEntry") == first.FirstName);
            await app.RunAsync(() => popup.FindByName<Button>("btnNext").SendClicked());
            await Until(() => Text(popup, "FirstNameEntry") == second.FirstName);
            await app.RunAsync(() => popup.FindByName<Button>("btnSaveContact").SendClicked());
            await shown.WaitAsync(TimeSpan.FromSeconds(60));
        });

        string[] csv = File.ReadAllLines(Path.Combine(folder, WeltaTraConstants.FILE_NAME_CONTACTS));
        Assert.Equal("First Name,Last Name,Title,Company,Address,E-mail,Office Phone,Mobile Phone,FAX,Website,Notes", csv[0]);
        Assert.Equal([Row(first), Row(second)], csv[1..]);

        foreach (var (contact, width, name) in new[] { (first, 300, "Scan.jpg"), (second, 400, "Scan_1.jpg") })
        {
            var found = Assert.Single(await Search(contact.LastName));
            Assert.Equal(Row(contact), Row(found));
            // The card image is saved with the contact, in the profile's file type, and the contact names it.
            Assert.Equal(Path.Combine(folder, name), found.PathFront);
            using var image = SKBitmap.Decode(found.PathFront);
            Assert.Equal(width, image.Width);
        }
    }

    [Fact]
    public async Task EmptyFirstName_IsRefused_AndADuplicateEmailOffersCreateNewUpdateOrCancel()
    {
        var (profile, folder) = NewBusinessProfile(BusinessDestinationType.MyContactsOnly);
        var stored = NewContact();
        await Licensed(async () =>
        {
            await Choose(profile);
            await FileUtility.SaveBusinessScanData(profile, stored, string.Empty, string.Empty, BizCardOperationType.Manual);

            // An empty first name: Save is refused, its field is marked, the popup stays open, nothing is saved.
            var unnamed = NewContact(email: stored.Email);
            unnamed.FirstName = string.Empty;
            var (popup, shown) = await Show([Card(unnamed, 300)], BizCardOperationType.Scan);
            await app.RunAsync(() =>
            {
                popup.FindByName<Button>("btnSaveContact").SendClicked();
                Assert.Equal("", Text(popup, "FirstNameEntry"));
                Assert.Equal(Colors.Red, popup.FindByName<Border>("FirstNameBorder").Stroke);
                Assert.False(Visible(popup));
            });
            await Task.Delay(500);
            Assert.False(shown.IsCompleted);
            Assert.Empty(await Search(unnamed.LastName));
            await app.RunAsync(() => popup.CloseAsync());
            await shown;

            // The same e-mail as a stored contact: Save asks; Cancel saves nothing, Create new adds a second contact,
            // Update replaces the stored one.
            foreach (var (choice, count) in new[] { (2, 1), (0, 2), (1, 2) })
            {
                var card = NewContact(email: stored.Email);
                (popup, shown) = await Show([Card(card, 300)], BizCardOperationType.Scan);
                await app.RunAsync(() => popup.FindByName<Button>("btnSaveContact").SendClicked());
                await Until(() => Visible(popup));
                await app.RunAsync(() =>
                {
                    var message = popup.FindByName<Label>("lblDuplicateMessage");
                    ((Layout)((Layout)message.Parent).Children[1]).Children.OfType<Button>().ElementAt(choice).SendClicked();
                });
                await shown.WaitAsync(TimeSpan.FromSeconds(60));
                var withEmail = (await Search("")).Where(c => c.Email == stored.Email).ToList();
                Assert.Equal(count, withEmail.Count);
                Assert.Equal(choice != 2, withEmail.Any(c => c.FirstName == card.FirstName));
            }
        });
    }

    [Fact]
    public async Task UpdateOnTheFirstOfThreeCards_ReplacesTheContactWithItsEmail_AndEachCardKeepsItsOwnImages()
    {
        var (profile, folder) = NewBusinessProfile(BusinessDestinationType.CSVExcel);
        var stored = NewContact();
        var updated = NewContact(email: stored.Email);
        var (unscanned, added) = (NewContact(), NewContact());
        await Licensed(async () =>
        {
            await Choose(profile);
            await app.RunAsync(() => ViewModel<ScanViewModel>(Page, "gridScanView").ScanFileName = string.Empty);
            await FileUtility.SaveBusinessScanData(profile, stored, string.Empty, string.Empty, BizCardOperationType.Manual);
            var (first, second) = (Card(updated, 300), Card(unscanned, 300));
            (first.BackImage, second.FrontImage) = (new SKBitmap(300, 200), null);
            var (popup, shown) = await Show([first, second, Card(added, 400)], BizCardOperationType.Scan);
            // Next asks about the first card's e-mail; Update is chosen, then the other cards are saved with it.
            await app.RunAsync(() => popup.FindByName<Button>("btnNext").SendClicked());
            await Until(() => Visible(popup));
            await app.RunAsync(() => ((Layout)((Layout)popup.FindByName<Label>("lblDuplicateMessage").Parent).Children[1])
                .Children.OfType<Button>().ElementAt(1).SendClicked());
            await Until(() => Text(popup, "FirstNameEntry") == unscanned.FirstName);
            await app.RunAsync(() => popup.FindByName<Button>("btnNext").SendClicked());
            await Until(() => Text(popup, "FirstNameEntry") == added.FirstName);
            await app.RunAsync(() => popup.FindByName<Button>("btnSaveContact").SendClicked());
            await shown.WaitAsync(TimeSpan.FromSeconds(60));
        });

        Assert.Equal(updated.FirstName, Assert.Single((await Search("")).Where(c => c.Email == stored.Email)).FirstName);
        var (saved, next) = (Assert.Single(await Search(updated.LastName)), Assert.Single(await Search(added.LastName)));
        Assert.Equal((Path.Combine(folder, "Scan.jpg"), Path.Combine(folder, "Scan_BackSide.jpg")), (saved.PathFront, saved.PathBack));
        // The card with no front image stores no path and passes the numbered name on.
        Assert.Equal("", Assert.Single(await Search(unscanned.LastName)).PathFront);
        Assert.Equal((Path.Combine(folder, "Scan_1_2.jpg"), ""), (next.PathFront, next.PathBack));
    }

    [Fact]
    public async Task CreateQr_DecodesToTheCardsVCard()
    {
        var (profile, _) = NewBusinessProfile(BusinessDestinationType.MyContactsOnly);
        var contact = NewContact();
        await Licensed(async () =>
        {
            await Choose(profile);
            var (popup, shown) = await Show([Card(contact, 300)], BizCardOperationType.Scan);
            string? text = null;
            await app.RunAsync(() =>
            {
                var buttons = (Layout)((Layout)popup.FindByName<Border>("QrCodeBorder").Parent).Children[2];
                ((Button)buttons.Children[1]).SendClicked();
                Assert.True(popup.FindByName<Border>("QrCodeBorder").IsVisible);
                Assert.True(popup.FindByName<Button>("ShareButton").IsEnabled);
                var source = (StreamImageSource)popup.FindByName<Image>("QrCodeImage").Source;
                using var stream = source.Stream(CancellationToken.None).Result;
                using var bitmap = SKBitmap.Decode(stream).Copy(SKColorType.Bgra8888);
                text = new BarcodeReaderGeneric().Decode(
                    new RGBLuminanceSource(bitmap.Bytes, bitmap.Width, bitmap.Height, RGBLuminanceSource.BitmapFormat.BGRA32))?.Text;
            });
            Assert.Equal(string.Join("\r\n",
                "BEGIN:VCARD", "VERSION:3.0", $"N:{contact.LastName};{contact.FirstName};;;", $"FN:{contact.FirstName} {contact.LastName}",
                $"TEL;TYPE=work,voice:{contact.OfficePhone}", $"EMAIL;TYPE=work:{contact.Email}", $"TEL;TYPE=cell:{contact.MobilePhone}",
                $"ADR;TYPE=work:;;{contact.Address}", $"ORG:{contact.Company}", $"TITLE:{contact.Title}", $"NOTE:{contact.Notes}",
                $"URL:{contact.Website}", "END:VCARD"), text);
            await app.RunAsync(() => popup.CloseAsync());
            await shown;
        });
    }

    [Fact]
    public async Task ManualEntry_FromTheContactsAddButton_SavesTheTypedContactToMyContacts()
    {
        var (profile, folder) = NewBusinessProfile(BusinessDestinationType.CSVExcel);
        var typed = NewContact();
        Environment.SetEnvironmentVariable("FILE_PICKER_PATH", null);
        await Licensed(async () =>
        {
            await Choose(profile);
            // No picked card image: the Contacts screen's add button opens an empty popup for a typed contact.
            await app.RunAsync(() => ViewModel<ContactViewModel>(Page, "gridContactsView").AddContactCommand.Execute(null));
            AddContactPopup? popup = null;
            await Until(() => (popup = Shown()) != null);
            await app.RunAsync(() =>
            {
                Assert.Equal("", Text(popup!, "FirstNameEntry"));
                foreach (var (name, value) in Fields(typed))
                    ((InputView)popup!.FindByName(name)).Text = value;
                popup!.FindByName<Button>("btnSaveContact").SendClicked();
            });
            await Until(() => Shown() == null, 60);
        });

        var found = Assert.Single(await Search(typed.LastName));
        Assert.Equal(Row(typed), Row(found));
        Assert.Equal(string.Empty, found.PathFront);
        // Destinations are served for scanned cards only: a typed contact goes to My contacts alone.
        Assert.False(File.Exists(Path.Combine(folder, WeltaTraConstants.FILE_NAME_CONTACTS)));
    }

    private static IEnumerable<(string, string)> Fields(BizCardContactModel c) =>
    [
        ("FirstNameEntry", c.FirstName), ("LastNameEntry", c.LastName), ("TitleEntry", c.Title), ("CompanyEntry", c.Company),
        ("AddressEntry", c.Email), ("EmailEntry", c.OfficePhone), ("PhoneEntry", c.MobilePhone), ("MobileEntry", c.Fax),
        ("WebsiteEntry", c.Website), ("NotesEditor", c.Address), ("SocialEditor", c.Notes),
    ];

    private static void AssertForm(AddContactPopup popup, BizCardContactModel contact)
    {
        foreach (var (name, value) in Fields(contact))
            Assert.Equal(value, Text(popup, name));
    }

    private static string? Text(AddContactPopup popup, string name) => ((InputView)popup.FindByName(name)).Text;

    private static bool Visible(AddContactPopup popup) => popup.IsDuplicatePopupVisible;

    private static string Row(BizCardContactModel c) => string.Join(",", c.FirstName, c.LastName, c.Title, c.Company, c.Address,
        c.Email, c.OfficePhone, c.MobilePhone, c.Fax, c.Website, c.Notes);

    /// <summary>A contact with letter-only unique names (the index is shared by every run).</summary>
    private static BizCardContactModel NewContact(string? email = null)
    {
        string Word() => new(Guid.NewGuid().ToString("N")[..8].Select(c => (char)('a' + Convert.ToInt32(c.ToString(), 16))).ToArray());
        string last = "Lee" + Word();
        return new BizCardContactModel
        {
            FirstName = "Ann" + Word(), LastName = last, Title = "Sales Manager", Company = "Acme Tools",
            Address = "12 Main Street Springfield", Email = email ?? $"{last}@acme.example", OfficePhone = "555-0100",
            MobilePhone = "555-0101", Fax = "555-0102", Website = "www.acme.example", Notes = "Met at the fair",
        };
    }

    /// <summary>A card as the scan hands it over: its drawn front image and the values read from it.</summary>
    private static BizCardPopupModel Card(BizCardContactModel contact, int width)
    {
        var image = new SKBitmap(width, 200);
        using (var canvas = new SKCanvas(image))
        {
            canvas.Clear(SKColors.White);
            canvas.DrawRect(10, 10, width / 2, 40, new SKPaint { Color = SKColors.Black });
        }
        var read = new BizCardContactModel
        {
            FirstName = contact.FirstName, LastName = contact.LastName, Title = contact.Title, Company = contact.Company,
            Address = contact.Address, Email = contact.Email, OfficePhone = contact.OfficePhone, MobilePhone = contact.MobilePhone,
            Fax = contact.Fax, Website = contact.Website, Notes = contact.Notes,
        };
        return new BizCardPopupModel { FrontImage = image, BizCardContactModel = read };
    }

    private async Task<(AddContactPopup, Task)> Show(List<BizCardPopupModel> cards, BizCardOperationType operation)
    {
        AddContactPopup? popup = null;
        Task? shown = null;
        await app.RunAsync(() =>
        {
            popup = new AddContactPopup(cards, CRUDType.Create, operation);
            shown = App.MainPage.ShowPopupAsync(popup, new PopupOptions { Shape = null });
        });
        await Until(() => Shown() == popup && Text(popup!, "FirstNameEntry") == (cards[0].BizCardContactModel?.FirstName ?? ""));
        return (popup!, shown!);
    }

    private AddContactPopup? Shown()
    {
        AddContactPopup? found = null;
        app.RunAsync(() => found = Page.Navigation.ModalStack.SelectMany(m => m.GetVisualTreeDescendants()).OfType<AddContactPopup>()
            .LastOrDefault()).Wait();
        return found;
    }

    /// <summary>The Contacts screen's search for the text.</summary>
    private async Task<List<BizCardContactModel>> Search(string text)
    {
        List<BizCardContactModel> found = [];
        await app.RunAsync(() =>
        {
            var contacts = ViewModel<ContactViewModel>(Page, "gridContactsView");
            contacts.SearchText = text;
            contacts.ContactsSearchCommand.Execute(text);
            found = contacts.ContactLists.ToList();
        });
        return found;
    }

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
        }
    }

    /// <summary>Picks the business profile on the scan screen (offered while the business licence is valid).</summary>
    private async Task Choose(Profile profile)
    {
        await app.RunAsync(() =>
        {
            var scan = ViewModel<ScanViewModel>(Page, "gridScanView");
            scan.LoadInitialSettings();
            scan.SelectScannerItemSelectCommand.Execute(scan.ScanProfiles.Single(p => p.Value == $"{profile.ProfileId}"));
        });
        Assert.Equal(profile.ProfileId, GlobalSettings.ActiveProfile!.ProfileId);
    }

    /// <summary>A business profile saving JPG card images (and the CSV) into a new folder, with no prompt.</summary>
    private static (Profile, string) NewBusinessProfile(BusinessDestinationType destination)
    {
        string folder = Directory.CreateTempSubdirectory("weltatra-cards").FullName;
        var profile = new Profile
        {
            Name = "Card test " + Guid.NewGuid().ToString("N")[..6],
            ScanType = (int)ScanType.BusinessScan,
            Color = (int)ScanColor.Color,
            Destination = (int)destination,
            PageSize = (int)PageSize.LAYOUT_NONE,
            DPI = (int)DPI.DPI_300,
            FileType = (int)FileType.JPG,
            PageType = (int)PageType.SinglePage,
            FileNameType = (int)FileNameType.None,
        };
        DatabaseUtility.AddProfile(profile);
        DatabaseUtility.SetProfileSettings(BizCardAttributeType.CSV_EXCEL_LOCAL_FOLDER.ToString(), folder, profile.ProfileId);
        DatabaseUtility.SetProfileSettings(BizCardAttributeType.LOCAL_DESTINATION_LOCAL_FOLDER.ToString(), folder, profile.ProfileId);
        GlobalSettings.LoadProfiles();
        return (profile, folder);
    }
}
