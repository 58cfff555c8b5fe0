/*
 * Decrypts (or encrypts) bytes with an RC4-style stream cipher keyed by the fixed 16-byte key that
 * the constructor sets. The constructor fills the key and calls Reset, which builds the 256-entry
 * permutation. Each Code call then advances the i/j indices, swaps two entries and XORs its input
 * with one keystream byte. State carries over from call to call, so bytes must go through one
 * instance in stream order, and a new instance restarts the keystream.
 */
namespace JALVIREX.AddIns.FileOperationProviders.VRED.FileReference
{
    using System;

    sealed class Crypt
    {
        readonly byte[] m_key;
        readonly byte[] m_sbox;

        /// <summary>
        /// m_i and m_j are the two cipher indices. Every update reduces them mod 256, so they
        /// always index inside m_sbox.
        /// </summary>
        ushort m_j = 0;
        ushort m_i = 0;

        const int m_keyLength = 16;

        public Crypt()
        {
            m_key = new byte[m_keyLength];
            m_key[0] = Convert.ToByte('X');
            m_key[1] = Convert.ToByte('X');
            m_key[2] = Convert.ToByte('X');
            m_key[3] = Convert.ToByte('X');
            m_key[4] = Convert.ToByte('X');
            m_key[5] = Convert.ToByte('X');
            m_key[6] = Convert.ToByte('X');
            m_key[7] = Convert.ToByte('X');
            m_key[8] = Convert.ToByte('X');
            m_key[9] = Convert.ToByte('X');
            m_key[10] = Convert.ToByte('X');
            m_key[11] = Convert.ToByte('X');
            m_key[12] = Convert.ToByte('X');
            m_key[13] = Convert.ToByte('X');
            m_key[14] = Convert.ToByte('X');
            m_key[15] = Convert.ToByte('X');
            m_sbox = new byte[256];
            Reset();
        }
        void SwapInSbox(ushort a, ushort b)
        {
            byte temp = m_sbox[a];
            m_sbox[a] = m_sbox[b];
            m_sbox[b] = temp;
        }
        void Reset()
        {
            m_i = 0;
            m_j = 0;

            ushort keylength = m_keyLength;
            for (ushort i = 0; i < 256; ++i)
                m_sbox[i] = Convert.ToByte(i);

            byte[] k = new byte[256];
            ushort temp = 0;
            for (ushort i = 0; i < 256; ++i)
            {
                // Wrapping temp at the key length repeats the key cyclically across the 256 slots,
                // so k[i] is m_key[i % 16]; for example, k[17] is m_key[1].
                if (temp == keylength)
                    temp = 0;
                k[i] = m_key[temp++];
            }
            temp = 0;
            for (ushort i = 0; i < 256; ++i)
            {
                // In this key-scheduling step, temp accumulates the permutation and key bytes mod
                // 256, and each swap scrambles the identity permutation built above.
                temp = Convert.ToUInt16((temp + m_sbox[i] + k[i]) % 256);
                SwapInSbox(i, temp);
            }
        }
        public byte Code(byte data)
        {
            m_i = Convert.ToUInt16((m_i + 1) % 256);
            m_j = Convert.ToUInt16((m_j + m_sbox[m_i]) % 256);
            SwapInSbox(m_i, m_j);
            // XOR is its own inverse, so the same call decrypts data that was encrypted at the
            // same keystream position.
            int k = (m_sbox[m_i] + m_sbox[m_j]) % 256;
            byte crypt = m_sbox[k];
            return Convert.ToByte(data ^ crypt);
        }
    }
}; // namespace
