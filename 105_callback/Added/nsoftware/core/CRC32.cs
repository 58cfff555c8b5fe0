namespace nsoftware.core
{
    /// <summary>
    /// CRC-32 (IEEE 802.3, reflected polynomial 0xEDB88320), updated one byte at a time.
    /// </summary>
    internal class CRC32
    {
        private static readonly uint[] Table = BuildTable();
        private uint _crc = 0xFFFFFFFF;

        private static uint[] BuildTable()
        {
            var table = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                var c = i;
                for (var k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                }
                table[i] = c;
            }
            return table;
        }

        public void Update(int b)
        {
            _crc = Table[(_crc ^ (uint)b) & 0xFF] ^ (_crc >> 8);
        }

        public void Update(byte[] buffer, int offset, int length)
        {
            for (var i = offset; i < offset + length; i++)
            {
                Update(buffer[i]);
            }
        }

        public long GetValue() => _crc ^ 0xFFFFFFFF;

        public void Reset()
        {
            _crc = 0xFFFFFFFF;
        }
    }
}
