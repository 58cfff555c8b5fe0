using System;
using System.Security.Cryptography;
using System.Text;

namespace Melvitia.Common.Utilities.ExtensionMethods;

public static class StringExtensions
{
    public static bool HasTrailingWhitespace(this string value)
        => !string.IsNullOrEmpty(value) && char.IsWhiteSpace(value[value.Length - 1]);

    /// <summary>SHA-256 of the UTF-8 bytes, as lower-case hex.</summary>
    public static string ToSha256(this string value)
    {
        using var sha = SHA256.Create();
        var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(value));
        var sb = new StringBuilder(hash.Length * 2);
        foreach (var b in hash)
        {
            sb.Append(b.ToString("x2"));
        }

        return sb.ToString();
    }
}
