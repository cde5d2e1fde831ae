/*
 * Holds one shared set of callback slots, so one part of the app can call behaviour that another
 * part has registered without either holding a reference to the other. The static field creates a
 * single instance eagerly, and callers reach it through Instance. Handlers are installed by
 * assigning delegates to its fields and properties, and other code invokes them. The constructor
 * gives many slots empty bodies, so invoking them before any handler is assigned does nothing. The
 * remaining slots start as null.
 */
using WeltaTra.Constants;
using WeltaTra.Models;
using SkiaSharp;
using System.Collections.Concurrent;
using static System.Collections.Specialized.BitVector32;
using Constants = WeltaTra.Constants.Constants;

namespace WeltaTra.Core
{
    public sealed class ActionSingleton
    {
        /// <summary>
        /// Created once when the type is initialized, so every read of Instance returns this same
        /// object and sees the same assigned delegates.
        /// </summary>
        private static readonly ActionSingleton instance = new ActionSingleton();
        public static ActionSingleton Instance => instance;

        /// <summary>
        /// The constructor is public, so an instance built separately gets its own delegate slots,
        /// and handlers assigned on it are not visible through Instance.
        /// </summary>
        public ActionSingleton()
        {
            CloseDestinationSettingsPopupAction = () => { };
            RefreshProfile = () => { };
            UpdateProfileSettingDataAction = () => { };
            UpdateProfilePickerAction = () => { };
            AddContactAction = (contact) => { };
            UpdateContactAction = (contact) => { };
            DeleteContactAction = (contact) => { };
            ReloadSearchView = () => { };
            ReloadContactsView = () => { };
            ReloadIDView = () => { };
            UpdateCloudInformatonAction = (index, value) => { };
            UpdatePasswordAction = () => { };
            UpdateIdCardMenuVisiblityAction = (isVisible) => { };
            UpdateBizCardMenuVisiblityAction = (isVisible) => { };
            ScannerStatusChangeAction = (isConnected) => { };
            AutoScanStatusChangeAction = (isEnabled) => { };
            // Returns an already completed task, so awaiting this default finishes at once instead
            // of throwing on a null delegate.
            ActivateLicenseKeyAction = (messageType, licenseType) => Task.CompletedTask;
            UpdateContactCollectionViewSliderThumbAction = (first, second) => { };
            UpdateIDCollectionViewSliderThumbAction = (first, second) => { };
            UpdateScanHistoryCollectionViewSliderThumbAction = (first, second) => { };
            UpdateCollectionViewDataAction = (menu, value) => { };
            UpdateAddIDCardPopupVisibilityAction = (isVisible, model, crudType, operationType) => { };
            ReconnectScannerAction = () => { };
            LoadSubNotificationAction = (rule) => { };
            CloseSubNotificationPopupAction = () => { };
            UpdateNotificationListItemAction = (rule, action) => { };
        }

        /// <summary>
        /// These three slots are properties, while most of the others are public fields. Assigning
        /// a slot with = replaces any earlier handler, and += chains another handler onto it.
        /// </summary>
        public Action<BizCardContactModel>? AddContactAction { get; set; }
        public Action<BizCardContactModel>? UpdateContactAction { get; set; }
        public Action<BizCardContactModel>? DeleteContactAction { get; set; }

        public Action? CloseDestinationSettingsPopupAction;
        public Action? RefreshProfile;
        public Action? UpdateProfileSettingDataAction;
        public Action? UpdateProfilePickerAction;
        public Action? ReloadSearchView;
        public Action? ReloadContactsView;
        public Action? ReloadIDView;
        public Action<int, String>? UpdateCloudInformatonAction;
        public Action? UpdatePasswordAction;
        public Action<bool>? UpdateIdCardMenuVisiblityAction;
        public Action<bool>? UpdateBizCardMenuVisiblityAction;
        public Action<bool>? ScannerStatusChangeAction;
        public Action<bool>? AutoScanStatusChangeAction;
        /// <summary>
        /// The constructor sets no default for this slot, so it stays null until something assigns
        /// it, and callers need a null-conditional invoke.
        /// </summary>
        public Func<List<SKBitmap>, Task>? AutoScanProcessAction;
        public Func<MessageType,BriveRen.LicenseType, Task>? ActivateLicenseKeyAction;
        public Action<bool, bool>? UpdateContactCollectionViewSliderThumbAction;
        public Action<bool, bool>? UpdateIDCollectionViewSliderThumbAction;
        public Action<bool, bool>? UpdateScanHistoryCollectionViewSliderThumbAction;
        public Action<NavigationMenu, bool>? UpdateCollectionViewDataAction;
        public Action<bool, IDCardPopupModel, CRUDType, BizCardOperationType>? UpdateAddIDCardPopupVisibilityAction;
        public Action? ReconnectScannerAction;
        public Action<RuleItem>? LoadSubNotificationAction;
        public Action? CloseSubNotificationPopupAction;
        /// <summary>
        /// From here to AddAIContactsAction, the constructor sets no defaults, so each of these
        /// slots can be null when invoked.
        /// </summary>
        public Action<bool>? ShowBusinessCardQueuePopupAction;
        public Action<int, double>? UpdateProgressAction { get; set; }
        public Action<bool>? ResetAllCardStatusAction;
        public Action? DiscardContactAction;
        public Action<BusinessCardQueue>? MoveCardToConfirmedListAction;
        public Action? ScanMoreForBusinessCardAction;
        public Action<BusinessCardQueue>? StartBusinessCardProcessAction;
        public Action<int>? GetProcessCountInAddBusinessCardAction;
        public Action<List<List<SKBitmap>>>? AddAIContactsAction;

        /// <summary>
        /// NavigateMenuFromSideBarAction and LicenseActivatedAction start as null.
        /// UpdateNotificationListItemAction starts as a no-op from the constructor.
        /// </summary>
        public Action<NavigationMenu>? NavigateMenuFromSideBarAction;
        public Action<bool>? LicenseActivatedAction;
        public Action<RuleItem, NotificationAction>? UpdateNotificationListItemAction;

    }
}
