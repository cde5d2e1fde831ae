/*
 * A mutable holder for one token record: access and refresh tokens, a secret, expirations, and the
 * profile id and scan type it belongs to. Each property reads and writes its backing field
 * directly, with no checks.
 */
using System;

namespace WeltaTra.Constants
{
    public class TokenInfo
    {
        String id;
        String accessToken;
        String refreshToken;
        String accessTokenSecret;
        /// <summary>
        /// The access expiry is nullable but the refresh expiry is not, so an unset refresh expiry
        /// reads as DateTime.MinValue rather than null.
        /// </summary>
        DateTime? accessTokenExpiration;
        DateTime refreshTokenExpiration;
        int profileId;
        int scanType;

        public string Id { get => id; set => id = value; }
        public string AccessToken { get => accessToken; set => accessToken = value; }
        public string RefreshToken { get => refreshToken; set => refreshToken = value; }
        public string AccessTokenSecret { get => accessTokenSecret; set => accessTokenSecret = value; }
        public DateTime? AccessTokenExpiration { get => accessTokenExpiration; set => accessTokenExpiration = value; }
        public DateTime RefreshTokenExpiration { get => refreshTokenExpiration; set => refreshTokenExpiration = value; }
        public int ProfileId { get => profileId; set => profileId = value; }
        public int ScanType { get => scanType; set => scanType = value; }
    }
}
