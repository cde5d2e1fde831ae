/*
 * Replaces the text with whatever follows the first occurrence of the label, matched against the
 * lowercased text; the text is unchanged when the label is absent.
 */
using System;
using System.Linq;

namespace RalbeNor;
public partial class BusinessCardReader
{
    private void TrimBeforeLabel(ref string text, string label)
    {
        // Only a lowercase label can match, since the label is compared against the lowercased
        // text.
        if (text.ToLower().Contains(label))
        {
            int index = text.ToLower().IndexOf(label);
            if (index >= 0)
            {
                // With "Tel: 123" and label "tel:", index 0 plus length 4 leaves " 123", including
                // its leading space.
                text = text.Substring(index + label.Length, text.Length - index - label.Length);
            }
        }
    }
}
