/*
 * Picks the OCR line that best fits one field by adding anchor and hint bonuses to each line's
 * rank and taking the highest. Bonuses are written into the lines themselves, so they persist
 * across later calls on the same list.
 */
using System;
using System.Collections.Generic;
using Microsoft.Maui.Controls.Hosting;
using System.Net.Mail;
using RalbeNor;

namespace RalbeNor
{
    public partial class BusinessCardReader
    {

        private int ExtractBestField(List<ocrText> lines, int field, ref string[] results, string hint = "", List<int> ignoreList = null, int anchorX = -1,
      int anchorY = -1)
        {
            int num2 = 0;
            int index1 = -1;
            // With anchor (3,2), a ranked line at (3,3), one row below, gains 8, and lines at X 2
            // to 4 on row 2 gain 2.
            if (anchorX >= 0 && anchorY >= 0)
            {
                for (int index2 = 0; index2 < lines.Count; ++index2)
                {
                    if (lines[index2].ranks[field] > 0)
                    {
                        if (lines[index2].coordinate.Y - anchorY == 1 && Math.Abs(lines[index2].coordinate.X - anchorX) == 0)
                            lines[index2].ranks[field] += 8;
                        else if (Math.Abs(lines[index2].coordinate.X - anchorX) <= 1 && Math.Abs(lines[index2].coordinate.Y - anchorY) == 0)
                            lines[index2].ranks[field] += 2;
                    }
                }
            }
            for (int index = 0; index < lines.Count; ++index)
            {
                if (hint != null && hint.Length > 0)
                {
                    // An empty separator array splits on whitespace; each word over two characters
                    // that StringContainsWholeWord matches against the hint adds 4.
                    string[] strArray = lines[index].text.Split(new char[0]);
                    for (int i = 0; i < strArray.Length; ++i)
                    {
                        if (StringContainsWholeWord(hint, strArray[i], StringComparison.OrdinalIgnoreCase, true) &&
                            strArray[i].Length > 2)
                            lines[index].ranks[field] += 4;
                    }
                }
                // Strict greater-than keeps the earliest line on ties; ignored lines can still
                // gain hint bonuses but are never chosen.
                if (lines[index].ranks[field] > num2 && lines[index].ranks[field] > 0 && !this.ignoreIfMatches(lines[index], ignoreList))
                {
                    num2 = lines[index].ranks[field];
                    index1 = index;
                }
            }
            if (index1 >= 0)
            {
                string text = lines[index1].text;
                // Fields 5, 6 and 7 take the parsed phone number instead of the raw text.
                if (field == 7 || field == 5 || field == 6)
                    text = lines[index1].PhoneNumber;
                results[field] = text;
                this.clearRanking(lines[index1], field);
                lines[index1].Found = true;
            }
            // Returns -1 when no line scores above zero, leaving results untouched.
            return index1;
        }
    }
}
