/*
 * Key item ID holding a 32-bit integer. Value unboxes the base decoded value, which throws if the
 * type byte is not Int32.
 */
using System;

namespace callback.ShellBoost.Core
{
    public class Int32KeyShellItemId : KeyShellItemId
    {
        public Int32KeyShellItemId(int value) : base(value) {}

        public Int32KeyShellItemId(byte[] data) : base(data) {
            if (data == null)
                throw new ArgumentNullException(nameof(data));
        }

        public new int Value => (int)base.Value;
    }
}
