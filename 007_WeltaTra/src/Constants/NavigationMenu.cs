namespace WeltaTra.Constants
{
    /// <summary>The screens the side menu switches between.</summary>
    public enum NavigationMenu { None, Scan, Search, Settings, Contacts, ID, Help }
}
