/*
 * Shows the Windows folder picker over the app's first window and returns the chosen folder's
 * path, or an empty string if none is chosen.
 */
using WeltaTra.Services;
using Microsoft.Maui.Controls;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.Storage.Pickers;
using WinRT.Interop;

namespace WeltaTra.Platforms.Windows
{
    public class FolderPicker : IFolderPickerService
    {
        public async Task<string> PickFolder(bool pickFolder = false)
        {
            var folderPicker = new global::Windows.Storage.Pickers.FolderPicker();
            // Adds a file type filter entry taken from the string resources.
            folderPicker.FileTypeFilter.Add(StringResources.Lookup(127613));
            IntPtr windowHandle = (Microsoft.Maui.Controls.Application.Current.Windows[0].Handler.PlatformView as Microsoft.Maui.MauiWinUIWindow).WindowHandle;
            // In a WinUI desktop app the picker has no window until this call gives it one, so it
            // must come before the picker is shown.
            InitializeWithWindow.Initialize(folderPicker, windowHandle);
            StorageFolder folder = await folderPicker.PickSingleFolderAsync();
            // Cancelling the dialog yields a null folder, which becomes an empty string.
            return folder?.Path ?? string.Empty;
        }

        public Task<List<string>> PickMultipleFiles(bool pickFolder = false, string? path = null)
        {
            throw new NotSupportedException();
        }
    }
}
