/*
 * Defines plain data holders with no logic joining them. One holds an access token, a refresh
 * token and an issue value, all as strings. One is a bindable folder that raises a change
 * notification whenever its ID or name is set. One wraps a list of Google Drive file objects,
 * which Newtonsoft fills from the "files" key of a JSON response.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Drive.v3;
using Google.Apis.Drive.v3.Data;
using Google.Apis.Services;
using Microsoft.Maui.Networking;
using Newtonsoft.Json;
using File = Google.Apis.Drive.v3.Data.File;

namespace WeltaTra.Services;

public class GDCredential
{
    public string AccessToken { get; set; }
    public string RefreshToken { get; set; }
    public string Issued { get; set; }
}

public class ASFolder : INotifyPropertyChanged
{
    /// <summary>
    /// Both backing fields start as empty strings, so a new folder reports empty text rather than
    /// null until it is assigned.
    /// </summary>
    private string folderID = string.Empty;
    private string folderName = string.Empty;

    public event PropertyChangedEventHandler PropertyChanged;

    public string FolderID
    {
        get => folderID;
        // The event fires on every assignment, even when the new value equals the old one.
        set
        {
            folderID = value;
            OnPropertyChanged(nameof(FolderID));
        }
    }

    public string FolderName
    {
        get => folderName;
        set
        {
            folderName = value;
            OnPropertyChanged(nameof(FolderName));
        }
    }

    /// <summary>
    /// The setters pass the property name themselves, so the caller-name attribute only matters
    /// when this is called with no argument from another member.
    /// </summary>
    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}

/// <summary>
/// Response wrapper for GD file list deserialization.
/// </summary>
public class GoogleDriveFileListResponse
{
    [JsonProperty("files")] public List<File> Files { get; set; }
}
