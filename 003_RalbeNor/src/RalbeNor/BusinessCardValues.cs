namespace RalbeNor;

/// <summary>
/// One card's fields as read by BusinessCardReader; a field whose label never appears stays "".
/// </summary>
public class BusinessCardValues
{
    public string Address = "";
    public string Name = "";
    public string FirstName = "";
    public string LastName = "";
    public string Title = "";
    public string Company = "";
    public string OfficePhone = "";
    public string FaxPhone = "";
    public string CellPhone = "";
    public string Email = "";
    public string URL = "";
    public string Notes = "";
}
