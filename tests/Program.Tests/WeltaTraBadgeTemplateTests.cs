using Microsoft.Maui.Controls;
using Newtonsoft.Json;
using QualaNor;
using SelriNo;
using WeltaTra;
using WeltaTra.Constants;
using WeltaTra.CustomViews;
using WeltaTra.ViewModels;
using WeltaTra.Views;
using WeltaTra.Views.Popups;
using static Program.Tests.WeltaTraTestKit;

namespace Program.Tests;

// The badge template editor (EditPrinterSettingsPopup), opened as the app opens it: Settings' profile
// editor (OpenProfileSettingCommand), then its print settings button. Templates are made in the test under unique
// names through QualaNor's own calls; the built-in ones are only read. The printer is CUPS's PDF queue "PDF"
// (cups-pdf, set up and started by .ci/run), its prints landing as PDF files in ~/PDF.
[Collection("WeltaTra app")]
public class WeltaTraBadgeTemplateTests(WeltaTraApp app)
{
    private MainPage Page => (MainPage)app.Hosted.Window.Page!;

    [Fact]
    public async Task Templates_ChosenByTheirTile_Duplicated_Renamed_AndDeleted()
    {
        var editor = await OpenEditor();
        var model = (EditPrinterSettingsViewModel)editor.BindingContext;
        string copy = "Label copy " + Guid.NewGuid().ToString("N")[..6], renamed = "Label ren " + Guid.NewGuid().ToString("N")[..6];

        await app.RunAsync(() => Tile(editor, "Address Label BG").SendClicked());
        var builtIn = DatabaseUtility.GetPrintTemplates().First(t => t.TemplateType == TemplateTypeEnum.AddressLabel && t.IsBuiltIn);
        Assert.Equal(BadgeSlotDefinitions.GetSlotDefs(TemplateTypeEnum.AddressLabel).Select(s => s.SlotName), model.FieldMappings.Select(f => f.SlotName));
        Assert.EndsWith(builtIn.Name, model.FieldMappingTitle);
        Assert.False(model.CanDeleteTemplate);

        await app.RunAsync(() => Click(editor, "Duplicate"));
        await Answer(copy);
        var made = await Stored(copy);
        await Until(() => model.FieldMappingTitle.EndsWith(copy));
        Assert.Equal((builtIn.TemplateType, builtIn.FieldMappingsJson, builtIn.WidthInches, false),
            (made.TemplateType, made.FieldMappingsJson, made.WidthInches, made.IsBuiltIn));
        Assert.True(model.CanDeleteTemplate);

        await app.RunAsync(() => Click(editor, "Rename"));
        await Answer(renamed);
        Assert.Equal(renamed, (await Stored(renamed)).Name);
        Assert.Equal(made.TemplateId, (await Stored(renamed)).TemplateId);
        await Until(() => model.FieldMappingTitle.EndsWith(renamed));

        await app.RunAsync(() => Click(editor, "Delete"));
        await Answer();
        await Until(() => DatabaseUtility.GetPrintTemplateById(made.TemplateId) == null);
        await Until(() => model.FieldMappingTitle.EndsWith(builtIn.Name));
        Assert.DoesNotContain(renamed, model.TemplateVariantNames);
        await Close();
    }

    [Fact]
    public async Task MappingsAgeRulesAndCopies_TypedInTheEditor_AreSaved_AndTheNextEditorShowsThem()
    {
        var template = NewTemplate("Mapped");
        var keys = SavedKeys.ToDictionary(k => k, DatabaseUtility.GetSystemSettings);
        try
        {
            await EditSaveAndReopen(template);
        }
        finally
        {
            foreach (var (key, value) in keys)
                DatabaseUtility.SetSystemSettings(key, value);
        }
    }

    /// <summary>The settings the editor's Save writes; the test that saves puts them back.</summary>
    private static readonly string[] SavedKeys =
    [
        DatabaseKeyConstants.KEY_SELECTED_PRINT_TEMPLATE, DatabaseKeyConstants.KEY_PRINTER_MODEL_NAME, DatabaseKeyConstants.KEY_BARCODE_COPIES_PER_SCAN,
        DatabaseKeyConstants.KEY_AMENDMENT_18_21_RULES, DatabaseKeyConstants.KEY_AGE_FLAGGING_ENABLED, DatabaseKeyConstants.KEY_LABELS_LOADED
    ];

