/*
 * Wraps a project identifier string so that comparison, hashing and the == and != operators all
 * ignore case ordinally. A null wrapped value reads as "", so default(ProjectId), new
 * ProjectId(null) and new ProjectId("") are all equal.
 */
using System;

namespace Melvitia.RemoteFileSystem.Contracts
{
    public readonly struct ProjectId : IEquatable<ProjectId>
    {
        private readonly string _value;
        private const StringComparison Comparison = StringComparison.OrdinalIgnoreCase;

        public ProjectId(string value) => _value = value;

        public string Value => _value ?? "";

        public bool Equals(ProjectId other) =>
            string.Equals(Value, other.Value, StringComparison.OrdinalIgnoreCase);

        public override bool Equals(object obj) => obj is ProjectId other && Equals(other);

        /// <summary>
        /// Hashing uses the same case-insensitive ordinal rule as Equals, so "AB" and "ab" land in
        /// the same dictionary bucket.
        /// </summary>
        public override int GetHashCode() => StringComparer.OrdinalIgnoreCase.GetHashCode(Value);

        public override string ToString() => Value;

        public static bool operator ==(ProjectId left, ProjectId right) => left.Equals(right);

        public static bool operator !=(ProjectId left, ProjectId right) => !left.Equals(right);
    }
}
