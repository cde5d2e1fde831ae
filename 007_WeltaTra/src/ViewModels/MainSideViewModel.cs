/*
 * Drives the sidebar menu. Six commands, one per menu entry, each check that their parameter is a
 * MAUI Border and then call GoToMenu with that entry's menu value. GoToMenu asks
 * MainPageViewModel.CurrentInstance to switch the view. For each of the six known menus it then
 * sets that entry's icon to its active image and resets the other five, raising PropertyChanged
 * for all six. For Search, Contacts and ID it also toggles collection-view data through
 * ActionSingleton and reloads the target view, and Settings triggers a password update. The
 * constructor subscribes GoToMenu to the shared NavigateMenuFromSideBarAction, so invoking that
 * action runs the same path as a tap.
 */
using WeltaTra.Constants;
using WeltaTra.Core;
using WeltaTra.Views.Popups;
using System.ComponentModel;
using System.Windows.Input;

namespace WeltaTra.ViewModels;

public class MainSideViewModel : INotifyPropertyChanged
{
    #region Menu Images
    /// <summary>
    /// Every icon field starts on its inactive image, so no entry is highlighted until GoToMenu has
    /// run once.
    /// </summary>
    private string _menuScanImageSource = MenuImage.MENU_SCAN;
    private string _menuSearchImageSource = MenuImage.MENU_SEARCH;
    private string _menuSettingsImageSource = MenuImage.MENU_SETTINGS;
    private string _menuContactsImageSource = MenuImage.MENU_CONTACTS;
    private string _menuIDImageSource = MenuImage.MENU_ID;
    private string _menuHelpImageSource = MenuImage.MENU_HELP;

