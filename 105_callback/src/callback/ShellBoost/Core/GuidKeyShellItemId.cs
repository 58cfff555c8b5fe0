/*
 * Key item ID whose payload is a GUID. Value unboxes the base decoded value, which throws if the
 * type byte is not Guid.
 */
using System;

namespace callback.ShellBoost.Core
{
    public class GuidKeyShellItemId : KeyShellItemId
    {
        public GuidKeyShellItemId(Guid value) : base(value) {}

        public GuidKeyShellItemId(byte[] data) : base(data)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));
        }

        public new Guid Value => (Guid)base.Value;
    }
}
