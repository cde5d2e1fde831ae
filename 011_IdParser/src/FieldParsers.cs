/*
 * Runs a field factory delegate on raw input and a label, then pairs the returned field with a
 * ParseError when that field reports an error. The four helpers differ only in the extra arguments
 * they forward to the factory: none, a version, a country and a version, or three more strings.
 * FieldResult<T> carries the field and its optional error back to the caller. ParseStatus is a
 * separate value type that holds a success flag and an optional error, and compares by value over
 * both.
 */
using System;

internal static partial class FieldParsers
{
    /// <summary>
    /// The factory is called with only the input and the label, and the error slot stays null
    /// whenever field.HasError is false.
    /// </summary>
    private static FieldParsers.FieldResult<T> ParseStrings<T>(FieldParsers.FieldFactory<T> factory, string input, string label)
    {
        // A null factory throws before Invoke runs, so no field is built for it; the message text
        // comes from StringResolver.
        ArgumentNullException.ThrowIfNull(factory, StringResolver.Lookup(40305));
        IdParser.Core.Field<T> field = factory.Invoke(input, label);
        // The field's error is wrapped together with the raw input and label, so the caller can
        // see which value under which label failed.
        IdParser.Core.ParseError error = field.HasError ? new IdParser.Core.ParseError(field.Error, input, label) : null;
        return new FieldParsers.FieldResult<T>(field, error);
    }

    /// <summary>
    /// Works like ParseStrings, with version forwarded to the factory as its third argument.
    /// </summary>
    private static FieldParsers.FieldResult<T> ParseVersioned<T>(FieldParsers.VersionedFieldFactory<T> factory, string input, string label, IdParser.Core.AAMVAVersion version)
    {
        ArgumentNullException.ThrowIfNull(factory, StringResolver.Lookup(40290));
        IdParser.Core.Field<T> field = factory.Invoke(input, label, version);
        IdParser.Core.ParseError error = field.HasError ? new IdParser.Core.ParseError(field.Error, input, label) : null;
        return new FieldParsers.FieldResult<T>(field, error);
    }

    /// <summary>
    /// Country and version are forwarded in that order after the input and label.
    /// </summary>
    private static FieldParsers.FieldResult<T> ParseCountryVersioned<T>(FieldParsers.CountryFieldFactory<T> factory, string input, string label, IdParser.Core.Country country, IdParser.Core.AAMVAVersion version)
    {
        ArgumentNullException.ThrowIfNull(factory, StringResolver.Lookup(40212));
        IdParser.Core.Field<T> field = factory.Invoke(input, label, country, version);
        IdParser.Core.ParseError error = field.HasError ? new IdParser.Core.ParseError(field.Error, input, label) : null;
        return new FieldParsers.FieldResult<T>(field, error);
    }

    /// <summary>
    /// The third, fourth and fifth strings go only to the factory; the ParseError records just the
    /// input and label.
    /// </summary>
    private static FieldParsers.FieldResult<T> ParseQuintuple<T>(FieldParsers.ExtendedFieldFactory<T> factory, string input, string label, string third, string fourth, string fifth)
    {
        ArgumentNullException.ThrowIfNull(factory, StringResolver.Lookup(40197));
        IdParser.Core.Field<T> field = factory.Invoke(input, label, third, fourth, fifth);
        IdParser.Core.ParseError error = field.HasError ? new IdParser.Core.ParseError(field.Error, input, label) : null;
        return new FieldParsers.FieldResult<T>(field, error);
    }

    internal readonly struct ParseStatus : IEquatable<FieldParsers.ParseStatus>
    {
        private readonly bool succeeded;
        private readonly IdParser.Core.ParseError error;
        /// <summary>
        /// Because Succeeded and Error are both required, any object initializer for ParseStatus
        /// must set both, even when Error is null.
        /// </summary>
        internal required bool Succeeded
        {
            get
            {
                return succeeded;
            }
            init
            {
                succeeded = value;
            }
        }
        internal required IdParser.Core.ParseError Error
        {
            get
            {
                return this.error;
            }
            init
            {
                this.error = value;
            }
        }
        /// <summary>
        /// These attributes tell nullable analysis that Error is non-null wherever HasError has
        /// returned true, so callers can skip a null check.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.MemberNotNullWhen(true, "Error")]
        internal bool HasError
        {
            [System.Diagnostics.CodeAnalysis.MemberNotNullWhen(true, "Error")]
            get
            {
                return Error is not null;
            }
        }
        public override string ToString()
        {
            // The text is built from two strings looked up in StringResolver, followed by a
            // closing brace.
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.Append(StringResolver.Lookup(34803));
            builder.Append(StringResolver.Lookup(34807));
            if (IsEmpty(builder))
            {
                builder.Append(' ');
            }
            builder.Append('}');
            return builder.ToString();
        }
        private bool IsEmpty(System.Text.StringBuilder builder)
        {
            return false;
        }
        /// <summary>
        /// != is the negation of ==, which delegates to Equals(ParseStatus), so all three always
        /// agree.
        /// </summary>
        public static bool operator !=(FieldParsers.ParseStatus left, FieldParsers.ParseStatus right)
        {
            return !(left == right);
        }
        public static bool operator ==(FieldParsers.ParseStatus left, FieldParsers.ParseStatus right)
        {
            return left.Equals(right);
        }
        public override int GetHashCode()
        {
            // The flag's hash is multiplied by -1521134295 and the error's hash is added; overflow
            // wraps in the default unchecked context. Both fields that Equals compares feed in, so
            // equal statuses hash alike.
            return System.Collections.Generic.EqualityComparer<bool>.Default.GetHashCode(succeeded) * -1521134295 + System.Collections.Generic.EqualityComparer<IdParser.Core.ParseError>.Default.GetHashCode(this.error);
        }
        public override bool Equals(object obj)
        {
            return obj is FieldParsers.ParseStatus other && Equals(other);
        }
        public bool Equals(FieldParsers.ParseStatus other)
        {
            // The error is compared with the default comparer, which defers to ParseError's own
            // Equals and treats two nulls as equal.
            return System.Collections.Generic.EqualityComparer<bool>.Default.Equals(succeeded, other.succeeded) && System.Collections.Generic.EqualityComparer<IdParser.Core.ParseError>.Default.Equals(this.error, other.error);
        }
    }

    private readonly partial struct FieldResult<T> : IEquatable<FieldParsers.FieldResult<T>>
    {
        /// <summary>
        /// These backing fields are set either by the constructor or by the init accessors below.
        /// </summary>
        private readonly IdParser.Core.Field<T> fieldValue;
        private readonly IdParser.Core.ParseError parseError;
        /// <summary>
        /// All four helpers use this constructor, passing null as the error when the field has
        /// none.
        /// </summary>
        public FieldResult(IdParser.Core.Field<T> field, IdParser.Core.ParseError error)
        {
            fieldValue = field;
            parseError = error;
        }
        public IdParser.Core.Field<T> Field
        {
            get
            {
                return fieldValue;
            }
            init
            {
                fieldValue = value;
            }
        }
        public IdParser.Core.ParseError Error
        {
            get
            {
                return parseError;
            }
            init
            {
                parseError = value;
            }
        }
        public override string ToString()
        {
            // Follows the same pattern as ParseStatus.ToString, with two different looked-up
            // strings.
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.Append(StringResolver.Lookup(34704));
            builder.Append(StringResolver.Lookup(34691));
            if (AppendTo(builder))
            {
                builder.Append(' ');
            }
            builder.Append('}');
            return builder.ToString();
        }
    }
}
