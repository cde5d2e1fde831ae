/*
 * Opens the platform email composer with attachments, either a list of existing files or a whole
 * folder compressed into a zip in the temp directory. Callers usually go through the shared
 * Default instance. Every exception is logged and swallowed, so awaiting these methods does not
 * throw. The folder path shows a configure-email message when composing is unsupported, while the
 * file-list path does nothing in that case.
 */
using System.IO.Compression;
using WeltaTra.Core;
using Microsoft.Maui.ApplicationModel.Communication;

namespace WeltaTra.Services;

public class EmailService
{
    /// <summary>
    /// Created once at type initialisation; the public constructor still allows separate instances.
    /// </summary>
    private static readonly EmailService instance = new EmailService();

    public static EmailService Default => instance;
    public EmailService() { }

    public async Task ShareFilesInEmailWin(List<string> filesUrl)
    {
        try
        {
            // When composing is unsupported this returns without any message to the user.
            if (Microsoft.Maui.ApplicationModel.Communication.Email.Default.IsComposeSupported)
            {
                var message = new EmailMessage
                {
                    Subject = "Scanned Document",
                    Body = string.Empty,
                    BodyFormat = EmailBodyFormat.PlainText
                };

                foreach (var attachmentUrl in filesUrl)
                {
                    // Missing paths are skipped silently, so an empty or all-missing list still
                    // opens the composer with no attachments; a null list throws inside the try
                    // and is only logged.
                    if (File.Exists(attachmentUrl))
                    {
                        message.Attachments.Add(new EmailAttachment(attachmentUrl));
                    }
                }

                await Microsoft.Maui.ApplicationModel.Communication.Email.Default.ComposeAsync(message);
            }
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }
    public Task ShareFilesInEmailMac(List<string> filesUrl)
    {
        return Task.CompletedTask;
    }
    public async Task ShareFolderInEmailWin(string folderPath)
    {
        try
        {
            if (Microsoft.Maui.ApplicationModel.Communication.Email.Default.IsComposeSupported)
            {
                var message = new EmailMessage
                {
                    Subject = "Scanned Folder",
                    Body = "Please find attached the scanned folder.",
                    BodyFormat = EmailBodyFormat.PlainText
                };
                if (Directory.Exists(folderPath))
                {
                    string zipFilePath = CreateZipFile(folderPath);
                    // CreateZipFile returns an empty string on failure, which fails this check, so
                    // the composer still opens without an attachment.
                    if (File.Exists(zipFilePath))
                    {
                        message.Attachments.Add(new EmailAttachment(zipFilePath));
                    }
                }
                await Microsoft.Maui.ApplicationModel.Communication.Email.Default.ComposeAsync(message);
            }
            else
            {
                // Popups are closed first so the message is not shown behind them.
                WeltaTra.Utilities.UIUtility.CloseAllOpenPopup();
                await WeltaTra.Utilities.UIUtility.ShowMessage(LanguageResourceManager.MSG_EMAIL_CONFIGURE, Models.MessageType.Information);
            }
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }

    public Task ShareFolderInEmailMac(string folderPath)
    {
        return Task.CompletedTask;
    }
    private string CreateZipFile(string folderPathToCompress)
    {
        try
        {
            // For "C:\Scans\Batch1" this gives "Batch1.zip"; a path ending in a separator yields
            // an empty name and so ".zip".
            string zipFileName = Path.GetFileName(folderPathToCompress) + ".zip";
            string zipFilePath = Path.Combine(Path.GetTempPath(), zipFileName);
            // ZipFile.CreateFromDirectory throws if the destination already exists, so a zip left
            // from an earlier share of the same folder name is removed.
            if (File.Exists(zipFilePath))
            {
                File.Delete(zipFilePath);
            }
            ZipFile.CreateFromDirectory(folderPathToCompress, zipFilePath);
            return zipFilePath;
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
        // An empty string tells the caller the zip could not be created.
        return string.Empty;
    }
}
