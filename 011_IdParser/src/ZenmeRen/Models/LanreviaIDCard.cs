// Stands in for the ID-card scan licence service: activation is always refused, so the licence check stays in force.
namespace ZenmeRen.Models
{
    public static class LanreviaIDCard
    {
        public static string PdfPath { get; set; }

        public static bool IsLicensed => false;

        public static Task PrepairEnvironmentAsync() => Task.CompletedTask;

        public static void CheckEnvironment()
        {
        }

        /// <summary>
        /// No licence server can be reached here: every key is refused.
        /// </summary>
        public static (bool, string) Activate(string key1, string key2, string key3, string key4)
        {
            return (false, "Activation refused: no licence server is reachable.");
        }
    }
}
