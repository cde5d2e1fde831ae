/*
 * Shows a popup where the user picks a folder, contact category or label for a business or
 * document destination, and stores the chosen ID in system settings for the destination types that
 * have a settings key. The constructor records which destination is in play and schedules
 * LoadFolders on the main thread. LoadFolders sets default texts, then hands off to GetFromBiz or
 * GetFromDoc depending on fromBiz. Each provider branch replaces options with the service's
 * results and preselects the stored ID. Tapping an entry sets SelectedFolder, and Save writes it
 * under the key that matches the same destination type before closing. The dropdown opens only
 * when options holds at least one entry.
 */
using WeltaTra.Constants;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Services;
using WeltaTra.ViewModels;
using QualaNor;
using CommunityToolkit.Maui.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace WeltaTra.Views.Popups;

public partial class SelectFolderPopup : Popup
{
    /// <summary>
    /// Starts empty so the list binding and the count check in myBorderbutton_Tapped work before
    /// any load finishes. A successful load replaces the whole collection rather than adding to it,
    /// so listFolder.ItemsSource has to be reassigned every time.
    /// </summary>
    private ObservableCollection<ASFolder> options = new ObservableCollection<ASFolder>();
    /// <summary>
    /// Holds a FolderID, not a display name. While it is empty, btnSave_Clicked neither saves nor
    /// closes.
    /// </summary>
    private string SelectedFolder = string.Empty;
    /// <summary>
    /// Decides which of the two destination enums is read; the other one is ignored both when
    /// loading and when saving.
    /// </summary>
    private bool fromBiz = false;
    private BusinessDestinationType businessDestinationType;
    private DocumentDestinationType documentDestinationType;
    public SelectFolderPopup(bool fromBiz, BusinessDestinationType businessDestinationType, DocumentDestinationType documentDestinationType)
    {
        InitializeComponent();
        this.fromBiz = fromBiz;
        this.documentDestinationType = documentDestinationType;
        this.businessDestinationType = businessDestinationType;
        // Loads the folder lists on the main thread without blocking, so the popup fills in once
        // the providers respond.
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            // Failures from a provider call or from JSON deserialization are logged and swallowed.
            // The popup stays open with whatever labels were already set, and with an empty
            // options list, so tapping the selector shows the no-folder message.
            try
            {
                await LoadFolders();
            }
            catch (Exception ex)
            {
                LanreviaLogHandler.LogHandler.LogError(ex);
            }
        });
    }

    private async Task LoadFolders()
    {
        // The default texts are set first so that each provider branch only has to override what
        // differs, such as the title for categories or labels.
        lblSettingMenu.Text = LanguageResourceManager.LBL_SETTINGS;

        // Binds the initial empty collection; if a provider later returns results, the binding is
        // replaced with a new collection.
        listFolder.ItemsSource = options;
        // The dropdown stays hidden until the user taps the selector; see myBorderbutton_Tapped.
        borderFolder.IsVisible = false;

        lblTitle.Text = LanguageResourceManager.LBL_SELECT_FOLDER;
        lblFolder.Text = LanguageResourceManager.LBL_SELECT_FOLDER;

        btnSave.Text = LanguageResourceManager.LBL_SAVE;
        // Only the text is set here; whether lblInfo is visible is decided in
        // myBorderbutton_Tapped.
        lblInfo.Text = LanguageResourceManager.MSG_NO_FOLDER_FOUND;

        if (fromBiz)
        {
            await GetFromBiz();
        }
        else
        {
            await GetFromDoc();
        }
    }
    /// <summary>
    /// Only Microsoft and Google fetch a list. Outlook only shows the stored folder name, and
    /// CSVExcel and Salesforce change nothing, so options stays empty for those three.
    /// </summary>
    private async Task GetFromBiz()
    {
        switch (businessDestinationType)
        {
            case BusinessDestinationType.Outlook:
                {
                    // The fallback applies only when the stored name is null. A stored empty
                    // string is shown as-is.
                    lblFolder.Text = DatabaseUtility.GetSystemSettings(ApiConstant.def_Business_OL_SelectedFolderName) ?? LanguageResourceManager.LBL_SELECT_FOLDER;
                }
                break;
            case BusinessDestinationType.Microsoft:
                {
                    lblFolder.Text = LanguageResourceManager.LBL_SELECT_CATEGORY;
                    lblTitle.Text = LanguageResourceManager.LBL_SELECT_CATEGORY;

                    // The stored credential string is passed to the service unparsed, unlike the
                    // Google branch, which deserializes its credential first.
                    string fileDataStr = DatabaseUtility.GetSystemSettings(ApiConstant.def_Microsoft_Credential);
                    if (!string.IsNullOrWhiteSpace(fileDataStr))
                    {
                        List<ASFolder> folders = await MicrosoftService.Instance.GetContactCategoriesAsync(fileDataStr);
                        // When zero categories come back, options keeps its empty collection and
                        // the label keeps the default prompt.
                        if (folders.Count > 0)
                        {
                            options = new ObservableCollection<ASFolder>(folders);
                            listFolder.ItemsSource = options;

                            var selectedFolderID = DatabaseUtility.GetSystemSettings(ApiConstant.def_Business_MS_SelectedFolderID);
                            if (!string.IsNullOrWhiteSpace(selectedFolderID))
                            {
                                // The stored ID is adopted even when no returned entry matches it.
                                // In that case Save would write the same ID back unchanged, and
                                // the label keeps showing the prompt instead of a name.
                                SelectedFolder = selectedFolderID;
                                var folder = options.Where(x => x.FolderID == selectedFolderID).FirstOrDefault();
                                if (folder != null)
                                {
                                    lblFolder.Text = folder.FolderName;
                                }
                            }
                        }
                    }
                }
                break;
            case BusinessDestinationType.Google:
                {
                    lblFolder.Text = LanguageResourceManager.LBL_SELECT_LABEL;
                    lblTitle.Text = LanguageResourceManager.LBL_SELECT_LABEL;

                    var fileDataStr = DatabaseUtility.GetSystemSettings(ApiConstant.def_Google_Credential);
                    if (!string.IsNullOrWhiteSpace(fileDataStr))
                    {
                        // The same Google credential setting is also used by the GoogleDrive case
                        // in GetFromDoc.
                        GDCredential gDCredential = Newtonsoft.Json.JsonConvert.DeserializeObject<GDCredential>(fileDataStr);
                        List<ASFolder> folders = await GoogleContactsService.Instance.GetAllsLabelFromContacts(gDCredential);

                        if (folders.Count > 0)
                        {
                            options = new ObservableCollection<ASFolder>(folders);
                            listFolder.ItemsSource = options;

                            var selectedFolderID = DatabaseUtility.GetSystemSettings(ApiConstant.def_Business_G_SelectedFolderID);
                            if (!string.IsNullOrWhiteSpace(selectedFolderID))
                            {
                                SelectedFolder = selectedFolderID;
                                var folder = options.Where(x => x.FolderID == selectedFolderID).FirstOrDefault();
                                if (folder != null)
                                {
                                    lblFolder.Text = folder.FolderName;
                                }
                            }
                        }
                    }
                }
                break;
            // These cases are listed explicitly but behave like default: no list and no
            // preselection.
            case BusinessDestinationType.CSVExcel:
            case BusinessDestinationType.Salesforce:
            default:
                break;
        }
    }

    /// <summary>
    /// Each case reads its token, fetches the folders, and preselects the stored ID, following the
    /// same pattern as GetFromBiz. There is no default case, so any other type keeps the defaults
    /// from LoadFolders.
    /// </summary>
    private async Task GetFromDoc()
    {
        switch (documentDestinationType)
        {
            case DocumentDestinationType.Dropbox:
                {
                    // The Dropbox token is looked up by the enum member's name, not by an
                    // ApiConstant key.
                    var fileDataStr = DatabaseUtility.GetSystemSettings(GeneralSettingType.DROPBOX_ACCESS_TOKEN.ToString());
                    if (!string.IsNullOrWhiteSpace(fileDataStr))
                    {
                        List<ASFolder> folders = await DropboxService.Instance.GetAllFolder(fileDataStr);
                        if (folders.Count > 0)
                        {
                            options = new ObservableCollection<ASFolder>(folders);
                            listFolder.ItemsSource = options;
                            var selectedFolderID = DatabaseUtility.GetSystemSettings(ApiConstant.def_Document_DB_SelectedFolderID);
                            if (!string.IsNullOrWhiteSpace(selectedFolderID))
                            {
                                SelectedFolder = selectedFolderID;
                                var folder = options.Where(x => x.FolderID == selectedFolderID).FirstOrDefault();
                                if (folder != null)
                                {
                                    lblFolder.Text = folder.FolderName;
                                }
                            }
                        }
                    }
                }
                break;
            case DocumentDestinationType.GoogleDrive:
                {
                    var fileDataStr = DatabaseUtility.GetSystemSettings(ApiConstant.def_Google_Credential);
                    if (!string.IsNullOrWhiteSpace(fileDataStr))
                    {
                        GDCredential gDCredential = Newtonsoft.Json.JsonConvert.DeserializeObject<GDCredential>(fileDataStr);
                        List<ASFolder> folders = await GoogleDriveService.Instance.GetAllFolderFromDrive(gDCredential);
                        if (folders.Count > 0)
                        {
                            options = new ObservableCollection<ASFolder>(folders);
                            listFolder.ItemsSource = options;
                            var selectedFolderID = DatabaseUtility.GetSystemSettings(ApiConstant.def_Document_GD_SelectedFolderID);
                            if (!string.IsNullOrWhiteSpace(selectedFolderID))
                            {
                                SelectedFolder = selectedFolderID;
                                var folder = options.Where(x => x.FolderID == selectedFolderID).FirstOrDefault();
                                if (folder != null)
                                {
                                    lblFolder.Text = folder.FolderName;
                                }
                            }
                        }
                    }
                }
                break;
            case DocumentDestinationType.OneDrive:
                {
                    var fileDataStr = DatabaseUtility.GetSystemSettings(GeneralSettingType.ONEDRIVE_ACCESS_TOKEN.ToString());
                    if (!string.IsNullOrWhiteSpace(fileDataStr))
                    {
                        List<ASFolder> folders = await OneDriveService.Instance.GetAllFoldersAsync(fileDataStr);
                        if (folders.Count > 0)
                        {
                            options = new ObservableCollection<ASFolder>(folders);
                            listFolder.ItemsSource = options;

                            var selectedFolderID = DatabaseUtility.GetSystemSettings(ApiConstant.def_Document_OD_SelectedFolderID);
                            if (!string.IsNullOrWhiteSpace(selectedFolderID))
                            {
                                SelectedFolder = selectedFolderID;
                                var folder = options.Where(x => x.FolderID == selectedFolderID).FirstOrDefault();
                                if (folder != null)
                                {
                                    lblFolder.Text = folder.FolderName;
                                }
                            }
                        }
                    }
                }
                break;
            case DocumentDestinationType.SharePoint:
                {
                    // SharePoint reuses the OneDrive access token and also needs a stored drive
                    // ID. If either value is blank, nothing is fetched.
                    var fileDataStr = DatabaseUtility.GetSystemSettings(GeneralSettingType.ONEDRIVE_ACCESS_TOKEN.ToString());
                    var driveId = DatabaseUtility.GetSystemSettings(ApiConstant.def_Document_SP_DriveId);

                    if (!string.IsNullOrWhiteSpace(fileDataStr) && !string.IsNullOrWhiteSpace(driveId))
                    {
                        List<ASFolder> folders = await SharePointService.Instance.GetAllFoldersAsync(fileDataStr, driveId);
                        if (folders.Count > 0)
                        {
                            options = new ObservableCollection<ASFolder>(folders);
                            listFolder.ItemsSource = options;
                            var selectedFolderID = DatabaseUtility.GetSystemSettings(ApiConstant.def_Document_SP_SelectedFolderID);
                            if (!string.IsNullOrWhiteSpace(selectedFolderID))
                            {
                                SelectedFolder = selectedFolderID;
                                var folder = options.Where(x => x.FolderID == selectedFolderID).FirstOrDefault();
                                if (folder != null)
                                {
                                    lblFolder.Text = folder.FolderName;
                                }
                            }
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Relies on the item template's BindingContext being an ASFolder. Taps on any other view, or
    /// with any other context, are ignored.
    /// </summary>
    private void Folder_Tapped(object? sender, EventArgs e)
    {
        if (sender is View selectedView)
        {
            if (selectedView.BindingContext is ASFolder folder)
            {
                SelectFolder(folder);
            }
        }
    }

    /// <summary>
    /// This is a second route to the same selection logic as Folder_Tapped; both end in
    /// SelectFolder.
    /// </summary>
    private void listFolder_ItemSelected(object? sender, SelectedItemChangedEventArgs e)
    {
        if (e.SelectedItem is ASFolder folder)
        {
            SelectFolder(folder);
        }
    }

    /// <summary>
    /// Updates only in-memory state and the label, then collapses the dropdown. Nothing is
    /// persisted until Save is pressed.
    /// </summary>
    private void SelectFolder(ASFolder folder)
    {
        SelectedFolder = folder.FolderID;
        borderFolder.IsVisible = false;
        lblFolder.Text = folder.FolderName;
    }

    private void btnClose_Clicked(object? sender, EventArgs e)
    {
        // The close task is not awaited, and no result is passed back to the caller.
        CloseAsync();
    }

    private void btnSave_Clicked(object? sender, EventArgs e)
    {
        // With no selection, pressing Save does nothing and the popup stays open.
        if (!string.IsNullOrWhiteSpace(SelectedFolder))
        {
            SaveSelectedFolder(SelectedFolder);
            CloseAsync();
        }
    }

    /// <summary>
    /// The keys written here match the keys read for the same type in GetFromBiz and GetFromDoc, so
    /// a saved ID is preselected the next time the popup opens. Business types other than Google
    /// and Microsoft write nothing, but btnSave_Clicked still closes the popup.
    /// </summary>
    private void SaveSelectedFolder(string SelectedID)
    {
        if (fromBiz)
        {
            switch (businessDestinationType)
            {
                case BusinessDestinationType.Google:
                    DatabaseUtility.SetSystemSettings(ApiConstant.def_Business_G_SelectedFolderID, SelectedID);
                    break;
                case BusinessDestinationType.Microsoft:
                    {
                        DatabaseUtility.SetSystemSettings(ApiConstant.def_Business_MS_SelectedFolderID, SelectedID);
                    }
                    break;
                default:
                    break;
            }
        }
        else
        {
            switch (documentDestinationType)
            {
                case DocumentDestinationType.Dropbox:
                    DatabaseUtility.SetSystemSettings(ApiConstant.def_Document_DB_SelectedFolderID, SelectedID);
                    break;
                case DocumentDestinationType.GoogleDrive:
                    DatabaseUtility.SetSystemSettings(ApiConstant.def_Document_GD_SelectedFolderID, SelectedID);
                    break;
                case DocumentDestinationType.OneDrive:
                    DatabaseUtility.SetSystemSettings(ApiConstant.def_Document_OD_SelectedFolderID, SelectedID);
                    break;
                case DocumentDestinationType.SharePoint:
                    DatabaseUtility.SetSystemSettings(ApiConstant.def_Document_SP_SelectedFolderID, SelectedID);
                    break;
            }
        }
    }

    /// <summary>
    /// Works as a toggle when there are options. For example, with 3 folders the first tap shows
    /// borderFolder and the second tap hides it. With 0 folders, the tap shows lblInfo and keeps
    /// the dropdown hidden.
    /// </summary>
    private void myBorderbutton_Tapped(object? sender, TappedEventArgs e)
    {
        if (options.Count > 0)
        {
            lblInfo.IsVisible = false;
            if (borderFolder.IsVisible)
            {
                borderFolder.IsVisible = false;
                return;
            }
            borderFolder.IsVisible = true;
            return;
        }
        lblInfo.IsVisible = true;
        borderFolder.IsVisible = false;
    }

    private void myBorderlabel_Tapped(object? sender, EventArgs e)
    {
        // Passes null for the event arguments, which the handler never reads.
        myBorderbutton_Tapped(sender, null);
    }
}
