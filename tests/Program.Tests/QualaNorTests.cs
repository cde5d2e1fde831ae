using Microsoft.Data.Sqlite;
using QualaNor;

namespace Program.Tests;

// DatabaseUtility keeps its file path in one static field: every test that opens it runs in this collection.
[CollectionDefinition("Database", DisableParallelization = true)]
public class DatabaseCollection { }

[Collection("Database")]
public class QualaNorTests : IDisposable
{
    private readonly string _file = Path.Combine(Path.GetTempPath(), "qualanor-" + Guid.NewGuid().ToString("N") + ".db");

    public QualaNorTests() => SqliteConnection.ClearAllPools();

    [Fact]
    public void SystemSettings_SetThenGet_OverwritesAndMissingKeyIsEmpty()
    {
        DatabaseUtility.InitializeDatabase(_file);
        DatabaseUtility.SetSystemSettings("EnableLogging", "false");
        DatabaseUtility.SetSystemSettings("EnableLogging", "true");

        Assert.Equal("true", DatabaseUtility.GetSystemSettings("EnableLogging"));
        Assert.Equal(string.Empty, DatabaseUtility.GetSystemSettings("Unknown"));
        Assert.Equal(string.Empty, DatabaseUtility.SetSystemSettings(" ", "x"));
        Assert.Equal(string.Empty, DatabaseUtility.GetSystemSettings(" "));
    }

    [Fact]
    public void ProfileSettings_SetGetAndBulk_UpdateOrInsertPerProfile()
    {
        DatabaseUtility.InitializeDatabase(_file);
        Assert.Null(DatabaseUtility.SetProfileSettings("Dpi", "300", 1));
        Assert.Equal("600", DatabaseUtility.SetProfileSettings("Dpi", "600", 1)!.Value);
        Assert.Null(DatabaseUtility.SetProfileSettings("Dpi", "100", 0));

        DatabaseUtility.SetProfileSettingsBulk(new List<ProfileSettings>
        {
            new ProfileSettings { Key = "Dpi", Value = "1200", ProfileId = 1 },
            new ProfileSettings { Key = "Dpi", Value = "150", ProfileId = 2 },
            new ProfileSettings { Key = "Color", Value = "gray", ProfileId = null },
            new ProfileSettings { Key = "", Value = "skipped", ProfileId = 1 },
        });

        Assert.Equal("1200", DatabaseUtility.GetProfileSettings("Dpi", 1));
        Assert.Equal("150", DatabaseUtility.GetProfileSettings("Dpi", 2));
        Assert.Equal(string.Empty, DatabaseUtility.GetProfileSettings("Color", 1));
        Assert.Equal(string.Empty, DatabaseUtility.GetProfileSettings("Dpi", 3));
    }

    [Fact]
    public void ScanProfiles_DefaultsAddUpdateRenameDelete()
    {
        DatabaseUtility.InitializeDatabase(_file);
        Assert.Empty(DatabaseUtility.DefaultScanProfileData(new List<Profile>()));
        var defaults = DatabaseUtility.DefaultScanProfileData(new List<Profile>
        {
            new Profile { Name = "Document", DPI = 300 },
            new Profile { Name = "Business Card", DPI = 600, IsScanBothSides = true },
        });
        Assert.All(defaults, p => Assert.True(p.ProfileId > 0));
        DatabaseUtility.AddProfile(new Profile { Name = "ID Card", DPI = 600 });
        Assert.Equal(new[] { "Document", "Business Card", "ID Card" }, DatabaseUtility.GetScanProfiles().Select(p => p.Name));

        int id = defaults[0].ProfileId;
        var updated = DatabaseUtility.UpdateProfile(new Profile { ProfileId = id, Name = "Receipt", DPI = 200, IsAutoCrop = true });
        Assert.Equal(200, updated!.DPI);
        Assert.True(DatabaseUtility.UpdateProfileName("Invoice", id));
        var stored = DatabaseUtility.GetScanProfileById(id.ToString());
        Assert.Equal(("Invoice", 200, true), (stored!.Name, stored.DPI, stored.IsAutoCrop));

        DatabaseUtility.SetProfileSettings("Dpi", "200", id);
        Assert.True(DatabaseUtility.DeleteProfile(id));
        Assert.Null(DatabaseUtility.GetScanProfileById(id));
        Assert.Equal(string.Empty, DatabaseUtility.GetProfileSettings("Dpi", id));
    }

