/*
 * Wraps a string id with ordinal, case-sensitive equality. A null value reads as "", so
 * default(SubscriptionUniqueId), new SubscriptionUniqueId(null) and new SubscriptionUniqueId("")
 * are all equal.
 */
using System;

namespace Melvitia.Core.SubscriptionManager
{
    /// <summary>
    /// Represents a unique identifier for subscriptions. Can have value comparison semantics.
    /// </summary>
    public readonly struct SubscriptionUniqueId : IEquatable<SubscriptionUniqueId>
    {
        private readonly string _value;
        private const StringComparison Comparison = StringComparison.Ordinal;

        public SubscriptionUniqueId(string value)
        {
            _value = value;
        }

        /// <summary>
        /// Mapping null to "" keeps equality, hashing and ToString working on a default struct.
        /// </summary>
        public string Value => _value ?? "";

        public bool Equals(SubscriptionUniqueId other)
        {
            return string.Equals(Value, other.Value, Comparison);
        }

        public override bool Equals(object obj)
        {
            return obj is SubscriptionUniqueId s && Equals(s);
        }

        public override int GetHashCode()
        {
            // The hash uses the same ordinal rule as Equals, so equal ids hash alike. "abc" and
            // "ABC" are different ids.
            return StringComparer.Ordinal.GetHashCode(Value);
        }

        public override string ToString()
        {
            return Value;
        }

        public static bool operator ==(SubscriptionUniqueId left, SubscriptionUniqueId right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(SubscriptionUniqueId left, SubscriptionUniqueId right)
        {
            return !left.Equals(right);
        }
    }
}
