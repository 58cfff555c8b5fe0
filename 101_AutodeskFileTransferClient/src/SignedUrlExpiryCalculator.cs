/*
 * Reads an expiry time from a signed URL's query string in two formats: a CloudFront-style Expires
 * value in Unix seconds, or SigV4's X-Amz-Date plus X-Amz-Expires. Both methods share one query
 * parser. They report false with a null expiry when a parameter is missing or fails to parse.
 */
using System.Collections.Generic;
using System.Globalization;
using System;

namespace Autodesk.FileTransfer.Client
{
    internal sealed class SignedUrlExpiryCalculator : ISignedUrlExpiryCalculator
    {
        private const string ExpiresParam = "Expires";

        private const string AmzDateParam = "X-Amz-Date";
        private const string AmzExpiresParam = "X-Amz-Expires";

        // SigV4 timestamp format
        private const string SigV4Format = "yyyyMMdd'T'HHmmss'Z'";

        /// <summary>
        /// Example: Expires=90 gives 90 seconds after the Unix epoch, with offset zero.
        /// </summary>
        public bool TryGetExpiryFromCloudFront(Uri signedUrl, out DateTimeOffset? expiry)
        {
            expiry = null;
            var qs = Parse(signedUrl);
            if (qs.TryGetValue(ExpiresParam, out var v) && long.TryParse(v, out var epoch))
            {
                expiry = DateTimeOffset.FromUnixTimeSeconds(epoch);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Example: X-Amz-Expires=900 yields the signing time plus 15 minutes; both parameters must
        /// be present and parse.
        /// </summary>
        public bool TryGetExpiryFromSigV4(Uri signedUrl, out DateTimeOffset? expiry)
        {
            expiry = null;
            var qs = Parse(signedUrl);
            if (qs.TryGetValue(AmzDateParam, out var dateStr) &&
                qs.TryGetValue(AmzExpiresParam, out var expSecStr) &&
                TryParseSigV4Date(dateStr, out var signedUtc) &&
                long.TryParse(expSecStr, out var secondsValid))
            {
                expiry = signedUtc.AddSeconds(secondsValid);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Keys match case-sensitively, so "expires" does not match "Expires". Values without a
        /// name are skipped, and a repeated key comes back comma-joined, which then fails number
        /// parsing.
        /// </summary>
        private static IDictionary<string, string> Parse(Uri url)
        {
            var nv = System.Web.HttpUtility.ParseQueryString(url.Query);
            var dict = new Dictionary<string, string>(StringComparer.Ordinal);
            foreach (var key in nv.AllKeys)
            {
                if (key != null)
                    dict[key] = nv[key];
            }
            return dict;
        }

        /// <summary>
        /// The string must match the compact form exactly, such as eight digits, T, six digits, Z;
        /// the styles make the result UTC with offset zero.
        /// </summary>
        private static bool TryParseSigV4Date(string s, out DateTimeOffset dto) =>
            DateTimeOffset.TryParseExact(
                s,
                SigV4Format,
                CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal,
                out dto
            );
    }
}