    [Fact]
    public void ScanProfiles_MissingRowsAndBadInput_GiveNullOrFalse()
    {
        DatabaseUtility.InitializeDatabase(_file);
        Assert.Null(DatabaseUtility.UpdateProfile(new Profile { ProfileId = 99, Name = "x" }));
        Assert.Null(DatabaseUtility.UpdateProfile(new Profile { ProfileId = 0, Name = "x" }));
        Assert.False(DatabaseUtility.UpdateProfileName("x", 99));
        Assert.False(DatabaseUtility.UpdateProfileName(" ", 1));
        Assert.False(DatabaseUtility.DeleteProfile(99));
        Assert.Null(DatabaseUtility.GetScanProfileById("not a number"));
    }

    [Fact]
    public void PrintTemplates_SeedOnceThenAddUpdateDeleteAndDefault()
    {
        DatabaseUtility.InitializeDatabase(_file);
        Assert.Null(DatabaseUtility.GetDefaultPrintTemplate());
        DatabaseUtility.SeedBuiltInPrintTemplates();
        DatabaseUtility.SeedBuiltInPrintTemplates();
        var templates = DatabaseUtility.GetPrintTemplates();
        Assert.Equal(new[] { 0, 1, 2, 3, 4 }, templates.Select(t => t.TemplateType));
        Assert.All(templates, t => Assert.True(t.IsBuiltIn));
        Assert.Equal("Visitor Badge", DatabaseUtility.GetDefaultPrintTemplate()!.Name);

        var custom = new PrintTemplate { Name = "Custom", TemplateType = 3, WidthInches = 3, HeightInches = 2 };
        DatabaseUtility.AddPrintTemplate(custom);
        custom.Name = "Renamed";
        custom.IsBuiltIn = true;
        Assert.True(DatabaseUtility.UpdatePrintTemplate(custom));
        var stored = DatabaseUtility.GetPrintTemplateById(custom.TemplateId);
        Assert.Equal(("Renamed", false), (stored!.Name, stored.IsBuiltIn));
        Assert.False(DatabaseUtility.UpdatePrintTemplate(new PrintTemplate { TemplateId = 999 }));

        // With the flagged default gone, any template serves as default.
        Assert.True(DatabaseUtility.DeletePrintTemplate(templates[0].TemplateId));
        Assert.False(DatabaseUtility.DeletePrintTemplate(templates[0].TemplateId));
        Assert.Equal("Address Label", DatabaseUtility.GetDefaultPrintTemplate()!.Name);
    }

    [Fact]
    public void OlderDatabaseFile_GainsThePrintTemplatesTable()
    {
        using (var connection = new SqliteConnection($"Data Source={_file}"))
        {
            connection.Open();
            using var cmd = connection.CreateCommand();
            cmd.CommandText = "CREATE TABLE SystemSettings (Id INTEGER PRIMARY KEY AUTOINCREMENT, Key TEXT NOT NULL, Value TEXT NOT NULL);";
            cmd.ExecuteNonQuery();
        }
        DatabaseUtility.InitializeDatabase(_file);
        DatabaseUtility.SeedBuiltInPrintTemplates();

        Assert.Equal(5, DatabaseUtility.GetPrintTemplates().Count);
        Assert.Equal(2.0, DatabaseUtility.GetDefaultPrintTemplate()!.WidthInches);
    }

    public void Dispose()
    {
        SqliteConnection.ClearAllPools();
        File.Delete(_file);
    }
}
