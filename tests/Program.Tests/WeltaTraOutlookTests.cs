using System.Text.Json.Nodes;
using PelneBex;
using PrinoDex;
using QualaNor;
using WeltaTra;
using WeltaTra.Constants;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Services;
using WeltaTra.Utilities;
using WeltaTra.Views;
using WeltaTra.Views.Popups;
using static Program.Tests.WeltaTraTestKit;

namespace Program.Tests;

// Outlook classic: desktop Outlook is reached through stubs/Outlook, which keeps each folder's
// contacts in <OUTLOOK_STORE>/<EntryID>.json and picks the folder OUTLOOK_PICK_FOLDER names. The destination panel
// can't be built here, so the test runs the panel's folder pick (OutlookClassicService.GetOutlookContactFolder) and
// stores its answer under the key the panel writes. The Contacts row's "Send to Outlook classic" is offered on
// Windows only (OnPlatform), so it is not reached here.
[Collection("WeltaTra app")]
public class WeltaTraOutlookTests(WeltaTraApp app)
{
    private MainPage Page => (MainPage)app.Hosted.Window.Page!;

    [Fact]
    public async Task ScannedCard_WithTheOutlookDestination_LandsInTheChosenFolder_AndWithoutAChosenFolderNowhere()
    {
        string store = Path.Combine(Path.GetTempPath(), "outlook-" + Guid.NewGuid().ToString("N"));
        string folderName = "Clients " + Guid.NewGuid().ToString("N")[..6];
        string? previous = DatabaseUtility.GetSystemSettings(SettingKey.OutlookContactFolder);
        Environment.SetEnvironmentVariable("OUTLOOK_STORE", store);
        Environment.SetEnvironmentVariable("OUTLOOK_PICK_FOLDER", folderName);
        GlobalSettings.IsBizLicenseValid = true;
        try
        {
            string? picked = await new OutlookClassicService().GetOutlookContactFolder();
            Assert.Equal(folderName, picked);
            DatabaseUtility.SetSystemSettings(SettingKey.OutlookContactFolder, picked);

            var card = NewCard();
            Task save = null!;
            await app.RunAsync(() => save = FileUtility.SaveBusinessScanData(NewProfile(), card, string.Empty, string.Empty));
            var message = await Shown<MessagePopup>(Page);
            await app.RunAsync(() =>
            {
                Assert.Equal(string.Format(LanguageResourceManager.MSG_OUTLOOK_CONTACT_SUCCESS, card.FirstName, card.LastName), message.FindByName<Label>("lblMessage").Text);
                message.FindByName<Button>("btn1").SendClicked();
            });
            await save.WaitAsync(TimeSpan.FromSeconds(60));

            var sent = JsonNode.Parse(File.ReadAllText(Path.Combine(store, folderName + ".json")))!.AsArray().Single()!;
            Assert.Equal(
                (card.FirstName, card.LastName, card.Title, card.Company, card.Email, card.OfficePhone, card.MobilePhone, card.Fax, card.Website),
                ((string?)sent["FirstName"], (string?)sent["LastName"], (string?)sent["JobTitle"], (string?)sent["CompanyName"], (string?)sent["Email1Address"],
                 (string?)sent["BusinessTelephoneNumber"], (string?)sent["MobileTelephoneNumber"], (string?)sent["BusinessFaxNumber"], (string?)sent["WebPage"]));
            Assert.StartsWith(card.Address, (string?)sent["BusinessAddress"]);
            Assert.False(File.Exists(Path.Combine(store, "Contacts.json")));

            // With no folder chosen the card is kept in My contacts only, and no message is shown.
            DatabaseUtility.SetSystemSettings(SettingKey.OutlookContactFolder, string.Empty);
            var unsent = NewCard();
            await app.RunAsync(() => save = FileUtility.SaveBusinessScanData(NewProfile(), unsent, string.Empty, string.Empty));
            await save.WaitAsync(TimeSpan.FromSeconds(60));
            Assert.Equal(unsent.Email, SearchUtility.GetBizCardContactById(unsent.Id)!.Email);
            Assert.Empty(Modal<MessagePopup>(Page));
            Assert.Single(JsonNode.Parse(File.ReadAllText(Path.Combine(store, folderName + ".json")))!.AsArray());
        }
        finally
        {
            GlobalSettings.IsBizLicenseValid = false;
            Environment.SetEnvironmentVariable("OUTLOOK_STORE", null);
            Environment.SetEnvironmentVariable("OUTLOOK_PICK_FOLDER", null);
            DatabaseUtility.SetSystemSettings(SettingKey.OutlookContactFolder, previous ?? string.Empty);
        }
    }

    private static BizCardContactModel NewCard()
    {
        string word = Guid.NewGuid().ToString("N")[..8];
        return new BizCardContactModel
        {
            FirstName = "Ola" + word, LastName = "Berg" + word, Title = "Buyer", Company = "Fjord " + word,
            Email = word + "@fjord.example", OfficePhone = "555-0200", MobilePhone = "555-0201", Fax = "555-0202",
            Website = "https://fjord.example", Address = "2 Harbour Rd",
        };
    }

    private static QualaNor.Profile NewProfile()
    {
        var profile = new QualaNor.Profile
        {
            Name = "Outlook test " + Guid.NewGuid().ToString("N")[..8], ScanType = (int)ScanType.BusinessScan, Color = (int)ScanColor.Color,
            Destination = (int)BusinessDestinationType.Outlook, PageSize = (int)PageSize.LAYOUT_NONE, DPI = (int)DPI.DPI_300,
            FileType = (int)FileType.JPG, PageType = (int)PageType.SinglePage, FileNameType = (int)FileNameType.None,
        };
        DatabaseUtility.AddProfile(profile);
        return profile;
    }
}
