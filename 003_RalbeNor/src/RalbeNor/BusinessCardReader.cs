/*
 * Turns raw OCR text from a business card into a BusinessCardValues record by finding "Label:"
 * markers and reading the text after each one. The text is first reshaped so each label and each
 * "*" bullet starts its own line, and bullet markers are removed. Each line's label is then
 * matched against a fixed set of field names and its value stored in a dictionary keyed by
 * BCInformation names. Finally the dictionary fills the result, and the name is split into first
 * and last parts.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace RalbeNor
{
    public partial class BusinessCardReader
    {
        private bool ocrActive;

        /// <summary>
        /// Public label strings; the parser below keys its dictionary by BCInformation names, not
        /// by these constants.
        /// </summary>
        public const string ADDRESS = "Address";
        public const string NAME = "Name";
        public const string TITLE = "Title";
        public const string COMPANY = "Company";
        public const string OFFICE_PHONE = "Phone";
        public const string FAX_PHONE = "Fax";
        public const string CELL_PHONE = "Cell";
        public const string EMAIL = "Email";
        public const string URL = "URL";
        public const string FIRST_NAME = "First_Name";
        public const string LAST_NAME = "Last_Name";
        public const string NOTES = "Notes";
       
        public bool ocrWorking
        {
            get { return ocrActive; }
            set { ocrActive = value; }
        }
       
        public async Task<BusinessCardValues> ReadAndProcessedBusinessCardValues(string ocrText = "")
        {
            string card = ocrText;

            var matches = Regex.Matches(card, @"(\w+\s*(:+\s*)+|\*)", RegexOptions.IgnoreCase);

            string output = card;

            // Starts each label and bullet on its own line; from the last match back, so earlier
            // indexes stay valid.
            for (int m = matches.Count - 1; m >= 0; m--)
            {
                output = output.Insert(matches[m].Index, "\n");
            }

            // Removes a "*" and the one whitespace character after it, which may be the newline
            // just inserted, so "*Name:" becomes "\nName:" and "* Name:" leaves an empty line plus
            // "Name:".
            matches = Regex.Matches(output, @"\*\s", RegexOptions.Multiline);

            foreach (Match match in matches.Reverse())
            {
                output = output.Remove(match.Index, match.Length);
            }


            card = output;
            // Splits on "\r" and "\n", so CRLF input leaves blank lines, which are skipped below.
            string[] cardLines = card.Split('\r', '\n');

            Dictionary<string, string> cardDictionary = new Dictionary<string, string>();
            // Anchored at line start, so only a line that begins with one word (or asterisks) and
            // a colon has a label; "Office Phone:" still works because step one split it into
            // "Office " and "Phone:".
            Regex keyPattern = new Regex(@"^(\w+\s*|\**)(:+\s*)+");
            // Captures from the first word character after the colon to line end, trailing spaces
            // included; a line without a colon keeps the whole line as its value.
            Regex valuePattern = new Regex(@"\w+\s*:+\s*(\w+.*)");

            // Casts each integer from zero to count minus one to BCInformation, so every key is a
            // real enum name only if the enum's values run contiguously from zero; the lookups
            // further down depend on that.
            for (int j = 0; j <= Enum.GetValues(typeof(BCInformation)).Length - 1; j++)
            {
                cardDictionary.Add(((BCInformation)j).ToString(), "");
            }

            for (int i = 0; i < cardLines.Length; i++)
            {
                if (cardLines[i] == "")
                {
                    continue;
                }

                Match key;
                String value;

                key = keyPattern.Match(cardLines[i]);

                Match valueMatch = valuePattern.Match(cardLines[i]);

                if (valueMatch.Success)
                {
                    value = valueMatch.Groups[1].Value;
                }
                else
                {
                    value = cardLines[i];
                }

                // A failed key match has an empty Value and falls to default, so unlabeled lines
                // are dropped; a repeated label overwrites, so the last one wins.
                switch (key.Value.ToLower().TrimEnd(':', ' '))
                {
                    case "address":
                        cardDictionary[BCInformation.Address.ToString()] = value;
                        break;
                    case "name":
                        cardDictionary[BCInformation.Name.ToString()] = value;
                        break;
                    case "email":
                        cardDictionary[BCInformation.Email.ToString()] = value;
                        break;
                    case "title":
                        cardDictionary[BCInformation.Title.ToString()] = value;
                        break;
                    case "company":
                        cardDictionary[BCInformation.Company.ToString()] = value;
                        break;
                    case "url":
                        cardDictionary[BCInformation.URL.ToString()] = value;
                        break;
                    case "cell":
                        cardDictionary[BCInformation.Cell.ToString()] = value;
                        break;
                    // "office" and "phone" both feed the Phone field, so whichever comes later on
                    // the card wins.
                    case "office":
                        cardDictionary[BCInformation.Phone.ToString()] = value;
                        break;
                    case "phone":
                        cardDictionary[BCInformation.Phone.ToString()] = value;
                        break;
                    case "fax":
                        cardDictionary[BCInformation.Fax.ToString()] = value;
                        break;
                    default:
                        break;
                }
            }

            BusinessCardValues businessCardValues = new BusinessCardValues();

            // Every lookup here hits, since the dictionary was pre-filled with each enum name;
            // absent fields stay "".
            businessCardValues.Name = cardDictionary[BCInformation.Name.ToString()] != "" ? (cardDictionary[BCInformation.Name.ToString()]) : "";
            businessCardValues.Email = cardDictionary[BCInformation.Email.ToString()] != "" ? (cardDictionary[BCInformation.Email.ToString()]) : "";
            businessCardValues.Address = cardDictionary[BCInformation.Address.ToString()] != "" ? (cardDictionary[BCInformation.Address.ToString()]) : "";
            businessCardValues.URL = cardDictionary[BCInformation.URL.ToString()] != "" ? (cardDictionary[BCInformation.URL.ToString()]) : "";
            businessCardValues.OfficePhone = cardDictionary[BCInformation.Phone.ToString()] != "" ? (cardDictionary[BCInformation.Phone.ToString()]) : "";
            businessCardValues.Company = cardDictionary[BCInformation.Company.ToString()] != "" ? (cardDictionary[BCInformation.Company.ToString()]) : "";
            businessCardValues.FaxPhone = cardDictionary[BCInformation.Fax.ToString()] != "" ? (cardDictionary[BCInformation.Fax.ToString()]) : "";
            businessCardValues.CellPhone = cardDictionary[BCInformation.Cell.ToString()] != "" ? (cardDictionary[BCInformation.Cell.ToString()]) : "";
            businessCardValues.Title = cardDictionary[BCInformation.Title.ToString()];
            // The first word of the name is the first name, the rest the last name.
            string[] nameParts = businessCardValues.Name.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            businessCardValues.FirstName = nameParts.Length > 0 ? nameParts[0] : "";
            businessCardValues.LastName = nameParts.Length > 1 ? nameParts[1] : "";

            return businessCardValues;
        }

        /// <summary>
        /// Writes the dictionary's entry for the key into the ref argument, or "" when the key is
        /// absent, so the caller never sees a KeyNotFoundException.
        /// </summary>
        private void GetValueOrEmpty(Dictionary<string, string> dictionary, string key, ref string value)
        {
            if (!dictionary.ContainsKey(key))
            {
                value = "";
                return;
            }

            value = dictionary[key];
        }
    }
}
