using PelneBex;

namespace Program.Tests;

public class PelneBexTests : IDisposable
{
    private static readonly List<string> ContactFields = ["FirstName", "LastName", "Company", "Email"];
    private static readonly List<string> ScanFields = ["FileName", "FileContent", "Destination"];
    private static readonly List<string> CardFields = ["FirstName", "LastName", "DD", "Status", "City"];
    private static readonly List<string> LogFields = ["Input", "Entry", "Station", "Operator", "Check", "IDVerificationStatus"];

    private readonly string _dir = Path.Combine(Path.GetTempPath(), "pelnebex-" + Guid.NewGuid().ToString("N"));
    private readonly PelneBexEngine _engine = new();

    public PelneBexTests() => _engine.Initilaize(_dir);

    public void Dispose() => Directory.Delete(_dir, true);

    // Stored fields, as the app's SearchUtility hands them to the engine; SearchType comes from the model.
    private static List<AsField> Fields(params string[] pairs) =>
        Enumerable.Range(0, pairs.Length / 2).Select(i => new AsField { Name = pairs[2 * i], Value = pairs[2 * i + 1], FieldStore = true }).ToList();

    private static string Ticks(int daysAgo) => DateTime.Now.AddDays(-daysAgo).Ticks.ToString();

    private static List<AsField> Contact(string id, string first, string email, int daysAgo = 0) =>
        Fields("Id", id, "SearchType", new SearchModelBizCardContact().SearchType, "FirstName", first, "LastName", "Berg",
            "Email", email, "Company", "Acme", "CreatedDate", Ticks(daysAgo));

    private void AddScan(string id, string fileName, string content, int daysAgo) =>
        _engine.PridaLioHistoryIndexDb(Fields("Id", id, "SearchType", new SearchModelScanHistory().SearchType, "FileName", fileName,
            "FileContent", content, "Destination", "Local", "CreationDate", Ticks(daysAgo), "Pages", "2"));

    private static List<AsField> Card(string dd, string first, string status) =>
        Fields("DD", dd, "SearchType", new SearchModelIDCard().SearchType, "FirstName", first, "LastName", "Stone", "Status", status,
            "City", "Austin", "CreatedDate", Ticks(0), "LastVisit", Ticks(0));

    private static List<AsField> Activity(string guid, string dd, string note, int daysAgo) =>
        Fields("IDActivityGuid", guid, "SearchType", new IDActivity().SearchType, "IDActivityDD", dd, "ActivityNote", note,
            "ActivityType", "1", "ActivityLog", "ID scan", "ActivityCreatedDate", Ticks(daysAgo));

    private void AddLog(string id, string entry, string status, int daysAgo) =>
        _engine.AddLogEntryIndexDb(Fields("Id", id, "SearchType", new SearchModelLogEntry().SearchType, "Entry", entry,
            "DateTime", Ticks(daysAgo), "Station", "Desk", "IDVerificationStatus", status, "Module", "1"));

    private static List<string> Ids(IEnumerable<SearchModelBizCardContact> c) => c.Select(e => e.Id).ToList();

    [Fact]
    public void Contact_GetByIdAndByEmail_NewestOfSameEmailFirst()
    {
        _engine.AddBizCardContactIndexDb(Contact("c1", "Anna", "anna@x.com", 5));
        _engine.AddBizCardContactIndexDb(Contact("c2", "Anne", "anna@x.com"));

        Assert.Equal("Anna", _engine.GetBizCardContactById("c1").FirstName);
        Assert.Null(_engine.GetBizCardContactById("none"));
        Assert.Equal("c2", _engine.GetBizCardByEmail("anna@x.com").Id);
        Assert.Null(_engine.GetBizCardByEmail("nobody@x.com"));
    }

    [Fact]
    public void Contact_Update_ReplacesTheDocumentWithThatId_AndTheReplacedReaderIsClosed()
    {
        _engine.AddBizCardContactIndexDb(Contact("c1", "Anna", "anna@x.com"));
        _engine.UpdateBizCardContactData(Contact("c1", "Hanna", "hanna@x.com"), "Id", "c1");

        Assert.Equal("Hanna", Assert.Single(_engine.SearchBizCardContacts("*", ContactFields)).FirstName);

        // Each write drops the searcher and releases the index file its reader mapped: only the live one stays mapped.
        int OpenIndexFiles() => File.ReadAllLines("/proc/self/maps").Count(l => l.Contains(_dir));
        for (int i = 0; i < 5; i++)
        {
            _engine.UpdateBizCardContactData(Contact("c1", "Hanna" + i, "hanna@x.com"), "Id", "c1");
            Assert.Single(_engine.SearchBizCardContacts("*", ContactFields));
        }
        Assert.Equal(1, OpenIndexFiles());
    }