    /// <summary>
    /// The icon setters raise PropertyChanged even when the value is unchanged, so each GoToMenu
    /// call for a known menu notifies all six image bindings.
    /// </summary>
    public string MenuScanImageSource
    {
        get => _menuScanImageSource;
        set { _menuScanImageSource = value; OnPropertyChanged(nameof(MenuScanImageSource)); }
    }
    public string MenuSearchImageSource
    {
        get => _menuSearchImageSource;
        set { _menuSearchImageSource = value; OnPropertyChanged(nameof(MenuSearchImageSource)); }
    }
    public string MenuSettingsImageSource
    {
        get => _menuSettingsImageSource;
        set { _menuSettingsImageSource = value; OnPropertyChanged(nameof(MenuSettingsImageSource)); }
    }
    public string MenuContactsImageSource
    {
        get => _menuContactsImageSource;
        set { _menuContactsImageSource = value; OnPropertyChanged(nameof(MenuContactsImageSource)); }
    }
    public string MenuIdImageSource
    {
        get => _menuIDImageSource;
        set { _menuIDImageSource = value; OnPropertyChanged(nameof(MenuIdImageSource)); }
    }
    public string MenuHelpImageSource
    {
        get => _menuHelpImageSource;
        set { _menuHelpImageSource = value; OnPropertyChanged(nameof(MenuHelpImageSource)); }
    }
    #endregion
    public MainSideViewModel()
    {
        // Any code that invokes NavigateMenuFromSideBarAction with a menu value gets the same
        // navigation, icon and reload behaviour as the matching sidebar command.
        ActionSingleton.Instance.NavigateMenuFromSideBarAction += GoToMenu;                 
    }
    /// <summary>
    /// Each getter builds a new Command wrapping the matching private handler every time the
    /// property is read.
    /// </summary>
    public ICommand ScanMenuCommand => new Command(ScanMenu);
    public ICommand SearchsMenuCommand => new Command(SearchMenu);
    public ICommand SettingsMenuCommand => new Command(SettingsMenu);
    public ICommand ContactsMenuCommand => new Command(ContactsMenu);
    public ICommand IdMenuCommand => new Command(IDMenu);
    public ICommand HelpMenuCommand => new Command(HelpMenu);
    /// <summary>
    /// The icons follow the menu value that NavigateView returns, not the one that was requested,
    /// so the sidebar highlights whatever menu the main page reports it switched to. For example,
    /// if a Contacts request comes back as Contacts, only MenuContactsImageSource becomes
    /// MENU_ACTIVE_CONTACTS and the other five get their inactive images.
    /// </summary>
    private void GoToMenu(Constants.NavigationMenu navigationMenu)
    {
        var selectedMenu = MainPageViewModel.CurrentInstance.NavigateView(navigationMenu);
        switch (selectedMenu)
        {
            // Scan and Help only swap icons; they toggle no collection views and call no reload
            // actions.
            case NavigationMenu.Scan:
                MenuScanImageSource = MenuImage.MENU_ACTIVE_SCAN;
                MenuSearchImageSource = MenuImage.MENU_SEARCH;
                MenuSettingsImageSource = MenuImage.MENU_SETTINGS;
                MenuContactsImageSource = MenuImage.MENU_CONTACTS;
                MenuIdImageSource = MenuImage.MENU_ID;
                MenuHelpImageSource = MenuImage.MENU_HELP;
                break;
            case NavigationMenu.Search:
                MenuScanImageSource = MenuImage.MENU_SCAN;
                MenuSearchImageSource = MenuImage.MENU_ACTIVE_SEARCH;
                MenuSettingsImageSource = MenuImage.MENU_SETTINGS;
                MenuContactsImageSource = MenuImage.MENU_CONTACTS;
                MenuIdImageSource = MenuImage.MENU_ID;
                MenuHelpImageSource = MenuImage.MENU_HELP;
                // The order is: switch off the Contacts and ID collection views, reload the Search
                // view, then switch Search on, so the reload happens before Search's data is
                // enabled. Every action is invoked with ?., so an action with no subscribers is
                // skipped.
                ActionSingleton.Instance.UpdateCollectionViewDataAction?.Invoke(NavigationMenu.Contacts, false);
                ActionSingleton.Instance.UpdateCollectionViewDataAction?.Invoke(NavigationMenu.ID, false);
                ActionSingleton.Instance.ReloadSearchView?.Invoke();
                ActionSingleton.Instance.UpdateCollectionViewDataAction?.Invoke(NavigationMenu.Search, true);
                break;
            case NavigationMenu.Settings:
                MenuScanImageSource = MenuImage.MENU_SCAN;
                MenuSearchImageSource = MenuImage.MENU_SEARCH;
                MenuSettingsImageSource = MenuImage.MENU_ACTIVE_SETTINGS;
                MenuContactsImageSource = MenuImage.MENU_CONTACTS;
                MenuIdImageSource = MenuImage.MENU_ID;
                MenuHelpImageSource = MenuImage.MENU_HELP;
                // Settings only asks the UpdatePasswordAction listeners to refresh; it leaves the
                // collection views as they are.
                ActionSingleton.Instance.UpdatePasswordAction?.Invoke();
                break;
            case NavigationMenu.Contacts:
                MenuScanImageSource = MenuImage.MENU_SCAN;
                MenuSearchImageSource = MenuImage.MENU_SEARCH;
                MenuSettingsImageSource = MenuImage.MENU_SETTINGS;
                MenuContactsImageSource = MenuImage.MENU_ACTIVE_CONTACTS;
                MenuIdImageSource = MenuImage.MENU_ID;
                MenuHelpImageSource = MenuImage.MENU_HELP;
                // Same sequence as Search with the roles swapped: Search and ID off, Contacts
                // reloaded, then Contacts on.
                ActionSingleton.Instance.UpdateCollectionViewDataAction?.Invoke(NavigationMenu.Search, false);
                ActionSingleton.Instance.UpdateCollectionViewDataAction?.Invoke(NavigationMenu.ID, false);
                ActionSingleton.Instance.ReloadContactsView?.Invoke();
                ActionSingleton.Instance.UpdateCollectionViewDataAction?.Invoke(NavigationMenu.Contacts, true);
                break;
            case NavigationMenu.ID:
                MenuScanImageSource = MenuImage.MENU_SCAN;
                MenuSearchImageSource = MenuImage.MENU_SEARCH;
                MenuSettingsImageSource = MenuImage.MENU_SETTINGS;
                MenuContactsImageSource = MenuImage.MENU_CONTACTS;
                MenuIdImageSource = MenuImage.MENU_ACTIVE_ID;
                MenuHelpImageSource = MenuImage.MENU_HELP;
                // Same sequence again for ID: Search and Contacts off, ID reloaded, then ID on.
                ActionSingleton.Instance.UpdateCollectionViewDataAction?.Invoke(NavigationMenu.Search, false);
                ActionSingleton.Instance.UpdateCollectionViewDataAction?.Invoke(NavigationMenu.Contacts, false);
                ActionSingleton.Instance.ReloadIDView?.Invoke();
                ActionSingleton.Instance.UpdateCollectionViewDataAction?.Invoke(NavigationMenu.ID, true);
                break;
            case NavigationMenu.Help:
                MenuScanImageSource = MenuImage.MENU_SCAN;
                MenuSearchImageSource = MenuImage.MENU_SEARCH;
                MenuSettingsImageSource = MenuImage.MENU_SETTINGS;
                MenuContactsImageSource = MenuImage.MENU_CONTACTS;
                MenuIdImageSource = MenuImage.MENU_ID;
                MenuHelpImageSource = MenuImage.MENU_ACTIVE_HELP;
                break;
            // A value outside the six handled menus leaves all icons and view states unchanged,
            // although NavigateView has already been called by then.
            default:
                break;
        }
    }
    protected virtual void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    private void ScanMenu(object parameter)
    {
        try
        {
            // The handler navigates only when the command parameter is a MAUI Border; null or any
            // other type returns without doing anything.
            if (parameter is not Microsoft.Maui.Controls.Border menuBorder) return;
            GoToMenu(NavigationMenu.Scan);
        }
        catch (Exception ex)
        {
            // Exceptions from NavigateView or from any listener that GoToMenu invokes are logged
            // and swallowed here. This can leave some icons updated and others not, but the
            // exception does not propagate out of the command.
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }
    private void SearchMenu(object parameter)
    {
        try
        {
            // Same Border guard as ScanMenu, leading to the Search branch of GoToMenu.
            if (parameter is not Microsoft.Maui.Controls.Border menuBorder) return;
            GoToMenu(NavigationMenu.Search);
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }
    private void SettingsMenu(object parameter)
    {
        try
        {
            // Same Border guard, leading to the Settings branch and its password update.
            if (parameter is not Microsoft.Maui.Controls.Border menuBorder) return;
            GoToMenu(NavigationMenu.Settings);
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }
    private void ContactsMenu(object parameter)
    {
        try
        {
            // Same Border guard, leading to the Contacts branch.
            if (parameter is not Microsoft.Maui.Controls.Border menuBorder) return;
            GoToMenu(NavigationMenu.Contacts);
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }
    private void IDMenu(object parameter)
    {
        try
        {
            // Same Border guard, leading to the ID branch.
            if (parameter is not Microsoft.Maui.Controls.Border menuBorder) return;
            GoToMenu(NavigationMenu.ID);
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }
    private void HelpMenu(object parameter)
    {
        try
        {
            // Same Border guard, leading to the Help branch, which only swaps icons.
            if (parameter is not Microsoft.Maui.Controls.Border menuBorder) return;
            GoToMenu(NavigationMenu.Help);
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }
    public event PropertyChangedEventHandler? PropertyChanged;
}
