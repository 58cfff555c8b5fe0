using System.Security.Cryptography;
using System.Text;

namespace Melvitia.Common.Utilities.Cryptography;

public static class CryptographyUtils
{
    /// <summary>
    /// A stable pseudonym for analytics (MD5 of the UTF-8 text as lower-case hex). Not for
    /// anything secret: MD5 is not collision resistant.
    /// </summary>
    public static string InsecureHashStringForAnalytics(string value)
    {
        using var md5 = MD5.Create();
        var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(value));
        var sb = new StringBuilder(hash.Length * 2);
        foreach (var b in hash)
        {
            sb.Append(b.ToString("x2"));
        }

        return sb.ToString();
    }
}
