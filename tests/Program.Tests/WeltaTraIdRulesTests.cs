using Microsoft.Maui.Controls;
using PelneBex;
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
using static Program.Tests.WeltaTraTestKit;

namespace Program.Tests;

// Alert rules made in the rule editor and checked on each ID card read; ID data retention's
// verification popup (Approved / UnderAge / Expired) and its log. ID scanning sits behind the ID licence: the scan test
// sets the flag itself and sets it back in finally.
[Collection("WeltaTra app")]
public class WeltaTraIdRulesTests(WeltaTraApp app)
{
    private MainPage Page => (MainPage)app.Hosted.Window.Page!;

    private ScanViewModel Scan => ViewModel<ScanViewModel>(Page, "gridScanView");

    [Fact]
    public async Task StateRule_MadeInTheRuleEditor_AlertsForACardFromThatState_AndNotForAnother()
    {
        string title = "State rule " + Guid.NewGuid().ToString("N")[..6];
        DatabaseUtility.SetSystemSettings(StringConstants.NOTIFICATION_RULE_REMOTE, "[]");
        try
        {
            await app.RunAsync(() =>
            {
                var rules = new NotificationPopup();
                var editor = AddRule(rules);
                editor.CustomNotificationItemSelectCommand.Execute(editor.CustomNotificationPickerOptions.Single(o => o.Value == CustomNotificationType.State));
                var popup = SubPopup<AddNotificationRulePopup>(rules);
                popup.FindByName<Entry>("entryStateOrZip").Text = "NV";
                popup.FindByName<Editor>("editorTitle").Text = title;
                popup.FindByName<Editor>("entryName").Text = "Card from Nevada";
                popup.FindByName<Button>("btnSave").SendClicked();
                EnableAndSave(rules, title);
            });

            Assert.Equal([title], await Alerts(ReadCard(Card(NewDD("R"), "NV", Years(-40), Years(5)))));
            Assert.Empty(await Alerts(ReadCard(Card(NewDD("R"), "CA", Years(-40), Years(5)))));
        }
        finally
        {
            DatabaseUtility.SetSystemSettings(StringConstants.NOTIFICATION_RULE_REMOTE, "[]");
        }
    }

    [Fact]
    public async Task AgeRule_AlertsForAMinorOnly_AndNoLongerOnceDeleted()
    {
        string title = "Age rule " + Guid.NewGuid().ToString("N")[..6];
        DatabaseUtility.SetSystemSettings(StringConstants.NOTIFICATION_RULE_REMOTE, "[]");
        try
        {
            NotificationPopup rules = null!;
            await app.RunAsync(() =>
            {
                rules = new NotificationPopup();
                var editor = AddRule(rules);
                editor.AgeTypeItemSelectCommand.Execute(editor.AgeTypePickerOptions.Single(o => o.Value == AgeType.Less));
                var popup = SubPopup<AddNotificationRulePopup>(rules);
                popup.FindByName<Entry>("entryAge").Text = "21";
                popup.FindByName<Editor>("editorTitle").Text = title;
                popup.FindByName<Editor>("entryName").Text = "Under 21";
                popup.FindByName<Button>("btnSave").SendClicked();
                EnableAndSave(rules, title);
            });
            var minor = ReadCard(Card(NewDD("R"), "CA", Years(-17), Years(3)));
            Assert.Equal([title], await Alerts(minor));
            Assert.Empty(await Alerts(ReadCard(Card(NewDD("R"), "CA", Years(-30), Years(3)))));

            // Delete from the rule's edit popup (the list's Edit button).
            await app.RunAsync(() =>
            {
                var model = (NotificationViewModel)rules.BindingContext;
                model.RuleItemEditCommand.Execute(model.Rules.Single(r => r.Title == title));
                SubPopup<EditNotificationRulePopup>(rules).FindByName<Button>("btnDelete").SendClicked();
                Assert.DoesNotContain(model.Rules, r => r.Title == title);
            });
            Assert.DoesNotContain(title, DatabaseUtility.GetSystemSettings(StringConstants.NOTIFICATION_RULE_REMOTE));
            Assert.Empty(await Alerts(minor));
        }
        finally
        {
            DatabaseUtility.SetSystemSettings(StringConstants.NOTIFICATION_RULE_REMOTE, "[]");
        }
    }

