namespace IdParser.Core;

/// <summary>
///     A non-fatal parsing error found during AAMVA barcode parsing.
/// </summary>
/// <param name="Message">Human-readable description of the problem.</param>
/// <param name="ElementId">The element ID that triggered the error.</param>
/// <param name="RawValue">The raw string value that failed to parse.</param>
public record ParseError(string Message, string ElementId, string RawValue);
