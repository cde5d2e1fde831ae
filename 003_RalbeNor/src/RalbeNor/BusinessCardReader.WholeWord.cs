using System;
using System.Linq;
using System.Collections.Generic;
#if __MAUI__
using Microsoft.Maui.Controls;
#endif

namespace RalbeNor
{
    public partial class BusinessCardReader
    {
        protected bool StringContainsWholeWord(string source, string toCheck, StringComparison comp, bool partial = false)
        {
            char[] punctuation = source.Where(char.IsPunctuation).Distinct().ToArray();
            IEnumerable<string> words = source.Split().Select(word => word.Trim(punctuation));
            bool found = words.Contains(toCheck, StringComparer.OrdinalIgnoreCase);
            if (!found)
            {
                string[] parts = string.Join(StringDecryptor.LookupString(16703), words.ToArray()).Split(punctuation);
                for (int i = 0; i < parts.Length; i++)
                {
                    if (string.Equals(parts[i], toCheck, StringComparison.OrdinalIgnoreCase))
                    {
                        found = true;
                    }
                }
            }
            if (!found && partial && source.IndexOf(toCheck, StringComparison.CurrentCultureIgnoreCase) >= 0)
            {
                found = true;
            }
            return found;
        }
    }
}
