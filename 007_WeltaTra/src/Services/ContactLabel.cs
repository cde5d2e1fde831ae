/*
 * Holds the data shapes for reading a JSON contact-group list with System.Text.Json: a response
 * wrapping the groups, each group with its identifiers, names and member count.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace WeltaTra.Services
{
    public class ContactLabelResponse
    {
        /// <summary>
        /// Stays null when the JSON has no "contactGroups" key, so check for null before iterating.
        /// </summary>
        [JsonPropertyName("contactGroups")]
        public List<ContactLabel> ContactGroups { get; set; }
    }

    public class ContactLabel
    {
        [JsonPropertyName("resourceName")]
        public string ResourceName { get; set; }

        [JsonPropertyName("etag")]
        public string ETag { get; set; }

        [JsonPropertyName("name")]
        public string Name { get; set; }

        [JsonPropertyName("formattedName")]
        public string FormattedName { get; set; }

        /// <summary>
        /// An absent "memberCount" leaves this at 0.
        /// </summary>
        [JsonPropertyName("memberCount")]
        public int MemberCount { get; set; }

        [Newtonsoft.Json.JsonProperty("groupType")]
        public virtual string GroupType { get; set; }
    }
}