    [Fact]
    public void Contact_BulkDelete_RemovesOnlyTheGivenIds()
    {
        foreach (var id in new[] { "c1", "c2", "c3" })
            _engine.AddBizCardContactIndexDb(Contact(id, "Anna", id + "@x.com"));
        _engine.DeleteDocumentsFromIndexBulk("Id", ["c1", "c3"]);

        Assert.Equal(["c2"], Ids(_engine.SearchBizCardContacts("*", ContactFields)));
    }

    [Fact]
    public void Contact_TextSearch_SortsByNameIgnoringCaseOrByDate()
    {
        _engine.AddBizCardContactIndexDb(Contact("c1", "bob", "b@x.com", 2));
        _engine.AddBizCardContactIndexDb(Contact("c2", "Carl", "c@x.com", 1));
        _engine.AddBizCardContactIndexDb(Contact("c3", "anna", "a@x.com", 3));
        _engine.AddIDCardIndexDb(Card("D1", "Acme", "0"));

        Assert.Equal(["c3", "c1", "c2"], Ids(_engine.SearchBizCardContacts("acme~", ContactFields, SortOption.NameAToZ)));
        Assert.Equal(["c2", "c1", "c3"], Ids(_engine.SearchBizCardContacts("acme~", ContactFields, SortOption.NameZToA)));
        Assert.Equal(["c2", "c1", "c3"], Ids(_engine.SearchBizCardContacts("acme~", ContactFields, SortOption.MostRecent)));
        Assert.Equal(["c1"], Ids(_engine.SearchBizCardContacts("bob~", ContactFields)));
    }

    [Fact]
    public void Contact_DateRangeAndCustomDates_FilterOnCreatedDate()
    {
        _engine.AddBizCardContactIndexDb(Contact("old", "Anna", "a@x.com", 10));
        _engine.AddBizCardContactIndexDb(Contact("new", "Anna", "b@x.com"));

        Assert.Equal(["new"], Ids(_engine.SearchBizCardContactsByDateRange("anna*", ContactFields, 7)));
        Assert.Equal(["old"], Ids(_engine.SearchBizCardContactsByCustomDate("*", ContactFields, DateTime.Now.AddDays(-12), DateTime.Now.AddDays(-9))));
    }

    [Fact]
    public void Contact_DuplicateChecks_ByEmailAndByName()
    {
        _engine.AddBizCardContactIndexDb(Contact("c1", "Anna", "anna@x.com"));

        Assert.True(_engine.IsDuplicateContactFoundByEmail("anna@x.com"));
        Assert.False(_engine.IsDuplicateContactFoundByEmail("other@x.com"));
        Assert.True(_engine.IsDuplicateContactFoundByName("Anna", "Berg", ["FirstName", "LastName"]));
        Assert.False(_engine.IsDuplicateContactFoundByName("Anna", "Stone", ["FirstName", "LastName"]));
    }

    [Fact]
    public void MissingSortNames_AreIndexedAndLeaveTheWriterFree()
    {
        _engine.AddBizCardContactIndexDb(Contact("c1", null, "a@x.com"));
        AddScan("s1", null, "receipt", 0);
        _engine.AddBizCardContactIndexDb(Contact("c2", "Anna", "b@x.com"));

        Assert.NotNull(_engine.GetBizCardContactById("c1"));
        Assert.Single(_engine.SearchScanHistories("receipt", ScanFields));
        Assert.NotNull(_engine.GetBizCardContactById("c2"));
    }

    [Fact]
    public void ScanHistory_SearchByTextAndDateRange()
    {
        AddScan("s1", "invoice-march.pdf", "total amount", 0);
        AddScan("s2", "letter.pdf", "dear sir", 10);

        var found = Assert.Single(_engine.SearchScanHistories("invoice~", ScanFields));
        Assert.Equal(("s1", 2), (found.Id, found.Pages));
        Assert.InRange(found.CreationDate, DateTime.Now.AddMinutes(-1), DateTime.Now);
        Assert.Equal(["s1", "s2"], _engine.SearchScanHistories("*", ScanFields).Select(e => e.Id));
        Assert.Equal("s1", Assert.Single(_engine.SearchScanHistoriesByDateRange("*", ScanFields, 7)).Id);
        Assert.Equal("s2", Assert.Single(_engine.SearchScanHistoriesByCustomDate("dear*", ScanFields, DateTime.Now.AddDays(-12), DateTime.Now.AddDays(-9))).Id);

        // A custom range takes the whole of its end day, up to midnight.
        _engine.PridaLioHistoryIndexDb(Fields("Id", "s3", "SearchType", new SearchModelScanHistory().SearchType, "FileName", "late.pdf",
            "FileContent", "dear madam", "Destination", "Local", "CreationDate", DateTime.Today.AddDays(-10).AddMinutes(23 * 60 + 30).Ticks.ToString(), "Pages", "1"));
        Assert.Equal(["s2", "s3"], _engine.SearchScanHistoriesByCustomDate("dear*", ScanFields, DateTime.Today.AddDays(-12), DateTime.Today.AddDays(-10)).Select(e => e.Id).Order());
    }

