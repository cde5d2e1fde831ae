/*
 * Holds a country and two strings as an immutable value whose equality, hashing, text form,
 * copying and deconstruction all use the same three members plus a runtime type tag. Equals and
 * GetHashCode both fold in RecordType, so an instance of a derived type that overrides it never
 * equals a base instance with the same values. The == operator routes through the virtual Equals,
 * and ToString hands member text to the overridable AppendMembers.
 */
using IdParser.Core;
using System;
using System.Collections.Generic;
using System.Text;

internal class CountryIdentity : IEquatable<CountryIdentity>
{
    public CountryIdentity(Country country, string primary, string secondary)
    {
        Country = country;
        Primary = primary;
        Secondary = secondary;
    }

    /// <summary>
    /// Type tag read by Equals and GetHashCode; a derived type overrides it so that instances of
    /// different types stay unequal.
    /// </summary>
    protected virtual Type RecordType
    {
        get
        {
            return typeof(CountryIdentity);
        }
    }

    public Country Country { get; init; }

    public string Primary { get; init; }

    public string Secondary { get; init; }

    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(StringResolver.Lookup(32799));
        sb.Append(StringResolver.Lookup(32787));
        // AppendMembers returns true when it wrote members, so a space is added before the closing
        // brace.
        if (AppendMembers(sb))
        {
            sb.Append(' ');
        }
        sb.Append('}');
        return sb.ToString();
    }

    protected virtual bool AppendMembers(StringBuilder builder)
    {
        // Throws InsufficientExecutionStackException instead of overflowing the stack if nested
        // ToString calls recurse too deeply.
        System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append(StringResolver.Lookup(32770));
        builder.Append(Country.ToString());
        builder.Append(StringResolver.Lookup(32970));
        builder.Append((object)Primary);
        builder.Append(StringResolver.Lookup(32991));
        builder.Append((object)Secondary);
        return true;
    }

    public static bool operator !=(CountryIdentity left, CountryIdentity right)
    {
        return !(left == right);
    }

    public static bool operator ==(CountryIdentity left, CountryIdentity right)
    {
        // The same reference, including both null, is equal; a null left with a non-null right is
        // unequal without calling Equals.
        if ((object)left != (object)right)
        {
            if ((object)left != null)
            {
                return left.Equals(right);
            }
            return false;
        }
        return true;
    }

    public override int GetHashCode()
    {
        // Hashes the type tag and all three members, matching the fields Equals compares, so equal
        // instances give equal hashes.
        return ((EqualityComparer<Type>.Default.GetHashCode(RecordType) * -1521134295 + EqualityComparer<Country>.Default.GetHashCode(Country)) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Primary)) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Secondary);
    }

    public override bool Equals(object? obj)
    {
        return Equals(obj as CountryIdentity);
    }

    public virtual bool Equals(CountryIdentity? other)
    {
        if ((object)this != (object)other)
        {
            // Both sides must report the same RecordType, which keeps the comparison symmetric
            // across derived types.
            if ((object)other != null && RecordType == other.RecordType)
            {
                if (EqualityComparer<Country>.Default.Equals(Country, other.Country))
                {
                    if (EqualityComparer<string>.Default.Equals(Primary, other.Primary))
                    {
                        return EqualityComparer<string>.Default.Equals(Secondary, other.Secondary);
                    }
                }
            }
            return false;
        }
        return true;
    }

    public virtual CountryIdentity Clone()
    {
        // Goes through the protected copy constructor; a derived type overrides Clone to return
        // its own type.
        return new CountryIdentity(this);
    }

    /// <summary>
    /// Copies the three member values as they are, without deep-copying them.
    /// </summary>
    protected CountryIdentity(CountryIdentity original)
    {
        Country = original.Country;
        Primary = original.Primary;
        Secondary = original.Secondary;
    }

    /// <summary>
    /// Allows positional unpacking such as var (country, primary, secondary) = identity.
    /// </summary>
    public void Deconstruct(out Country country, out string primary, out string secondary)
    {
        country = Country;
        primary = Primary;
        secondary = Secondary;
    }
}
