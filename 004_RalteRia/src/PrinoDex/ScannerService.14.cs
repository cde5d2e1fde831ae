using System.Collections.Concurrent;
using PrinoDex;
using PrinoDex.Utils;

namespace PrinoDex
{
    public partial class ScannerService : IScannerService
    {
        public void StartPrefeedWithCarrierSheetMode(double prefeedDistance)
        {
        }
    }
}
