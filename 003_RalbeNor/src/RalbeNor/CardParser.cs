/*
 * Turns the OCR text of a business card into a ParsedCard by splitting it into trimmed, non-empty
 * lines and applying regex and word heuristics in a fixed order. Emails and phones are collected
 * first, and then the first URL-like line becomes the website. Lines holding these details are set
 * aside. The company, name and title guesses use only the remaining lines, and each guess skips
 * lines an earlier one claimed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace RalbeNor;

/// <summary>
/// Parses OCR text into structured business card fields.
/// </summary>
public static class CardParser
{
    private static readonly Regex EmailRegex = new(@"[\w.-]+@[\w.-]+\.\w+");
    /// <summary>
    /// A match needs a leading digit, seven or more digit, space, bracket or hyphen characters, and
    /// a closing digit.
    /// </summary>
    private static readonly Regex PhoneRegex = new(@"(\+?\d[\d\s()\-]{7,}\d)");

    public static ParsedCard Parse(string rawText)
    {
        var card = new ParsedCard { RawText = rawText };
        // Null, empty or whitespace input returns a card with only RawText set.
        if (string.IsNullOrWhiteSpace(rawText))
            return card;

        // Trim also strips a trailing carriage return, so CRLF text splits like LF text.
        var lines = rawText
            .Split('\n')
            .Select(l => l.Trim())
            .Where(l => l.Length > 0)
            .ToList();

        // Email addresses
        var emails = new List<string>();
        foreach (var line in lines)
        {
            foreach (Match m in EmailRegex.Matches(line))
                emails.Add(m.Value);
        }
        card.Email = emails.Count > 0 ? string.Join("; ", emails) : null;

        // Phone numbers
        var phones = new List<string>();
        foreach (var line in lines)
        {
            foreach (Match m in PhoneRegex.Matches(line))
            {
                var p = m.Value.Trim();
                // Separators count toward the pattern's length, so "12 - - - 34" passes the regex
                // with four digits and is dropped here.
                var digits = p.Count(char.IsDigit);
                if (digits >= 8)
                    phones.Add(p);
            }
        }
        card.Phone = phones.Count > 0 ? string.Join("; ", phones) : null;

        // Website (lines that look like URLs but aren't emails)
        foreach (var line in lines)
        {
            // The whole line is taken, not just the URL, and only the first such line.
            if ((line.Contains("www.") || line.Contains("http")) && !line.Contains("@"))
            {
                card.Website = line;
                break;
            }
        }

        // Heuristics for name, title, company
        var usedLines = new HashSet<int>();
        for (int i = 0; i < lines.Count; i++)
        {
            var line = lines[i];
            // A line is set aside if it equals a found field or contains any accepted phone or the
            // joined email text.
            if (line == card.Email || line == card.Phone || line == card.Website)
                usedLines.Add(i);
            if (phones.Any(p => line.Contains(p)))
                usedLines.Add(i);
            if (card.Email != null && line.Contains(card.Email))
                usedLines.Add(i);
        }

        var remaining = lines.Where((_, i) => !usedLines.Contains(i)).ToList();

        // The first remaining line holding any keyword as a word wins; a keyword of four letters
        // or more may also begin a word, as Corp in Corporation. The match ignores case.
        card.Company = ExtractByKeyword(remaining, "Ltd", "Inc", "GmbH", "Corp", "LLC", "AG", "SA", "AB", "SRL", "Group", "Company");

        // The company line is excluded so it cannot also be chosen as the name.
        card.FullName = FindPersonName(remaining.Where(l => l != card.Company).ToList());

        foreach (var line in remaining)
        {
            if (line == card.FullName || line == card.Company) continue;
            if (EmailRegex.IsMatch(line) || PhoneRegex.IsMatch(line)) continue;
            // The title is preferably the line right after the name, located by first occurrence.
            if (card.FullName != null && remaining.IndexOf(line) == remaining.IndexOf(card.FullName) + 1)
            {
                card.Title = line;
                break;
            }
        }

        // Fallback: the first line under 60 characters not claimed by the name, company, email or
        // phone.
        if (card.Title == null)
        {
            foreach (var line in remaining)
            {
                if (line == card.FullName || line == card.Company) continue;
                if (EmailRegex.IsMatch(line) || PhoneRegex.IsMatch(line)) continue;
                if (line.Length < 60)
                {
                    card.Title = line;
                    break;
                }
            }
        }

        return card;
    }

    private static string? ExtractByKeyword(List<string> lines, params string[] keywords)
    {
        foreach (var line in lines)
        {
            foreach (var kw in keywords)
            {
                // "Acme Corporation" matches Corp, since no closing \b is added, while "Saga" does
                // not match SA.
                if (Regex.IsMatch(line, $@"\b{kw}" + (kw.Length > 3 ? "" : @"\b"), RegexOptions.IgnoreCase))
                    return line;
            }
        }
        return null;
    }

    private static string? FindPersonName(List<string> lines)
    {
        foreach (var line in lines)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length < 2 || words.Length > 4)
                continue;
            if (EmailRegex.IsMatch(line) || PhoneRegex.IsMatch(line))
                continue;
            if (words.Any(w => w.Length > 20))
                continue;
            // RemoveEmptyEntries guarantees w[0] exists; any all-capitalized phrase such as "Head
            // Of Sales" also passes.
            if (words.All(w => char.IsUpper(w[0])))
                return line;
        }
        return null;
    }
}
