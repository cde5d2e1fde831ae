using System;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

/// <summary>
/// Precompiled <see cref="Regex"/>-derived type that recognizes a licence or ID subfile marker.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("System.Text.RegularExpressions.Generator", "10.0.14.37416")]
internal sealed class DriverLicensePatternRegex : Regex {

	/// <summary>Cached, thread-safe singleton instance.</summary>
	internal static readonly DriverLicensePatternRegex Instance = new();

	/// <summary>
	/// Initializes a new instance of the <see cref="DriverLicensePatternRegex"/> class.
	/// </summary>
	private DriverLicensePatternRegex() {
		pattern = StringResolver.Lookup(33576);
		roptions = RegexOptions.None;
		ValidateMatchTimeout(ScanHelpers.MatchTimeout);
		internalMatchTimeout = ScanHelpers.MatchTimeout;
		factory = new RunnerFactory();
		// One slot for the whole match plus four groups: prefix, word part, separator and code.
		capsize = 5;
	}

	/// <summary>Provides a factory for creating <see cref="PatternRunner"/> instances.</summary>
	private sealed class RunnerFactory : RegexRunnerFactory {

		/// <summary>Creates an instance of a <see cref="PatternRunner"/> used by this <see cref="RegexRunnerFactory"/>.</summary>
		protected override RegexRunner CreateInstance() => new PatternRunner();

		/// <summary>Provides the runner that contains the custom logic implementing the regular expression.</summary>
		private sealed class PatternRunner : RegexRunner {

			/// <summary>Unicode categories that count as word characters.</summary>
			private const int WordCategoryMask = 262463;

			/// <summary>Scan the <paramref name="text"/> starting from base.runtextstart for the next match.</summary>
			/// <param name="text">The text to scan.</param>
			protected override void Scan(ReadOnlySpan<char> text) {
				// The loop ends when a match is found or runtextpos reaches the end, since a
				// failed search sets runtextpos to text.Length.
				while (TryFindNextPossibleStartingPosition(text) &&
					!TryMatchAtCurrentPosition(text) &&
					runtextpos != text.Length) {
					runtextpos++;
					if (ScanHelpers.HasMatchTimeout) {
						CheckTimeout();
					}
				}
			}

			/// <summary>Search for the next position at which a match could start.</summary>
			private bool TryFindNextPossibleStartingPosition(ReadOnlySpan<char> text) {
				int pos = runtextpos;

				// Any match is at least 10 characters long.
				if (pos <= text.Length - 10) {
					ReadOnlySpan<char> span = text.Slice(pos);
					// The bound leaves at least 10 characters from i, the shortest possible match.
					for (int i = 0; i < span.Length - 9; i++) {
						// The second character of a match is always 'D' or 'L'.
						int indexOfPos = span.Slice(i + 1).IndexOfAny('D', 'L');
						if (indexOfPos < 0) {
							break;
						}
						i += indexOfPos;
						// The candidate needs a third character, the first of the word part.
						if ((uint)(i + 2) >= (uint)span.Length) {
							break;
						}

						char ch = span[i];
						// The check is loose: "DD" or "IL" also pass here, and
						// TryMatchAtCurrentPosition rejects them.
						if ((ch == 'D' | ch == 'I') && IsWordChar(span[i + 2])) {
							runtextpos = pos + i;
							return true;
						}
					}
				}

				// Setting runtextpos to the end is what stops the Scan loop.
				runtextpos = text.Length;
				return false;
			}

