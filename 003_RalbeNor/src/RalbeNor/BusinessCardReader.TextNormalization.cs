/*
 * Normalizes OCR text in place: null is left alone, three looked-up labels go through
 * TrimBeforeLabel, then matches of a looked-up pattern are deleted and the ends trimmed.
 */
using System.Text.RegularExpressions;

namespace RalbeNor
{
    public partial class BusinessCardReader
    {
        private void NormalizeText(ref string ocrText)
        {
            if (ocrText is null)
                return;

            TrimBeforeLabel(ref ocrText, StringDecryptor.LookupString(16877));
            TrimBeforeLabel(ref ocrText, StringDecryptor.LookupString(16785));
            TrimBeforeLabel(ref ocrText, StringDecryptor.LookupString(16791));

            ocrText = Regex.Replace(ocrText, StringDecryptor.LookupString(16796), "");
            // Trimming last also clears any whitespace left at the ends by the deletion.
            ocrText = ocrText.Trim();
        }
    }
}