    private async Task EditSaveAndReopen(PrintTemplate template)
    {
        var editor = await OpenEditor();
        var model = (EditPrinterSettingsViewModel)editor.BindingContext;
        await app.RunAsync(() =>
        {
            Tile(editor, "Standard BG").SendClicked();
            model.SelectedVariantIndex = model.TemplateVariantNames.IndexOf(template.Name);
            // The Subtitle row's editor takes its text; the Name row's picker picks "Last, First"; Bold on the Subtitle.
            var rows = editor.FindByName<VerticalStackLayout>("vsTemplateOptions").GetVisualTreeDescendants();
            rows.OfType<Editor>().Single(e => e.BindingContext is FieldMappingDisplayItem { SlotName: "Subtitle" }).Text = "CONTRACTOR";
            rows.OfType<Picker>().First(p => p.BindingContext is FieldMappingDisplayItem { SlotName: "Name" }).SelectedIndex = 1;
            rows.OfType<Button>().Single(b => b.BindingContext is FieldMappingDisplayItem { SlotName: "Subtitle" } && b.Text == "_B_").SendClicked();
            editor.FindByName<Entry>("entryCopies").Text = "3";
            foreach (var toggle in editor.FindByName<VerticalStackLayout>("vsTemplateOptions").GetVisualTreeDescendants().OfType<Switch>())
                toggle.IsToggled = true;
            Entry(editor, "Header", 0).Text = "MINOR 21";
            Entry(editor, "Banner", 1).Text = "NO SALE";
            Click(editor, "Save");
        });

        var saved = JsonConvert.DeserializeObject<List<PrintFieldMapping>>(DatabaseUtility.GetPrintTemplateById(template.TemplateId)!.FieldMappingsJson)!;
        Assert.Equal(("CONTRACTOR", true), (saved.Single(m => m.SlotName == "Subtitle").LiteralValue, saved.Single(m => m.SlotName == "Subtitle").IsBold));
        Assert.Equal((DataSource.Name, 2), (saved.Single(m => m.SlotName == "Name").Source, saved.Single(m => m.SlotName == "Name").NameFormat));
        Assert.Equal($"{template.TemplateId}", DatabaseUtility.GetSystemSettings(DatabaseKeyConstants.KEY_SELECTED_PRINT_TEMPLATE));
        Assert.Equal("3", DatabaseUtility.GetSystemSettings(DatabaseKeyConstants.KEY_BARCODE_COPIES_PER_SCAN));
        var rules = BadgePrintService.DeserializeAgeRules(DatabaseUtility.GetSystemSettings(DatabaseKeyConstants.KEY_AMENDMENT_18_21_RULES));
        Assert.Equal(("MINOR 21", "NO SALE"), (rules.Single(r => r.AgeThreshold == 21).HeaderText, rules.Single(r => r.AgeThreshold == 18).BannerText));
        // Save closes the editor through the profile editor's callback.
        Assert.False(ProfileEditor().FindByName<ContentView>("printerSettingsPopupContent").Parent is VisualElement { IsVisible: true });

        editor = await OpenEditor();
        model = (EditPrinterSettingsViewModel)editor.BindingContext;
        Assert.EndsWith(template.Name, model.FieldMappingTitle);
        Assert.Equal(("CONTRACTOR", true), (model.FieldMappings.Single(f => f.SlotName == "Subtitle").LiteralValue, model.FieldMappings.Single(f => f.SlotName == "Subtitle").IsBold));
        Assert.Equal(1, model.FieldMappings.Single(f => f.SlotName == "Name").SelectedOptionIndex);
        Assert.Equal(("3", "MINOR 21", "NO SALE"), (model.CopiesPerScan, model.Under21Header, model.Under18Banner));

        // Age flagging: the under-21 preview (the hidden "Under 21" preview button, mode 1) carries the flag only while
        // the flagging switch is on.
        await app.RunAsync(() => Tile(editor, "Show Custom Template").SendClicked());
        var standard = await Preview(model);
        await app.RunAsync(() => Tile(editor, "Under 21 Before ID Scan").SendClicked());
        var under21 = await Preview(model);
        await app.RunAsync(() =>
        {
            editor.FindByName<VerticalStackLayout>("vsTemplateOptions").GetVisualTreeDescendants().OfType<Switch>().First().IsToggled = false;
            Tile(editor, "Under 21 Before ID Scan").SendClicked();
        });
        var unflagged = await Preview(model);
        Assert.NotEqual(standard, under21);
        Assert.Equal(standard, unflagged);

        // Saved with flagging off, the rules keep their own switches for when flagging is turned back on.
        await app.RunAsync(() => Click(editor, "Save"));
        model = (EditPrinterSettingsViewModel)(await OpenEditor()).BindingContext;
        Assert.Equal((false, true, true), (model.IsAgeFlaggingEnabled, model.Under21Enabled, model.Under18Enabled));
        await Close();
    }