			/// <summary>Determine whether the input matches at the current position.</summary>
			private bool TryMatchAtCurrentPosition(ReadOnlySpan<char> text) {
				int pos = runtextpos;
				int matchStart = pos;
				ReadOnlySpan<char> slice = text.Slice(pos);

				// (DL|ID)
				int prefixStart = pos;
				if (slice.IsEmpty) {
					UncaptureUntil(0);
					return false;
				}
				switch (slice[0]) {
					case 'D':
						if ((uint)slice.Length < 2u || slice[1] != 'L') {
							UncaptureUntil(0);
							return false;
						}
						break;
					case 'I':
						if ((uint)slice.Length < 2u || slice[1] != 'D') {
							UncaptureUntil(0);
							return false;
						}
						break;
					default:
						UncaptureUntil(0);
						return false;
				}
				pos += 2;
				slice = text.Slice(pos);
				Capture(1, prefixStart, pos);

				// \w{3,8}, giving back one character at a time on backtracking
				int wordStart = pos;
				int loopStart = pos;
				int iteration = 0;
				// The loop is greedy, taking up to 8 word characters and stopping early at the end
				// of the text.
				while (iteration < 8 && (uint)iteration < (uint)slice.Length && IsWordChar(slice[iteration])) {
					iteration++;
				}
				if (iteration < 3) {
					UncaptureUntil(0);
					return false;
				}
				pos += iteration;
				int loopEnd = pos;
				// loopStart now marks the fewest characters allowed, 3, so backtracking never
				// gives back below that.
				loopStart += 3;

				while (true) {
					// The capture position is saved so that captures made by a failed tail can be
					// undone before the next try.
					int loopCapturePos = Crawlpos();
					Capture(2, wordStart, pos);

					if (TryMatchTail(text, ref pos)) {
						runtextpos = pos;
						Capture(0, matchStart, pos);
						return true;
					}

					UncaptureUntil(loopCapturePos);
					if (ScanHelpers.HasMatchTimeout) {
						CheckTimeout();
					}
					if (loopStart >= loopEnd) {
						UncaptureUntil(0);
						return false;
					}
					// Giving back one character at a time finds the longest word part that still
					// lets the tail match. For "DLABC123IDDZA", the greedy pass takes "ABC123ID"
					// and the tail fails on "DZA". Seven characters leaves "DDZA", which also
					// fails. Six characters leaves "IDDZA", which matches as separator "ID" and
					// code "DZA".
					pos = --loopEnd;
				}
			}

			/// <summary>Match the separator and the three-letter code that follow the word part.</summary>
			private bool TryMatchTail(ReadOnlySpan<char> text, ref int pos) {
				ReadOnlySpan<char> slice = text.Slice(pos);

				// (DL|ID|Z.)
				int separatorStart = pos;
				if (slice.IsEmpty) {
					return false;
				}
				switch (slice[0]) {
					case 'D':
						if ((uint)slice.Length < 2u || slice[1] != 'L') {
							return false;
						}
						break;
					case 'I':
						if ((uint)slice.Length < 2u || slice[1] != 'D') {
							return false;
						}
						break;
					case 'Z':
						// After 'Z', the second separator character only has to belong to the
						// allowed set, not a fixed letter.
						if ((uint)slice.Length < 2u || !ScanHelpers.IsInAllowedCharSet(slice[1])) {
							return false;
						}
						break;
					default:
						return false;
				}
				pos += 2;
				slice = text.Slice(pos);
				Capture(3, separatorStart, pos);

				// [DZ][A-Z]{2}
				int suffixStart = pos;
				// The code is exactly three characters, so the length check comes before indexing.
				if ((uint)slice.Length < 3u) {
					return false;
				}
				char first = slice[0];
				if ((first != 'D') & (first != 'Z')) {
					return false;
				}
				if (!char.IsAsciiLetterUpper(slice[1]) || !char.IsAsciiLetterUpper(slice[2])) {
					return false;
				}
				pos += 3;
				Capture(4, suffixStart, pos);
				return true;
			}

			/// <summary>Determines whether the character belongs to a word-character category.</summary>
			private static bool IsWordChar(char ch) =>
				(WordCategoryMask & (1 << (int)char.GetUnicodeCategory(ch))) != 0;

			/// <summary>Undo captures until the given capture position is reached.</summary>
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			private void UncaptureUntil(int capturePosition) {
				while (Crawlpos() > capturePosition) {
					Uncapture();
				}
			}
		}
	}
}
