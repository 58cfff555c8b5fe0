using System;

namespace Autodesk.Extensions
{
    /// <summary>
    /// A uniform resource name such as "urn:adsk.wipprod:fs.file:vf.abc?version=1". Compared by its
    /// text, case-sensitively.
    /// </summary>
    public sealed class Urn : IEquatable<Urn>
    {
        private const string Prefix = "urn:";
        private readonly string _value;

        private Urn(string value)
        {
            _value = value;
        }

        /// <summary>
        /// Parses the text; throws <see cref="FormatException"/> when it is not a urn.
        /// </summary>
        public static Urn FromString(string value)
        {
            Check.IsNotNull(value, nameof(value));
            Maybe<Urn> urn = TryFromString(value);
            if (!urn.HasValue)
            {
                throw new FormatException($"'{value}' is not a valid urn.");
            }

            return urn.Value;
        }

        /// <summary>
        /// Parses the text; returns no value when it is not a urn (it must start with "urn:" and
        /// have a namespace and a specific part).
        /// </summary>
        public static Maybe<Urn> TryFromString(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return Maybe<Urn>.None;
            }

            string trimmed = value.Trim();
            if (!trimmed.StartsWith(Prefix, StringComparison.OrdinalIgnoreCase))
            {
                return Maybe<Urn>.None;
            }

            int separator = trimmed.IndexOf(':', Prefix.Length);
            if (separator <= Prefix.Length || separator == trimmed.Length - 1)
            {
                return Maybe<Urn>.None;
            }

            return new Urn(trimmed);
        }

        public bool Equals(Urn other) => other != null && string.Equals(_value, other._value, StringComparison.Ordinal);

        public override bool Equals(object obj) => Equals(obj as Urn);

        public override int GetHashCode() => StringComparer.Ordinal.GetHashCode(_value);

        public static bool operator ==(Urn left, Urn right) => left is null ? right is null : left.Equals(right);

        public static bool operator !=(Urn left, Urn right) => !(left == right);

        /// <summary>Whether the urn holds no text; a parsed urn always holds some.</summary>
        public bool IsNull() => string.IsNullOrEmpty(_value);

        public override string ToString() => _value;
    }
}
