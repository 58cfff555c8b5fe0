namespace callback.ShellBoost.Core
{
    public class ByteKeyShellItemId : KeyShellItemId
    {
        public ByteKeyShellItemId(byte value)
            : base(value)
        {
        }

        public ByteKeyShellItemId(byte[] data)
            : base(data)
        {
            if (data == null) throw new System.ArgumentNullException(nameof(data));
        }

        public byte Value { get => (byte)base.Value; }
    }
}
