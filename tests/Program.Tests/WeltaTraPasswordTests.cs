using Microsoft.Maui.Controls;
using QualaNor;
using WeltaTra;
using WeltaTra.Constants;
using WeltaTra.Core;
using WeltaTra.ViewModels;
using WeltaTra.Views;
using WeltaTra.Views.Popups;
using static Program.Tests.WeltaTraTestKit;

namespace Program.Tests;

// The settings password as Settings shows it: the password switch (SwitchPasswordSettingsCommand) sets it up or turns
// it off, the password's Settings button (PasswordSettingsCommand) asks for it before changing or deleting it; each
// opens PasswordProtectionPopup, used through its entries and buttons.
[Collection("WeltaTra app")]
public class WeltaTraPasswordTests(WeltaTraApp app)
{
    private MainPage Page => (MainPage)app.Hosted.Window.Page!;

    private SettingsViewModel Vm => ViewModel<SettingsViewModel>(Page, "gridSettingsView");

    [Fact]
    public async Task SetPassword_AskedByPasswordSettings_ChangedThenDisabledWithTheNewOne()
    {
        await OpenSettings();
        try
        {
            await SetPassword("first-Pw1");
            Assert.True(Vm.PasswordSettingsEnabled);
            Assert.Equal(bool.TrueString, DatabaseUtility.GetSystemSettings(CoreConstant.PASSWORD_IS_ENABLE));
            Assert.Equal("first-Pw1", DatabaseUtility.GetSystemSettings(StringConstants.PdfPassword));

            // The password's Settings button asks for it; the right one offers change and delete.
            await app.RunAsync(() => Vm.PasswordSettingsCommand.Execute(null));
            var popup = await Shown<PasswordProtectionPopup>(Page);
            await app.RunAsync(() =>
            {
                Enter(popup, "passwordEntry", "first-Pw1");
                Click(popup, LanguageResourceManager.LBL_OK);
                Assert.True(popup.FindByName<Border>("resultBorder").IsVisible);
                Click(popup, LanguageResourceManager.LBL_EDIT);
                Enter(popup, "newPasswordEntry", "second-Pw2");
                Enter(popup, "confirmPasswordEntry", "second-Pw2");
                Click(popup, LanguageResourceManager.LBL_SAVE);
            });
            await Until(() => !Modal<PasswordProtectionPopup>(Page).Any());
            Assert.Equal("second-Pw2", DatabaseUtility.GetSystemSettings(StringConstants.PdfPassword));
            Assert.True(Vm.PasswordSettingsEnabled);

            // Switching it off asks for the (new) password.
            await app.RunAsync(() => Toggle(false));
            popup = await Shown<PasswordProtectionPopup>(Page);
            await app.RunAsync(() =>
            {
                Enter(popup, "passwordEntry", "second-Pw2");
                Click(popup, LanguageResourceManager.LBL_OK);
            });
            await Until(() => !Vm.PasswordSettingsEnabled);
            Assert.Equal(bool.FalseString, DatabaseUtility.GetSystemSettings(CoreConstant.PASSWORD_IS_ENABLE));
            Assert.False(PasswordSwitch().IsToggled);
        }
        finally
        {
            await Reset();
        }
    }

