/*
 * Maps enum members to text or a country through attributes found on the members by reflection.
 * Each method looks a member up by its name and reads one attribute; the abbreviation and
 * description lookups fall back to the member name, while the required abbreviation and country
 * lookups throw when it is missing.
 */
using IdParser.Core;
using IdParser.Core.Attributes;

using System;
using System.Linq;
using System.Reflection;

internal static class EnumExtensions
{
    internal static string ToAbbreviation<T>(this T enumMember) where T : struct, Enum
    {
        // The member is found by its ToString name, so a value with no named member, such as one
        // cast from 99, gives "99" and First throws before any attribute is read.
        AbbreviationAttribute? customAttribute = enumMember.GetType().GetMember(enumMember.ToString()).First().GetCustomAttribute<AbbreviationAttribute>();

        if (customAttribute is null)
        {
            return enumMember.ToString();
        }

        return customAttribute.Abbreviation;
    }

    internal static string RequireAbbreviation<T>(this T enumMember) where T : struct, Enum
    {
        AbbreviationAttribute? customAttribute = enumMember.GetType().GetMember(enumMember.ToString()).First().GetCustomAttribute<AbbreviationAttribute>();

        if (customAttribute is not null)
        {
            return customAttribute.Abbreviation;
        }

        // Unlike ToAbbreviation, a missing attribute is an error here rather than a fallback to
        // the name.
        throw new ArgumentException($"{enumMember}: {typeof(T).FullName} - The attribute {nameof(AbbreviationAttribute)} is not defined.", "enumMember");
    }

    internal static Country GetCountry<T>(this T enumMember) where T : struct, Enum
    {
        CountryAttribute? customAttribute = enumMember.GetType().GetMember(enumMember.ToString()).First().GetCustomAttribute<CountryAttribute>();

        if (customAttribute is null)
        {
            throw new InvalidOperationException($"The enum {enumMember.GetType().FullName}.{enumMember} is not defined in {typeof(CountryAttribute).FullName}.");
        }

        return customAttribute.Country;
    }

    internal static string ToDescription<T>(this T enumMember) where T : struct, Enum
    {
        DescriptionAttribute? customAttribute = enumMember.GetType().GetMember(enumMember.ToString()).First().GetCustomAttribute<DescriptionAttribute>();

        if (customAttribute is null)
        {
            return enumMember.ToString();
        }

        return customAttribute.Description;
    }
}