    [Fact]
    public async Task Template_ExportedAndImported_IsEqualFieldForField_AndItsPreviewShowsTheMappedFields()
    {
        var template = NewTemplate("Export");
        string folder = Directory.CreateTempSubdirectory("weltatra-template").FullName;
        var editor = await OpenEditor();
        var model = (EditPrinterSettingsViewModel)editor.BindingContext;
        await app.RunAsync(() =>
        {
            Tile(editor, "Standard BG").SendClicked();
            model.SelectedVariantIndex = 0;
        });
        var builtInPreview = await Preview(model);
        await app.RunAsync(() => model.SelectedVariantIndex = model.TemplateVariantNames.IndexOf(template.Name));
        var exportedPreview = await Preview(model);
        Assert.NotEqual(builtInPreview, exportedPreview);

        Environment.SetEnvironmentVariable("FOLDER_PICKER_PATH", folder);
        try
        {
            await app.RunAsync(() => Click(editor, "Export"));
            await Answer();
        }
        finally
        {
            Environment.SetEnvironmentVariable("FOLDER_PICKER_PATH", null);
        }
        string file = Path.Combine(folder, template.Name.Replace(" ", "_") + ".ambtpl");
        Assert.True(File.Exists(file));

        // The template is deleted in the editor, then imported from the file: it comes back as the type's last variant.
        await app.RunAsync(() => Click(editor, "Delete"));
        await Answer();
        await Until(() => DatabaseUtility.GetPrintTemplateById(template.TemplateId) == null && !model.TemplateVariantNames.Contains(template.Name));
        Environment.SetEnvironmentVariable("FILE_PICKER_PATH", file);
        try
        {
            await app.RunAsync(() => Click(editor, "Import"));
            await Answer();
            await Answer();
        }
        finally
        {
            Environment.SetEnvironmentVariable("FILE_PICKER_PATH", null);
        }
        var imported = DatabaseUtility.GetPrintTemplates().Single(t => t.Name == template.Name);
        Assert.Equal((template.Name, template.TemplateType, template.WidthInches, template.HeightInches, template.FieldMappingsJson, template.PrinterModel),
            (imported.Name, imported.TemplateType, imported.WidthInches, imported.HeightInches, imported.FieldMappingsJson, imported.PrinterModel));
        Assert.False(imported.IsBuiltIn || imported.IsDefault);

        // The editor now shows the imported template: its rows and its preview are the exported one's.
        Assert.Equal(model.TemplateVariantNames.Count - 1, model.SelectedVariantIndex);
        Assert.Equal("ZEBRA CREW", model.FieldMappings.Single(f => f.SlotName == "Subtitle").LiteralValue);
        Assert.Equal(exportedPreview, await Preview(model));
        await Close();
    }

    [Fact]
    public async Task TestPrint_SendsTheBadgeToThePrinterChosenInTheEditor()
    {
        var editor = await OpenEditor();
        var model = (EditPrinterSettingsViewModel)editor.BindingContext;
        await Until(() => model.PrinterModelSources.Any(p => p.Text == "PDF"));
        int printed = PrintedFiles();
        await app.RunAsync(() =>
        {
            var picker = editor.FindByName<PickerPopup>("popupPicker");
            picker.ItemTappedCommand.Execute(model.PrinterModelSources.Single(p => p.Text == "PDF"));
            Assert.Equal("PDF", model.PrinterModelName);
            model.CopiesPerScan = "1";
            Click(editor, "Test Printer");
        });
        await Answer();
        await Until(() => PrintedFiles() > printed, 60);
        await Close();
    }

