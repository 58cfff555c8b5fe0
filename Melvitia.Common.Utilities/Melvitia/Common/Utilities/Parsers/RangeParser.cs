using System;
using System.Collections.Generic;
using System.Globalization;

namespace Melvitia.Common.Utilities.Parsers;

public static class RangeParser
{
    /// <summary>
    /// Reads a list of numbers and inclusive ranges such as "8000-8002, 9000" into the numbers it
    /// names, in order (8000, 8001, 8002, 9000). Null or blank gives none.
    /// </summary>
    /// <exception cref="FormatException">A part is not a number or a range of numbers.</exception>
    public static IEnumerable<int> ParseRange(string? ranges)
    {
        var result = new List<int>();
        if (string.IsNullOrWhiteSpace(ranges))
        {
            return result;
        }

        foreach (var rawPart in ranges!.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
        {
            var part = rawPart.Trim();
            if (part.Length == 0)
            {
                continue;
            }

            var dash = part.IndexOf('-', 1);
            if (dash < 0)
            {
                result.Add(ParseNumber(part));
                continue;
            }

            var first = ParseNumber(part.Substring(0, dash));
            var last = ParseNumber(part.Substring(dash + 1));
            if (last < first)
            {
                throw new FormatException($"The range '{part}' ends before it starts.");
            }

            for (var n = first; n <= last; n++)
            {
                result.Add(n);
            }
        }

        return result;
    }

    private static int ParseNumber(string text)
    {
        if (!int.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var n))
        {
            throw new FormatException($"'{text.Trim()}' is not a number.");
        }

        return n;
    }
}
