/*
 * Saves the edits made in the popup to the current business card, then refreshes every card
 * elsewhere in the app and closes the popup. The entry texts are copied into the current card's
 * contact model. Each non-null card then gets its search index entry rewritten and is passed to
 * the shared update action. If the active profile's destination matches and a Zapier identifier is
 * stored, the same texts go to Zapier. Newly created scanned cards may then be saved through
 * SaveContact before the popup closes.
 */
using ZalteTor;
using LanreviaLogHandler;
using WeltaTra.BindingConverters;
using WeltaTra.Constants;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Services;
using WeltaTra.Utilities;
using WeltaTra.ViewModels;
using PelneBex;
using QualaNor;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;

namespace WeltaTra.Views.Popups
{
    public partial class AddContactPopup : Popup
    {
        /// <summary>
        /// This is async void, so callers cannot await it or see its errors; every failure ends in
        /// the catch below. languageIndex is used only for the Zapier profile-setting lookup.
        /// </summary>
        private async void AddToContactClicked(int languageIndex)
        {
            try
            {
                // An out-of-range CurrentIndex throws and is only logged. A null contact model
                // skips all later work, so the popup stays open.
                var contact = Cards[CurrentIndex].BizCardContactModel;
                if (contact != null)
                {
                    // The Zapier payload below reads the same entries again, so any change to
                    // which entry feeds which field must be made in both places.
                    contact.FirstName = FirstNameEntry.Text;
                    contact.Company = CompanyEntry.Text;
                    contact.Notes = SocialEditor.Text;
                    contact.Website = WebsiteEntry.Text;
                    contact.LastName = LastNameEntry.Text;
                    contact.Fax = MobileEntry.Text;
                    contact.MobilePhone = PhoneEntry.Text;
                    contact.Title = TitleEntry.Text;
                    contact.OfficePhone = EmailEntry.Text;
                    contact.Address = NotesEditor.Text;
                    contact.Email = AddressEntry.Text;
                    // The loop covers every card, not just the edited one, so each card's index
                    // entry and update notification is refreshed.
                    foreach (var item in Cards)
                    {
                        if (item != null)
                        {
                            // Missing models or fields become empty strings. CreatedDate converts
                            // the stored timestamp string to ticks, passing an empty string when
                            // it is absent.
                            var searchModelBizCardContact = new SearchModelBizCardContact
                            {
                                PathFront = item?.BizCardContactModel?.PathFront ?? string.Empty,
                                PathBack = item?.BizCardContactModel?.PathBack ?? string.Empty,
                                FirstName = item?.BizCardContactModel?.FirstName ?? string.Empty,
                                LastName = item?.BizCardContactModel?.LastName ?? string.Empty,
                                Address = item?.BizCardContactModel?.Address ?? string.Empty,
                                MobilePhone = item?.BizCardContactModel?.MobilePhone ?? string.Empty,
                                OfficePhone = item?.BizCardContactModel?.OfficePhone ?? string.Empty,
                                Company = item?.BizCardContactModel?.Company ?? string.Empty,
                                Email = item?.BizCardContactModel?.Email ?? string.Empty,
                                Fax = item?.BizCardContactModel?.Fax ?? string.Empty,
                                Notes = item?.BizCardContactModel?.Notes ?? string.Empty,
                                Website = item?.BizCardContactModel?.Website ?? string.Empty,
                                Title = item?.BizCardContactModel?.Title ?? string.Empty,
                                Id = item?.BizCardContactModel?.Id ?? string.Empty,
                                CreatedDate = GlobalUtility.GetTickValueFromDateTime(item?.BizCardContactModel?.CreatedTimeStamp ?? string.Empty)
                            };
                            SearchUtility.UpdateBizCardIndexFile(searchModelBizCardContact);
                            // Cards without a contact model still get an index entry but no
                            // notification. The action is skipped if nothing has subscribed.
                            if (item.BizCardContactModel != null)
                                ActionSingleton.Instance.UpdateContactAction?.Invoke(item.BizCardContactModel);
                        }
                    }
                    if (GlobalSettings.ActiveProfile.Destination == 7)
                    {
                        var zapierId = DatabaseUtility.GetProfileSettings(ZapierIdentifier.ScanBusinessCard, languageIndex);
                        if (!string.IsNullOrWhiteSpace(zapierId))
                        {
                            // Each call builds a new card id from the OCR prefix plus a fresh
                            // GUID, so saving the same card twice sends two different ids.
                            string cardId = Guid.NewGuid().ToString();
                            BusinessCardData BizCardData = new BusinessCardData()
                            {
                                CardId = $"{ScanViewModel.ZapierCardidOcr}{cardId}",
                                FirstName = FirstNameEntry.Text,
                                LastName = LastNameEntry.Text,
                                Title = TitleEntry.Text,
                                Company = CompanyEntry.Text,
                                Address = NotesEditor.Text,
                                Email = AddressEntry.Text,
                                OfficePhone = EmailEntry.Text,
                                MobilePhone = PhoneEntry.Text,
                                Fax = MobileEntry.Text,
                                Website = WebsiteEntry.Text,
                                Notes = SocialEditor.Text
                            };

                            // The send is awaited first, so if it throws, the usage counter is not
                            // updated and the popup is not closed.
                            await ZapierService.Instance.SendBusinessCardData(zapierId, BizCardData);
                            GlobalSettings.ZohoService.UpdateZapierData(zapierBusinessCardWebhookUsed: 1);
                        }
                    }
                    if (OperationType == CRUDType.Create)
                    {
                        // If the setting is missing or not a valid boolean, the follow-up defaults
                        // to on.
                        bool showFollowUp = bool.TryParse(DatabaseUtility.GetSystemSettings(StringResources.Lookup(9886)), out bool settingValue) ? settingValue : true;
                        if (showFollowUp && BizCardOperationType == BizCardOperationType.Scan)
                        {
                            // Only scans that created a new card reach SaveContact; edits and
                            // non-scan sources skip it.
                            SaveContact();
                        }
                    }
                    // The close task is discarded, so any failure while closing is not caught
                    // here.
                    _ = CloseAsync();
                }
            }
            catch (Exception ex)
            {
                // Any earlier exception lands here after logging, and the popup stays open.
                LogHandler.LogError(ex);
            }
        }
    }
}
