namespace WeltaTra.Models;

// System-settings keys ContactViewModel reads before sending contacts to a connected account.
public class SettingFieldData
{
    public const string OutlookExePath = nameof(OutlookExePath);
    // The stored Salesforce credential (SalesforceService.SALESFORCE_CLOUD_SETTINGS, read by FileUtility).
    public const string SalesforceTenant = nameof(BizCardAttributeType.SALESFORCE_INSTANCE_URL);
    // The stored Microsoft token (SettingsConstants.MicrosoftServiceToken, read by FileUtility).
    public const string AzureTenant = nameof(BizCardAttributeType.MICROSOFT_ACCESS_TOKEN);
    // The chosen Microsoft contact category (FileUtility reads it under MICROSOFT_FOLDER_NAME).
    public const string AzureCategory = nameof(BizCardAttributeType.MICROSOFT_FOLDER_NAME);
    // The chosen Google contact label (FileUtility reads it under GOOGLE_LABEL_NAME).
    public const string GDCategory = nameof(BizCardAttributeType.GOOGLE_LABEL_NAME);
}
