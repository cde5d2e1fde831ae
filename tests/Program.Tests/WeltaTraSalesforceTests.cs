using System.Text.Json.Nodes;
using Microsoft.Maui.Controls;
using Newtonsoft.Json;
using PelneBex;
using QualaNor;
using WeltaTra;
using WeltaTra.Constants;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Services;
using WeltaTra.Utilities;
using WeltaTra.ViewModels;
using WeltaTra.Views;
using WeltaTra.Views.Popups;
using static Program.Tests.WeltaTraTestKit;

namespace Program.Tests;

// A contact sent to Salesforce (stand-in server, app.Cloud) from the Contacts screen's row menu and from a
// business-card save whose profile's destination is Salesforce. The sign-in through the app's own popup; the
// other tests store the credential JSON under the key the sends read, as the sign-in saves it.
[Collection("WeltaTra app")]
public class WeltaTraSalesforceTests(WeltaTraApp app)
{
    private MainPage Page => (MainPage)app.Hosted.Window.Page!;

    private ContactsView View => (ContactsView)Page.FindByName<Grid>("gridContactsView").Children.Single();

    private ContactViewModel Contacts => (ContactViewModel)View.BindingContext;

    [Fact]
    public async Task SendToSalesforceFromTheRowMenu_PostsTheContactWithEachFieldInItsOwnField()
    {
        string account = "sf" + Guid.NewGuid().ToString("N")[..8];
        var ann = Store("Acme" + Guid.NewGuid().ToString("N")[..8]);
        Connect("token-" + account, "refresh-" + account, DateTime.UtcNow.AddHours(1));
        await Licensed(async () =>
        {
            await app.RunAsync(() =>
            {
                var side = (MainSideView)Page.FindByName<Border>("frameSideView").Content;
                var tap = side.FindByName<Border>("frameContactsMenu").GestureRecognizers.OfType<TapGestureRecognizer>().Single();
                tap.Command.Execute(tap.CommandParameter);
                var bar = View.FindByName<SearchBar>("searchBar");
                bar.Text = ann.Company;
                bar.OnSearchButtonPressed();
                var row = (View)View.FindByName<CollectionView>("contactsCollectionView").ItemTemplate.CreateContent();
                row.BindingContext = Contacts.ContactLists.Single();
                var menu = (MenuFlyout)FlyoutBase.GetContextFlyout(row);
                ((IMenuItemController)menu.OfType<MenuFlyoutItem>().Single(i => i.Text == LanguageResourceManager.LBL_SEND_TO_SALESFORCE)).Activate();
            });
            var sent = await Arrived(account, 1);
            var c = sent.Single();
            Assert.Equal(ann.FirstName, (string?)c["FirstName"]);
            Assert.Equal(ann.LastName, (string?)c["LastName"]);
            Assert.Equal(ann.Email, (string?)c["Email"]);
            Assert.Equal(ann.OfficePhone, (string?)c["Phone"]);
            Assert.Equal(ann.MobilePhone, (string?)c["MobilePhone"]);
            Assert.Equal(ann.Fax, (string?)c["Fax"]);
            Assert.Equal(ann.Address, (string?)c["MailingStreet"]);
            // A Contact has no company field: the code sends the company with the title.
            Assert.Equal($"{ann.Title} at {ann.Company}", (string?)c["Title"]);
        });
    }

    [Fact]
    public async Task SignIn_ThroughTheAppsPopup_StoresTheCredential_AndASavedCardArrives()
    {
        var profile = NewProfile();
        await Licensed(async () =>
        {
            await app.RunAsync(() => SalesforceService.Instance.ConfigureSalesforce());
            await SignIn(app, Page);
            await Until(() => !string.IsNullOrEmpty(DatabaseUtility.GetSystemSettings(SalesforceService.SALESFORCE_CLOUD_SETTINGS)));
            await Until(() => !Modal<PSBrowser>(Page).Any());
            var stored = JsonConvert.DeserializeObject<AccessCodes>(DatabaseUtility.GetSystemSettings(SalesforceService.SALESFORCE_CLOUD_SETTINGS))!;
            Assert.Equal(CloudServer.CloudServer.SalesforceInstance, stored.InstanceUrl);
            Assert.Equal("refresh-" + stored.AccessToken["token-".Length..], stored.RefreshToken);

            var bob = Contact();
            await Save(profile, bob);
            var c = (await Arrived(stored.AccessToken["token-".Length..], 1)).Single();
            Assert.Equal((bob.FirstName, bob.LastName, bob.Email, bob.MobilePhone),
                ((string?)c["FirstName"], (string?)c["LastName"], (string?)c["Email"], (string?)c["MobilePhone"]));
        });
    }

