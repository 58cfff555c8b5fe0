using Autodesk.Common.IO;
using System;

namespace Melvitia.Core.Utils
{
	/// <summary>
	/// Provides methods for decoding datetime from the database
	/// </summary>
	internal static class DateTimeDecoder
	{
		/// <summary>
		/// Decodes the given string date/time into a DateTimeOffset.
		/// </summary>
		/// <param name="dateTime"></param>
		/// <returns></returns>
		public static DateTimeOffset DecodeDateTime(string dateTime)
		{
			// Null, empty and unparsable input all map to DateTimeOffset.MinValue, so callers
			// cannot tell a missing value from a bad one.
			if (string.IsNullOrEmpty(dateTime))
			{
				return DateTimeOffset.MinValue;
			}

			try
			{
				// RoundtripKind keeps the offset or the "Z" written into the string instead of
				// reinterpreting it as local time.
				return DateTimeOffset.Parse(dateTime, null, System.Globalization.DateTimeStyles.RoundtripKind);
			}
			catch (FormatException)
			{
				// It is possible our database has malformed dates.
				return DateTimeOffset.MinValue;
			}
		}
	}
}
