/*
 * Holds the credentials and connection details of an OAuth-style session. Properties marked with
 * JsonPropertyName map to snake_case JSON keys such as access_token; the rest use the serializer's
 * default naming.
 */
using System;
using System.Text.Json.Serialization;

namespace WeltaTra.Models
{
	
    public class AccessCodes
    {
        /// <summary>
        /// The JSON key id binds to ProfileId, so the property name differs from the key.
        /// </summary>
        [JsonPropertyName("id")]
        public string ProfileId { get; set; }

        [JsonPropertyName("instance_url")]
        public string InstanceUrl { get; set; }

        [JsonPropertyName("signature")]
        public string Signature { get; set; }

		/// <summary>
		/// IssuedAt is kept as a string, so deserialization does no date parsing on it.
		/// </summary>
		[JsonPropertyName("issued_at")]
		public string IssuedAt { get; set; }
        
        [JsonPropertyName("access_token")]
        public string AccessToken { get; set; }

        public string RealmId { get; set; }
        public string RefreshToken { get; set; }
        public DateTime RefreshTokenExpiryTime { get; set; }

        public string AuthCode { get; set; }
        public string OAuthToken { get; set; }
        public string OAuthVerifier { get; set; }
        public bool ServiceAuthorizationSuccess { get; set; }
        /// <summary>
        /// The DateTime expiry fields carry no time zone rule, so compare them consistently.
        /// </summary>
        public DateTime AccessTokenExpiryTime { get; set; }
        public string ServiceResourceId { get; set; }
        public string ServiceEndPointUri { get; set; }

        [JsonPropertyName("token_type")]
		public string TokenType { get; set; }

		public string SubDomain { get; set; }

        public string Apicp { get; set; }

        public string Appcp { get; set; }
    }
}
