namespace RalbeNor;

/// <summary>
/// CardParser's result; a field it could not find stays null.
/// </summary>
public class ParsedCard
{
    public string RawText { get; set; }
    public string FullName { get; set; }
    public string Title { get; set; }
    public string Company { get; set; }
    public string Email { get; set; }
    public string Phone { get; set; }
    public string Website { get; set; }
}
