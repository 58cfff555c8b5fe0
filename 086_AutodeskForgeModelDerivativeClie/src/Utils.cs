namespace Autodesk.Forge.Model.Derivative.Client
{
    using System;
    using Extensions;
    using Extensions.Conversion;

    internal static class Utils
    {
        /// <summary>
        ///     Converts DerivativeUrn to DesignUrn
        /// </summary>
        /// <param name="derivativeUrn"></param>
        public static Urn GetDesignUrn(Urn derivativeUrn)
        {
            return GetDesignUrn(derivativeUrn.ToString());
        }

        /// <summary>
        /// For example "urn:a:b:X/file" is cut to "urn:a:b:X", then to "X", which is RFC 6920
        /// decoded into the design URN.
        /// </summary>
        public static Urn GetDesignUrn(string derivativeUrn)
        {
            // Remove the OSS Object Key part
            var urn = derivativeUrn.Split(new[] { '/', '\\' })[0];

            // extract base64 derivative data:
            var urnParts = urn.Split(':');
            // With no colon the whole string is kept, and empty input yields an empty string to
            // decode.
            urn = urnParts[urnParts.Length - 1];

            // get PartURN
            return Urn.FromString(urn.SafeUrlDecode_RFC6920());
        }
    }
}
