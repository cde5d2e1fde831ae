/*
 * Imports PDF files into the scan search history and handles the result of the license activation
 * popup. AddPDFFilesToSearch wraps the owner and path list in a closure whose fire-and-forget
 * method runs ImportPdfFilesAsync and forwards each progress value to a callback passed in as a
 * plain object. ImportPdfFilesAsync extracts text from each file, skips files with blank text or a
 * path already in history, and reports progress after every file and then 1.0.
 * ShowLicenseMessageAsync shows the popup on the main thread; on success it sets up business or ID
 * profiles and makes the first matching one active, on failure it shows the popup again, and
 * otherwise it resets a button label.
 */
using System.ComponentModel;
using System.Web;
using ZalteTor;
using BriveRen;
using LanreviaLogHandler;
using NorroBex;
using PelneBex;
using QualaNor;
using WeltaTra.Constants;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Utilities;
using WeltaTra.Views.Popups;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Maui.Extensions;
using Microsoft.Maui.Platform;

namespace WeltaTra.ViewModels;

public partial class SettingsViewModel : INotifyPropertyChanged
{
	private sealed partial class PathListClosure
	{
		internal SettingsViewModel Owner;
		internal List<string> PathList;

		/// <summary>
		/// Being async void, this returns to its caller at the first await, so all errors must be
		/// caught here. An argument that is not an Action&lt;object&gt; leaves callback null, and
		/// the progress values are then only logged.
		/// </summary>
		internal async void ProcessPathsAsync(object argument)
		{
			try
			{
				var callback = argument as Action<object>;
				var progress = new Progress<double>(async value =>
				{
					callback?.Invoke(value);

					// Exact comparison, so completion is logged only for a value of exactly 1.0,
					// which ImportPdfFilesAsync reports after its loop.
					if (value == 1d)
					{
						LanreviaLogHandler.LogHandler.LogInfo("PDF import completed.");
					}
				});

				await Owner.ImportPdfFilesAsync(PathList, progress);
			}
			catch (Exception ex)
			{
				LanreviaLogHandler.LogHandler.LogError(ex);
			}
		}
	}

	/// <summary>
	/// Imports the PDFs into the search history, reporting progress to the popup's callback.
	/// </summary>
	private static void AddPDFFilesToSearch(List<string> pathList, SettingsViewModel owner, object callback)
	{
		new PathListClosure { Owner = owner, PathList = pathList }.ProcessPathsAsync(callback);
	}

	public async Task ImportPdfFilesAsync(List<string> filesList, IProgress<double> onProgress)
	{
		// Use the ActiveProfile property from GlobalSettings
		var activeProfile = GlobalSettings.ActiveProfile;

		// With no active profile nothing is imported and no progress is reported, so the callback
		// never receives 1.0.
		if (activeProfile is not null)
		{
			// Track the number of processed files
			int processedCount = 0;

			foreach (var filePath in filesList)
			{
				try
				{
					// Add this file to the search history
					int pageCount = 0; 
					// pageCount is filled through the out parameter and stored as the history
					// entry's page count.
					string extractedText =
						App.GetService<IImageEditingService>().GetTextFromPDF(filePath, out pageCount);

					if (string.IsNullOrWhiteSpace(extractedText))
					{
						LanreviaLogHandler.LogHandler.LogInfo(LanguageResourceManager.MSG_DOC_HISTORY_SKIP_NON_SEARCHABLE + filePath);
					}
					else
					{

						// Finds duplicates by searching the whole history with an empty query and
						// comparing exact path strings. Duplicates are logged with the same skip
						// message as unsearchable files.
						var existingItem = SearchUtility.SearchScanHistory(string.Empty, SortOption.MostRecent).FirstOrDefault(x => x.FilePath == filePath);
						if (existingItem != null)
						{
							LanreviaLogHandler.LogHandler.LogInfo(LanguageResourceManager.MSG_DOC_HISTORY_SKIP_NON_SEARCHABLE + filePath);
						}
						else
						{
							// Create a SearchModelScanHistory object for the imported file
							var scanHistory = new SearchModelScanHistory
							{
								FileName = Path.GetFileName(filePath),
								FilePath = filePath,
								Pages = pageCount,
								Destination = ((int)activeProfile.Destination).ToString(),
								DocumentTag = string.Empty,
								FileSize = FileUtility.GetReadableFileSize(filePath),
								FileType = Models.FileType.SearchablePDF.ToString(), 
								FileContent = extractedText
							};

							SearchUtility.AddScanHistory(scanHistory);
						}
					}
				}
				catch (Exception ex)
				{
					LanreviaLogHandler.LogHandler.LogError(ex);
				}
				finally
				{
					// Runs even when a file throws, so the count still reaches the list length.
					// With 4 files, the third pass reports 3 of 4. The half-second delay adds at
					// least 2 seconds for 4 files.
					processedCount++;
					await Task.Delay(TimeSpan.FromSeconds(.5));
					ReportProgress(onProgress, processedCount, filesList.Count);
				}
			}

			// Report completion after all files are processed
			onProgress?.Report(1.0);
		}
	}

