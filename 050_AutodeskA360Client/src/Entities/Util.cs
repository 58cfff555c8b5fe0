/*
 * Helpers around SafeBase64 URL-safe decoding; FromBase64 turns an encoded string into a Urn.
 */
using System;
using System.Linq;
using Autodesk.Extensions;
using Autodesk.Extensions.Conversion;

namespace Autodesk.A360.Client.Entities
{
    public static class Util
    {
        [Obsolete("Please use Autodesk.Extensions.SafeBase64.SafeUrlDecode_RFC6920() instead")]
        public static string base64Decode(string base64)
        {
            return SafeBase64.SafeUrlDecode_RFC6920(base64);
        }

        public static Maybe<Urn> FromBase64(string base64)
        {
            // Keeps the text after the last '#': "a#b" yields "b", and without a '#' the whole
            // decoded string is tried.
            var decoded = SafeBase64.SafeUrlDecode_RFC6920(base64).Split('#');
            return Urn.TryFromString(decoded.Last());
        }
    }
}
