// Stand-in for the LZMA SDK's file wrapper (LZMA.LZMAWrapper): files in the .lzma "alone" layout
// (5 property bytes, 8-byte little-endian length, LZMA data), coded with SharpCompress.
using System;
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace LZMA
{
    public static class LZMAWrapper
    {
        public static void CompressFileLZMA(string inFile, string outFile)
        {
            using (FileStream input = File.OpenRead(inFile))
            using (FileStream output = File.Create(outFile))
            {
                using (var lzma = new LzmaStream(new LzmaEncoderProperties(true), false, output))
                {
                    output.Write(lzma.Properties, 0, lzma.Properties.Length);
                    output.Write(BitConverter.GetBytes(input.Length), 0, 8);
                    input.CopyTo(lzma);
                }
            }
        }

        public static void DecompressFileLZMA(string inFile, string outFile)
        {
            using (FileStream input = File.OpenRead(inFile))
            using (FileStream output = File.Create(outFile))
            {
                byte[] properties = new byte[5];
                byte[] length = new byte[8];
                if (input.Read(properties, 0, 5) != 5 || input.Read(length, 0, 8) != 8)
                    throw new InvalidDataException("Input is too short to be LZMA data.");
                long outSize = BitConverter.ToInt64(length, 0);
                using (var lzma = new LzmaStream(properties, input, input.Length - input.Position, outSize))
                    lzma.CopyTo(output);
            }
        }
    }
}
