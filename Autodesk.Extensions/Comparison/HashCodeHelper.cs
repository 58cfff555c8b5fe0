namespace Autodesk.Extensions.Comparison
{
    /// <summary>
    /// Combines the hash codes of several values (null counts as 0); the order of the values matters.
    /// </summary>
    public static class HashCodeHelper
    {
        public static int GetHashCode(params object[] values)
        {
            unchecked
            {
                int hash = 17;
                foreach (object value in values ?? new object[0])
                {
                    hash = (hash * 31) + (value?.GetHashCode() ?? 0);
                }

                return hash;
            }
        }
    }
}
