/*
 * Holds a pattern and translates the class's integer flags into RegexOptions. Each call runs the
 * pattern through the static Regex methods instead of keeping a Regex instance.
 */
using System.Text.RegularExpressions;

namespace nsoftware.core {
	/// <summary> Wraps a regular expression pattern together with its matching options.
	/// 
	/// </summary>
	internal class MyRegex
	{
		System.Text.RegularExpressions.RegexOptions options = System.Text.RegularExpressions.RegexOptions.None;
		string regex = "";

		public const int NONE = 0;
		public const int SINGLELINE = 1;
		public const int MULTILINE = 2;
		public const int IGNORECASE = 4;

		public MyRegex(string regex) : this(regex, NONE)
		{
		}
		public MyRegex(string regex, int flags) : base()
		{
			options = System.Text.RegularExpressions.RegexOptions.None;
			// SINGLELINE and MULTILINE are exclusive here: flags 3 turn on Singleline only, and
			// MULTILINE counts only when SINGLELINE is absent.
			if ((flags & SINGLELINE) == SINGLELINE)
			{
				options |= System.Text.RegularExpressions.RegexOptions.Singleline;
			}
			else if ((flags & MULTILINE) == MULTILINE)
			{
				options |= System.Text.RegularExpressions.RegexOptions.Multiline;
			}
			if ((flags & IGNORECASE) == IGNORECASE)
			{
				options |= System.Text.RegularExpressions.RegexOptions.IgnoreCase;
			}
			// Always added, so IGNORECASE compares without regard to the current culture.
			options |= System.Text.RegularExpressions.RegexOptions.CultureInvariant;
			this.regex = regex;
		}

		public string GetPattern()
		{
			return regex;
		}
	
		public bool Matches(string input)
		{
			return System.Text.RegularExpressions.Regex.IsMatch(input, regex, options);
		}
		
		public MyMatches GetMatches(string input)
		{
			return new MyMatches(input, System.Text.RegularExpressions.Regex.Matches(input, regex, options));
		}
	
		public static string ReplaceMatches(string input, string regex, string replacement)
		{
			MyRegex myRegex = new MyRegex(regex);
			MyMatches myMatches = myRegex.GetMatches(input);
			// With no match the input is returned unchanged, which also keeps ReplaceMatches from
			// running without a current match.
			if (!myMatches.Success())
			{
				return input;
			}
			return myMatches.ReplaceMatches(replacement);
		}
	}
}
