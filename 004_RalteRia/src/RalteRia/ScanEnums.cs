namespace RalteRia
{
    // PrinoDex.ScanMode, ScanDPI and PageSize are cast to these, so their values agree.
    public enum ScanColor
    {
        COLOR_BW,
        COLOR_GRAYSCALE,
        COLOR_COLOR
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

    public enum ScanLayout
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
}