    [Fact]
    public async Task DefaultRules_AgeCountsTheBirthday_ExpiryTheDay_AndDeletingTheSecondAgeRuleKeepsTheFirst()
    {
        DatabaseUtility.SetSystemSettings(StringConstants.NOTIFICATION_RULE_REMOTE, string.Empty);
        try
        {
            NotificationPopup rules = null!;
            NotificationViewModel model = null!;
            await app.RunAsync(() =>
            {
                rules = new NotificationPopup();
                model = (NotificationViewModel)rules.BindingContext;
                model.Rules.Single(r => r.Age == "21").IsEnabled = true;
                model.Rules.Single(r => r.RuleId == "ITEM_EXPIRED_CARD").IsEnabled = true;
                rules.FindByName<Button>("btnSave").SendClicked();
            });

            // Twenty-one tomorrow, expired yesterday.
            var card = ReadCard(Card(NewDD("R"), "CA", DateTime.Today.AddYears(-21).AddDays(1), DateTime.Today.AddDays(-1)));
            Assert.Equal([LanguageResourceManager.LBL_FORBIDDEN_BY_AGE, LanguageResourceManager.LBL_EXPIRED_CARD], await Alerts(card));

            // The two default age rules share one RuleId.
            await app.RunAsync(() =>
            {
                model.RuleItemEditCommand.Execute(model.Rules.Single(r => r.Age == "21"));
                SubPopup<EditNotificationRulePopup>(rules).FindByName<Button>("btnDelete").SendClicked();
                Assert.Equal(["18"], model.Rules.Where(r => r.RuleId == "ITEM_MIN_AGE").Select(r => r.Age));
            });
            var stored = System.Text.Json.JsonSerializer.Deserialize<List<RuleItem>>(DatabaseUtility.GetSystemSettings(StringConstants.NOTIFICATION_RULE_REMOTE))!;
            Assert.Equal(["18"], stored.Where(r => r.RuleId == "ITEM_MIN_AGE").Select(r => r.Age));
        }
        finally
        {
            DatabaseUtility.SetSystemSettings(StringConstants.NOTIFICATION_RULE_REMOTE, "[]");
        }
    }

    [Fact]
    public async Task AntiPassbackRule_EditedAndEnabled_AlertsForACardScannedWithinItsTimeFrame()
    {
        // A blank store gives the default rules, among them the anti-passback rule (0 minutes, off).
        DatabaseUtility.SetSystemSettings(StringConstants.NOTIFICATION_RULE_REMOTE, string.Empty);
        try
        {
            string title = null!;
            await app.RunAsync(() =>
            {
                var rules = new NotificationPopup();
                var model = (NotificationViewModel)rules.BindingContext;
                var rule = model.Rules.Single(r => r.CustomNotificationType == CustomNotificationType.AntiPass);
                title = rule.Title = "Anti-passback " + Guid.NewGuid().ToString("N")[..6];
                model.RuleItemEditCommand.Execute(rule);
                var edit = SubPopup<EditNotificationRulePopup>(rules);
                var editor = (EditNotificationRuleViewModel)edit.BindingContext;
                edit.FindByName<Entry>("entAntiPass").Text = "10";
                editor.AntiPassFrameItemSelectCommand.Execute(editor.AntiPassFramePickerOptions.Single(o => o.Value == AntiPassTimeFrameType.Minute));
                edit.FindByName<Button>("btnSave").SendClicked();
                Assert.Equal("10", model.Rules.Single(r => r.CustomNotificationType == CustomNotificationType.AntiPass).AntiTimeFrame);
                EnableAndSave(rules, title);
            });

            // A card first seen just now is a repeat within 10 minutes; one never seen is not.
            string seen = NewDD("R");
            SearchUtility.AddIDCardIndexFile(new SearchModelIDCard { DD = seen, FirstName = "SEEN", LastName = "BEFORE", CreatedDate = DateTime.Now.Ticks.ToString(), LastVisit = DateTime.Now.Ticks.ToString() });
            Assert.Equal([title], await Alerts(ReadCard(Card(seen, "CA", Years(-40), Years(5)))));
            Assert.Empty(await Alerts(ReadCard(Card(NewDD("R"), "CA", Years(-40), Years(5)))));
        }
        finally
        {
            DatabaseUtility.SetSystemSettings(StringConstants.NOTIFICATION_RULE_REMOTE, "[]");
        }
    }

