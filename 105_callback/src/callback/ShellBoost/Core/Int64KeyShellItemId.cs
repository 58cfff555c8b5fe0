/*
 * Key item ID holding a 64-bit integer. Value unboxes the base decoded value, which throws if the
 * type byte is not Int64.
 */
using System;

namespace callback.ShellBoost.Core
{
    public class Int64KeyShellItemId : KeyShellItemId
    {
        public Int64KeyShellItemId(long value) : base(value) {}

        public Int64KeyShellItemId(byte[] data) : base(data) {
            if (data == null)
                throw new ArgumentNullException(nameof(data));
        }

        public new long Value => (long)base.Value;
    }
}
