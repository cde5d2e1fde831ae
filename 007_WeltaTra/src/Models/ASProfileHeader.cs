/*
 * Tells CsvHelper how to turn each row of a profile settings CSV into a ProfileSettingModal and
 * back, by pairing each property with its column header. The constructor registers every mapping
 * at once, so the map is complete as soon as it is created. General scan settings come first,
 * followed by three flags for each document destination and each business destination. A reader or
 * writer uses the map only after it is registered with that CsvHelper context.
 */
using System;
using CsvHelper.Configuration;


namespace WeltaTra.Models
{
	/// <summary>
	/// When writing, CsvHelper emits columns in the order the members are mapped here, because no
	/// Index is set, so moving a line reorders the output file.
	/// </summary>
	public class ASProfileHeader : ClassMap<ProfileSettingModal>
	{
		public ASProfileHeader()
		{
			// Giving two names lets a reader accept a file whose column is headed either "Profile
			// Name" or "File Name". A writer uses the first name, "Profile Name".
			Map(m => m.ProfileName).Name("Profile Name", "File Name");
			Map(m => m.ProfileColor).Name("Profile Color");
			// Only this column is optional. If a file lacks a "Scan Type" header, reading still
			// succeeds and ScanType keeps its default value.
			Map(m => m.ScanType).Name("Scan Type").Optional();
			// Each remaining mapping is required. With CsvHelper's default header validation, a
			// file missing any of these headers fails to read.
			Map(m => m.Destination).Name("Destination");
			Map(m => m.PageSize).Name("Page Size");
			Map(m => m.DPI).Name("DPI");
			Map(m => m.AutoCrop).Name("Auto Crop");
			Map(m => m.AutoDeskew).Name("Auto Deskew");
			Map(m => m.AutoRotate).Name("Auto Rotate");
			Map(m => m.MergeDuplexImages).Name("Merge Duplex Images");
			Map(m => m.BlankPageRemoval).Name("Blank Page Removal");
			Map(m => m.ShowTWAINInterface).Name("Show TWAIN Interface");
			Map(m => m.ScanBothSides).Name("Scan Both Sides");
			Map(m => m.DateFormat).Name("Date Format");
			Map(m => m.FileType).Name("File Type");
			Map(m => m.FileNameType).Name("File Name Type");
			Map(m => m.PageType).Name("Page Type");
			Map(m => m.EnableTagging).Name("Enable Tagging");
			Map(m => m.PromptOverwrite).Name("Prompt Overwrite");
			Map(m => m.PromptForFileName).Name("Prompt for File Name");
			Map(m => m.NameFormat).Name("Name Format");

			//local Document
			Map(m => m.DocumentLocalFileOpenFileAfterScanning).Name("Local File Open File After Scanning");
			// Under the default settings a header must match exactly, including case and spacing.
			// For example, "Local File Open Destination Folder" would not match "local file open
			// destination folder".
			Map(m => m.DocumentLocalFileOpenDestinationFolder).Name("Local File Open Destination Folder");

			//GOOGLE DRIVE
			Map(m => m.DocumentGoogleDriveOpenFileAfterScanning).Name("GoogleDrive Open File After Scanning");
			// Cloud destinations each get a third flag, "Save Local File", that the local file
			// destination does not have.
			Map(m => m.DocumentGoogleDriveOpenDestinationFolder).Name("GoogleDrive Open Destination Folder");
			Map(m => m.DocumentGoogleDriveSaveLocalFile).Name("GoogleDrive Save Local File");

			//ONE DRIVE
			Map(m => m.DocumentOneDriveOpenFileAfterScanning).Name("OneDrive Open File After Scanning");
			Map(m => m.DocumentOneDriveOpenDestinationFolder).Name("OneDrive Open Destination Folder");
			Map(m => m.DocumentOneDriveSaveLocalFile).Name("OneDrive Save Local File");

			//DROPBOX
			Map(m => m.DocumentDropboxOpenFileAfterScanning).Name("Dropbox Open File After Scanning");
			Map(m => m.DocumentDropboxOpenDestinationFolder).Name("Dropbox Open Destination Folder");
			Map(m => m.DocumentDropboxSaveLocalFile).Name("Dropbox Save Local File");

			//SHAREPOINT
			Map(m => m.DocumentSharePointOpenFileAfterScanning).Name("SharePoint Open File After Scanning");
			Map(m => m.DocumentSharePointOpenDestinationFolder).Name("SharePoint Open Destination Folder");
			Map(m => m.DocumentSharePointSaveLocalFile).Name("SharePoint Save Local File");


			//BUSINESS
			//MYCONTACTS
			Map(m => m.BusinessMyContactsOpenFileAfterScanning).Name("Business MyContacts Open File After Scanning");
			// The "Business" prefix keeps these headers distinct from the document destinations.
			// For example, "Business Google Open Destination Folder" and "GoogleDrive Open
			// Destination Folder" are separate columns.
			Map(m => m.BusinessMyContactsOpenDestinationFolder).Name("Business MyContacts Open Destination Folder");
			Map(m => m.BusinessMyContactsSaveLocalFile).Name("Business MyContacts Save Local File");
			

			//CSV
			Map(m => m.BusinessCSVOpenFileAfterScanning).Name("Business CSV Open File After Scanning");
			Map(m => m.BusinessCSVOpenDestinationFolder).Name("Business CSV Open Destination Folder");
			Map(m => m.BusinessCSVSaveLocalFile).Name("Business CSV Save Local File");
			

			//SALESFORCE
			Map(m => m.BusinessSalesforceOpenFileAfterScanning).Name("Business Salesforce Open File After Scanning");
			Map(m => m.BusinessSalesforceOpenDestinationFolder).Name("Business Salesforce Open Destination Folder");
			Map(m => m.BusinessSalesforceSaveLocalFile).Name("Business Salesforce Save Local File");
			

			//MICROSOFT
			Map(m => m.BusinessMicrosoftOpenFileAfterScanning).Name("Business Microsoft Open File After Scanning");
			Map(m => m.BusinessMicrosoftOpenDestinationFolder).Name("Business Microsoft Open Destination Folder");
			Map(m => m.BusinessMicrosoftSaveLocalFile).Name("Business Microsoft Save Local File");
			

			//OUTLOOK
			Map(m => m.BusinessOutlookOpenFileAfterScanning).Name("Business Outlook Open File After Scanning");
			Map(m => m.BusinessOutlookOpenDestinationFolder).Name("Business Outlook Open Destination Folder");
			Map(m => m.BusinessOutlookSaveLocalFile).Name("Business Outlook Save Local File");
			

			//GOOGLE
			Map(m => m.BusinessGoogleOpenFileAfterScanning).Name("Business Google Open File After Scanning");
			Map(m => m.BusinessGoogleOpenDestinationFolder).Name("Business Google Open Destination Folder");
			// Any property added to ProfileSettingModal is neither read nor written by this map
			// until a line like these is added for it.
			Map(m => m.BusinessGoogleSaveLocalFile).Name("Business Google Save Local File");
			
		}
	}
}
