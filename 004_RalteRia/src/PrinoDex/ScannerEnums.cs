namespace PrinoDex
{
    // ScanMode, ScanDPI and PageSize are cast to RalteRia.ScanColor, ScanDPI and ScanLayout, so their values agree.
    public enum ScanMode
    {
        BlackAndWhite,
        Grayscale,
        Color,
        Duplex
    }

    public enum ScanDPI
    {
        DPI_75 = 75,
        DPI_100 = 100,
        DPI_150 = 150,
        DPI_200 = 200,
        DPI_300 = 300,
        DPI_600 = 600
    }

    public enum PageSize
    {
        LAYOUT_NONE,
        LAYOUT_A4,
        LAYOUT_A5,
        LAYOUT_A6,
        LAYOUT_BUS_CARD,
        LAYOUT_ISOB5,
        LAYOUT_LEGAL,
        LAYOUT_LETTER,
        LAYOUT_EXECUTIVE,
        LAYOUT_LEDGER,
        LAYOUT_STATEMENT,
        LAYOUT_MAXSIZE
    }

    public enum SiResult
    {
        SirSuccess,
        SirScannerNotReady,
        SirInterfaceNotOpen,
        SirScannerBusy,
        SirUnknownError
    }

    public enum SIResult
    {
        SIR_SUCCESS,
        SIR_SCANNER_NOT_READY,
        SIR_INTERFACE_NOT_OPEN,
        SIR_SCANNER_BUSY,
        SIR_UNKNOWN_ERROR
    }

    public enum SCANNER_STATE
    {
        SCANNER_NO_INIT,
        SCANNER_IDLE,
        SCANNER_OPENING,
        SCANNER_READY,
        SCANNER_SCANNING,
        SCANNER_CALIBRATING,
        SCANNER_CLEANING,
        SCANNER_MALFUNCTION
    }

    public enum SiScannerState
    {
        StateConnected,
        StateDisconnected,
        StateInternalError
    }

    /// <summary>
    /// SI_PS_PAPER_OUT is 0: callers compare the status with 0.
    /// </summary>
    public enum SIPaperStatus
    {
        SI_PS_PAPER_OUT = 0,
        SI_PS_PAPER_IN
    }

    public enum SIScannerStatus
    {
        SI_SS_OFFLINE,
        SI_SS_ONLINE_READY,
        SI_SS_ONLINE_BUSY
    }
}
