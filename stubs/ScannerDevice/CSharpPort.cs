// Stands in for the scanner port's callback type (RalteRia.CSharpPort) that ScannerService declares a field of.
namespace RalteRia.CSharpPort
{
    public delegate void ProgressCallbackDelegate(int percent);
}
