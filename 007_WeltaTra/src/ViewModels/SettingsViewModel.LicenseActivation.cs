/*
 * Runs license activation by showing a registration popup on the main thread and acting on the
 * user's choice. Success or Retry hands off to ActivateLicenseKey, and Cancel ends the flow.
 * Manual opens a manual-registration popup, then updates button labels from the global license
 * flags.
 */
using System;
using System.Threading.Tasks;
using System.Text.Json;
using System.Text.Json.Serialization;
using BriveRen;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Views;
using WeltaTra.Views.Popups;
using QualaNor;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using CommunityToolkit.Maui.Storage;
using System.ComponentModel;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Linq;
using Dropbox.Api;
using Dropbox.Api.Files;

namespace WeltaTra.ViewModels
{
	public partial class SettingsViewModel : INotifyPropertyChanged
	{
		async Task ActivateLicense(MessageType messageType, LicenseType type)
		{
			// Starts as Failure, so an unexpected popup result matches no branch and the method
			// does nothing.
			var result = LicenseResult.Failure;
			var activatePopup = new ActivateLicensePopup(MessageType.Registration);

			await MainThread.InvokeOnMainThreadAsync(async () =>
			{
				result = await ShowLicensePopupAsync(activatePopup);
			});

			if (result == LicenseResult.Success || result == LicenseResult.Retry)
			{
				await ActivateLicenseKey(messageType, type);

				return;
			}
			else if (result == LicenseResult.Cancel)
			{
				return;
			}
			else if (result == LicenseResult.Manual)
			{
				activatePopup = new ActivateLicensePopup(MessageType.ManualRegister, type);

				await MainThread.InvokeOnMainThreadAsync(async () =>
				{
					result = await OpenActivateLicensePopup(activatePopup);
				});

				// Reads the global flags instead of the popup result, so labels change whenever a
				// license is valid afterwards.
				if (GlobalSettings.IsBizLicenseValid)
				{
					BcsLicenseActiveButtonText = LanguageResourceManager.LBL_DEACTIVATE;

					// On a failed download the method returns early, so the ID license label is
					// not updated either.
					if (!await AppManager.DownloadBCS())
					{
						return;
					}

					DatabaseUtility.SetSystemSettings(StringResources.Lookup(95352), true.ToString());
				}

				if (GlobalSettings.IsIdLicenseValid)
				{
					DriverLicenseActiveButtonText = LanguageResourceManager.LBL_DEACTIVATE;
				}
			}
		}
	}
}
