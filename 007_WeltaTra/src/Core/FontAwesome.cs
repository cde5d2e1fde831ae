namespace WeltaTra.Core
{
    /// <summary>
    /// The icon font's family name that XAML names (the font file is not shipped: MAUI only names it).
    /// </summary>
    public static class FontAwesome
    {
        public const string FamilyRegular = "FontAwesomeRegular";
    }
}
