using System.Reflection;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Graphics;
using QualaNor;
using WeltaTra;
using WeltaTra.Constants;
using WeltaTra.Core;
using WeltaTra.Utilities;
using WeltaTra.ViewModels;
using WeltaTra.Views;
using WeltaTra.Views.Popups;
using static Program.Tests.WeltaTraTestKit;

namespace Program.Tests;

// The licences (Settings' business and driver licence buttons; the licence server stand-in refuses) and the
// Help screen, through the commands and controls as the XAML binds them.
[Collection("WeltaTra app")]
public class WeltaTraLicenceHelpTests(WeltaTraApp app)
{
    private MainPage Page => (MainPage)app.Hosted.Window.Page!;

    private Task OpenMenu(string menu) => app.RunAsync(() =>
    {
        var side = (MainSideView)Page.FindByName<Border>("frameSideView").Content;
        var tap = side.FindByName<Border>(menu).GestureRecognizers.OfType<TapGestureRecognizer>().Single();
        tap.Command.Execute(tap.CommandParameter);
    });

    [Fact]
    public async Task LicenceActivation_OnlineAndByKey_BusinessAndDriver_EndsInTheRefusal_AndSetsNoFlag()
    {
        var alerts = new List<string>();
        await OpenMenu("frameSettingsMenu");
        var settings = ViewModel<SettingsViewModel>(Page, "gridSettingsView");
        Assert.True(GlobalUtility.CheckInternetConnection(), "the licence buttons do nothing without a network");
        foreach (var (biz, refusal) in new[]
        {
            (true, LanguageResourceManager.GetString("MSG_BCS1")),
            (false, ZenmeRen.Models.LanreviaIDCard.Activate("", "", "", "").Item2),
        })
        {
            // Online: the key popup's serial is refused, the registration popup's Retry activates online again and
            // ends in the code's refusal message.
            var registration = await RefusedSerial(settings, biz);
            await Click(registration, "btn1");
            await Until(() => AnswerAlerts(alerts).Result.Contains(refusal));

            // By key: the registration popup's Manual asks for the registration key, which is refused (red border).
            registration = await RefusedSerial(settings, biz);
            await Click(registration, "btnManual");
            var manual = await Shown<ActivateLicensePopup>(Page);
            await app.RunAsync(() =>
            {
                manual.FindByName<Entry>("txtLicenseKey").Text = "REGISTRATION0KEY";
                manual.FindByName<Button>("btn1").SendClicked();
            });
            await Until(() => manual.FindByName<Border>("borderTxtLicenseKey").Stroke is SolidColorBrush { Color: var c } && c == Colors.Red);
            Assert.Contains(manual, Modal<ActivateLicensePopup>(Page));
            await Click(manual, "btn2");

            Assert.False(GlobalSettings.IsBizLicenseValid || GlobalSettings.IsIdLicenseValid);
            Assert.Equal(LanguageResourceManager.LBL_ACTIVATE, biz ? settings.BcsLicenseActiveButtonText : settings.DriverLicenseActiveButtonText);
        }
        Assert.NotEqual("Activated", DatabaseUtility.GetSystemSettings(StringConstants.BcsLicense));
        Assert.NotEqual("1", DatabaseUtility.GetSystemSettings(StringConstants.IdCardLicense));
    }

    // The licence button's key popup with a serial typed in and Activate pressed: the refusal brings the registration popup.
    private async Task<ActivateLicensePopup> RefusedSerial(SettingsViewModel settings, bool biz)
    {
        await app.RunAsync(() => (biz ? settings.BCSLicenseCommand : settings.DriverLicenseCommand).Execute(null));
        ActivateLicensePopup key = biz ? await Shown<ActivateBizLicenseKeyPopup>(Page) : await Shown<ActivateDriverLicenseKeyPopup>(Page);
        await app.RunAsync(() =>
        {
            key.FindByName<Entry>("txtLicenseKey").Text = "ABCDE12345FGHIJ67890";
            key.FindByName<Button>("btn1").SendClicked();
        });
        await Until(() => !Modal<ActivateLicensePopup>(Page).Contains(key));
        var registration = await Shown<ActivateLicensePopup>(Page);
        await app.RunAsync(() => Assert.Equal(LanguageResourceManager.LBL_REGISTRATION, registration.FindByName<Label>("lblTitle").Text));
        return registration;
    }

