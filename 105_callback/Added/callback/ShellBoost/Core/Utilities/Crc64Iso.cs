namespace callback.ShellBoost.Core.Utilities
{
    /// <summary>
    /// CRC-64/ISO (polynomial x^64 + x^4 + x^3 + x + 1, reflected 0xD800000000000000, no initial or
    /// final XOR).
    /// </summary>
    public static class Crc64Iso
    {
        private static readonly ulong[] Table = BuildTable();

        private static ulong[] BuildTable()
        {
            var table = new ulong[256];
            for (ulong i = 0; i < 256; i++)
            {
                var c = i;
                for (var k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? (c >> 1) ^ 0xD800000000000000UL : c >> 1;
                }
                table[i] = c;
            }
            return table;
        }

        public static ulong Compute(byte[] bytes)
        {
            if (bytes == null)
                throw new System.ArgumentNullException(nameof(bytes));

            ulong crc = 0;
            foreach (var b in bytes)
            {
                crc = Table[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            return crc;
        }
    }
}
