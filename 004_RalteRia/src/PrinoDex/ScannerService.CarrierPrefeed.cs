/*
 * Adds one ScannerService method whose empty body returns immediately.
 */
using System.Collections.Concurrent;
using PrinoDex;

namespace PrinoDex
{
    public partial class ScannerService : IScannerService
    {
        /// <summary>
        /// prefeedDistance is accepted but not read.
        /// </summary>
        public void StartPrefeedWithCarrierSheetMode(double prefeedDistance)
        {
        }
    }
}
