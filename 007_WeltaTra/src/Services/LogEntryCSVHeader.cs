/*
 * Maps seven VerificationEntry properties to CSV header columns of the same names, for reading or
 * writing with CsvHelper.
 */
using CsvHelper.Configuration;
using WeltaTra.Models;


namespace WeltaTra.Services;

public sealed class LogEntryCSVHeader : ClassMap<VerificationEntry>
{
    public LogEntryCSVHeader()
    {
        // The order of these Map calls sets the column order.
        Map(m => m.Entry).Name("Entry");
        Map(m => m.DateTime).Name("DateTime");
        Map(m => m.Station).Name("Station");
        Map(m => m.Operator).Name("Operator");
        Map(m => m.Check).Name("Check");
        Map(m => m.Result).Name("Result");
        Map(m => m.Input).Name("Input");
    }
}
