/*
 * Zeroes the rank slots of an OCR text, keeping the slot at one chosen index.
 */
using RalbeNor;
using System.Net.Mail;
using static Microsoft.Maui.ApplicationModel.Permissions;

namespace RalbeNor {
  public partial class BusinessCardReader {
    protected void clearRanking(ocrText ocrTxt, int skipIndex) {

      // Covers indices 0 through 9, so a skipIndex outside that range zeroes all ten.
      for (int i = 0; i <= 9; i++) {
        if (i == skipIndex)
          continue;
        ocrTxt.ranks[i] = 0;
      }
    }
  }
}