    private async Task Click(ActivateLicensePopup popup, string button)
    {
        await app.RunAsync(() => popup.FindByName<Button>(button).SendClicked());
        await Until(() => !Modal<ActivateLicensePopup>(Page).Contains(popup));
    }

    // The host shows no alerts (MAUI keeps a page's alerts until a platform takes them): hands those waiting to an
    // alert subscription that notes each message and answers it with its accept button.
    private async Task<List<string>> AnswerAlerts(List<string> messages)
    {
        await app.RunAsync(() =>
        {
            var window = app.Hosted.Window;
            var manager = typeof(Window).GetProperty("AlertManager", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(window)!;
            var subscription = manager.GetType().GetField("_subscription", BindingFlags.NonPublic | BindingFlags.Instance)!;
            var pending = (List<Action>)typeof(Page).GetField("_pendingActions", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(Page)!;
            var waiting = pending.ToList();
            pending.Clear();
            subscription.SetValue(manager, typeof(DispatchProxy).GetMethods().Single(m => m.Name == "Create" && m.IsGenericMethod)
                .MakeGenericMethod(subscription.FieldType, typeof(AlertAnswer)).Invoke(null, null));
            try
            {
                AlertAnswer.Messages = messages;
                waiting.ForEach(a => a());
            }
            finally { subscription.SetValue(manager, null); }
        });
        return messages;
    }

    public class AlertAnswer : DispatchProxy
    {
        public static List<string> Messages = [];

        protected override object? Invoke(MethodInfo? method, object?[]? args)
        {
            if (args?.OfType<AlertArguments>().FirstOrDefault() is { } alert)
            {
                Messages.Add(alert.Message);
                alert.SetResult(true);
            }
            return null;
        }
    }

    [Fact]
    public async Task Help_LinksReachTheLauncher_TheNoticeOpens_AndThePrivacySwitchRunsItsCommand()
    {
        await OpenMenu("frameHelpMenu");
        var view = (HelpView)Page.FindByName<Grid>("gridHelpView").Children.Single();
        var help = (HelpPageViewModel)view.BindingContext;

        var printed = new StringWriter();
        var console = Console.Out;
        Console.SetOut(printed);
        try
        {
            await app.RunAsync(() =>
            {
                foreach (var button in new[] { "btnSupportHome", "btnSubmit", "btnLearnMore" })
                    view.FindByName<Button>(button).Command.Execute(null);
            });
            await Until(() => printed.ToString().Contains("privacy"), 10);
        }
        finally { Console.SetOut(console); }
        Assert.Equal(["support", "ideaSubmit", "privacy"], printed.ToString().Split('\n')
            .Where(l => l.StartsWith("Launcher.OpenAsync: https://")).Select(l => l.Trim().Split('/').Last()));

        await app.RunAsync(() => view.FindByName<Button>("btnVewLicenses").Command.Execute(null));
        var notice = await Shown<NoticePopup>(Page);
        await Until(() => notice.FindByName<WebView>("webViewNotice").Source is HtmlWebViewSource { Html: var html } && html.Contains("<li>SkiaSharp</li>"));
        await app.RunAsync(() => notice.FindByName<Button>("btnOK").SendClicked());
        await Until(() => !Modal<NoticePopup>(Page).Any());

        // The switch toggled as the platform does: its Toggled event runs SwitchDataPrivacyCommand, which stores the choice.
        bool was = help.DataPrivacyEnabled;
        try
        {
            await app.RunAsync(() => ((ISwitch)view.FindByName<Switch>("switchDataPrivacySetting")).IsOn = !was);
            Assert.Equal(!was, help.DataPrivacyEnabled);
            Assert.Equal((!was).ToString(), DatabaseUtility.GetSystemSettings("DataPrivacyEnabled"));
        }
        finally
        {
            await app.RunAsync(() => ((ISwitch)view.FindByName<Switch>("switchDataPrivacySetting")).IsOn = was);
        }
        Assert.Equal(was.ToString(), DatabaseUtility.GetSystemSettings("DataPrivacyEnabled"));
    }
}
