using System.Globalization;
using Microsoft.Maui.Controls;
using QualaNor;
using WeltaTra;
using WeltaTra.Constants;
using WeltaTra.Core;
using WeltaTra.CustomViews;
using WeltaTra.Models;
using WeltaTra.ViewModels;
using WeltaTra.Views;
using WeltaTra.Views.Popups;
using static Program.Tests.WeltaTraTestKit;

namespace Program.Tests;

// Settings' language picker: a choice asks to restart (Restart stores it and restarts the process, which would end the
// test host, so the tests cancel it), and the app's start (App's constructor: LanguageResourceManager.SetCurrentUICulture)
// reads the stored choice and shows the texts of its culture's resources.
[Collection("WeltaTra app")]
public class WeltaTraLanguageTests(WeltaTraApp app)
{
    private MainPage Page => (MainPage)app.Hosted.Window.Page!;

    [Fact]
    public async Task ChooseSpanish_AsksToRestart_AndCancelKeepsTheStoredLanguage()
    {
        string? stored = DatabaseUtility.GetSystemSettings(AppResources.KEY_SELECTED_LANGUAGE);
        SettingsViewModel vm = null!;
        PickerPopup picker = null!;
        await app.RunAsync(() =>
        {
            var side = (MainSideView)Page.FindByName<Border>("frameSideView").Content;
            var tap = side.FindByName<Border>("frameSettingsMenu").GestureRecognizers.OfType<TapGestureRecognizer>().Single();
            tap.Command.Execute(tap.CommandParameter);
            vm = ViewModel<SettingsViewModel>(Page, "gridSettingsView");
            picker = Page.FindByName<Grid>("gridSettingsView").GetVisualTreeDescendants().OfType<PickerPopup>()
                .Single(p => p.ItemsSource == vm.LanguagePickerOptions);
            Assert.Equal(["English", "Spanish", "French", "Italian", "German"],
                vm.LanguagePickerOptions.Select(o => o.Text));
        });
        try
        {
            var prompt = await Choose(picker, vm.LanguagePickerOptions.Single(o => o.Value == Language.Spanish));
            Assert.Equal(LanguageResourceManager.MSG_LANGUAGE_UPDATE, prompt.FindByName<Label>("lblMessage").Text);
            Assert.Equal(LanguageResourceManager.LBL_RESTART, prompt.FindByName<Button>("btn1").Text);
            await Cancel(prompt);
            Assert.Equal(stored, DatabaseUtility.GetSystemSettings(AppResources.KEY_SELECTED_LANGUAGE));
            Assert.Equal("English", vm.LanguageSelectedItemText);
        }
        finally
        {
            // The picker's selection back to English (its prompt cancelled as well).
            if (vm.LanguageSelectedItem?.Value != Language.English)
                await Cancel(await Choose(picker, vm.LanguagePickerOptions.Single(o => o.Value == Language.English)));
        }
    }

    [Fact]
    public async Task StoredLanguage_TheStartSetsItsCulture_AndTheTextsComeFromItsResources()
    {
        string? stored = DatabaseUtility.GetSystemSettings(AppResources.KEY_SELECTED_LANGUAGE);
        try
        {
            foreach (var (value, culture) in new[] { ("1", "es-ES"), ("2", "fr-FR"), ("3", "it-IT"), ("4", "de-DE"), ("0", "en-US"), ("9", "en-US") })
            {
                // Stored as Restart stores a choice: the Language number under KEY_SELECTED_LANGUAGE.
                DatabaseUtility.SetSystemSettings(AppResources.KEY_SELECTED_LANGUAGE, value);
                await app.RunAsync(() =>
                {
                    LanguageResourceManager.SetCurrentUICulture();
                    Assert.Equal(culture, CultureInfo.CurrentUICulture.Name);
                    if (culture == "es-ES")
                        Assert.Equal(("Configuración", "Idioma", "Español", "Ya existe un contacto con el correo electrónico {0}."),
                            (LanguageResourceManager.LBL_SETTINGS, LanguageResourceManager.LBL_LANGUAGE, LanguageResourceManager.LBL_SPANISH,
                             LanguageResourceManager.MSG_CONTACT_DUPLICATE));
                    // Each culture's satellite resources are found; keys and icon names stay as they are.
                    Assert.Equal(culture == "en-US", LanguageResourceManager.LBL_SETTINGS == "Settings");
                    Assert.Equal("KEY_AUTO_SCAN_SELECTED_PROFILE", LanguageResourceManager.KEY_AUTO_SCAN_SELECTED_PROFILE);
                });
            }
        }
        finally
        {
            DatabaseUtility.SetSystemSettings(AppResources.KEY_SELECTED_LANGUAGE, stored ?? string.Empty);
            await app.RunAsync(LanguageResourceManager.SetCurrentUICulture);
        }
    }

    /// <summary>Chooses the option in the picker as a tap does; returns the restart question it asks.</summary>
    private async Task<MessagePopup> Choose(PickerPopup picker, PickerOption<string, Language> option)
    {
        var shown = Modal<MessagePopup>(Page).ToList();
        await app.RunAsync(() =>
        {
            picker.SelectedItem = option;
            picker.ItemTappedCommand.Execute(option);
        });
        MessagePopup? prompt = null;
        await Until(() => (prompt = Modal<MessagePopup>(Page).FirstOrDefault(p => !shown.Contains(p))) != null);
        return prompt!;
    }

    private async Task Cancel(MessagePopup prompt)
    {
        await app.RunAsync(() => prompt.FindByName<Button>("btn2").SendClicked());
        await Until(() => !Modal<MessagePopup>(Page).Contains(prompt));
    }
}
