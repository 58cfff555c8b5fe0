/*
 * Parses a name-version string such as "foo-1.2" into a name and a Version, and TryParse reports
 * failure as false instead of throwing.
 */
using System;

namespace Autodesk.HttpClient.L2FS
{
    internal class Schema
    {
        public Schema(string schema)
        {
            // Splitting on every hyphen means a name or version containing "-" gives more than two
            // parts, e.g. "a-b-1.0", and is rejected.
            string[] definition = schema.Split(new []{ '-' });
            if (definition.Length != 2)
            {
                throw new ArgumentOutOfRangeException(nameof(schema), schema);
            }

            Name = definition[0];
            // Version.Parse needs at least major.minor; "1" or a non-numeric part throws
            // ArgumentException or FormatException, which TryParse below catches.
            Version = Version.Parse(definition[1]);
        }

        public string Name { get; }

        public Version Version { get; }

        public static bool TryParse(string schemaString, out Schema schema)
        {
            try
            {
                schema = new Schema(schemaString);
                return true;
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is OverflowException || e is NullReferenceException)
            {
                schema = null;
                return false;
            }
        }
    }
}
