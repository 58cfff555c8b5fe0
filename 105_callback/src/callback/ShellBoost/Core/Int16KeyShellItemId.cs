/*
 * Key item ID holding a 16-bit integer. Value unboxes the base decoded value, which throws if the
 * type byte is not Int16.
 */
using System;

namespace callback.ShellBoost.Core
{
    public class Int16KeyShellItemId : KeyShellItemId
    {
        public Int16KeyShellItemId(short value) : base(value) {}

        public Int16KeyShellItemId(byte[] data) : base(data) {
            if (data == null)
                throw new ArgumentNullException(nameof(data));
        }

        public new short Value => (short)base.Value;
    }
}