    [Fact]
    public async Task WrongPassword_Refused_ThenDeleteTurnsProtectionOff()
    {
        await OpenSettings();
        try
        {
            // Setting up: two different entries are refused and the popup stays.
            await app.RunAsync(() => Toggle(true));
            var popup = await Shown<PasswordProtectionPopup>(Page);
            await app.RunAsync(() =>
            {
                Enter(popup, "newPasswordEntry", "right-Pw3");
                Enter(popup, "confirmPasswordEntry", "other-Pw3");
                Click(popup, LanguageResourceManager.LBL_SAVE);
                Assert.Equal(Microsoft.Maui.Graphics.Colors.Red, popup.FindByName<Border>("newPasswordBorder").Stroke);
                Enter(popup, "confirmPasswordEntry", "right-Pw3");
                Click(popup, LanguageResourceManager.LBL_SAVE);
            });
            await Until(() => DatabaseUtility.GetSystemSettings(CoreConstant.PASSWORD_IS_ENABLE) == bool.TrueString);

            // Switching off with a wrong password: refused, the popup stays; cancelled, protection stays on.
            await app.RunAsync(() => Toggle(false));
            popup = await Shown<PasswordProtectionPopup>(Page);
            await app.RunAsync(() =>
            {
                Enter(popup, "passwordEntry", "wrong-Pw3");
                Click(popup, LanguageResourceManager.LBL_OK);
                Assert.Equal(Microsoft.Maui.Graphics.Colors.Red, popup.FindByName<Border>("passwordBorder").Stroke);
                Assert.False(popup.FindByName<Border>("resultBorder").IsVisible);
            });
            await Task.Delay(300);
            Assert.Single(Modal<PasswordProtectionPopup>(Page));
            await app.RunAsync(() => Click(popup, LanguageResourceManager.LBL_CANCEL));
            await Until(() => !Modal<PasswordProtectionPopup>(Page).Any() && PasswordSwitch().IsToggled);
            Assert.True(Vm.PasswordSettingsEnabled);
            Assert.Equal(bool.TrueString, DatabaseUtility.GetSystemSettings(CoreConstant.PASSWORD_IS_ENABLE));

            // Password settings: the right password, then delete: the password goes and protection is off.
            await app.RunAsync(() => Vm.PasswordSettingsCommand.Execute(null));
            popup = await Shown<PasswordProtectionPopup>(Page);
            await app.RunAsync(() =>
            {
                Enter(popup, "passwordEntry", "right-Pw3");
                Click(popup, LanguageResourceManager.LBL_OK);
                Click(popup, LanguageResourceManager.LBL_DELETE);
            });
            await Until(() => !Vm.PasswordSettingsEnabled);
            Assert.Equal(string.Empty, DatabaseUtility.GetSystemSettings(StringConstants.PdfPassword));
            Assert.Equal(bool.FalseString, DatabaseUtility.GetSystemSettings(CoreConstant.PASSWORD_IS_ENABLE));
        }
        finally
        {
            await Reset();
        }
    }

    /// <summary>The side menu's Settings entry.</summary>
    private async Task OpenSettings()
    {
        await app.RunAsync(() =>
        {
            var side = (MainSideView)Page.FindByName<Border>("frameSideView").Content;
            var tap = side.FindByName<Border>("frameSettingsMenu").GestureRecognizers.OfType<TapGestureRecognizer>().Single();
            tap.Command.Execute(tap.CommandParameter);
        });
        Assert.True(MainPageViewModel.CurrentInstance!.IsVisibleSettingsView);
    }

    /// <summary>The password switch on, and the new password typed twice and saved.</summary>
    private async Task SetPassword(string password)
    {
        await app.RunAsync(() => Toggle(true));
        var popup = await Shown<PasswordProtectionPopup>(Page);
        await app.RunAsync(() =>
        {
            Assert.False(popup.FindByName<Border>("hintBorder").IsVisible);
            Enter(popup, "newPasswordEntry", password);
            Enter(popup, "confirmPasswordEntry", password);
            Click(popup, LanguageResourceManager.LBL_SAVE);
        });
        await Until(() => DatabaseUtility.GetSystemSettings(CoreConstant.PASSWORD_IS_ENABLE) == bool.TrueString && !Modal<PasswordProtectionPopup>(Page).Any());
    }

    private Switch PasswordSwitch() =>
        ((SettingsView)Page.FindByName<Grid>("gridSettingsView").Children.Single()).FindByName<Switch>("switchPasswordSettings");

    /// <summary>The user's flip of the switch, as the platform sets it (the switch keeps its binding).</summary>
    private void Toggle(bool on) => ((Microsoft.Maui.ISwitch)PasswordSwitch()).IsOn = on;

    private async Task Reset()
    {
        DatabaseUtility.SetSystemSettings(StringConstants.PdfPassword, string.Empty);
        DatabaseUtility.SetSystemSettings(CoreConstant.PASSWORD_IS_ENABLE, bool.FalseString);
        await app.RunAsync(() => Vm.UpdatePasswordSettings());
    }

    private static void Enter(Element popup, string name, string text) => popup.FindByName<Entry>(name).Text = text;

    private static void Click(Element popup, string text) =>
        popup.GetVisualTreeDescendants().OfType<Button>().Single(b => b.Text == text && b.IsVisible).SendClicked();
}
