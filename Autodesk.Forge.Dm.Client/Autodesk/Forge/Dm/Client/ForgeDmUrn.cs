using System;
using Newtonsoft.Json;

namespace Autodesk.Forge.Dm.Client
{
    /// <summary>
    /// The id of a data-management entity ("urn:..."), compared without regard to case.
    /// </summary>
    [JsonConverter(typeof(ForgeDmUrnJsonConverter))]
    public sealed class ForgeDmUrn : IEquatable<ForgeDmUrn>
    {
        private readonly string _value;

        private ForgeDmUrn(string value)
        {
            _value = value;
        }

        public static ForgeDmUrn FromString(string urn)
        {
            if (string.IsNullOrWhiteSpace(urn))
            {
                throw new ArgumentException("A URN can't be empty.", nameof(urn));
            }
            if (!urn.StartsWith("urn:", StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException($"'{urn}' is not a URN.", nameof(urn));
            }
            return new ForgeDmUrn(urn);
        }

        public bool Equals(ForgeDmUrn? other) => other != null && string.Equals(_value, other._value, StringComparison.OrdinalIgnoreCase);

        public override bool Equals(object? obj) => Equals(obj as ForgeDmUrn);

        public override int GetHashCode() => StringComparer.OrdinalIgnoreCase.GetHashCode(_value);

        public override string ToString() => _value;
    }
}
