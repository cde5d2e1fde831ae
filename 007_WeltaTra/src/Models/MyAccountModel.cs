namespace WeltaTra.Models
{
    public class MyAccountModel
    {
        /// <summary>
        /// Account kinds as UpdateCloudInformatonAction's listeners number them (BusinessDestinationType).
        /// </summary>
        public static class CloudServiceType
        {
            public const int Microsoft = (int)BusinessDestinationType.Microsoft;
        }
    }
}
