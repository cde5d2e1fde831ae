/*
 * Routes one three-character element identifier from a license barcode to the parser for that
 * element, and stores the parsed field on a DriversLicense. The switch first branches on the
 * identifier's third character. A guard then compares the whole identifier with a value from
 * StringResolver.Lookup, so several identifiers can share one character. Each matched case lazily
 * builds a field factory in a static FieldDefinitions slot, passes it to ParseStrings or
 * ParseCountryVersioned, and writes the resulting field to one license property. The returned
 * ParseStatus says whether any case matched and carries the error that parser gave back.
 */
using System;
using IdParser.Core;

internal static partial class FieldParsers
{
    /// <summary>
    /// Parses a jurisdiction-specific endorsement, restriction or vehicle class element into the license.
    /// </summary>
    /// <param name="elementId">The three-character element identifier.</param>
    /// <param name="data">The raw value of the element.</param>
    /// <param name="country">The issuing country.</param>
    /// <param name="version">The AAMVA version of the barcode.</param>
    /// <param name="license">The license that receives the parsed value.</param>
    /// <returns>Whether the element was recognised, with any parse error.</returns>
    internal static ParseStatus Parse(string elementId, string data, Country country, AAMVAVersion version, DriversLicense license)
    {
        // The second argument of ThrowIfNull is the parameter name placed in the exception; data
        // is not checked here and goes on to the parsers as given.
        ArgumentNullException.ThrowIfNull(elementId, StringResolver.Lookup(40468));
        ArgumentNullException.ThrowIfNull(license, StringResolver.Lookup(40506));

        // Starts true and is cleared only when the identifier is not three characters long or no
        // guard matches; a parser error leaves it true, so a recognised but malformed element
        // reports Succeeded together with a non-null Error.
        bool success = true;
        ParseError? error = null;

        // Guards the index on the next line: for a two-character id, elementId[2] would throw, so
        // ids of any other length take the else branch instead.
        if (elementId.Length == 3)
        {
            switch (elementId[2])
            {
                // Only the third character selects the case; the when clause then demands an exact
                // match of the whole id, so an id ending in Q that differs elsewhere reaches
                // default.
                case 'Q' when elementId == StringResolver.Lookup(40489):
                {
                    // The ??= operator builds the factory on the first matching call only and
                    // keeps it in the static slot for later calls; the slot's name does not decide
                    // which source the factory wraps.
                    FieldDefinitions.CustomerIdField ??= new FieldFactory<string>(EndorsementCodeDescriptionSource.Create);
                    ParseStrings(FieldDefinitions.CustomerIdField, elementId, data).Deconstruct(out Field<string> field, out error);
                    license.EndorsementCodeDescription = field;
                    break;
                }
                case 'D' when elementId == StringResolver.Lookup(40493):
                {
                    FieldDefinitions.AuditField ??= new FieldFactory<string>(EndorsementCodesSource.Create);
                    ParseStrings(FieldDefinitions.AuditField, elementId, data).Deconstruct(out Field<string> field, out error);
                    // This case and the 'T' case both write EndorsementCodes, so when a barcode
                    // holds both elements, whichever is parsed last is kept.
                    license.EndorsementCodes = field;
                    break;
                }
                case 'T' when elementId == StringResolver.Lookup(40481):
                {
                    FieldDefinitions.CommentField ??= new FieldFactory<string>(EndorsementCodesSecondarySource.Create);
                    ParseStrings(FieldDefinitions.CommentField, elementId, data).Deconstruct(out Field<string> field, out error);
                    license.EndorsementCodes = field;
                    break;
                }
                case 'C' when elementId == StringResolver.Lookup(40485):
                {
                    // Unlike the string cases, this factory yields nullable dates, and its parser
                    // receives the country and version as well as the raw data.
                    FieldDefinitions.LicenseDateField ??= new CountryFieldFactory<DateTime?>(HazmatExpirationSource.Create);
                    ParseCountryVersioned(FieldDefinitions.LicenseDateField, elementId, data, country, version).Deconstruct(out Field<DateTime?> field, out error);
                    license.HazmatEndorsementExpirationDate = field;
                    break;
                }
                case 'R' when elementId == StringResolver.Lookup(40665):
                {
                    FieldDefinitions.TitleField ??= new FieldFactory<string>(RestrictionCodeDescriptionSource.Create);
                    ParseStrings(FieldDefinitions.TitleField, elementId, data).Deconstruct(out Field<string> field, out error);
                    license.RestrictionCodeDescription = field;
                    break;
                }
                // Two cases share 'R': if the guard of the previous case fails, this guard is
                // tried next, and control reaches default only if both fail.
                case 'R' when elementId == StringResolver.Lookup(40669):
                {
                    FieldDefinitions.NoteField ??= new FieldFactory<string>(VehicleClassAltSource.Create);
                    ParseStrings(FieldDefinitions.NoteField, elementId, data).Deconstruct(out Field<string> field, out error);
                    // VehicleClass is also written by the 'A' case, so the last of the two
                    // elements parsed decides its value.
                    license.VehicleClass = field;
                    break;
                }
                case 'B' when elementId == StringResolver.Lookup(40657):
                {
                    FieldDefinitions.GenerationField ??= new FieldFactory<string>(RestrictionCodesSource.Create);
                    ParseStrings(FieldDefinitions.GenerationField, elementId, data).Deconstruct(out Field<string> field, out error);
                    license.RestrictionCodes = field;
                    break;
                }
                case 'S' when elementId == StringResolver.Lookup(40661):
                {
                    FieldDefinitions.ProfessionField ??= new FieldFactory<string>(RestrictionCodesAltSource.Create);
                    ParseStrings(FieldDefinitions.ProfessionField, elementId, data).Deconstruct(out Field<string> field, out error);
                    // RestrictionCodes is also written by the 'B' case; as with the other shared
                    // properties, a later element overwrites an earlier one.
                    license.RestrictionCodes = field;
                    break;
                }
                case 'N' when elementId == StringResolver.Lookup(40649):
                {
                    FieldDefinitions.ContactField ??= new FieldFactory<string>(StandardEndorsementCodeSource.Create);
                    ParseStrings(FieldDefinitions.ContactField, elementId, data).Deconstruct(out Field<string> field, out error);
                    license.StandardEndorsementCode = field;
                    break;
                }
                case 'O' when elementId == StringResolver.Lookup(40653):
                {
                    FieldDefinitions.PhoneField ??= new FieldFactory<string>(StandardRestrictionCodeSource.Create);
                    ParseStrings(FieldDefinitions.PhoneField, elementId, data).Deconstruct(out Field<string> field, out error);
                    license.StandardRestrictionCode = field;
                    break;
                }
                case 'M' when elementId == StringResolver.Lookup(40641):
                {
                    FieldDefinitions.EmailField ??= new FieldFactory<string>(StandardVehicleClassificationSource.Create);
                    ParseStrings(FieldDefinitions.EmailField, elementId, data).Deconstruct(out Field<string> field, out error);
                    license.StandardVehicleClassification = field;
                    break;
                }
                case 'P' when elementId == StringResolver.Lookup(40645):
                {
                    FieldDefinitions.NationalityField ??= new FieldFactory<string>(VehicleClassificationDescriptionSource.Create);
                    ParseStrings(FieldDefinitions.NationalityField, elementId, data).Deconstruct(out Field<string> field, out error);
                    license.VehicleClassificationDescription = field;
                    break;
                }
                case 'A' when elementId == StringResolver.Lookup(40697):
                {
                    FieldDefinitions.OrganField ??= new FieldFactory<string>(VehicleClassSource.Create);
                    ParseStrings(FieldDefinitions.OrganField, elementId, data).Deconstruct(out Field<string> field, out error);
                    license.VehicleClass = field;
                    break;
                }
                // Reached for an id of the right length that matches no guard; error stays null,
                // so the caller sees an unrecognised element rather than a parse failure.
                default:
                    success = false;
                    break;
            }
        }
        else
        {
            success = false;
        }

        // Error holds only the error from the single case that ran, or null when no case ran.
        return new ParseStatus { Succeeded = success, Error = error };
    }
}
