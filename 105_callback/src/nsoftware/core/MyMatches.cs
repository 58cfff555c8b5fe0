/*
 * Walks a precomputed MatchCollection one match at a time and rebuilds the input with each match
 * substituted. MoveNext records where the previous match ended, so GetHead yields the text between
 * matches and GetTail yields the text after the current one. The constructor and Reset both
 * position the cursor on the first match.
 */
using System;
using System.Text.RegularExpressions;
using nsoftware.core;
using nsoftware.core.j2cs;

namespace nsoftware.core {
	/// <summary> Iterates over regular expression matches and performs replacements.
	/// 
	/// </summary>
	internal class MyMatches
	{
		private System.Text.RegularExpressions.MatchCollection matches = null;
		private int currentMatchIndex = 0;

		private System.Text.RegularExpressions.Match currentMatch = null;
		private int currentMatchStart = 0;
		private int currentMatchEnd = 0;
		private int lastMatchEnd = 0;
		
		/// <summary>
		/// Only Reset sets this, so Success and Matches report whether a first match existed, not
		/// the result of the latest MoveNext.
		/// </summary>
		private bool success = false;
		private string input = "";
	
		public MyMatches(string input, System.Text.RegularExpressions.MatchCollection matches)
		{
			this.input = input;
			this.matches = matches;
			Reset();
		}
	
		public bool Success()
		{
			return success;
		}
	
		public bool MoveNext()
		{
			bool success = false;
			if (matches != null)
			{
				success = currentMatchIndex < matches.Count;
				if (success)
				{
					currentMatch = matches[currentMatchIndex++];
					// The previous end starts the next head. With input "a1b2" matched by digits,
					// the heads are "a" and then "b".
					lastMatchEnd = currentMatchEnd;
					currentMatchStart = currentMatch.Index;
					currentMatchEnd = currentMatchStart + currentMatch.Length;
				}
				else
				{
					currentMatch = null;
				}
			}
			return success;
		}
		
		public bool Matches()
		{
			return success;
		}
		
		public bool GetValueIsEmpty(int group)
		{
			string s = GetValue(group);
			return (s == null || s.Length == 0);
		}
		
		public string GetValue(int group)
		{
			return currentMatch.Groups[group].Value;
		}
		
		public void Reset()
		{
			currentMatchIndex = 0;
			currentMatch = null;
			currentMatchStart = 0;
			currentMatchEnd = 0;
			lastMatchEnd = 0;
			this.success = MoveNext();
		}
		
		public string GetHead()
		{
			return Converter.GetSubstring(input, lastMatchEnd, currentMatchStart);
		}
		
		public void ReplaceMatch(ByteBuffer buffer, string replacement)
		{
			// Match.Result expands group references such as $1. A current match is required, which
			// MyRegex.ReplaceMatches ensures by checking Success first.
			buffer.Append(currentMatch.Result(replacement));
		}
		
		public string ReplaceMatch(string replacement)
		{
			ByteBuffer buffer = new ByteBuffer();
			ReplaceMatch(buffer, replacement);
			return buffer.ToString();
		}
		
		public string GetTail()
		{
			return Converter.GetSubstring(input, currentMatchEnd);
		}
		
		public void ReplaceMatches(ByteBuffer buffer, string replacement)
		{
			Reset();
			// Continuing the example with replacement "#" yields "a#b#". The final Reset puts the
			// cursor back on the first match.
			do
			{
				buffer.Append(GetHead());
				ReplaceMatch(buffer, replacement);
			}
			while (MoveNext());
	
			buffer.Append(GetTail());
			
			Reset();
		}
		
		public string ReplaceMatches(string replacement)
		{
			ByteBuffer buffer = new ByteBuffer();
			ReplaceMatches(buffer, replacement);
			return buffer.ToString();
		}
	}
}
