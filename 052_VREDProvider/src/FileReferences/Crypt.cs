/*
 * An RC4-style stream cipher that decodes the metadata block. The constructor turns the 16 key
 * characters into bytes and calls reset to schedule the 256-byte sbox. Each call to code advances
 * i and j, swaps two sbox entries and XORs the input with the next keystream byte. Because this
 * state carries over between calls, bytes must be fed in order through one instance, and the same
 * call both encrypts and decrypts.
 */
using System;

namespace VREDProvider.FileReferences
{
    internal class Crypt
    {
        private byte[] m_key;
        private byte[] m_sbox;

        UInt16 m_j;
        UInt16 m_i;

        const int m_keyLength = 16;

        private const string KeyPlaceholder = "YOUR-16-CHAR-KEY";

        public Crypt()
        {
            m_key = new byte[m_keyLength];
            for (int k = 0; k < m_keyLength; k++)
                m_key[k] = Convert.ToByte(KeyPlaceholder[k]);

            m_sbox = new byte[256];
            reset();
        }

        void swapInSbox(UInt16 a, UInt16 b)
        {
            var temp = m_sbox[a];
            m_sbox[a] = m_sbox[b];
            m_sbox[b] = temp;
        }

        void reset()
        {
            m_i = 0;
            m_j = 0;

            // fill s_box with values 0-255
            for (UInt16 k = 0; k < 256; k++)
                m_sbox[k] = Convert.ToByte(k);

            var temp = new byte[256];

            // repeat m_key to fill temp
            UInt16 keyPos = 0;
            for (UInt16 k = 0; k < 256; k++)
            {
                if (keyPos == m_keyLength) keyPos = 0;
                temp[k] = m_key[keyPos++];
            }

            // Randomize shuffled sbox based on byte array temp
            keyPos = 0;
            // j accumulates sbox and key bytes mod 256, e.g. at k=0 with a key byte of 65, j
            // becomes 65 and entries 0 and 65 swap.
            for (UInt16 k = 0; k < 256; k++)
            {
                keyPos = Convert.ToUInt16((keyPos + m_sbox[k] + temp[k]) % 256);
                swapInSbox(k, keyPos);
            }

        }

        // XOR by key stream
        public byte code(byte data)
        {
            // i and j stay in 0..255, so every sbox index is valid.
            m_i = Convert.ToUInt16((m_i + 1) % 256);
            m_j = Convert.ToUInt16((m_j + m_sbox[m_i]) % 256);
            swapInSbox(m_i, m_j);

            int t = (m_sbox[m_i] + m_sbox[m_j]) % 256;

            var k = m_sbox[t];
            return Convert.ToByte(data ^ k);
        }

    }
}