    /// <summary>A visitor-badge template of a unique name whose Subtitle reads "ZEBRA CREW".</summary>
    private static PrintTemplate NewTemplate(string name)
    {
        var mappings = JsonConvert.DeserializeObject<List<PrintFieldMapping>>(DatabaseUtility.GetDefaultPrintTemplate()!.FieldMappingsJson)!;
        mappings.Single(m => m.SlotName == "Subtitle").LiteralValue = "ZEBRA CREW";
        var template = new PrintTemplate
        {
            Name = name + " " + Guid.NewGuid().ToString("N")[..6],
            TemplateType = TemplateTypeEnum.VisitorSticker,
            WidthInches = 2.0,
            HeightInches = 3.5,
            PrinterModel = "LP400",
            FieldMappingsJson = JsonConvert.SerializeObject(mappings)
        };
        DatabaseUtility.AddPrintTemplate(template);
        return template;
    }

    private ProfileSettingsPopup ProfileEditor() =>
        MainPage.popupViewer!.GetVisualTreeDescendants().OfType<ProfileSettingsPopup>().Single();

    /// <summary>Settings' profile editor (OpenProfileSettingCommand), then its print settings button ("...").</summary>
    private async Task<EditPrinterSettingsPopup> OpenEditor()
    {
        await app.RunAsync(() => ViewModel<SettingsViewModel>(Page, "gridSettingsView").OpenProfileSettingCommand.Execute(null));
        await Until(() => MainPage.popupViewer!.GetVisualTreeDescendants().OfType<ProfileSettingsPopup>().Any());
        EditPrinterSettingsPopup? editor = null;
        await app.RunAsync(() =>
        {
            var profiles = ProfileEditor();
            profiles.GetVisualTreeDescendants().OfType<Button>().Single(b => b.Text == "...").SendClicked();
            editor = profiles.FindByName<ContentView>("printerSettingsPopupContent").Content as EditPrinterSettingsPopup;
        });
        return Assert.IsType<EditPrinterSettingsPopup>(editor);
    }

    private async Task Close() => await app.RunAsync(() => MainPage.popupViewer!.HidePopup());

    /// <summary>The first button of the tile under the caption (the badge type's tile, or a preview mode's).</summary>
    private static Button Tile(EditPrinterSettingsPopup editor, string caption)
    {
        var label = editor.GetVisualTreeDescendants().OfType<Label>().Single(l => l.Text == caption);
        var layout = (Layout)label.Parent;
        return ((Grid)layout.Children[layout.Children.IndexOf(label) + 1]).Children.OfType<Button>().First();
    }

    private static void Click(EditPrinterSettingsPopup editor, string text) =>
        editor.GetVisualTreeDescendants().OfType<Button>().Single(b => b.Text == text).SendClicked();

    private static Entry Entry(EditPrinterSettingsPopup editor, string placeholder, int index) =>
        editor.GetVisualTreeDescendants().OfType<Entry>().Where(e => e.Placeholder == placeholder).ElementAt(index);

    /// <summary>Waits for a message popup, types the entry's text if given, and clicks its first button.</summary>
    private async Task Answer(string? entry = null)
    {
        var message = await Shown<MessagePopup>(Page);
        await app.RunAsync(() =>
        {
            if (entry != null)
                message.FindByName<Entry>("txtEntry").Text = entry;
            message.FindByName<Button>("btn1").SendClicked();
        });
        await Until(() => !Modal<MessagePopup>(Page).Contains(message));
    }

    private static async Task<PrintTemplate> Stored(string name)
    {
        PrintTemplate? template = null;
        await Until(() => (template = DatabaseUtility.GetPrintTemplates().SingleOrDefault(t => t.Name == name)) != null);
        return template!;
    }

    /// <summary>The PNG the editor's preview image shows.</summary>
    private async Task<byte[]> Preview(EditPrinterSettingsViewModel model)
    {
        var source = Assert.IsType<StreamImageSource>(model.PreviewImageSource);
        using var stream = await source.Stream(CancellationToken.None);
        using var bytes = new MemoryStream();
        await stream.CopyToAsync(bytes);
        return bytes.ToArray();
    }

    /// <summary>The PDF files cups-pdf has written for this user.</summary>
    private static int PrintedFiles()
    {
        string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
        return Directory.Exists(folder) ? Directory.GetFiles(folder, "*.pdf").Length : 0;
    }
}