    [Fact]
    public void IDCard_AddGetAndUpdateByDD()
    {
        _engine.AddIDCardIndexDb(Card("D1", "Ann", "0"));
        Assert.Equal("Ann", _engine.GetIDCardById("D1").FirstName);

        _engine.UpdateIDCard(Card("D1", "Anna", "2"), "DD", "D1");
        var card = _engine.GetIDCardById("D1");
        Assert.Equal(("Anna", "2"), (card.FirstName, card.Status));
        Assert.Single(_engine.SearchIDCards("*", CardFields));
        Assert.Null(_engine.GetIDCardById("D9"));
    }

    [Fact]
    public void IDCard_SearchWithStatusFilter_AndBulkDelete()
    {
        _engine.AddIDCardIndexDb(Card("D1", "Ann", "0"));
        _engine.AddIDCardIndexDb(Card("D2", "Bea", "1"));
        _engine.AddIDCardIndexDb(Card("D3", "Cid", "1"));

        Assert.Equal(3, _engine.SearchIDCards("austin~", CardFields).Count);
        Assert.Equal(["D2", "D3"], _engine.SearchIDCards("*", CardFields, SortOption.NameAToZ, 1).Select(e => e.DD));
        Assert.Equal("D2", Assert.Single(_engine.SearchIDCards("bea~", CardFields, SortOption.MostRecent, 1)).DD);

        _engine.DeleteDocumentsFromIndexBulk("DD", ["D1", "D3"]);
        Assert.Equal(["D2"], _engine.SearchIDCards("*", CardFields).Select(e => e.DD));
    }

    [Fact]
    public void IDActivity_AddSearchGetAndUpdate()
    {
        _engine.AddIDCardActivityIndexDb(Activity("g1", "D1", "first", 2));
        _engine.AddIDCardActivityIndexDb(Activity("g2", "D1", "second", 0));
        _engine.AddIDCardActivityIndexDb(Activity("g3", "D2", "other", 0));

        Assert.Equal(["g2", "g1"], _engine.SearchIDActivities("D1", CardFields).Select(e => e.IDActivityGuid));
        Assert.Equal("first", _engine.GetIDActivityById("g1").ActivityNote);

        _engine.UpdateIDCardActivityIndexDb(Activity("g1", "D1", "edited", 2), "IDActivityGuid", "g1");
        Assert.Equal("edited", _engine.GetIDActivityById("g1").ActivityNote);
        Assert.Equal(2, _engine.SearchIDActivities("D1", CardFields).Count);
    }

    [Fact]
    public void LogEntries_SearchByDayRangeAndResult()
    {
        AddLog("l1", "scan ok", "0", 0);
        AddLog("l2", "scan failed", "1", 1);
        AddLog("l3", "scan old", "0", 20);

        Assert.Equal(["l1", "l2", "l3"], _engine.SearchLogEntries("*", LogFields).Select(e => e.Id));
        Assert.Equal(["l1", "l2"], _engine.SearchLogEntries("*", LogFields, SortOption.MostRecent, 7).Select(e => e.Id));
        Assert.Equal("l1", Assert.Single(_engine.SearchLogEntries("*", LogFields, SortOption.MostRecent, 7, "0")).Id);
        Assert.Equal("l2", Assert.Single(_engine.SearchLogEntries("failed~", LogFields)).Id);
    }

    [Fact]
    public void LogEntries_DeleteOlderThanDaysThenByModule()
    {
        AddLog("l1", "scan ok", "0", 0);
        AddLog("l2", "scan old", "0", 40);

        // As the app deletes entries older than 30 days: read all, keep the ids whose ticks are older, delete those.
        var threshold = DateTime.Now.AddDays(-30);
        var old = _engine.SearchLogEntries("*", LogFields).Where(e => new DateTime(long.Parse(e.DateTime)) < threshold).Select(e => e.Id).ToList();
        _engine.DeleteDocumentsFromIndexBulk("Id", old);
        Assert.Equal(["l1"], _engine.SearchLogEntries("*", LogFields).Select(e => e.Id));

        _engine.DeleteDocumentsFromIndex("Module", "1");
        Assert.Empty(_engine.SearchLogEntries("*", LogFields));
    }
}
