using System;
using System.Collections.Generic;

namespace Autodesk.Extensions
{
    /// <summary>
    /// An optional value: either holds a value or holds none.
    /// </summary>
    public readonly struct Maybe<T> : IEquatable<Maybe<T>>
    {
        private readonly T _value;

        public Maybe(T value)
        {
            _value = value;
            HasValue = value != null;
        }

        public static Maybe<T> None => default;

        public bool HasValue { get; }

        /// <summary>
        /// The held value; throws when there is none.
        /// </summary>
        public T Value => HasValue ? _value : throw new InvalidOperationException("Maybe has no value.");

        public static implicit operator Maybe<T>(T value) => new Maybe<T>(value);

        public bool Equals(Maybe<T> other) =>
            HasValue == other.HasValue && (!HasValue || EqualityComparer<T>.Default.Equals(_value, other._value));

        public override bool Equals(object obj) => obj is Maybe<T> other && Equals(other);

        public override int GetHashCode() => HasValue ? EqualityComparer<T>.Default.GetHashCode(_value) : 0;

        public override string ToString() => HasValue ? _value.ToString() : string.Empty;
    }
}
