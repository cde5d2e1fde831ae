using System.Text.Json.Serialization;

namespace RalbeNor.Models;

/// <summary>
/// The contact the model answers with; property names are the JSON keys the prompt asks for.
/// </summary>
public class BizCardContactAI
{
    [JsonPropertyName("fullName")] public string FullName { get; set; }
    [JsonPropertyName("position")] public string Title { get; set; }
    [JsonPropertyName("department")] public string Notes { get; set; }
    [JsonPropertyName("email")] public string Email { get; set; }
    [JsonPropertyName("workPhone")] public string Phone { get; set; }
    [JsonPropertyName("mobilePhone")] public string Mobile { get; set; }
    [JsonPropertyName("companyName")] public string Company { get; set; }
    [JsonPropertyName("companyWebsite")] public string Website { get; set; }
    [JsonPropertyName("address")] public string FullAddress { get; set; }
    /// <summary>
    /// The prompt has no fax field, so this stays empty.
    /// </summary>
    [JsonIgnore] public string Fax { get; set; } = "";

    // The first word of fullName is the first name, the rest the last name.
    private string[] NameParts => (FullName ?? "").Split(' ', 2, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
    [JsonIgnore] public string FirstName => NameParts.Length > 0 ? NameParts[0] : "";
    [JsonIgnore] public string LastName => NameParts.Length > 1 ? NameParts[1] : "";
}
