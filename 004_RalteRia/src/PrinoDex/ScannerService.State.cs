namespace PrinoDex
{
    public partial class ScannerService : IScannerService
    {
        /// <summary>
        /// Closes the interface and lists the scanners again on a new toolkit session.
        /// </summary>
        public void RefreshSources()
        {
            CloseInterface();
            twainApi.Dispose();
            discoveredSources.Clear();
            DiscoverSources();
        }

        public SCANNER_STATE GetCurrentState()
        {
            return scannerState;
        }

        /// <summary>
        /// Sets a settled state from the device: ready while the open scanner is available, else idle. A scan,
        /// calibration or cleaning in progress is left to finish.
        /// </summary>
        public void SetCurrentState()
        {
            if (scannerState == SCANNER_STATE.SCANNER_READY || scannerState == SCANNER_STATE.SCANNER_IDLE)
            {
                scannerState = SI_IsScannerAvailable() ? SCANNER_STATE.SCANNER_READY : SCANNER_STATE.SCANNER_IDLE;
            }
        }
    }
}