    [Fact]
    public async Task TimeRestrictionRule_CustomDays_AlertsOnACheckedDayOnly_AndTheEditorReloadsTheDays()
    {
        // The default time-restriction rule, edited: all day on today's weekday alone.
        DatabaseUtility.SetSystemSettings(StringConstants.NOTIFICATION_RULE_REMOTE, string.Empty);
        string today = "chk" + DateTime.Now.DayOfWeek, tomorrow = "chk" + DateTime.Now.AddDays(1).DayOfWeek;
        try
        {
            NotificationPopup rules = null!;
            string title = null!;
            Task EditDays(Action<EditNotificationRulePopup> choose) => app.RunAsync(() =>
            {
                var model = (NotificationViewModel)rules.BindingContext;
                model.RuleItemEditCommand.Execute(model.Rules.Single(r => r.Title == title));
                var edit = SubPopup<EditNotificationRulePopup>(rules);
                choose(edit);
                edit.FindByName<Button>("btnSaveCustomTime").SendClicked();
                edit.FindByName<Button>("btnSave").SendClicked();
                EnableAndSave(rules, title);
            });

            await app.RunAsync(() =>
            {
                rules = new NotificationPopup();
                var rule = ((NotificationViewModel)rules.BindingContext).Rules.Single(r => r.CustomNotificationType == CustomNotificationType.TimeRestriction);
                title = rule.Title = "Time restricted " + Guid.NewGuid().ToString("N")[..6];
            });
            await EditDays(edit =>
            {
                var editor = (EditNotificationRuleViewModel)edit.BindingContext;
                edit.FindByName<Entry>("entToHr").Text = "11";
                edit.FindByName<Entry>("entToMin").Text = "59";
                editor.TimeRestrictionLimitItemSelectCommand.Execute(editor.TimeRestrictionLimitPickerOptions.Single(o => o.Value == TimeLimitFormatType.Custom));
                foreach (var day in Enum.GetNames<DayOfWeek>())
                    edit.FindByName<CheckBox>("chk" + day).IsChecked = "chk" + day == today;
            });
            var card = ReadCard(Card(NewDD("R"), "CA", Years(-40), Years(5)));
            Assert.Equal([title], await Alerts(card));

            // Opened again, the editor shows the saved days; unchecking today stops the alert.
            await EditDays(edit =>
            {
                Assert.True(edit.FindByName<CheckBox>(today).IsChecked);
                Assert.False(edit.FindByName<CheckBox>(tomorrow).IsChecked);
                edit.FindByName<CheckBox>(today).IsChecked = false;
                edit.FindByName<CheckBox>(tomorrow).IsChecked = true;
            });
            Assert.Empty(await Alerts(card));
        }
        finally
        {
            DatabaseUtility.SetSystemSettings(StringConstants.NOTIFICATION_RULE_REMOTE, "[]");
        }
    }

