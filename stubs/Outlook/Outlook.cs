// Stands in for desktop Outlook's object model (the Outlook.Application COM server, Windows only): Application.GetNamespace("MAPI"), NameSpace.PickFolder/GetFolderFromID/GetDefaultFolder, Folder.EntryID/Items.Add and ContactItem.Save. Each folder's contacts are kept in <OUTLOOK_STORE or ~/.local/share/Outlook>/<EntryID>.json; PickFolder answers the folder OUTLOOK_PICK_FOLDER names (none when unset).
using System.Runtime.InteropServices;
using System.Text.Json;

namespace Microsoft.Office.Interop.Outlook;

public class Application
{
    public NameSpace GetNamespace(string type) => new();
}

public class NameSpace
{
    private const int OL_FOLDER_CONTACTS = 10;

    internal static string Root => Environment.GetEnvironmentVariable("OUTLOOK_STORE") is { Length: > 0 } root
        ? root
        : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "Outlook");

    /// <summary>The folder OUTLOOK_PICK_FOLDER names (made when missing), or null as when the user cancels.</summary>
    public Folder? PickFolder() =>
        Environment.GetEnvironmentVariable("OUTLOOK_PICK_FOLDER") is { Length: > 0 } name ? Folder.Open(name) : null;

    /// <summary>The folder with that EntryID; like Outlook, throws when there is none.</summary>
    public Folder GetFolderFromID(string entryID) =>
        File.Exists(Folder.FileOf(entryID)) ? new Folder(entryID) : throw new COMException("The folder " + entryID + " was not found.");

    public Folder GetDefaultFolder(int folderType) =>
        folderType == OL_FOLDER_CONTACTS ? Folder.Open("Contacts") : throw new COMException("Only the Contacts folder is kept.");
}

public class Folder
{
    internal Folder(string entryID) => EntryID = entryID;

    public string EntryID { get; }

    public Items Items => new(this);

    internal static string FileOf(string entryID) => Path.Combine(NameSpace.Root, entryID + ".json");

    internal static Folder Open(string entryID)
    {
        Directory.CreateDirectory(NameSpace.Root);
        if (!File.Exists(FileOf(entryID)))
            File.WriteAllText(FileOf(entryID), "[]");
        return new Folder(entryID);
    }

    /// <summary>The contacts kept in the folder.</summary>
    public List<ContactItem> Contacts() =>
        JsonSerializer.Deserialize<List<ContactItem>>(File.ReadAllText(FileOf(EntryID))) ?? [];

    internal void Keep(ContactItem item)
    {
        lock (typeof(Folder))
        {
            var contacts = Contacts();
            contacts.Add(item);
            File.WriteAllText(FileOf(EntryID), JsonSerializer.Serialize(contacts, new JsonSerializerOptions { WriteIndented = true }));
        }
    }
}

public class Items
{
    private const int OL_CONTACT_ITEM = 2;
    private readonly Folder folder;

    internal Items(Folder folder) => this.folder = folder;

    public ContactItem Add(object type) =>
        Convert.ToInt32(type) == OL_CONTACT_ITEM ? new ContactItem(folder) : throw new COMException("Only contact items are kept.");
}

public class ContactItem
{
    private readonly Folder? folder;

    public ContactItem() { }

    internal ContactItem(Folder folder) => this.folder = folder;

    public string? FirstName { get; set; }
    public string? LastName { get; set; }
    public string? JobTitle { get; set; }
    public string? CompanyName { get; set; }
    public string? BusinessAddress { get; set; }
    public string? Email1Address { get; set; }
    public string? BusinessTelephoneNumber { get; set; }
    public string? MobileTelephoneNumber { get; set; }
    public string? BusinessFaxNumber { get; set; }
    public string? WebPage { get; set; }
    public string? Body { get; set; }

    /// <summary>Adds the contact to its folder's file.</summary>
    public void Save() => folder?.Keep(this);
}
