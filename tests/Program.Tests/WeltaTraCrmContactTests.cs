using System.Globalization;
using System.Text.Json.Nodes;
using Microsoft.Maui.Controls;
using Newtonsoft.Json;
using PelneBex;
using PrinoDex;
using QualaNor;
using WeltaTra;
using WeltaTra.Constants;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Services;
using WeltaTra.Utilities;
using WeltaTra.ViewModels;
using WeltaTra.Views;
using static Program.Tests.WeltaTraTestKit;

namespace Program.Tests;

// Microsoft and Google contacts: a business card sent to Outlook.com contacts through Graph and to
// Google contacts through the People API, from a scanned card's save (FileUtility's business save path) and from the
// Contacts screen's row menu. The sign-in panels can't be built here, so each test stores the token / credential
// under the keys the sends read and the category / label the panel would choose; Microsoft's sign-in through
// the app's own popup against the maker's login service (stubs/CloudServer). The stand-in server keeps what it is
// sent under Outlook/<account>/contacts/ and GoogleContacts/<account>/contacts/.
[Collection("WeltaTra app")]
public class WeltaTraCrmContactTests(WeltaTraApp app)
{
    private MainPage Page => (MainPage)app.Hosted.Window.Page!;

    private ContactsView View => (ContactsView)Page.FindByName<Grid>("gridContactsView").Children.Single();

    private ContactViewModel Contacts => (ContactViewModel)View.BindingContext;

    [Fact]
    public async Task ScannedCard_ArrivesAtMicrosoftAndGoogle_EachFieldInItsOwnField_InTheChosenCategoryAndLabel()
    {
        string account = Word();
        await Connected(account, async () =>
        {
            foreach (var destination in new[] { BusinessDestinationType.Microsoft, BusinessDestinationType.Google })
            {
                var card = NewCard();
                Task save = null!;
                await app.RunAsync(() => save = FileUtility.SaveBusinessScanData(NewProfile(destination), card, string.Empty, string.Empty));
                await save.WaitAsync(TimeSpan.FromSeconds(60));
                Assert.Equal(card.LastName, SearchUtility.GetBizCardContactById(card.Id)!.LastName);
            }
            AssertOutlook(account, Sent("Outlook", account).Single());
            AssertGoogle(account, Sent("GoogleContacts", account).Single());

            // The panel's category list comes from the categories the account's contacts carry.
            string tokenJson = DatabaseUtility.GetSystemSettings(SettingsConstants.MicrosoftServiceToken);
            var categories = await MicrosoftService.Instance.GetContactCategoriesAsync(tokenJson);
            Assert.Equal(new[] { "Customers" }, categories.Select(c => c.FolderName));
            var labels = await GoogleContactsService.Instance.GetAllsLabelFromContacts(JsonConvert.DeserializeObject<GDCredential>(DatabaseUtility.GetSystemSettings(Website.SGDriveCredentials)));
            Assert.Contains(labels, l => l.FolderID == "contactGroups/coworkers");
        });
    }

    [Fact]
    public async Task MicrosoftSignIn_ThroughTheAppsPopup_StoresTheToken_ASavedCardArrives_AndAnExpiredTokenIsRenewed()
    {
        await Connected(Word(), async () =>
        {
            DatabaseUtility.SetSystemSettings(SettingsConstants.MicrosoftServiceToken, string.Empty);
            Task signIn = null!;
            await app.RunAsync(() => signIn = MicrosoftService.Instance.ConfigureMicrosoft());
            await SignIn(app, Page);
            await signIn.WaitAsync(TimeSpan.FromSeconds(60));
            var token = JsonConvert.DeserializeObject<TokenInfo>(DatabaseUtility.GetSystemSettings(SettingsConstants.MicrosoftServiceToken))!;
            string account = token.AccessToken["token-".Length..];
            Assert.Equal("refresh-" + account, token.RefreshToken);

            foreach (var expires in new[] { token.AccessTokenExpiration, DateTime.Now.AddMinutes(-1) })
            {
                DatabaseUtility.SetSystemSettings(SettingsConstants.MicrosoftServiceToken, JsonConvert.SerializeObject(new TokenInfo
                {
                    AccessToken = expires > DateTime.Now ? token.AccessToken : "expired", RefreshToken = token.RefreshToken, AccessTokenExpiration = expires,
                }));
                Task save = null!;
                await app.RunAsync(() => save = FileUtility.SaveBusinessScanData(NewProfile(BusinessDestinationType.Microsoft), NewCard(), string.Empty, string.Empty));
                await save.WaitAsync(TimeSpan.FromSeconds(60));
            }
            var sent = Sent("Outlook", account);
            Assert.Equal(2, sent.Count);
            sent.ForEach(c => AssertOutlook(account, c));
            Assert.True(JsonConvert.DeserializeObject<TokenInfo>(DatabaseUtility.GetSystemSettings(SettingsConstants.MicrosoftServiceToken))!.AccessTokenExpiration > DateTime.Now);
        });
    }

