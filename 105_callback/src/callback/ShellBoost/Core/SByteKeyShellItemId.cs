namespace callback.ShellBoost.Core
{
    /// <summary>
    /// Represents a single <see cref="sbyte"/> (signed-byte) key in an <see cref="ShellItemId"/> structure.
    /// </summary>
    public class SByteKeyShellItemId : KeyShellItemId
    {
        /// <summary>
        /// The base class stores the key. Value casts it back to sbyte.
        /// </summary>
        public SByteKeyShellItemId(sbyte value)
            : base(value)
        {
        }

        public SByteKeyShellItemId(byte[] data)
            : base(data)
        {
            if (data == null) throw new System.ArgumentNullException(nameof(data));
        }

        public sbyte Value { get => (sbyte)base.Value; }
    }
}
