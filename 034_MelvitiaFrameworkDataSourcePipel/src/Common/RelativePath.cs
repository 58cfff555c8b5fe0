using System;
using System.AddIn.Pipeline;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common
{
    /// <summary>
    /// Represents a path relative to the root of a data source.
    /// </summary>
    [Serializable]
    public struct RelativePath
    {
        /// <summary>
        /// Gets the value of the path
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Constructor initializing the value
        /// </summary>
        /// <param name="value">The path value.</param>
        public RelativePath(string value)
        {
            // The value is stored exactly as given; no separator or prefix normalization.
            Value = value;
        }

        #region Equality

        public override bool Equals(object obj)
        {
            if (!(obj is RelativePath))
                return false;

            RelativePath item = (RelativePath)obj;

            // Ordinal, case-sensitive string comparison, so "A/b" and "a/b" are different paths. A
            // null Value throws.
            return Value.Equals(item.Value);
        }

        public static bool operator ==(RelativePath item1, RelativePath item2)
        {
            return item1.Equals(item2);
        }

        public static bool operator !=(RelativePath item1, RelativePath item2)
        {
            return !item1.Equals(item2);
        }

        /// <summary>
        /// Hashes Value, consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        #endregion
    }
}
