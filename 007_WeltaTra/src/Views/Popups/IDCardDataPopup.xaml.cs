/*
 * Shows a popup of checkboxes that toggle the flags of an IDHeaderVisibility object, loading and
 * saving those flags as a JSON system setting stored under RegexConstants.VisibilitySettings. The
 * constructor fills the localized label texts and, when a setting is stored, deserializes it and
 * ticks the matching checkboxes. Apply copies the checkboxes back into the same object, publishes
 * it through GlobalSettings, writes it back as JSON and closes the popup. Close shuts the popup
 * without saving. The viibilitySettings field is the state shared by the load and save steps.
 */
using System;
using System.Text.Json;
using System.Threading.Tasks;

using LanreviaLogHandler;
using QualaNor;

using CommunityToolkit.Maui.Views;

using WeltaTra.Constants;
using WeltaTra.Core;
using WeltaTra.Models;

namespace WeltaTra.Views.Popups;

public partial class IDCardDataPopup : Popup<object>
{
	private int profileId;
	/// <summary>
	/// Starts as a default instance so Apply has an object to fill even when no setting was ever
	/// stored. Loading may replace it with null if the stored JSON is the literal null, and then
	/// Apply stores nothing.
	/// </summary>
	private IDHeaderVisibility? viibilitySettings = new IDHeaderVisibility();

	/// <summary>
	/// Initializes a new instance of the <see cref="IDCardDataPopup" /> class.
	/// </summary>
	public IDCardDataPopup(int profileId)
	{
		this.InitializeComponent();

		this.profileId = profileId;
		// Waits for loading to finish, so the labels and checkboxes are set before the constructor
		// returns.
		Task.Run(this.loadDataAsync).GetAwaiter().GetResult();
    }

	/// <summary>
	/// Load popup data.
	/// </summary>
	/// <returns>Task of load popup data.</returns>
	private async Task loadDataAsync()
	{
		// Any exception, such as a JsonException from malformed stored text, is logged. The labels
		// and checkboxes set before it keep their values, and the rest keep their XAML states.
		try
		{
			this.lblSettingMenu.Text = LanguageResourceManager.LBL_CARD_DATA;
			this.lblTitle.Text = LanguageResourceManager.MSG_CARD_CAPTURE + ".";
			this.lblFirstName.Text = LanguageResourceManager.LBL_FIRST_NAME + ":";
			this.lblLastName.Text = LanguageResourceManager.LBL_LAST_NAME + ":";
			this.lblDOB.Text = LanguageResourceManager.LBL_DOB;
			this.lblAddress.Text = LanguageResourceManager.LBL_ADDRESS;
			this.lblCity.Text = LanguageResourceManager.LBL_CITY;
			this.lblState.Text = LanguageResourceManager.LBL_STATE;
			this.lblZip.Text = LanguageResourceManager.LBL_ZIP;
			this.lblLIC.Text = LanguageResourceManager.LBL_LIC;
			this.lblExpiration.Text = LanguageResourceManager.LBL_EXPIRATION;
			this.lblPortrait.Text = LanguageResourceManager.LBL_PORTRAIT;
			this.lblSex.Text = LanguageResourceManager.LBL_SEX;
			this.lblHeight.Text = LanguageResourceManager.LBL_HEIGHT;

			this.lblWeight.Text = LanguageResourceManager.LBL_WEIGHT;
			this.lblEyes.Text = LanguageResourceManager.LBL_EYES;
			this.lblClass.Text = LanguageResourceManager.LBL_CLASS;
			this.lblClassEnd.Text = LanguageResourceManager.LBL_CLASS_END;
			this.lblRest.Text = LanguageResourceManager.LBL_REST;
			this.lblIss.Text = LanguageResourceManager.LBL_ISS;
			this.lblDD.Text = LanguageResourceManager.LBL_DD;
			this.lblFullIDImage.Text = LanguageResourceManager.LBL_FULL_ID_IMAGE;

			this.btnSave.Text = LanguageResourceManager.LBL_APPLY;

			// A missing setting becomes an empty string, so the check below skips deserializing
			// and the checkboxes keep their XAML-defined states.
			string setting = DatabaseUtility.GetSystemSettings(RegexConstants.VisibilitySettings) ?? string.Empty;

			if (!string.IsNullOrWhiteSpace(setting))
			{
				this.viibilitySettings = JsonSerializer.Deserialize<IDHeaderVisibility>(setting);

				if (this.viibilitySettings != null)
				{
					// Each flag goes to the checkbox of the same name. Portrait is the one
					// exception: it goes to chkPortaint.
					this.chkFirstName.IsChecked = this.viibilitySettings.FirstName;
					this.chkLastName.IsChecked = this.viibilitySettings.LastName;
					this.chkDOB.IsChecked = this.viibilitySettings.DOB;
					this.chkAddress.IsChecked = this.viibilitySettings.Address;
					this.chkCity.IsChecked = this.viibilitySettings.City;
					this.chkState.IsChecked = this.viibilitySettings.State;
					this.chkZip.IsChecked = this.viibilitySettings.Zip;
					this.chkLIC.IsChecked = this.viibilitySettings.LIC;
					this.chkExpiration.IsChecked = this.viibilitySettings.Expiration;
					this.chkPortaint.IsChecked = this.viibilitySettings.Portrait;
					this.chkSex.IsChecked = this.viibilitySettings.Sex;
					this.chkHeight.IsChecked = this.viibilitySettings.Height;
					this.chkWeight.IsChecked = this.viibilitySettings.Weight;
					this.chkEyes.IsChecked = this.viibilitySettings.Eyes;
					this.chkClass.IsChecked = this.viibilitySettings.Class;
					this.chkClassEnd.IsChecked = this.viibilitySettings.ClassEnd;
					this.chkRest.IsChecked = this.viibilitySettings.Rest;
					this.chkIss.IsChecked = this.viibilitySettings.Iss;
					this.chkDD.IsChecked = this.viibilitySettings.DD;
					this.chkFullIDImage.IsChecked = this.viibilitySettings.FullIDImage;
				}
			}
		}
		catch (Exception e)
		{
			LogHandler.LogError(e);
		}
	}

