/*
 * Base for string-valued identifiers, giving them ordinal, case-sensitive equality through
 * operators and Equals overloads, with a hash code that matches.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace SyncEngine.Model;

/// <summary>
/// Base class representing an ID which is a string.
/// </summary>
[DebuggerDisplay("{" + nameof(Value) + "}")]
public abstract class StringIdentifierBase : IEquatable<StringIdentifierBase>
{
    protected StringIdentifierBase(string value) => Value = value;

    public string Value { get; }
    internal static StringComparison Comparison => StringComparison.Ordinal;


    /// <summary>
    /// A null reference and an instance whose Value is null are treated alike. Both sides
    /// null-valued gives true, and exactly one null-valued gives false. Otherwise the strings are
    /// compared ordinally.
    /// </summary>
    public static bool operator ==(StringIdentifierBase x, StringIdentifierBase y) => x?.Value == null
                    ? y?.Value == null
                    : x?.Value == null || y?.Value == null
                    ? false
                    : string.Compare(x.Value, y.Value, Comparison) == 0;

    public static bool operator !=(StringIdentifierBase x, StringIdentifierBase y) => x?.Value == null
                    ? y?.Value != null
                    : x?.Value == null || y?.Value == null
                    || string.Compare(x.Value, y.Value, Comparison) != 0;

    /// <summary>
    /// Two null references are equal, and a null x is unequal to anything else; otherwise the
    /// virtual Equals of x decides.
    /// </summary>
    public static bool Equals(StringIdentifierBase x, StringIdentifierBase y)
        => x == null && y == null ? true : x == null ? false : x.Equals(y);

    /// <summary>
    /// The runtime type is not checked, so two different subclasses holding the same Value are
    /// equal.
    /// </summary>
    public override bool Equals(object obj) => obj is StringIdentifierBase objectId
                && string.Compare(Value, objectId.Value, Comparison) == 0;

    public virtual bool Equals(StringIdentifierBase other) => other is not null
                && string.Compare(Value, other.Value, Comparison) == 0;

    /// <summary>
    /// The default string comparer hashes ordinally, which agrees with the ordinal Equals, and a
    /// null Value hashes to 0.
    /// </summary>
    public override int GetHashCode() => EqualityComparer<string>.Default.GetHashCode(Value);
}
