using System;
using System.Collections.Generic;

namespace PrinoDex
{
    public partial class ScannerService : IScannerService
    {
        public ScannerService()
        {
            // Zero marks no device opened yet.
            this.deviceHandle = IntPtr.Zero;
            this.availableSources = new List<ScannerSourceInfo>();
            this.statusMessage = string.Empty;
            this.messages = new List<string>();
            this.discoveredSources = new List<ScannerSourceInfo>();
            this.scannerState = SCANNER_STATE.SCANNER_IDLE;
            // Runs last so every list and the idle state already exist; discovery
            // that reads or fills them would otherwise hit null fields.
            this.DiscoverSources();
        }
    }
}
