using System;

namespace Autodesk
{
    class Adler32
    {
        private const int BASE = 65521;
        private const int BYTE_ARRAY_SIZE = 4;

        private uint intChecksum;

        /// <summary>
        /// Constructor
        /// </summary>
        public Adler32()
        {
            Reset();
        }

        /// <summary>
        /// Resets to default value
        /// </summary>
        public void Reset()
        {
            intChecksum = 0;
        }

        /// <summary>
        /// Update checksum value
        /// </summary>
        /// <param name="intNewValue">New value</param>
        public void Update(uint intNewValue)
        {
            uint A = (intChecksum >> 16);
            uint B = (intChecksum & 0xFFFF);

            A = (A + (intNewValue & 0xFF)) % BASE;
            B = (A + B) % BASE;

            intChecksum = (A << 16) + B;
        }

        /// <summary>
        /// Update checksum with byte array
        /// </summary>
        /// <param name="aryBuffer">Byte array</param>
        public void Update(byte[] aryBuffer)
        {
            Update(aryBuffer, 0, aryBuffer.Length);
        }

        /// <summary>
        /// Update checksum with byte array
        /// </summary>
        /// <param name="aryBuffer">Buffer to use</param>
        /// <param name="intOffset">Start offset</param>
        /// <param name="intLength">Number of bytes to use to checksum</param>
        public void Update(byte[] aryBuffer, int intOffset, int intLength)
        {
            // Copy some variables into local scope to speed up performance
            uint A = (intChecksum >> 16);
            uint B = (intChecksum & 0xFFFF);

            // Perform in chunks of 3800 to reduce modulus functions
            while (intLength > 0)
            {
                int intTotalLength = 3800;

                if (intTotalLength > intLength)
                {
                    intTotalLength = intLength;
                }

                intLength -= intTotalLength;

                while (--intTotalLength >= 0)
                {
                    A += ((uint)(aryBuffer[intOffset++] & 0xFF));
                    B += A;
                }

                A %= BASE;
                B %= BASE;
            }

            intChecksum = ((A << 16) | (B));
        }

        /// <summary>
        /// Get current checksum value as a long int
        /// </summary>
        /// <returns>Checksum value</returns>
        public long GetValue()
        {
            return ((long)intChecksum) & 0xFFFFFFFF;
        }

        public byte[] GetValueAsByteArray()
        {
            return new byte[]
            {
                (byte)(intChecksum & 0xFF),
                (byte)((intChecksum >> 8) & 0xFF),
                (byte)((intChecksum >> 16) & 0xFF),
                (byte)((intChecksum >> 24) & 0xFF)
            };
        }
    }
}