	#region Event Handlers
	/// <summary>
	/// Close button click event handler.
	/// </summary>
	/// <param name="sender">The event sender.</param>
	/// <param name="e">The event arguments.</param>
	private void btnClose_Clicked(object sender, EventArgs e)
	{
		// The close task is discarded, so the handler returns at once and nothing is saved.
		_ = this.CloseAsync();
	}

	/// <summary>
	/// Apply settings button click event handler.
	/// </summary>
	/// <param name="sender">The event sender.</param>
	/// <param name="e">The event arguments.</param>
	private void btnSave_Clicked(object sender, EventArgs e)
	{
		// Saving runs synchronously before closing. Save logs and swallows its own errors, so the
		// popup closes even when saving failed.
		this.saveIDHeaderVisibilitySetting();
		_ = this.CloseAsync();
	}

	/// <summary>
	/// Save visibility setting for header part.
	/// </summary>
	private void saveIDHeaderVisibilitySetting()
	{
		try
		{
			// When the field is null, nothing is published or stored. The popup still closes.
			if (this.viibilitySettings != null)
			{
				this.viibilitySettings.FirstName = this.chkFirstName.IsChecked;
				this.viibilitySettings.LastName = this.chkLastName.IsChecked;
				this.viibilitySettings.DOB = this.chkDOB.IsChecked;
				this.viibilitySettings.Address = this.chkAddress.IsChecked;
				this.viibilitySettings.City = this.chkCity.IsChecked;
				this.viibilitySettings.State = this.chkState.IsChecked;
				this.viibilitySettings.Zip = this.chkZip.IsChecked;
				this.viibilitySettings.LIC = this.chkLIC.IsChecked;
				this.viibilitySettings.Expiration = this.chkExpiration.IsChecked;
				this.viibilitySettings.Portrait = this.chkPortaint.IsChecked;
				this.viibilitySettings.Sex = this.chkSex.IsChecked;
				this.viibilitySettings.Height = this.chkHeight.IsChecked;
				this.viibilitySettings.Weight = this.chkWeight.IsChecked;
				this.viibilitySettings.Eyes = this.chkEyes.IsChecked;
				this.viibilitySettings.Class = this.chkClass.IsChecked;
				this.viibilitySettings.ClassEnd = this.chkClassEnd.IsChecked;
				this.viibilitySettings.Rest = this.chkRest.IsChecked;
				this.viibilitySettings.Iss = this.chkIss.IsChecked;
				this.viibilitySettings.DD = this.chkDD.IsChecked;
				this.viibilitySettings.FullIDImage = this.chkFullIDImage.IsChecked;
				// The same instance is published and then serialized, so code that reads
				// GlobalSettings sees the applied flags before the database write happens.
				GlobalSettings.IDHeaderVisibilitySettings = this.viibilitySettings;
				string jsonString = JsonSerializer.Serialize(this.viibilitySettings);
				DatabaseUtility.SetSystemSettings(RegexConstants.VisibilitySettings, jsonString);
			}
		}
		catch (Exception e)
		{
			// If serializing or writing fails after the assignment above, GlobalSettings already
			// holds the new flags while the stored setting keeps its old JSON.
			LogHandler.LogError(e);
		}
	}
	#endregion
}
