namespace WeltaTra.Services
{
    public static class CustomDriveService
    {
        /// <summary>
        /// The cloud drives WebAuthService signs in to; the name is the type string callers pass.
        /// </summary>
        public enum AuthType { Dropbox }
    }
}
