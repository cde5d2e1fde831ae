/*
 * Gives a partial result struct, which pairs a parsed field with a parse error, value equality,
 * hashing and deconstruction. It also declares four delegate shapes for building a typed field
 * from an element id and a raw string value. Each shape can add an AAMVA version, a country plus
 * version, or three extra strings. FieldDefinitions holds one static slot per field kind, and each
 * slot is typed by the delegate shape that field needs.
 */
using System;
using System.Collections.Generic;
using IdParser.Core;

internal static partial class FieldParsers
{
    private readonly partial struct FieldResult<T> : IEquatable<FieldResult<T>>
    {
        /// <summary>
        /// Defined as the negation of ==, which itself calls Equals, so all three comparisons
        /// always agree.
        /// </summary>
        public static bool operator !=(FieldResult<T> left, FieldResult<T> right) =>
            !(left == right);

        public static bool operator ==(FieldResult<T> left, FieldResult<T> right) =>
            left.Equals(right);

        /// <summary>
        /// Combines both component hashes so that results with equal fields but different errors
        /// usually hash apart; the multiplication wraps instead of throwing in C#'s default
        /// unchecked context.
        /// </summary>
        public override int GetHashCode() =>
            EqualityComparer<Field<T>>.Default.GetHashCode(fieldValue) * -1521134295
            + EqualityComparer<ParseError>.Default.GetHashCode(parseError);

        /// <summary>
        /// Only a boxed FieldResult of the same T can match; null or any other type gives false.
        /// </summary>
        public override bool Equals(object obj) =>
            obj is FieldResult<T> other && Equals(other);

        /// <summary>
        /// Two results are equal only when both the field value and the parse error compare equal
        /// under their default comparers.
        /// </summary>
        public bool Equals(FieldResult<T> other) =>
            EqualityComparer<Field<T>>.Default.Equals(fieldValue, other.fieldValue)
            && EqualityComparer<ParseError>.Default.Equals(parseError, other.parseError);

        /// <summary>
        /// Supports tuple-style unpacking such as var (field, error) = result, and reads through
        /// the Field and Error properties rather than the backing fields.
        /// </summary>
        public void Deconstruct(out Field<T> field, out ParseError error)
        {
            field = Field;
            error = Error;
        }
    }

    /// <summary>
    /// Basic shape: the element id and the raw text are enough to build the field.
    /// </summary>
    private delegate Field<T> FieldFactory<T>(string elementId, string value);

    /// <summary>
    /// For fields whose parsing also depends on the AAMVA version of the data.
    /// </summary>
    private delegate Field<T> VersionedFieldFactory<T>(string elementId, string value, AAMVAVersion version);

    /// <summary>
    /// Used by every date field below, whose reading depends on both the country and the AAMVA
    /// version.
    /// </summary>
    private delegate Field<T> CountryFieldFactory<T>(string elementId, string value, Country country, AAMVAVersion version);

    /// <summary>
    /// Carries three extra strings beyond the id and value; only ExtendedField uses this shape.
    /// </summary>
    private delegate Field<T> ExtendedFieldFactory<T>(string elementId, string value, string extra1, string extra2, string extra3);

    /// <summary>
    /// The slots are public, mutable static fields with no initializers, so each one is null until
    /// something assigns it, and invoking an unassigned slot throws NullReferenceException.
    /// </summary>
    private static class FieldDefinitions
    {
        public static VersionedFieldFactory<string> AamvaStringField;
        public static FieldFactory<string> LastNameField;
        public static FieldFactory<string> FirstNameField;
        public static FieldFactory<string> MiddleNameField;
        public static FieldFactory<string> SuffixField;
        public static FieldFactory<ComplianceType?> ComplianceTypeField;
        public static CountryFieldFactory<DateTime?> BirthDateField;
        public static FieldFactory<string> AddressField;
        public static FieldFactory<Ethnicity?> EthnicityField;
        public static CountryFieldFactory<DateTime?> ExpirationDateField;
        public static FieldFactory<EyeColor?> EyeColorField;
        public static FieldFactory<HairColor?> HairColorField;
        public static FieldFactory<bool> IsTruncatedField;
        public static VersionedFieldFactory<Height> HeightField;
        public static FieldFactory<string> CityField;
        public static FieldFactory<string> StateField;
        public static FieldFactory<bool> IsVeteranField;
        public static VersionedFieldFactory<bool> IsOrganDonorField;
        public static CountryFieldFactory<DateTime?> IssueDateField;
        public static FieldFactory<bool> IsLimitedField;
        public static FieldFactory<string> PostalCodeField;
        public static FieldFactory<string> CountryCodeField;
        public static FieldFactory<string> EndorsementsField;
        public static FieldFactory<string> RestrictionsField;
        public static FieldFactory<string> DisciplinesField;
        public static FieldFactory<string> ClassField;
        public static CountryFieldFactory<DateTime?> DocumentDiscriminatorDateField;
        public static FieldFactory<Sex?> SexField;
        public static FieldFactory<string> IdNumberField;
        public static FieldFactory<string> ReservedField;
        public static ExtendedFieldFactory<string> ExtendedField;
        public static CountryFieldFactory<DateTime?> ReissueDateField;
        public static CountryFieldFactory<DateTime?> ReservedDateField;
        public static CountryFieldFactory<DateTime?> BirthPlaceDateField;
        public static FieldFactory<bool?> HasFlagAField;
        public static FieldFactory<bool?> HasFlagBField;
        public static FieldFactory<bool?> HasFlagCField;
        public static FieldFactory<Weight> WeightField;
        public static FieldFactory<Weight> TargetWeightField;
        public static FieldFactory<WeightRange?> WeightRangeField;
        public static FieldFactory<string> CustomerIdField;
        public static FieldFactory<string> AuditField;
        public static FieldFactory<string> CommentField;
        public static CountryFieldFactory<DateTime?> LicenseDateField;
        public static FieldFactory<string> TitleField;
        public static FieldFactory<string> GenerationField;
        public static FieldFactory<string> ProfessionField;
        public static FieldFactory<string> ContactField;
        public static FieldFactory<string> PhoneField;
        public static FieldFactory<string> EmailField;
        public static FieldFactory<string> NationalityField;
        public static FieldFactory<string> OrganField;
        public static FieldFactory<string> NoteField;
    }
}
