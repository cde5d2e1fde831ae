using LanreviaLogHandler;
using PelneBex;

namespace WeltaTra.Services
{
    /// <summary>
    /// Desktop Outlook ("Outlook.Application" over COM automation). Where Outlook is not
    /// registered (any system but Windows with Outlook installed) the stand-in in stubs/Outlook
    /// answers instead.
    /// </summary>
    public class OutlookClassicService
    {
        private const int OL_FOLDER_CONTACTS = 10;
        private const int OL_CONTACT_ITEM = 2;

        /// <summary>
        /// The running or newly started Outlook application object (the stand-in where COM has no
        /// Outlook), or null when it can't be started.
        /// </summary>
        public object? CheckForOutlookInstance()
        {
            try
            {
                var outlookType = OperatingSystem.IsWindows() ? Type.GetTypeFromProgID("Outlook.Application") : null;
                return outlookType == null ? new Microsoft.Office.Interop.Outlook.Application() : Activator.CreateInstance(outlookType);
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
            return null;
        }

        /// <summary>
        /// Lets the user pick an Outlook folder; returns its EntryID, or null when none was picked.
        /// </summary>
        public async Task<string?> GetOutlookContactFolder()
        {
            return await Task.Run(() =>
            {
                try
                {
                    dynamic? outlook = CheckForOutlookInstance();
                    if (outlook == null)
                    {
                        return null;
                    }
                    dynamic folder = outlook.GetNamespace("MAPI").PickFolder();
                    return folder == null ? null : (string)folder.EntryID;
                }
                catch (Exception ex)
                {
                    LogHandler.LogError(ex);
                }
                return (string?)null;
            });
        }

        /// <summary>
        /// Saves the card as an Outlook contact in the folder with EntryID folder (the default
        /// Contacts folder when blank or not found). False when Outlook is not there or saving fails.
        /// </summary>
        public async Task<bool> CreateOutlookContact(SearchModelBizCardContact contact, string folder)
        {
            return await Task.Run(() =>
            {
                try
                {
                    dynamic? outlook = CheckForOutlookInstance();
                    if (outlook == null)
                    {
                        return false;
                    }
                    dynamic mapi = outlook.GetNamespace("MAPI");
                    dynamic target = null;
                    if (!string.IsNullOrWhiteSpace(folder))
                    {
                        try { target = mapi.GetFolderFromID(folder); } catch { target = null; }
                    }
                    target ??= mapi.GetDefaultFolder(OL_FOLDER_CONTACTS);

                    dynamic item = target.Items.Add(OL_CONTACT_ITEM);
                    item.FirstName = contact.FirstName;
                    item.LastName = contact.LastName;
                    item.JobTitle = contact.Title;
                    item.CompanyName = contact.Company;
                    item.BusinessAddress = contact.Address;
                    item.Email1Address = contact.Email;
                    item.BusinessTelephoneNumber = contact.OfficePhone;
                    item.MobileTelephoneNumber = contact.MobilePhone;
                    item.BusinessFaxNumber = contact.Fax;
                    item.WebPage = contact.Website;
                    item.Body = contact.Notes;
                    item.Save();
                    return true;
                }
                catch (Exception ex)
                {
                    LogHandler.LogError(ex);
                }
                return false;
            });
        }
    }
}
