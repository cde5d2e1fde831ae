/*
 * Turns a raw AAMVA ID barcode string into an AamvaResult. Parse checks the length, finds the
 * "ANSI " header and reads the issuer ID, version numbers and subfile count at fixed offsets after
 * it. It then hands the text from the header onward to ExtractElements, which scans for
 * three-letter codes known to ElementCodes and builds a code-to-value map. Parse reads single
 * elements from that map, cleans names, converts dates by country, maps sex, eye and hair codes,
 * formats the ZIP, and derives age, expiry, Real ID and validity flags. Problems are recorded in
 * ParseErrors instead of stopping the parse.
 */
using PridaLio.Aamva;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace PridaLio.Aamva
{
    public static class AamvaParser
    {
        /// <summary>
        /// Matches runs of whitespace; NormalizeZip uses it to delete every whitespace character
        /// from a postal code.
        /// </summary>
        private static readonly Regex MultiSpace = new Regex(@"\s+", RegexOptions.Compiled);


        // ── Public ────────────────────────────────────────────────────────────────

        /// <summary>
        /// Parse a raw AAMVA barcode string into an AamvaResult.
        /// Never throws — always returns a result with any parse errors captured.
        /// </summary>
        public static AamvaResult Parse(string raw)
        {
            var result = new AamvaResult { RawInput = raw };

            // Null, empty and any input under 20 characters are rejected before any header search,
            // so RawElements and every parsed field stay unset.
            if (string.IsNullOrEmpty(raw) || raw.Length < 20)
            {
                result.ParseErrors.Add("Input too short to be a valid AAMVA string");
                return result;
            }

            // Normalize — strip optional leading BOM / whitespace
            var data = raw.TrimStart('\uFEFF').Trim();

            // ── File header ───────────────────────────────────────────────
            int offset = data.IndexOf("ANSI ", StringComparison.Ordinal);
            if (offset < 0)
                offset = data.IndexOf("@ANSI ", StringComparison.Ordinal);

            if (offset < 0)
            {
                result.ParseErrors.Add("AAMVA header not found (ANSI identifier missing)");
                return result;
            }

            try
            {
                int hp = offset + "ANSI ".Length;
                if (offset + 4 < data.Length && data[offset + 4] != ' ')
                    hp = offset + 4;
                // The header needs 12 characters after "ANSI ": 6 for the issuer ID, then 2 each
                // for AAMVA version, jurisdiction version and subfile count. For example, "ANSI
                // 123456100002" gives IssuerId "123456", AamvaVersion 10, JurisdictionVersion 0
                // and SubfileCount 2. A non-numeric pair leaves only that property unset, and a
                // shorter header skips all four.
                if (hp + 12 <= data.Length)
                {
                    result.IssuerId = data.Substring(hp, 6);
                    if (int.TryParse(data.Substring(hp + 6, 2), NumberStyles.Integer, CultureInfo.InvariantCulture, out int aamvaVer))
                        result.AamvaVersion = aamvaVer;
                    result.IssuerName = IinRegistry.GetIssuerName(result.IssuerId);
                    if (int.TryParse(data.Substring(hp + 8, 2), NumberStyles.Integer, CultureInfo.InvariantCulture, out int juriVer))
                        result.JurisdictionVersion = juriVer;
                    if (int.TryParse(data.Substring(hp + 10, 2), NumberStyles.Integer, CultureInfo.InvariantCulture, out int subCnt))
                        result.SubfileCount = subCnt;
                }
            }
            catch (Exception ex)
            {
                // A header failure is only logged, and element extraction still runs on the same
                // text.
                result.ParseErrors.Add("Header parse error: " + ex.Message);
            }

            // ── Subfile DL ────────────────────────────────────────────────
            string subfile = data.Substring(offset);
            // The scan starts at the header, so any text before it is ignored, while the header
            // itself is scanned for element codes too.
            result.RawElements = ExtractElements(subfile);

            var dl = result.RawElements;

            // Fall back: if DAC is absent, check DCT (it may be encoded that way)
            result.FirstName = CleanName(GetElement(dl, ElementCodes.FirstName) ?? GetElement(dl, "DCT"));
            result.MiddleName = CleanName(GetElement(dl, ElementCodes.MiddleName));
            // As with the first name, the last name falls back to a second code when its main code
            // is absent.
            result.LastName = CleanName(GetElement(dl, ElementCodes.LastName) ?? GetElement(dl, "DAB"));
            result.NameSuffix = CleanName(GetElement(dl, ElementCodes.NameSuffix));

            // When neither a first nor a last name was found, split the combined
            // "LAST,FIRST,MIDDLE" name field.
            if (string.IsNullOrEmpty(result.LastName) && string.IsNullOrEmpty(result.FirstName))
            {
                // The split only runs when the field holds a comma, so a comma-free full name
                // leaves all name parts unset. "DOE,JOHN,Q" gives last "DOE", first "JOHN", middle
                // "Q". These parts skip CleanName, so an empty part is stored as an empty string,
                // not null.
                string combinedName = GetElement(dl, ElementCodes.FullName) ?? string.Empty;
                if (combinedName.Contains(','))
                {
                    var parts = combinedName.Split(',').Select(p => p.Trim()).ToArray();
                    if (parts.Length > 0) result.LastName = parts[0];
                    if (parts.Length > 1) result.FirstName = parts[1];
                    if (parts.Length > 2) result.MiddleName = parts[2];
                }
            }

            // Country (DCG: USA or CAN)
            string rawCountry = (GetElement(dl, "DCG") ?? string.Empty).ToUpperInvariant();
            // An empty country value leaves Country null rather than set to an empty string.
            result.Country = string.IsNullOrEmpty(rawCountry) ? null : rawCountry;

            // The country decides the date layout for every date below. "CAN" selects
            // year-first parsing (CCYYMMDD), and any other value, including an empty one, selects
            // month-first (MMDDCCYY, as US cards write dates).
            bool isCanada = rawCountry == "CAN";

            // ParseDate returns null for a missing, non-8-digit or impossible date, so each date
            // here is either null or yyyy-MM-dd.
            result.ExpirationDate = ParseDate(GetElement(dl, ElementCodes.ExpirationDate), isCanada);
            result.IssueDate = ParseDate(GetElement(dl, ElementCodes.IssueDate), isCanada);

            result.DateOfBirth = ParseDate(GetElement(dl, ElementCodes.BirthDate), isCanada);

            // ── Derived date fields ─────────────────────────────────────────
            var today = DateTime.Today;

            // DateOfBirth is read back from the yyyy-MM-dd text ParseDate produced. Without a
            // usable birth date, Age, IsUnder18 and IsUnder21 stay unset.
            if (!string.IsNullOrEmpty(result.DateOfBirth) &&
                DateTime.TryParseExact(result.DateOfBirth,
                    "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var dob))
            {
                result.Age = CalculateAge(dob, today);
                result.IsUnder18 = result.Age < 18;
                result.IsUnder21 = result.Age < 21;
            }

            if (!string.IsNullOrEmpty(result.ExpirationDate) &&
                DateTime.TryParseExact(result.ExpirationDate,
                    "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var exp))
            {
                // The comparison is strict, so a card that expires today does not count as
                // expired.
                result.IsExpired = exp < today;
            }

            // ── Physical description ───────────────────────────────── ─────
            string sexCode = (GetElement(dl, "DBC") ?? string.Empty).Trim();
            // A sex code missing from the ElementCodes.Sex map leaves Sex unset.
            if (ElementCodes.Sex.TryGetValue(sexCode, out var sex)) result.Sex = sex;

            result.Height = CleanName(GetElement(dl, ElementCodes.Height));
            result.WeightLbs = CleanName(GetElement(dl, ElementCodes.WeightLbs));

            string eyeCode = (GetElement(dl, "DAY") ?? string.Empty).Trim().ToUpperInvariant();
            // A known eye code is mapped to its name, an unknown one is kept as the uppercased raw
            // code, and an empty one gives null. Hair color below follows the same rule.
            result.EyeColor = ElementCodes.EyeColor.TryGetValue(eyeCode, out var eye)
                ? eye : (string.IsNullOrEmpty(eyeCode) ? null : eyeCode);

            string hairCode = (GetElement(dl, "DAZ") ?? string.Empty).Trim().ToUpperInvariant();
            result.HairColor = ElementCodes.HairColor.TryGetValue(hairCode, out var hair)
                ? hair : (string.IsNullOrEmpty(hairCode) ? null : hairCode);

            // ── Address ──────────────────────────────────────────────────
            result.LicenseNumber = CleanName(GetElement(dl, ElementCodes.LicenseNumber));
            result.AddressStreet2 = CleanName(GetElement(dl, ElementCodes.AddressLine2));
            result.AddressStreet1 = CleanName(GetElement(dl, ElementCodes.AddressLine1));
            result.AddressZip = NormalizeZip(GetElement(dl, ElementCodes.AddressZip));
            result.AddressState = CleanName(GetElement(dl, ElementCodes.AddressState));
            // ComplianceType also sets IsRealId below: "F" gives true, any other non-empty value
            // gives false, and a missing value leaves IsRealId unset.
            result.ComplianceType = CleanName(GetElement(dl, ElementCodes.ComplianceType));
            result.InventoryControlNumber = CleanName(GetElement(dl, ElementCodes.InventoryControlNumber));
            result.AddressCity = CleanName(GetElement(dl, ElementCodes.AddressCity));
            result.DocumentDiscriminator = CleanName(GetElement(dl, ElementCodes.DocumentDiscriminator));

            // ── Real ID indicator ────────────────────────────────────────
            if (!string.IsNullOrEmpty(result.ComplianceType))
                result.IsRealId = result.ComplianceType == "F";

            // ── Veteran / Organ Donor ────────────────────────────────────
            result.OrganDonor = dl.TryGetValue("DDK", out var organDonor)
                ? organDonor.Trim() == "1" : (bool?)null;
            // Both flags are null when their code is absent, true only for a trimmed "1", and
            // false for any other value, including empty.
            result.Veteran = dl.TryGetValue("DDL", out var veteran)
                ? veteran.Trim() == "1" : (bool?)null;

            // ── License details ─────────────────────────────────────────
            result.VehicleClass = CleanName(GetElement(dl, ElementCodes.VehicleClass));
            result.Restrictions = CleanName(GetElement(dl, ElementCodes.Restrictions));
            result.Endorsements = CleanName(GetElement(dl, ElementCodes.Endorsements));

            // A result counts as valid only with at least one of first or last name and a birth
            // date that parsed.
            result.Valid = (!string.IsNullOrEmpty(result.FirstName) || !string.IsNullOrEmpty(result.LastName))
                        && !string.IsNullOrEmpty(result.DateOfBirth);

            return result;
        }

        // ── Private helpers ───────────────────────────────────────────────────────

        private static Dictionary<string, string> ExtractElements(string subfile)
        {
            // The first pass records each element's start offset and code. Fixed-length elements
            // also record their value, while variable-length ones record null and get their end
            // from the next recorded offset in the second pass.
            var list = new List<(int Offset, string Code, string? Value)>();
            int i = 0;

            while (i <= subfile.Length - 3)
            {
                var code = subfile.Substring(i, 3);
                // Only known element codes start an element
                if (!ElementCodes.Names.ContainsKey(code)) { i++; continue; }

                // A fixed-length code only counts when enough characters follow and they match the
                // field's pattern. Otherwise the three letters are treated as a chance match
                // inside other data, and the scan moves on by one character.
                if (ElementCodes.FixedLength.TryGetValue(code, out var fixedInfo))
                {
                    var (fixedLen, pattern) = fixedInfo;
                    // Check if we have enough bytes
                    if (i + 3 + fixedLen <= subfile.Length)
                    {
                        var value = subfile.Substring(i + 3, fixedLen);
                        // Verify the value looks like data for this field
                        if (pattern.IsMatch(value))
                        {
                            list.Add((i, code, value));
                            i += 3 + fixedLen;
                            continue;
                        }
                    }
                    i++;
                    continue;
                }

                // Variable-length element — value runs up to the next element
                list.Add((i, code, null));
                // Only the code is skipped, so the scan reads through the value. Any known code
                // inside a variable-length value starts a new element and cuts this value short
                // there.
                i += 3;
            }

            // Build final dictionary in order of appearance
            var result = new Dictionary<string, string>(StringComparer.Ordinal);
            for (int idx = 0; idx < list.Count; idx++)
            {
                var (_, code, value) = list[idx];
                // Extract actual text between this element and the next
                string finalVal;
                if (value == null)
                {
                    // The value runs from just after the code to the next recorded element, or to
                    // the end of the text. For example, "DCSSMITH\nDACJOHN" gives DCS the text
                    // "SMITH\n", which the trimming below reduces to "SMITH".
                    int nextOffset = idx + 1 < list.Count ? list[idx + 1].Offset : subfile.Length;
                    int valueStart = list[idx].Offset + 3;
                    finalVal = subfile.Substring(valueStart, nextOffset - valueStart);
                }
                else
                {
                    finalVal = value;
                }

                // Trim trailing CR/LF
                finalVal = finalVal.TrimEnd('\r', '\n').Trim();

                // Stop at the first LF inside the value
                int lf = finalVal.IndexOf('\n');
                // Only the first line of a value is kept, in case no element code marked the line
                // break.
                if (lf >= 0)
                    finalVal = finalVal.Substring(0, lf).Trim();
                finalVal = finalVal.TrimEnd();

                // Keep the first non-empty value for each code
                if (!result.ContainsKey(code) || string.IsNullOrEmpty(result[code]))
                    result[code] = finalVal;
            }

            return result;
        }

        /// <summary>
        /// Returns null for an absent code, which lets callers chain ?? fallbacks to other codes.
        /// </summary>
        private static string? GetElement(IReadOnlyDictionary<string, string> dict, string code)
            => dict.TryGetValue(code, out var v) ? v : null;

        /// <summary>
        /// Trims the value. Null, empty and whitespace-only input all give null, so blank fields
        /// are never stored as empty strings.
        /// </summary>
        private static string? CleanName(string? v)
            => v is null ? null : v.Trim() is { Length: > 0 } trimmed ? trimmed : null;

        /// <param name="yearFirst">
        /// true  → yyyyMMdd
        /// false → MMddyyyy
        /// </param>
        private static string? ParseDate(string? raw, bool yearFirst = false)
        {
            if (string.IsNullOrEmpty(raw)) return null;
            raw = raw.Trim();

            // Only 8-digit dates are accepted
            if (raw.Length != 8 || !raw.All(char.IsDigit)) return null;

            try
            {
                int year, month, day;
                // Month-first "01152030" and year-first "20300115" both give month 1, day 15, year
                // 2030, which is returned as "2030-01-15".
                if (yearFirst)
                {
                    year = int.Parse(raw.Substring(0, 4), CultureInfo.InvariantCulture);
                    month = int.Parse(raw.Substring(4, 2), CultureInfo.InvariantCulture);
                    day = int.Parse(raw.Substring(6, 2), CultureInfo.InvariantCulture);
                }
                else
                {
                    month = int.Parse(raw.Substring(0, 2), CultureInfo.InvariantCulture);
                    day = int.Parse(raw.Substring(2, 2), CultureInfo.InvariantCulture);
                    year = int.Parse(raw.Substring(4, 4), CultureInfo.InvariantCulture);
                }

                // The constructor rejects impossible dates such as month 13, day 31 in a 30-day
                // month, or year 0000, and the catch below turns those into null.
                var date = new DateTime(year, month, day);
                return date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            }
            catch
            {
                return null; // invalid calendar date
            }
        }

        /// <summary>
        /// Takes the difference in calendar years, then subtracts one if this year's birthday
        /// hasn't come yet. Born on 15 June, on 14 June 24 years later the result is 23, and on 15
        /// June it is 24.
        /// </summary>
        private static int CalculateAge(DateTime birthDate, DateTime today)
        {
            int age = today.Year - birthDate.Year;
            if (birthDate.Month > today.Month ||
               (birthDate.Month == today.Month && birthDate.Day > today.Day))
                age--;
            return age;
        }

        /// <summary>
        /// Removes whitespace from a postal code and formats it as ZIP or ZIP+4.
        /// </summary>
        private static string? NormalizeZip(string? zip)
        {
            if (string.IsNullOrEmpty(zip)) return null;
            var z = MultiSpace.Replace(zip, "");
            // Removing whitespace turns "12345 6789" into "123456789", which becomes "12345-6789".
            // Characters past the ninth are dropped, 5 to 8 characters are cut to the first 5, and
            // shorter values are returned as they are.
            if (z.Length >= 9) return z.Substring(0, 5) + "-" + z.Substring(5, 4);
            if (z.Length >= 5) return z.Substring(0, 5);
            return string.IsNullOrEmpty(z) ? null : z;
        }
    }
}
