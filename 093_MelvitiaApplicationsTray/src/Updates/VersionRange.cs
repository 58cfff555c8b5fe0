using System;
using System.Globalization;

namespace Melvitia.Applications.Tray.Updates
{
    /// <summary>
    /// A range of versions in interval notation: "[1.0,2.0)" holds 1.0 up to but not 2.0; a missing
    /// bound is open ("[3.0,)"); a single version ("2.1.0") is that version alone.
    /// </summary>
    public sealed class VersionRange
    {
        private static readonly Version Lowest = new Version(0, 0);
        private static readonly Version Highest = new Version(int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue);

        private VersionRange(Version minVersion, bool isMinVersionIncluded, Version maxVersion, bool isMaxVersionIncluded)
        {
            MinVersion = minVersion;
            IsMinVersionIncluded = isMinVersionIncluded;
            MaxVersion = maxVersion;
            IsMaxVersionIncluded = isMaxVersionIncluded;
        }

        public Version MinVersion { get; }

        public bool IsMinVersionIncluded { get; }

        public Version MaxVersion { get; }

        public bool IsMaxVersionIncluded { get; }

        /// <exception cref="FormatException">The text is not a version or a version interval.</exception>
        public static VersionRange Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                throw new FormatException("A version range is required.");
            }

            string range = text.Trim();
            char first = range[0];
            char last = range[range.Length - 1];
            if (first != '[' && first != '(')
            {
                Version exact = ParseVersion(range, text);
                return new VersionRange(exact, true, exact, true);
            }

            if (last != ']' && last != ')')
            {
                throw new FormatException($"The version range '{text}' is not closed.");
            }

            string[] bounds = range.Substring(1, range.Length - 2).Split(',');
            if (bounds.Length != 2)
            {
                throw new FormatException($"The version range '{text}' must have two bounds.");
            }

            Version min = bounds[0].Trim().Length == 0 ? Lowest : ParseVersion(bounds[0], text);
            Version max = bounds[1].Trim().Length == 0 ? Highest : ParseVersion(bounds[1], text);
            if (min > max)
            {
                throw new FormatException($"The version range '{text}' ends before it starts.");
            }

            return new VersionRange(min, first == '[', max, last == ']');
        }

        public override string ToString()
            => string.Format(CultureInfo.InvariantCulture, "{0}{1},{2}{3}",
                IsMinVersionIncluded ? "[" : "(", MinVersion, MaxVersion, IsMaxVersionIncluded ? "]" : ")");

        private static Version ParseVersion(string value, string text)
        {
            if (Version.TryParse(value.Trim(), out Version? version))
            {
                return version;
            }

            throw new FormatException($"'{value.Trim()}' in the version range '{text}' is not a version.");
        }
    }
}
