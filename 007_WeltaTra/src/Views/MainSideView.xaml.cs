/*
 * Side menu view that binds a new view model, fills its labels from the language resources, and
 * shows or hides the ID and contacts menu frames when the shared action singleton raises the
 * matching actions. The static UIEnabled enables or disables the most recently constructed
 * instance.
 */
using WeltaTra.Core;
using WeltaTra.ViewModels;

namespace WeltaTra.Views
{
    public partial class MainSideView : ContentView
    {
        /// <summary>
        /// Set by each constructor call, so with several views only the last one responds to
        /// UIEnabled; before any construction it is null.
        /// </summary>
        private static MainSideView _instance;
        public MainSideView()
        {
            _instance = this;
            InitializeComponent();
            BindingContext = new MainSideViewModel();
            Init();
            ActionSingleton.Instance.UpdateIdCardMenuVisiblityAction += UpdateIdCardMenuVisiblity;
            ActionSingleton.Instance.UpdateBizCardMenuVisiblityAction += UpdateBizCardMenuVisiblity;
        }
        public static void UIEnabled(bool isEnabled)
        {
            _instance.IsEnabled = isEnabled;
        }

        private void Init()
        {
            lblScan.Text = LanguageResourceManager.LBL_SCAN;
            lblSettings.Text = LanguageResourceManager.LBL_SETTINGS;
            lblSearch.Text = LanguageResourceManager.LBL_SEARCH;
            lblHelp.Text = LanguageResourceManager.LBL_HELP;
            lblContacts.Text = LanguageResourceManager.LBL_CONTACTS;
            lblId.Text = LanguageResourceManager.LBL_ID;
        }

        /// <summary>
        /// True shows the ID menu frame and false hides it.
        /// </summary>
        private void UpdateIdCardMenuVisiblity(bool obj)
        {
            frameIdMenu.IsVisible = obj;
        }

        private void UpdateBizCardMenuVisiblity(bool obj)
        {
            frameContactsMenu.IsVisible = obj;
        }
    }
}