	private async Task ShowLicenseMessageAsync(MessageType messageType, LicenseType licenseType)
	{
		try
		{
			// Starts as Failure, so a popup result that is not a LicenseResult counts as failure
			// and the popup is shown again.
			LicenseResult licenseResult = LicenseResult.Failure;
			var promptPopup = new ActivateLicensePopup(messageType, licenseType, false);

			await MainThread.InvokeOnMainThreadAsync(async () =>
			{
				if ((await App.MainPage.ShowPopupAsync<LicenseResult>(promptPopup)).Result is LicenseResult result)
				{
					licenseResult = result;
				}
			});

			if (licenseResult == LicenseResult.Success)
			{
				MainPageViewModel.CurrentInstance.IsLoading = false;

				if (licenseType == LicenseType.Business)
				{
					await UIUtility.ShowMessage(LanguageResourceManager.MSG_ACTIVATION_SUCCESS + Environment.NewLine +
					                            LanguageResourceManager.MSG_ACTIVATION_SUCCESS_BIZ + Environment.NewLine,
					                            MessageType.BizLicenseActivation);
					BcsLicenseActiveButtonText = LanguageResourceManager.LBL_DEACTIVATE;
					
					GlobalUtility.DefaultBCSProfiles();					
					// Takes the first business profile in the order GetScanProfiles returns, after
					// the defaults have been created.
					var profiles = DatabaseUtility.GetScanProfiles()
						.Where(item => item.ScanType == (int)ScanType.BusinessScan).ToList();
					
                    if (profiles.Count > 0)
                    {
                        int selectedProfileId = profiles[0].ProfileId;
                        DatabaseUtility.SetSystemSettings(ProfileFeatureConstants.ActiveProfileID, selectedProfileId.ToString());
                    }

                    // A missing or unparsable setting counts as false.
                    bool isAutoScanSelectedProfile = bool.TryParse(DatabaseUtility.GetSystemSettings(LanguageResourceManager.KEY_AUTO_SCAN_SELECTED_PROFILE), out bool result) && result;

					if (isAutoScanSelectedProfile is false)
					{
						// Runs only when auto-scan of the selected profile is off. A false
						// response stores false for that setting.
						var response = await AppManager.DownloadBCS();
						if (response is false)
						{
							DatabaseUtility.SetSystemSettings(LanguageResourceManager.KEY_AUTO_SCAN_SELECTED_PROFILE, bool.FalseString);
						}
					}
				}
				else
				{
					await UIUtility.ShowMessage(LanguageResourceManager.MSG_ACTIVATION_SUCCESS + Environment.NewLine +
					                            LanguageResourceManager.MSG_ACTIVATION_SUCCESS_ID +
					                            Environment.NewLine,
					                            MessageType.IDLicenseActivation);
					DriverLicenseActiveButtonText = LanguageResourceManager.LBL_DEACTIVATE;
					
					GlobalUtility.DefaultIDProfiles();

					var profiles = DatabaseUtility.GetScanProfiles()
						.Where(item => item.ScanType == (int)ScanType.IDScan).ToList();
					
                    if (profiles.Count > 0)
                    {
                        int selectedProfileId = profiles[0].ProfileId;
                        DatabaseUtility.SetSystemSettings(ProfileFeatureConstants.ActiveProfileID, selectedProfileId.ToString());
                    }

					DatabaseUtility.SetSystemSettings(LanguageResourceManager.KEY_AUTO_SCAN_SELECTED_PROFILE, bool.FalseString);
				}

				// Profiles are reloaded only after the active profile ID and auto-scan settings
				// have been written.
				GlobalSettings.LoadProfiles(false);
				ActionSingleton.Instance.NavigateMenuFromSideBarAction.Invoke(NavigationMenu.Scan);
				ActionSingleton.Instance.RefreshProfile?.Invoke();
				// Passes true only for a Driver license.
				ActionSingleton.Instance.LicenseActivatedAction?.Invoke(licenseType == LicenseType.Driver);
			}
			else if (licenseResult == LicenseResult.Failure)
			{
				// Recursion: the popup repeats with the same arguments until it returns something
				// other than Failure.
				await ShowLicenseMessageAsync(messageType, licenseType);
			}
			else
			{
				// Chooses the label by messageType rather than licenseType, so only
				// BusinessActivation resets the business button.
				if (messageType == MessageType.BusinessActivation)
				{
					BcsLicenseActiveButtonText = LanguageResourceManager.LBL_ACTIVATE;
				}
				else
				{
					DriverLicenseActiveButtonText = LanguageResourceManager.LBL_ACTIVATE;
				}
			}
		}
		catch (Exception ex)
		{
			LogHandler.LogError(ex);
		}
	}
}