    [Fact]
    public async Task RowMenu_SendsTheContactToMicrosoftAndToGoogle()
    {
        string account = Word();
        var card = NewCard();
        var stored = new SearchModelBizCardContact
        {
            FirstName = card.FirstName, LastName = card.LastName, Title = card.Title, Company = card.Company, Email = card.Email,
            OfficePhone = card.OfficePhone, MobilePhone = card.MobilePhone, Fax = card.Fax, Address = card.Address,
        };
        (card.City, card.State, card.Zip) = ("", "", ""); // the index keeps the street address alone
        SearchUtility.AddBizCardIndexFile(stored);
        await Connected(account, async () =>
        {
            await app.RunAsync(() =>
            {
                var side = (MainSideView)Page.FindByName<Border>("frameSideView").Content;
                var tap = side.FindByName<Border>("frameContactsMenu").GestureRecognizers.OfType<TapGestureRecognizer>().Single();
                tap.Command.Execute(tap.CommandParameter);
                Search(stored.LastName);
                var row = Contacts.ContactLists.Single();
                Menu(row, LanguageResourceManager.LBL_SEND_TO_MICROSOFT);
                Menu(row, LanguageResourceManager.LBL_SEND_TO_GOOGLE);
            });
            await Until(() => Sent("Outlook", account).Count == 1 && Sent("GoogleContacts", account).Any(c => c["memberships"] != null), 60);
            AssertOutlook(account, Sent("Outlook", account).Single());
            AssertGoogle(account, Sent("GoogleContacts", account).Single());
        });
    }

    [Fact]
    public async Task RefusedToken_SendsNothing_AndTheCardStaysInMyContacts()
    {
        string account = Word();
        app.Cloud.Expire("token-" + account);
        await Connected(account, async () =>
        {
            foreach (var destination in new[] { BusinessDestinationType.Microsoft, BusinessDestinationType.Google })
            {
                var card = NewCard();
                Task save = null!;
                await app.RunAsync(() => save = FileUtility.SaveBusinessScanData(NewProfile(destination), card, string.Empty, string.Empty));
                await save.WaitAsync(TimeSpan.FromSeconds(60));
                Assert.Equal(card.Email, SearchUtility.GetBizCardContactById(card.Id)!.Email);
            }
            Assert.Empty(Sent("Outlook", account));
            Assert.Empty(Sent("GoogleContacts", account));
        });
    }

    private static void AssertOutlook(string account, JsonObject sent)
    {
        var card = Cards[(string)sent["givenName"]!];
        Assert.Equal(card.LastName, (string?)sent["surname"]);
        Assert.Equal(card.Email, (string?)sent["emailAddresses"]![0]!["address"]);
        Assert.Equal(new[] { card.OfficePhone }, sent["businessPhones"]!.AsArray().Select(p => (string?)p));
        Assert.Equal(card.MobilePhone, (string?)sent["mobilePhone"]);
        Assert.Equal(card.Title, (string?)sent["jobTitle"]);
        Assert.Equal(card.Company, (string?)sent["companyName"]);
        Assert.Equal((card.Address, card.City, card.State, card.Zip), ((string?)sent["businessAddress"]!["street"], (string?)sent["businessAddress"]!["city"], (string?)sent["businessAddress"]!["state"], (string?)sent["businessAddress"]!["postalCode"]));
        Assert.Equal(new[] { "Customers" }, sent["categories"]!.AsArray().Select(c => (string?)c));
    }

    private static void AssertGoogle(string account, JsonObject sent)
    {
        var card = Cards[(string)sent["names"]![0]!["givenName"]!];
        Assert.Equal(card.LastName, (string?)sent["names"]![0]!["familyName"]);
        Assert.Equal(card.Email, (string?)sent["emailAddresses"]![0]!["value"]);
        Assert.Equal(new[] { card.OfficePhone, card.MobilePhone, card.Fax }, sent["phoneNumbers"]!.AsArray().Select(p => (string?)p!["value"]));
        Assert.Equal((card.Company, card.Title), ((string?)sent["organizations"]![0]!["name"], (string?)sent["organizations"]![0]!["title"]));
        Assert.Equal((card.Address, card.City, card.State, card.Zip), ((string?)sent["addresses"]![0]!["streetAddress"], (string?)sent["addresses"]![0]!["city"], (string?)sent["addresses"]![0]!["region"], (string?)sent["addresses"]![0]!["postalCode"]));
        Assert.Equal("contactGroups/coworkers", (string?)sent["memberships"]![0]!["contactGroupMembership"]!["contactGroupResourceName"]);
    }

