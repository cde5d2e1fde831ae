/*
 * Scores and checks parsed business-card text: one method finds, across all OCR lines, the
 * alternative property ranked highest and above a given one, and two predicates test URI and
 * mail-address syntax, returning false when parsing fails.
 */
using System;
using System.Collections.Generic;
using System.Net.Mail;

namespace RalbeNor
{
    public partial class BusinessCardReader
    {
        protected int isBestLikeProperty(List<ocrText> ocrTxt, List<int> likeProperties, int index)
        {
            int property = 0;
            // Because this starts at zero, only positive ranks can win; with no winner the method
            // returns 0.
            double bestRank = 0;

            for (int j = 0; j < ocrTxt.Count; j++)
            {
                for (int i = 0; i < likeProperties.Count; i++)
                {
                    // A candidate counts only on lines where it outranks index; e.g. 0.6 against
                    // 0.4 qualifies, then must beat the best rank so far.
                    if (ocrTxt[j].ranks[likeProperties[i]] > ocrTxt[j].ranks[index])
                    {
                        if (ocrTxt[j].ranks[likeProperties[i]] > bestRank)
                        {
                            bestRank = ocrTxt[j].ranks[likeProperties[i]];
                            property = likeProperties[i];
                        }

                    }
                }
            }
            return property;
        }

        protected static bool ValidHttpURL(string s)
        {
            try
            {
                // RelativeOrAbsolute also accepts relative strings, not only absolute http
                // addresses.
                return Uri.IsWellFormedUriString(s, UriKind.RelativeOrAbsolute);
            }
            catch (Exception) { }

            return false;
        }

        protected bool IsValidEmail(string emailaddress)
        {
            try
            {
                MailAddress m = new MailAddress(emailaddress);

                return true;
            }
            catch (FormatException)
            {
                return false;
            }
            catch (ArgumentException)
            {
                // Null or empty input ends here, since the constructor reports those with
                // ArgumentException types.
                return false;
            }
        }
    }
}
