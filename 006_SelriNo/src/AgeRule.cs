namespace SelriNo;

/// <summary>
/// A badge flag for holders younger than AgeThreshold. Stored as JSON: the property names are the
/// stored format.
/// </summary>
public class AgeRule
{
    public bool Enabled { get; set; }
    public int AgeThreshold { get; set; }
    public string HeaderText { get; set; } = "";
    public string BannerText { get; set; } = "";
}
