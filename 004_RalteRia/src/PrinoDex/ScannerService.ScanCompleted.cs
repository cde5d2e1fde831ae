/*
 * Gives the scanner service a private scan-completed event.
 */
namespace PrinoDex
{
    public partial class ScannerService : IScannerService
    {
        /// <summary>
        /// Being private, only ScannerService's own partial parts can subscribe or raise it.
        /// </summary>
        private event PagesReadyHandler ScanCompleted;
    }
}