    [Fact, Trait("Native", "OpenCv")]
    public async Task RetentionOn_AScanOpensTheVerification_ApprovedForAnAdult_AndLogsIt()
    {
        string last = "Adult" + Guid.NewGuid().ToString("N")[..6].ToUpperInvariant();
        string folder = Directory.CreateTempSubdirectory("weltatra-verify").FullName;
        Save(Card(NewDD("R"), "CA", Years(-30), Years(4), last), Path.Combine(folder, "card00.png"));
        Save(IdCardBack(), Path.Combine(folder, "card01.png"));
        AttachScanner(folder);
        var profile = new Profile
        {
            Name = "ID verify " + Guid.NewGuid().ToString("N")[..6],
            ScanType = (int)ScanType.IDScan,
            Color = (int)ScanColor.Color,
            Destination = (int)IDDestinationType.CSVExcel,
            PageSize = (int)PageSize.LAYOUT_NONE,
            DPI = (int)DPI.DPI_300,
            FileType = (int)FileType.JPG,
        };
        DatabaseUtility.AddProfile(profile);
        Retention(true);
        GlobalSettings.LoadProfiles();
        GlobalSettings.IsIdLicenseValid = true;
        try
        {
            await Choose(app, profile);
            await app.RunAsync(() => Scan.ScanStartCommand.Execute(null));

            IDVerificationView popup = null!;
            await Until(() => (popup = Modal<IDVerificationView>(Page).FirstOrDefault()!) != null, 60);
            await app.RunAsync(() =>
            {
                var entry = Assert.Single(popup.Entries);
                Assert.Equal((IDVerificationStatus.Approved, "JOHN " + last), (entry.IDVerificationStatus, entry.Entry));
                Assert.Contains(popup.FindByName<VerticalStackLayout>("resultsLayout").GetVisualTreeDescendants().OfType<Label>(), l => l.Text == "Approved");
                popup.GetVisualTreeDescendants().OfType<Button>().Single().SendClicked();
            });
            await Until(() => !Modal<IDVerificationView>(Page).Any() && !MainPageViewModel.CurrentInstance!.IsLoading);
            Assert.Contains(Logged(IDVerificationStatus.Approved), e => e.Entry == "JOHN " + last);
        }
        finally
        {
            GlobalSettings.IsIdLicenseValid = false;
            Retention(false);
            await app.RunAsync(() => Scan.LoadInitialSettings());
        }
    }

    [Fact]
    public async Task Verification_UnderAgeForAMinor_ExpiredForAnExpiredCard_EachLogged()
    {
        string minor = "Minor" + Guid.NewGuid().ToString("N")[..6].ToUpperInvariant();
        string expired = "Expired" + Guid.NewGuid().ToString("N")[..6].ToUpperInvariant();
        string justOfAge = "Of" + Guid.NewGuid().ToString("N")[..6].ToUpperInvariant();
        Retention(true);
        try
        {
            IDVerificationView view = null!;
            await app.RunAsync(() => view = App.GetService<IDVerificationView>());
            // Under 21 by one day, an adult whose card ran out yesterday, and 21 today.
            await view.AddImages([Card(NewDD("R"), "CA", DateTime.Today.AddYears(-21).AddDays(1), Years(3), minor),
                Card(NewDD("R"), "CA", Years(-40), DateTime.Today.AddDays(-1), expired),
                Card(NewDD("R"), "CA", DateTime.Today.AddYears(-21), Years(3), justOfAge)]);
            Assert.Equal([(IDVerificationStatus.UnderAge, "JOHN " + minor), (IDVerificationStatus.Expired, "JOHN " + expired),
                (IDVerificationStatus.Approved, "JOHN " + justOfAge)], view.Entries.Select(e => (e.IDVerificationStatus, e.Entry)));

            Assert.Contains(Logged(IDVerificationStatus.UnderAge), e => e.Entry == "JOHN " + minor && e.Check == "21+");
            Assert.Contains(Logged(IDVerificationStatus.Expired), e => e.Entry == "JOHN " + expired);
            Assert.DoesNotContain(Logged(IDVerificationStatus.Approved), e => e.Entry == "JOHN " + minor);
        }
        finally
        {
            Retention(false);
        }
    }

    /// <summary>The log as the ID screen's result filter searches it.</summary>
    private static List<VerificationEntry> Logged(IDVerificationStatus status) =>
        SearchUtility.GetAllVerificationEntries(SortOption.SortById, null, ((int)status).ToString());