    private static readonly Dictionary<string, BizCardContactModel> Cards = [];

    private static BizCardContactModel NewCard()
    {
        var card = new BizCardContactModel
        {
            FirstName = "Ann" + Word(), LastName = "Lee" + Word(), Title = "Sales Manager", Company = "Acme " + Word(),
            Email = Word() + "@acme.example", OfficePhone = "555-0100", MobilePhone = "555-0101", Fax = "555-0102",
            Address = "1 Main St", City = "Springfield", State = "IL", Zip = "62701",
        };
        lock (Cards)
            Cards[card.FirstName] = card;
        return card;
    }

    /// <summary>The contacts the server keeps for the account on the service.</summary>
    private List<JsonObject> Sent(string service, string account) =>
        Directory.EnumerateFiles(app.Cloud.Folder(service, account, "contacts"), "*.json")
            .Select(f => JsonNode.Parse(File.ReadAllText(f))!.AsObject()).ToList();

    private static QualaNor.Profile NewProfile(BusinessDestinationType destination)
    {
        var profile = new QualaNor.Profile
        {
            Name = "CRM test " + Word(), ScanType = (int)ScanType.BusinessScan, Color = (int)ScanColor.Color,
            Destination = (int)destination, PageSize = (int)PageSize.LAYOUT_NONE, DPI = (int)DPI.DPI_300,
            FileType = (int)FileType.JPG, PageType = (int)PageType.SinglePage, FileNameType = (int)FileNameType.None,
        };
        DatabaseUtility.AddProfile(profile);
        return profile;
    }

    /// <summary>
    /// Runs the test with the business licence, the account's Microsoft token and Google credential stored where the
    /// sends read them, and the category "Customers" and label "contactGroups/coworkers" chosen; all set back after.
    /// </summary>
    private async Task Connected(string account, Func<Task> test)
    {
        string[] keys = [SettingsConstants.MicrosoftServiceToken, SettingFieldData.AzureCategory, Website.SGDriveCredentials, SettingFieldData.GDCategory];
        var previous = keys.Select(DatabaseUtility.GetSystemSettings).ToList();
        DatabaseUtility.SetSystemSettings(SettingsConstants.MicrosoftServiceToken, JsonConvert.SerializeObject(new TokenInfo
        {
            AccessToken = "token-" + account, RefreshToken = "refresh-" + account, AccessTokenExpiration = DateTime.Now.AddHours(1),
        }));
        DatabaseUtility.SetSystemSettings(SettingFieldData.AzureCategory, "Customers");
        DatabaseUtility.SetSystemSettings(Website.SGDriveCredentials, JsonConvert.SerializeObject(new GDCredential
        {
            AccessToken = "token-" + account, RefreshToken = "refresh-" + account, Issued = DateTime.Now.ToString(CultureInfo.InvariantCulture),
        }));
        DatabaseUtility.SetSystemSettings(SettingFieldData.GDCategory, "contactGroups/coworkers");
        GlobalSettings.IsBizLicenseValid = true;
        try
        {
            await test();
        }
        finally
        {
            GlobalSettings.IsBizLicenseValid = false;
            for (int i = 0; i < keys.Length; i++)
                DatabaseUtility.SetSystemSettings(keys[i], previous[i] ?? string.Empty);
            await app.RunAsync(() =>
            {
                if (Page.FindByName<Grid>("gridContactsView").Children.Count > 0)
                    Search(string.Empty);
                MainPageViewModel.CurrentInstance!.NavigateView(NavigationMenu.Scan);
            });
        }
    }

    private void Search(string text)
    {
        var bar = View.FindByName<SearchBar>("searchBar");
        bar.Text = text;
        bar.OnSearchButtonPressed();
    }

    /// <summary>Runs the item of the text in the context menu of the row the list makes for the contact.</summary>
    private void Menu(BizCardContactModel contact, string text)
    {
        var row = (View)View.FindByName<CollectionView>("contactsCollectionView").ItemTemplate.CreateContent();
        row.BindingContext = contact;
        var menu = (MenuFlyout)FlyoutBase.GetContextFlyout(row);
        ((IMenuItemController)menu.OfType<MenuFlyoutItem>().Single(i => i.Text == text)).Activate();
    }

    private static string Word() =>
        new(Guid.NewGuid().ToString("N")[..8].Select(c => (char)('a' + Convert.ToInt32(c.ToString(), 16))).ToArray());
}
