using Microsoft.Maui.ApplicationModel.DataTransfer;
using System.Collections.Generic;

namespace RalbeNor
{
    public partial class BusinessCardReader
    {
        private void ParseCardFields(string line, List<string> jobTitleKeywords, string name, ref string nameFound, ref string titleFound)
        {
            if (line == null)
                return;

            string[] nameParts = line.Split(' ');

            // Exactly two words: first item is the name, second is the title
            if (nameParts.Length == 2)
            {
                // This overwrites any name or title the caller passed in, unlike the path below,
                // which keeps an existing name.
                nameFound = nameParts[0];
                titleFound = nameParts[1];
            }
            else
            {
                // Split the input string by spaces
                string[] words = line.Split(' ');
                List<string> potentialNames = new();
                bool isReversed = false;

                // check if the input is all caps
                if (line == line.ToUpper())
                {
                    isReversed = true;
                }

                foreach (string word in words)
                {
                    // A predefined word becomes the name if no name was found yet, and is skipped then
                    bool containsWord = false;
                    foreach (string compareWord in jobTitleKeywords)
                    {
                        if (word == compareWord)
                        {
                            // A keyword is skipped only while no name is set; once nameFound holds
                            // a value, a keyword word falls through to the checks below and may be
                            // kept.
                            if (nameFound == null)
                            {
                                nameFound = compareWord;
                                containsWord = true;
                            }
                        }
                    }
                    if (containsWord)
                    {
                        continue;
                    }
                    // Skip capitalised words unless the whole line is in capitals
                    if (!isReversed && word == word.ToUpper())
                    {
                        continue;
                    }
                    // Skip if the word contains an ampersand character
                    if (word.Contains("&"))
                    {
                        continue;
                    }

                    potentialNames.Add(word);
                }
                if (potentialNames.Count > 0)
                {
                    if (nameFound == null)
                        nameFound = potentialNames[0];
                    else
                        titleFound = potentialNames[0];

                    // When nameFound was already set, the second candidate overwrites the title
                    // just taken from the first; for candidates ["Anna", "Lead"] the title ends as
                    // "Lead".
                    if (potentialNames.Count > 1)
                    {
                        titleFound = potentialNames[1];
                    }
                }
            };
        }
    }
}
