// Stands in for the IdParser.Core library (AAMVA card parsing): Barcode.Parse, our own parser written from its callers.
using System.Globalization;
using Microsoft.Extensions.Logging;

namespace IdParser.Core
{
    public static class Barcode
    {
        private const string ComplianceIndicator = "@\n\u001e\r";
        private const string FileType = "ANSI ";

        /// <summary>
        /// Parses AAMVA text: the header (compliance indicator, file type, issuer number, AAMVA version,
        /// jurisdiction version from version 2 on, number of subfiles), the subfile designators (type, offset,
        /// length), then the elements of the DL and ID subfiles, one a line, each a three-letter id and its text.
        /// Strict wants the header at the very start; None looks for the file type anywhere. A missing or
        /// malformed header throws ArgumentException, as does data with no DL or ID subfile.
        /// </summary>
        public static ParseResult Parse(string rawPdf417Input, Validation validationLevel = Validation.Strict, ILogger logger = null)
        {
            ArgumentNullException.ThrowIfNull(rawPdf417Input);
            string data = rawPdf417Input;
            int fileType = validationLevel == Validation.Strict
                ? (data.StartsWith(ComplianceIndicator + FileType, StringComparison.Ordinal) ? ComplianceIndicator.Length : -1)
                : data.IndexOf(FileType, StringComparison.Ordinal);
            if (fileType < 0)
                throw new ArgumentException("The AAMVA header (compliance indicator and \"ANSI \") is missing.", nameof(rawPdf417Input));

            int fileStart = fileType - ComplianceIndicator.Length;
            int pos = fileType + FileType.Length + 6;
            int version = ReadNumber(data, pos, 2);
            pos += version == 1 ? 2 : 4;
            int entries = ReadNumber(data, pos, 2);
            pos += 2;
            int designatorsEnd = pos + entries * 10;

            var elements = new Dictionary<string, string>(StringComparer.Ordinal);
            bool isDriversLicense = false, found = false;
            for (int d = pos; d < designatorsEnd; d += 10)
            {
                string type = ReadText(data, d, 2);
                if (type != "DL" && type != "ID")
                    continue;
                int offset = ReadNumber(data, d + 2, 4);
                // Offsets count from the start of the file; where they miss (a reader that changed line ends),
                // the subfile is looked for after the designators.
                int at = fileStart + offset;
                if (at < 0 || at + 2 > data.Length || string.CompareOrdinal(data, at, type, 0, 2) != 0)
                    at = data.IndexOf(type, designatorsEnd, StringComparison.Ordinal);
                if (at < 0)
                    continue;
                found = true;
                isDriversLicense |= type == "DL";
                int end = data.IndexOf('\r', at);
                foreach (string element in data.Substring(at + 2, (end < 0 ? data.Length : end) - at - 2).Split('\n'))
                {
                    if (element.Length >= 3)
                        elements.TryAdd(element.Substring(0, 3), element.Substring(3));
                }
            }
            if (!found)
                throw new ArgumentException("The data holds no DL or ID subfile.", nameof(rawPdf417Input));

            Country country = Get(elements, "DCG")?.Trim() == "CAN" ? Country.Canada : Country.USA;
            // Version 1 and Canadian cards write dates CCYYMMDD, US cards from version 2 on MMDDCCYY.
            string dateFormat = country == Country.Canada || version == 1 ? "yyyyMMdd" : "MMddyyyy";

            IdentificationCard card = isDriversLicense ? new DriversLicense() : new IdentificationCard();
            card.IdNumber = Text(elements, "DAQ");
            card.FirstName = Text(elements, "DAC", "DCT");
            card.LastName = Text(elements, "DCS", "DAB");
            // Version 1 may give the whole name alone, as LAST,FIRST,MIDDLE.
            string fullName = Get(elements, "DAA");
            if (card.FirstName.RawValue == null && card.LastName.RawValue == null && fullName != null)
            {
                string[] parts = fullName.Split(',');
                card.LastName = new Field<string> { RawValue = parts[0], Value = parts[0].Trim() };
                if (parts.Length > 1)
                    card.FirstName = new Field<string> { RawValue = parts[1], Value = parts[1].Trim() };
            }
            card.StreetLine1 = Text(elements, "DAG");
            card.StreetLine2 = Text(elements, "DAH");
            card.City = Text(elements, "DAI");
            card.JurisdictionCode = Text(elements, "DAJ");
            card.PostalCode = Text(elements, "DAK");
            card.DocumentDiscriminator = Text(elements, "DCF");
            card.DateOfBirth = Date(elements, "DBB", dateFormat, logger);
            card.ExpirationDate = Date(elements, "DBA", dateFormat, logger);
            card.IssueDate = Date(elements, "DBD", dateFormat, logger);
            string sex = Get(elements, "DBC");
            card.Sex = new Field<Sex?>
            {
                RawValue = sex,
                Value = sex?.Trim() switch
                {
                    "1" or "M" => Sex.Male,
                    "2" or "F" => Sex.Female,
                    "9" => Sex.NotSpecified,
                    _ => null
                }
            };
            card.Height = Text(elements, "DAU");
            card.Weight = Text(elements, "DAW", "DAX");
            card.EyeColor = Text(elements, "DAY");
            card.HairColor = Text(elements, "DAZ");
            if (card is DriversLicense license)
            {
                license.VehicleClass = Text(elements, "DCA", "DAR");
                license.RestrictionCodes = Text(elements, "DCB", "DAS");
                license.EndorsementCodes = Text(elements, "DCD", "DAT");
            }
            return new ParseResult { Card = card };
        }

        private static string ReadText(string data, int at, int length)
        {
            if (at + length > data.Length)
                throw new ArgumentException("The AAMVA header is cut short.", nameof(data));
            return data.Substring(at, length);
        }

        private static int ReadNumber(string data, int at, int length)
        {
            string text = ReadText(data, at, length);
            if (!int.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out int number))
                throw new ArgumentException($"The AAMVA header holds \"{text}\" where a number belongs.", nameof(data));
            return number;
        }

        /// <summary>
        /// The text of the first of the ids that the card holds, or null.
        /// </summary>
        private static string Get(Dictionary<string, string> elements, params string[] ids)
        {
            foreach (string id in ids)
            {
                if (elements.TryGetValue(id, out string value))
                    return value;
            }
            return null;
        }

        private static Field<string> Text(Dictionary<string, string> elements, params string[] ids)
        {
            string raw = Get(elements, ids);
            return new Field<string> { RawValue = raw, Value = raw?.Trim() };
        }

        private static Field<DateTime?> Date(Dictionary<string, string> elements, string id, string format, ILogger logger)
        {
            string raw = Get(elements, id);
            if (raw == null)
                return new Field<DateTime?>();
            if (DateTime.TryParseExact(raw.Trim(), format, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date))
                return new Field<DateTime?> { RawValue = raw, Value = date };
            logger?.LogWarning("AAMVA element {Id}: \"{Raw}\" is no date in the form {Format}.", id, raw, format);
            return new Field<DateTime?> { RawValue = raw };
        }
    }
}