    private static void Retention(bool on)
    {
        DatabaseUtility.SetSystemSettings(RegexConstants.IDDataRetainEnableSetting, on.ToString());
        DatabaseUtility.SetSystemSettings(RegexConstants.IDDatRetainAgeRequirementSetting, ((int)AgeRequirement.TwentyOneOrOlder).ToString());
        GlobalSettings.IsIDDataRetainEnabled = on;
        GlobalSettings.IDDataRetainAgeRequirement = AgeRequirement.TwentyOneOrOlder;
    }

    /// <summary>Opens the add-rule popup as the Add rule button does and gives its view model.</summary>
    private static AddNotificationRuleViewModel AddRule(NotificationPopup rules)
    {
        rules.FindByName<Button>("btnAddRule").SendClicked();
        return (AddNotificationRuleViewModel)SubPopup<AddNotificationRulePopup>(rules).BindingContext;
    }

    private static T SubPopup<T>(NotificationPopup rules) where T : View =>
        Assert.IsType<T>(rules.FindByName<Border>("borderSubNotificationPopup").Content);

    /// <summary>Turns the rule's switch on (the list row's Switch binds IsEnabled) and saves the list.</summary>
    private static void EnableAndSave(NotificationPopup rules, string title)
    {
        var model = (NotificationViewModel)rules.BindingContext;
        model.Rules.Single(r => r.Title == title).IsEnabled = true;
        rules.FindByName<Button>("btnSave").SendClicked();
        Assert.Contains(title, DatabaseUtility.GetSystemSettings(StringConstants.NOTIFICATION_RULE_REMOTE));
    }

    private static SearchModelIDCard ReadCard(SKBitmap card)
    {
        using (card)
            return Assert.IsType<SearchModelIDCard>(GlobalUtility.ReadIDCardBarcodeData([card]));
    }

    /// <summary>
    /// Checks the rules for a card as the ID scan does, and gives the titles of the alerts shown (each closed with OK).
    /// </summary>
    private async Task<List<string>> Alerts(SearchModelIDCard card)
    {
        var titles = new List<string>();
        Task check = null!;
        await app.RunAsync(() => check = GlobalUtility.ShowNotifications(card.DOB, card.State, card.Zip, card.Expiration, card.DD));
        var deadline = DateTime.UtcNow.AddSeconds(30);
        while (!check.IsCompleted)
        {
            Assert.True(DateTime.UtcNow < deadline, "timed out");
            var message = Modal<MessagePopup>(Page).FirstOrDefault();
            if (message != null)
                await app.RunAsync(() =>
                {
                    titles.Add(message.FindByName<Label>("lblTitle").Text);
                    message.FindByName<Button>("btn1").SendClicked();
                });
            await Until(() => !Modal<MessagePopup>(Page).Contains(message));
            await Task.Delay(100);
        }
        await check;
        return titles;
    }

    private static DateTime Years(int years) => DateTime.Today.AddYears(years);

    /// <summary>A card front carrying the PDF417 code of an AAMVA record (US dates, MMDDCCYY).</summary>
    private static SKBitmap Card(string dd, string state, DateTime born, DateTime expires, string last = "DOE")
    {
        string aamva = AamvaFile("DAQD1234567", "DCS" + last, "DACJOHN", $"DAA{last},JOHN", "DBD01152020",
            "DBB" + born.ToString("MMddyyyy"), "DBA" + expires.ToString("MMddyyyy"), "DBC1", "DAYBRO", "DAU070 IN",
            "DAG123 MAIN ST", "DAISPRINGFIELD", "DAJ" + state, "DAK891010000  ", "DCF" + dd, "DCGUSA", "DCAC", "DCBB",
            "DCDNONE");
        return IdCardFront(aamva);
    }

    private static void Save(SKBitmap bitmap, string path)
    {
        using (bitmap)
            SavePng(bitmap, path);
    }
}
