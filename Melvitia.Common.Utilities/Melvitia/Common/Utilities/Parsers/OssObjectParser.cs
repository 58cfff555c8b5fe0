using System;

namespace Melvitia.Common.Utilities.Parsers;

/// <summary>
/// Reads the bucket and key out of an object's storage URN, "urn:adsk.objects:os.object:{bucket}/{key}"
/// (the key may hold further slashes and escaped characters).
/// </summary>
public static class OssObjectParser
{
    private const string ObjectPrefix = "os.object:";

    public static OssObjectComponents Parse(Uri ossUri)
    {
        if (ossUri == null)
        {
            throw new ArgumentNullException(nameof(ossUri));
        }

        var text = Uri.UnescapeDataString(ossUri.OriginalString);
        var start = text.IndexOf(ObjectPrefix, StringComparison.OrdinalIgnoreCase);
        var path = start < 0 ? string.Empty : text.Substring(start + ObjectPrefix.Length);
        var slash = path.IndexOf('/');
        if (slash <= 0 || slash == path.Length - 1)
        {
            throw new FormatException($"'{ossUri.OriginalString}' is not the URN of a stored object.");
        }

        return new OssObjectComponents(path.Substring(0, slash), path.Substring(slash + 1));
    }
}