    [Fact]
    public async Task BusinessSave_RefreshesAnExpiredSessionAndSendsOnce_ARefusedSessionSendsNothing()
    {
        var profile = NewProfile();
        string account = "sf" + Guid.NewGuid().ToString("N")[..8];
        await Licensed(async () =>
        {
            // The stored token has expired: the refresh token gets a new one and the card is sent with it; the
            // same card again is found by the duplicate query and not sent twice.
            Connect("stale", "refresh-" + account, DateTime.UtcNow.AddHours(-1));
            var bob = Contact();
            await Save(profile, bob);
            var c = (await Arrived(account, 1)).Single();
            Assert.Equal(bob.LastName, (string?)c["LastName"]);
            Assert.Equal(bob.MobilePhone, (string?)c["MobilePhone"]);
            var stored = JsonConvert.DeserializeObject<AccessCodes>(DatabaseUtility.GetSystemSettings(SalesforceService.SALESFORCE_CLOUD_SETTINGS))!;
            Assert.Equal("token-" + account, stored.AccessToken);
            Assert.Equal(CloudServer.CloudServer.SalesforceInstance, stored.InstanceUrl);
            Assert.Contains(await Save(profile, Contact(bob.FirstName, bob.LastName)), m => m == LanguageResourceManager.MSG_CONTACT_EXISTS);
            Assert.Single(await Arrived(account, 1));

            // A refused token whose refresh is refused too: nothing reaches the server, the credential stays, the
            // card is still in My contacts.
            app.Cloud.Expire("token-" + account);
            Connect("token-" + account, "refresh-" + account, DateTime.UtcNow.AddHours(-1));
            string before = DatabaseUtility.GetSystemSettings(SalesforceService.SALESFORCE_CLOUD_SETTINGS);
            var cat = Contact();
            await Save(profile, cat);
            await Task.Delay(500);
            Assert.Single(await Arrived(account, 1));
            Assert.Equal(before, DatabaseUtility.GetSystemSettings(SalesforceService.SALESFORCE_CLOUD_SETTINGS));
            Assert.Equal(cat.LastName, SearchUtility.GetBizCardContactById(cat.Id)?.LastName);

            // No credential stored: the code's own session-invalid message.
            DatabaseUtility.SetSystemSettings(SalesforceService.SALESFORCE_CLOUD_SETTINGS, string.Empty);
            Assert.Contains(await Save(profile, Contact()), m => m == Constant.MESSAGE_SALESFORCE_SESSION_INVALID + LanguageResourceManager.MSG_SESSION_INVALID);
        });
    }

    private static Profile NewProfile()
    {
        var profile = new Profile
        {
            Name = "Salesforce test " + Guid.NewGuid().ToString("N")[..6], ScanType = (int)ScanType.BusinessScan,
            Destination = (int)BusinessDestinationType.Salesforce, FileType = (int)FileType.JPG, PageType = (int)PageType.SinglePage,
        };
        DatabaseUtility.AddProfile(profile);
        return profile;
    }

    /// <summary>Stores the credential as the sign-in does (SalesforceService's JSON of AccessCodes).</summary>
    private static void Connect(string token, string refresh, DateTime expires) =>
        DatabaseUtility.SetSystemSettings(SalesforceService.SALESFORCE_CLOUD_SETTINGS, JsonConvert.SerializeObject(new AccessCodes
        {
            AccessToken = token, RefreshToken = refresh, InstanceUrl = CloudServer.CloudServer.SalesforceInstance, AccessTokenExpiryTime = expires,
        }));

    /// <summary>The contacts the server keeps for the account, once there are at least count.</summary>
    private async Task<List<JsonNode>> Arrived(string account, int count)
    {
        string folder = app.Cloud.Folder("Salesforce", account, "contacts");
        await Until(() => Directory.GetFiles(folder, "*.json").Length >= count);
        return Directory.GetFiles(folder, "*.json").Select(f => JsonNode.Parse(File.ReadAllText(f))!).ToList();
    }

    private static SearchModelBizCardContact Store(string company)
    {
        var contact = new SearchModelBizCardContact
        {
            FirstName = "Ann", LastName = "Lee" + Guid.NewGuid().ToString("N")[..8], Title = "Sales Manager", Company = company,
            Email = "ann@acme.example", OfficePhone = "555-0100", MobilePhone = "555-0101", Fax = "555-0102", Address = "1 Main St",
        };
        SearchUtility.AddBizCardIndexFile(contact);
        return contact;
    }

    private static BizCardContactModel Contact(string first = "Bob", string? last = null) => new()
    {
        FirstName = first, LastName = last ?? "Ray" + Guid.NewGuid().ToString("N")[..8], Title = "Buyer", Company = "Initech",
        Email = "bob@initech.example", OfficePhone = "555-0200", MobilePhone = "555-0201",
    };

    /// <summary>Saves the card as the scan does on the app's thread, answering the message popups it shows (their text).</summary>
    private Task<List<string>> Save(Profile profile, BizCardContactModel card) =>
        AnswerMessages(app, Page, () => FileUtility.SaveBusinessScanData(profile, card, string.Empty, string.Empty, BizCardOperationType.Scan));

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
            DatabaseUtility.SetSystemSettings(SalesforceService.SALESFORCE_CLOUD_SETTINGS, string.Empty);
            await app.RunAsync(() =>
            {
                if (Page.FindByName<Grid>("gridContactsView").Children.Count > 0)
                {
                    var bar = View.FindByName<SearchBar>("searchBar");
                    bar.Text = string.Empty;
                    bar.OnSearchButtonPressed();
                }
                MainPageViewModel.CurrentInstance!.NavigateView(NavigationMenu.Scan);
            });
        }
    }
}
