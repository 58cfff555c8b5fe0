/*
 * Key item ID holding a pointer-sized value. When built from an IntPtr, the value is written as
 * eight bytes after the four-byte header.
 */
using System;

namespace callback.ShellBoost.Core
{
    public class IntPtrKeyShellItemId : KeyShellItemId
    {
        public IntPtrKeyShellItemId(IntPtr value) : base(value) {}

        public IntPtrKeyShellItemId(byte[] data) : base(data) {
            if (data == null)
                throw new ArgumentNullException(nameof(data));
            if (data.Length < 10)
                throw new ArgumentException(null, nameof(data));
        }

        /// <summary>
        /// Reads the eight payload bytes as a long, whatever the process bitness.
        /// </summary>
        public long Int64Value => BitConverter.ToInt64(Data, 4);

        public new IntPtr Value {
            get {
                var value = base.Value;
                // Accepts the base value as IntPtr, int or long. Any other decoded type yields
                // IntPtr.Zero instead of throwing.
                if (value is IntPtr ptrValue)
                    return ptrValue;
                if (value is int intValue)
                    return (IntPtr)intValue;
                if (value is long longValue)
                    return (IntPtr)longValue;

                return IntPtr.Zero;
            }
        }

    }
}
