namespace WeltaTra.Constants;

/// <summary>
/// The names of the five built-in print templates, in the order the database seeds them (the analytics count them as
/// PrintTemplate1 to PrintTemplate5).
/// </summary>
public static class Template
{
    public const string STANDARD = "Visitor Badge";
    public const string WITH_IMAGE = "Address Label";
    public const string LANDSCAPE = "Wristband";
    public const string LARGE_CARD = "Event Badge";
    public const string AGE_BADGE = "Conference Badge";
}
