using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using Autodesk.Model.Results;

namespace Autodesk
{
    /// <summary>
    /// Rolling-window scanner over a file or byte array. It keeps a weak checksum (two sums mod
    /// 65521) and an MD5 of the current BlockSize-byte window, and it records window offsets that
    /// can later be overwritten with zeros.
    /// </summary>
    public class Difference
    {
        public long StartingPosition;
        public int BlockSize;

        public uint WeakCheckSum;
        public Stream InputFileStream;
        public bool FileReadingComplete;
        public int intFileBufferSize = 1048576;

        /// <summary>
        /// 1048575 + 1 = 1048576 bytes, the same as the default intFileBufferSize, so the default
        /// buffer holds exactly one read.
        /// </summary>
        private byte[] aryFileBuffer = new byte[1048575 + 1];
        public int intFileBufferBytesRead;
        public long lngNextFileBufferBytePosition;
        public long PositionToRollTo;
        public long InputFileStreamPosition;

        private byte[] aryBytes;
        private int m_intRollingBufferPosition;
        private uint m_uint16WeakChecksum1;
        private uint m_uint16WeakChecksum2;
        private byte[] aryZeroedByteArray;
        /// <summary>
        /// 655210 is ten times 65521. Adding it before a subtraction keeps the value non-negative
        /// without changing the result mod 65521.
        /// </summary>
        private const long lShift = 655210;

        //Used for strong checksum calculations
        byte[] aryResult = null;
        byte[] aryMD5Temp;

        private List<long> PositionsToZeroOut = new List<long>();
        private UInt16 intTempChecksum;

        private string FilePath;

        /// <summary>
        /// All three window arrays are BlockSize bytes long. The running sums start at zero only on
        /// a new instance, because neither BeginRollFromOffset overload clears them.
        /// </summary>
        public Difference(long BlockSize = 2048)
        {
            WeakCheckSum = 0;

            this.BlockSize = (int)BlockSize;
            aryMD5Temp = new byte[((int)BlockSize - 1) + 1];
            aryZeroedByteArray = new byte[((int)BlockSize - 1) + 1];
            aryBytes = new byte[((int)BlockSize - 1) + 1];
        }

        /// <summary>
        /// Begins the rolling camera around the physical file that is on the disk.
        /// </summary>
        /// <param name="FilePath">File path that you's like to have the camera begin looking at.</param>
        /// <param name="Offset">The offset at which to begin scanning from.</param>
        /// <param name="BytesToRoll">The number of bytes to roll through.</param>
        /// <param name="FileBufferSizeInMB">The number of MegaBytes to be loaded into memory each time the file buffer is read from.</param>
        public void BeginRollFromOffset(string FilePath, long Offset = 0, long BytesToRoll = 0, int FileBufferSizeInMB = 1)
        {
            //Set our start
            StartingPosition = Offset;

            //Set our file path
            this.FilePath = FilePath;

            //If the user selected a different buffer size, let's adjust the array size.
            if (FileBufferSizeInMB != 1)
            {
                // This must run before intFileBufferSize is multiplied below, since it uses the 1
                // MB base. For example, 4 MB gives 4 * 1048576 bytes.
                aryFileBuffer = new byte[(FileBufferSizeInMB * intFileBufferSize) - 1 + 1];
            }

            // aryZeroedByteArray is the source for every zeroing write, so it must hold BlockSize
            // zeros.
            for (long i = 0; i <= BlockSize - 1; i++)
            {
                aryZeroedByteArray[(int)i] = 0;
            }

            //Take the number of MB that the memory segements should be sized at and calculate the total block size to be read from disk.
            intFileBufferSize = intFileBufferSize * FileBufferSizeInMB;

            // FileShare.ReadWrite lets other handles keep the file open for writing while it is
            // scanned. The stream's internal buffer matches one ReadFromDisk read.
            InputFileStream = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, intFileBufferSize, true);

            // PositionToRollTo is only stored here. Nothing in this class stops rolling when it is
            // reached.
            if (BytesToRoll == 0)
            {
                //If the user didn't end up setting a limit on we'll bind it to the end of the file.
                PositionToRollTo = InputFileStream.Length;
            }
            else
            {
                //For here, we'll end when our offset + searching bytes have completed.
                PositionToRollTo = Offset + BytesToRoll;
            }


            if (Offset != 0)
            {
                //Move our positional marker in the file
                InputFileStream.Seek(Offset, SeekOrigin.Begin);
            }

            //Read in the intBlockSize bytes from the file. Which will be used as the block to compare for matches.
            for (int i = 0; i <= BlockSize - 1; i++)
            {
                // The first window is read byte by byte straight from the stream. ReadFromDisk
                // then loads the bytes that follow it, so aryFileBuffer index 0 is the first byte
                // after the window.
                aryBytes[i] = (byte)InputFileStream.ReadByte();
                //Perform our weak checksum calculation on the newly read byte.
                m_uint16WeakChecksum1 = (m_uint16WeakChecksum1 + aryBytes[i]) % 65521;
                m_uint16WeakChecksum2 = (m_uint16WeakChecksum2 + m_uint16WeakChecksum1) % 65521;
            }

            // The high 16 bits hold the plain byte sum and the low 16 bits hold the sum of sums.
            // RollOneByte and RollBlock keep this same layout.
            WeakCheckSum = (m_uint16WeakChecksum1 << 16) + (m_uint16WeakChecksum2);

            //Start our rolling buffer position off at zero.
            m_intRollingBufferPosition = 0;

            // Resets lngNextFileBufferBytePosition to 0 and fills aryFileBuffer from the current
            // stream position, which is just past the first window.
            ReadFromDisk();
        }

        /// <summary>
        /// In-memory variant. Unlike the file overload, BytesToRoll here is an absolute end
        /// position, and there is no offset.
        /// </summary>
        public void BeginRollFromOffset(byte[] FileContents, long BytesToRoll = 0)
        {
            //Set our start
            StartingPosition = 0;

            //Copy the file into our buffer.
            aryFileBuffer = (byte[])FileContents.Clone();


            for (long i = 0; i <= BlockSize - 1; i++)
            {
                aryZeroedByteArray[(int)i] = 0;
            }

            intFileBufferSize = aryFileBuffer.Length;

            // The clone above is overwritten by the ReadFromDisk call below, which reads from this
            // stream. The zeroing writes in ZeroOutInputArray go through this stream as well.
            InputFileStream = new MemoryStream(FileContents);

            if (BytesToRoll == 0)
            {
                //If the user didn't end up setting a limit on we'll bind it to the end of the file.
                PositionToRollTo = InputFileStream.Length;
            }
            else
            {
                //For here, we'll end when our offset + searching bytes have completed.
                PositionToRollTo = BytesToRoll;
            }


            //Read in the intBlockSize bytes from the file. Which will be used as the block to compare for matches.
            for (int i = 0; i <= BlockSize - 1; i++)
            {
                aryBytes[i] = (byte)InputFileStream.ReadByte();
                //Perform our weak checksum calculation on the newly read byte.
                m_uint16WeakChecksum1 = (m_uint16WeakChecksum1 + aryBytes[i]) % 65521;
                m_uint16WeakChecksum2 = (m_uint16WeakChecksum2 + m_uint16WeakChecksum1) % 65521;
            }

            WeakCheckSum = (m_uint16WeakChecksum1 << 16) + (m_uint16WeakChecksum2);

            //Start our rolling buffer position off at zero.
            m_intRollingBufferPosition = 0;

            ReadFromDisk();
        }

        /// <summary>
        /// Slides the window forward by one byte. The oldest byte is at m_intRollingBufferPosition,
        /// and the new byte replaces it, so aryBytes is a circular buffer.
        /// </summary>
        public void RollOneByte()
        {
            try
            {
                // The slot index wraps before use, so it stays in the range 0 to BlockSize - 1.
                if (m_intRollingBufferPosition == BlockSize)
                {
                    //Rolling buffer has hit the edge and been filled, we'll start over again and fill from the beginning of the block.
                    m_intRollingBufferPosition = 0;
                }

                long b = aryFileBuffer[(int)lngNextFileBufferBytePosition];

                //Update our weak checksum, to accurately reflect the bytes being read into memory.
                intTempChecksum = (ushort)m_uint16WeakChecksum1;
                // Drops the outgoing byte from the plain sum and adds the incoming one. For
                // example, with BlockSize 4 and window 1,2,3,4, the sums are 10 and 20. Rolling in
                // 5 gives 10 + 5 - 1 = 14.
                m_uint16WeakChecksum1 = (uint)((lShift + intTempChecksum + b - aryBytes[m_intRollingBufferPosition]) % 65521);
                // The sum of sums adds the new plain sum and subtracts the outgoing byte once for
                // every position it held. Continuing the example, 20 + 14 - 4 * 1 = 30, which
                // matches a direct sum over 2,3,4,5 (2 + 5 + 9 + 14).
                m_uint16WeakChecksum2 = (uint)(((m_uint16WeakChecksum1 + m_uint16WeakChecksum2 + lShift) - (aryBytes[m_intRollingBufferPosition] * BlockSize % 65521)) % 65521);

                //Update our rolling buffer so that we can adjust as we keep rolling through the file looking for changes.
                aryBytes[m_intRollingBufferPosition] = (byte)b;

                WeakCheckSum = (m_uint16WeakChecksum1 << 16) + (m_uint16WeakChecksum2);

                // Both indices advance together. After this, the rolling slot points at what is
                // now the oldest byte.
                m_intRollingBufferPosition++;
                lngNextFileBufferBytePosition++;

                // The buffer is refilled only once it is used up exactly. After the last read,
                // intFileBufferSize has shrunk to the bytes actually read, so this test still
                // fires at that buffer's end.
                if (lngNextFileBufferBytePosition == intFileBufferSize && !FileReadingComplete)
                {
                    ReadFromDisk();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Jumps the window forward by a whole block without rolling. The window is copied in file
        /// order, and the weak checksum is rebuilt from scratch.
        /// </summary>
        public void RollBlock()
        {
            // The comparison is strict. When exactly BlockSize bytes remain, the else branch runs
            // with zero bytes still to fetch after the refill.
            if ((intFileBufferBytesRead - lngNextFileBufferBytePosition) > BlockSize)
            {
                //If we're good to roll for an entire block, just do that.
                System.Buffer.BlockCopy(aryFileBuffer, (int)lngNextFileBufferBytePosition, aryBytes, 0, BlockSize);


                lngNextFileBufferBytePosition += BlockSize;
            }
            else
            {
                //Calculate the number of bytes that need to be written over, these bytes will be stored in the beginning areas of the next data block.
                int intLeftOvers = (int)(intFileBufferBytesRead - lngNextFileBufferBytePosition);
                // The bytes still in the buffer come first in the window, and the freshly read
                // buffer supplies the rest. For example, with BlockSize 2048 and 500 bytes left
                // over, 1548 bytes are taken after the refill.
                int intNewBytes = BlockSize - intLeftOvers;

                //Copy the remaining data from the old data block into the new one exactly as it sits in order to not lose I/O
                System.Buffer.BlockCopy(aryFileBuffer, (int)lngNextFileBufferBytePosition, aryBytes, 0, intLeftOvers);

                //Read the next data block from disk.
                ReadFromDisk();

                //Copy the remainder from the old block into the new one now.
                System.Buffer.BlockCopy(aryFileBuffer, (int)lngNextFileBufferBytePosition, aryBytes, intLeftOvers, intNewBytes);

                // Move one more set of bytes off.
                lngNextFileBufferBytePosition = lngNextFileBufferBytePosition + intNewBytes;
            }
            // The window was copied in order, so its oldest byte is now at slot 0.
            m_intRollingBufferPosition = 0;

            var objWeakCheckSum = new Adler32();

            objWeakCheckSum.Reset();
            objWeakCheckSum.Update(aryBytes);

            // The new value is split back into the two running sums, so later RollOneByte calls
            // continue from this window.
            WeakCheckSum = (uint)objWeakCheckSum.GetValue();

            m_uint16WeakChecksum1 = (WeakCheckSum >> 16);
            m_uint16WeakChecksum2 = (WeakCheckSum << 16) >> 16;
        }

        public void ZeroOutBlock()
        {
            // Stream position minus bytes read gives the buffer's file offset. Adding the next
            // index and subtracting BlockSize gives the window start. For example, 1048576 + 5000
            // - 1048576 - 2048 = 2952.
            PositionsToZeroOut.Add(InputFileStream.Position + lngNextFileBufferBytePosition - intFileBufferBytesRead - BlockSize);
        }

        /// <summary>
        /// Reopens the scanned file for writing and overwrites every recorded window with BlockSize
        /// zeros. The stream is then closed and set to null, so this instance cannot roll further.
        /// </summary>
        public void ZeroOutInputFile()
        {
            try
            {
                var objReaderWriter = new FileInfo(FilePath);
                // Clears the read-only attribute so that OpenWrite can succeed.
                objReaderWriter.IsReadOnly = false;
                InputFileStream.Close();
                // OpenWrite does not truncate, so bytes outside the recorded windows stay
                // unchanged.
                InputFileStream = objReaderWriter.OpenWrite();

                foreach (var j in PositionsToZeroOut)
                {
                    InputFileStream.Seek(j, SeekOrigin.Begin);
                    InputFileStream.Write(aryZeroedByteArray, 0, BlockSize);
                }
            }
            catch (Exception ex)
            {
                // The write stream is closed before rethrowing, so the file handle is not left
                // open.
                InputFileStream.Close();
                throw;
            }

            InputFileStream.Seek(0, SeekOrigin.Begin);
            InputFileStream.Flush();
            InputFileStream.Close();
            InputFileStream = null;
        }

        /// <summary>
        /// In-memory counterpart of ZeroOutInputFile. It writes the zero blocks through the
        /// MemoryStream and returns a copy of the whole stream contents.
        /// </summary>
        public byte[] ZeroOutInputArray()
        {
            try
            {
                foreach (var j in PositionsToZeroOut)
                {
                    InputFileStream.Seek(j, SeekOrigin.Begin);
                    InputFileStream.Write(aryZeroedByteArray, 0, BlockSize);
                }

            }
            catch (Exception ex)
            {

            }

            InputFileStream.Seek(0, SeekOrigin.Begin);

            InputFileStream.Flush();

            return ((MemoryStream)InputFileStream).ToArray();
        }

        /// <summary>
        /// Copies the circular window into file order, starting from its oldest byte, and then
        /// hashes it. The MD5 is therefore over the same bytes as the weak checksum.
        /// </summary>
        public byte[] GetStrongCheckSum()
        {
            long rollingBufferPosition = m_intRollingBufferPosition;

            for (long i = 0; i <= BlockSize - 1; i++)
            {
                if (rollingBufferPosition == BlockSize)
                {
                    rollingBufferPosition = 0;
                }
                aryMD5Temp[i] = aryBytes[rollingBufferPosition];
                rollingBufferPosition++;
            }

            using (MD5CryptoServiceProvider objMD5Provider = new MD5CryptoServiceProvider())
            {
                aryResult = objMD5Provider.ComputeHash(aryMD5Temp);
            }

            return aryResult;
        }

        /// <summary>
        /// Loads the next chunk of the input into aryFileBuffer and restarts the buffer index at 0.
        /// </summary>
        private void ReadFromDisk()
        {
            //Start at the beginning of the freshly loaded buffer.
            lngNextFileBufferBytePosition = 0;

            // A chunk counts as the last one when the bytes remaining are no more than one full
            // buffer.
            if (InputFileStream.Length > InputFileStream.Position + intFileBufferSize)
            {
                //There is more than a full buffer left, read a full buffer.
                intFileBufferBytesRead = InputFileStream.Read(aryFileBuffer, 0, intFileBufferSize);
                FileReadingComplete = false;
                InputFileStreamPosition = InputFileStream.Position;
            }
            else
            {
                //Read whatever remains, this is the last buffer of the file.
                intFileBufferBytesRead = InputFileStream.Read(aryFileBuffer, 0, (int)(InputFileStream.Length - InputFileStream.Position));
                FileReadingComplete = true;
                // Shrinking intFileBufferSize makes RollOneByte's end-of-buffer test match the
                // shorter final chunk.
                intFileBufferSize = intFileBufferBytesRead;
                InputFileStreamPosition = InputFileStream.Position;
            }
        }

        /// <summary>
        /// Splits a ZIP-structured file into two parts: a header part made of the local file
        /// headers plus everything after the last entry, and a data part made of the inflated entry
        /// contents placed end to end. It can also rebuild the file from those parts.
        /// </summary>
        public class F3D
        {
            /// <summary>
            /// The header output is optional. With an empty path, only the data file and the CRC
            /// list are produced.
            /// </summary>
            public void PreProcess(string InputObjectPath, string DataObjectOutputPath, ref uint[] CRCArray, string HeaderObjectOutputPath = "")
            {
                DateTime objCreationDate = File.GetCreationTime(InputObjectPath);
                DateTime objModifiedDate = File.GetLastWriteTime(InputObjectPath);

                FileStream objF3DStream = new FileStream(InputObjectPath, FileMode.Open, FileAccess.Read);
                FileStream objDataStream = new FileStream(DataObjectOutputPath, FileMode.Create, FileAccess.Write);
                FileStream objHeaderStream = null;

                if (!String.IsNullOrEmpty(HeaderObjectOutputPath))
                {
                    objHeaderStream = new FileStream(HeaderObjectOutputPath, FileMode.Create, FileAccess.Write);
                }

                // CRCArray is replaced with one CRC per entry, in archive order.
                DeconstructF3DFile(objF3DStream, objHeaderStream, objDataStream, ref CRCArray);

                objF3DStream.Close();
                objDataStream.Close();

                if (!String.IsNullOrEmpty(HeaderObjectOutputPath))
                {
                    objHeaderStream.Close();
                }

                // Gives the data file the source file's times. When a header file is requested, it
                // gets them too.
                File.SetCreationTimeUtc(DataObjectOutputPath, objCreationDate);
                File.SetLastWriteTime(DataObjectOutputPath, objModifiedDate);

                if (!String.IsNullOrEmpty(HeaderObjectOutputPath))
                {
                    File.SetLastWriteTime(HeaderObjectOutputPath, objModifiedDate);
                    File.SetCreationTimeUtc(HeaderObjectOutputPath, objCreationDate);
                }
            }

            /// <summary>
            /// Both output arrays are sized before writing, because a MemoryStream over a fixed
            /// array cannot grow. Passing a non-null HeaderObjectOutputContents is what requests
            /// header output, and that array is replaced.
            /// </summary>
            public void PreProcess(byte[] InputObjectContents, ref byte[] DataObjectOutputContents, ref uint[] CRCArray, ref byte[] HeaderObjectOutputContents)
            {
                MemoryStream objF3DStream = new MemoryStream(InputObjectContents);

                // This rewinds the input stream to 0 before DeconstructF3DFile reads it.
                var objResult = GetDeconstructedFileSize(objF3DStream);

                DataObjectOutputContents = new byte[objResult.DataFileSize];

                MemoryStream objDataStream = new MemoryStream(DataObjectOutputContents);

                MemoryStream objHeaderStream = null;
                if (HeaderObjectOutputContents != null)
                {
                    HeaderObjectOutputContents = new byte[objResult.HeaderFileSize];
                    objHeaderStream = new MemoryStream(HeaderObjectOutputContents);
                }

                DeconstructF3DFile(objF3DStream, objHeaderStream, objDataStream, ref CRCArray);

                objF3DStream.Close();
                objDataStream.Close();

                if (HeaderObjectOutputContents != null)
                {
                    objHeaderStream.Close();
                }
            }

            public void PostProcess(string InputDataObjectPath, string InputHeaderObjectPath, string OutputObjectPath)
            {
                FileStream objResultStream = new FileStream(OutputObjectPath, FileMode.Create, FileAccess.Write);

                FileStream objHeaderStream = new FileStream(InputHeaderObjectPath, FileMode.OpenOrCreate, FileAccess.Read);
                FileStream objDataStream = new FileStream(InputDataObjectPath, FileMode.OpenOrCreate, FileAccess.Read);

                ReconstructF3DFile(objHeaderStream, objDataStream, objResultStream);

                objDataStream.Close();
                objHeaderStream.Close();

                objResultStream.Close();
            }

            public void PostProcess(byte[] InputDataObjectPath, byte[] InputHeaderObjectPath, ref byte[] OutputObjectPath)
            {

                MemoryStream objHeaderStream = new MemoryStream(InputHeaderObjectPath);

                // This sizes the fixed output array and rewinds the header stream to 0, which
                // ReconstructF3DFile depends on.
                long lngFileSize = GetReconstructedFileSize(objHeaderStream);

                OutputObjectPath = new byte[lngFileSize];

                MemoryStream objResultStream = new MemoryStream(OutputObjectPath);

                MemoryStream objDataStream = new MemoryStream(InputDataObjectPath);

                ReconstructF3DFile(objHeaderStream, objDataStream, objResultStream);

                objDataStream.Close();
                objHeaderStream.Close();

                objResultStream.Close();
            }

            /// <summary>
            /// Walks the local entries back to back from offset 0. A local header is 30 fixed bytes
            /// plus the file name and extra field. Its compressed data follows it directly.
            /// </summary>
            private static void DeconstructF3DFile(Stream objF3DFileStream, Stream objHeaderFileStream, Stream objDataFileStream, ref uint[] CRCArray)
            {
                uint uintHeaderSize = 0;

                uint uintHeaderStruct = 0;//504B0304
                bool boolContinue = true;

                // Field offsets within a ZIP local file header: CRC-32 at 14, compressed size at
                // 18, name length at 26, extra length at 28.
                int intCrcPosition = 14;
                uint uint32Crc = 0;

                int intCompressedSizePosition = 18;
                uint uint32CompressedSize = 0;

                int intFileNameLengthPosition = 26;
                UInt16 uint16FileNameLength = 0;

                int intExtraFieldLengthPosition = 28;
                uint uint16ExtraFieldLength = 0;

                byte[] byte8HoldingValue = new byte[2];
                byte[] byte32HoldingValue = new byte[4];
                byte[] byteHeaderStruct = new byte[4];

                int intPositionIndex = 0;

                List<uint> arrayCRCArray = new List<uint>();

                while (boolContinue)
                {
                    objF3DFileStream.Read(byteHeaderStruct, 0, 4);
                    String strHeaderInfo = BitConverter.ToString(byteHeaderStruct).ToLower().Replace("-", "");


                    // The first 4 bytes that are not a local file header signature end the entry
                    // walk.
                    if (strHeaderInfo == "504b0304")
                    {
                        //Get the CRC-32 of the entry.
                        objF3DFileStream.Seek(uintHeaderStruct + intCrcPosition, SeekOrigin.Begin);
                        objF3DFileStream.Read(byte32HoldingValue, 0, 4);
                        uint32Crc = BitConverter.ToUInt32(byte32HoldingValue, 0);

                        //Get the compressed file size.
                        objF3DFileStream.Seek(uintHeaderStruct + intCompressedSizePosition, SeekOrigin.Begin);
                        objF3DFileStream.Read(byte32HoldingValue, 0, 4);
                        uint32CompressedSize = BitConverter.ToUInt32(byte32HoldingValue, 0);


                        //Get the length of the file name.
                        objF3DFileStream.Seek(uintHeaderStruct + intFileNameLengthPosition, SeekOrigin.Begin);
                        objF3DFileStream.Read(byte8HoldingValue, 0, 2);
                        uint16FileNameLength = BitConverter.ToUInt16(byte8HoldingValue, 0);

                        //Get the ExtraField length
                        objF3DFileStream.Seek(uintHeaderStruct + intExtraFieldLengthPosition, SeekOrigin.Begin);
                        objF3DFileStream.Read(byte8HoldingValue, 0, 2);
                        uint16ExtraFieldLength = BitConverter.ToUInt16(byte8HoldingValue, 0);

                        //Calculate the length of the header portion of this struct.
                        uintHeaderSize = Convert.ToUInt32(30) + uint16FileNameLength + uint16ExtraFieldLength;

                        // The entry must fit inside the stream before its buffers are allocated.
                        // The long cast keeps the sum from wrapping.
                        if ((long)uintHeaderStruct + uintHeaderSize + uint32CompressedSize > objF3DFileStream.Length)
                        {
                            throw new InvalidDataException("Entry size exceeds the length of the archive.");
                        }

                        //We can skip as we don't need to do anything with the extra field data or the file name data.      
                        //Extract and save it to a buffer
                        var aryHeaderBuffer = new byte[uintHeaderSize];

                        //Back up to the start of our header.
                        objF3DFileStream.Seek(uintHeaderStruct, SeekOrigin.Begin);

                        //Read the entire header into the buffer. We'll need to retain this for reconstruction purposes.
                        objF3DFileStream.Read(aryHeaderBuffer, 0, aryHeaderBuffer.Length);

                        if (objHeaderFileStream != null)
                        {
                            objHeaderFileStream.Write(aryHeaderBuffer, 0, aryHeaderBuffer.Length);
                        }

                        //Point our next struct to the next header position.
                        uintHeaderStruct = uintHeaderStruct + uintHeaderSize + uint32CompressedSize;

                        // After the header read, the stream sits at the entry's data, and reading
                        // it leaves the stream at the next header.
                        byte[] aryDataBuffer = new byte[uint32CompressedSize];
                        objF3DFileStream.Read(aryDataBuffer, 0, aryDataBuffer.Length);

                        arrayCRCArray.Add(uint32Crc);

                        if (aryDataBuffer.Length != 0)
                        {
                            // Entry data is inflated as raw deflate. Empty entries add nothing to
                            // the data output, but they still add a CRC.
                            var objInflater = new System.IO.Compression.DeflateStream(new MemoryStream(aryDataBuffer), System.IO.Compression.CompressionMode.Decompress);
                            objInflater.CopyTo(objDataFileStream);
                            objInflater.Close();
                        }

                        //promote our index up one.
                        intPositionIndex++;
                    }
                    else
                    {
                        //Copy the rest of the file into a separate header file.
                        int intBytesLeft = (int)(objF3DFileStream.Length - objF3DFileStream.Position);
                        // The tail starts 4 bytes back, at the signature just read. Those 4 bytes
                        // are written first, so the header output keeps the tail intact.
                        byte[] aryExtraContent = new byte[intBytesLeft];
                        objF3DFileStream.Read(aryExtraContent, 0, intBytesLeft);
                        if (objHeaderFileStream != null)
                        {
                            objHeaderFileStream.Write(byteHeaderStruct, 0, byteHeaderStruct.Length);
                        }
                        if (objHeaderFileStream != null)
                        {
                            objHeaderFileStream.Write(aryExtraContent, 0, intBytesLeft);
                        }
                        boolContinue = false;
                    }
                }
                CRCArray = arrayCRCArray.ToArray();
            }

            /// <summary>
            /// Output size equals the header stream's length plus, for each header, the 4-byte
            /// field at offset 18. It rewinds the stream before returning.
            /// </summary>
            private static long GetReconstructedFileSize(Stream objHeaderFileStream)
            {
                long longTotalFileSize = objHeaderFileStream.Length; // Start with the size of the header data itself.
                long longHeaderStruct = 0;//504B0304
                uint uintHeaderSize = 0;

                bool boolContinue = true;

                int intUncompressedPosition = 18;
                uint uint32UncompressedSize = 0;

                int intFileNameLengthPosition = 26;
                UInt16 uint16FileNameLength = 0;

                int intExtraFieldLengthPosition = 28;
                uint uint16ExtraFieldLength = 0;

                byte[] byte8HoldingValue = new byte[2];
                byte[] byte32HoldingValue = new byte[4];
                byte[] byteHeaderStruct = new byte[4];

                int intPositionIndex = 0;

                while (boolContinue)
                {
                    objHeaderFileStream.Read(byteHeaderStruct, 0, 4);
                    String strHeaderInfo = BitConverter.ToString(byteHeaderStruct).ToLower().Replace("-", "");

                    if (strHeaderInfo == "504b0304")
                    {
                        //get the uncompressed file size.
                        objHeaderFileStream.Seek(longHeaderStruct + intUncompressedPosition, SeekOrigin.Begin);
                        objHeaderFileStream.Read(byte32HoldingValue, 0, 4);
                        uint32UncompressedSize = BitConverter.ToUInt32(byte32HoldingValue, 0);

                        //Final Adjustments.
                        longTotalFileSize += uint32UncompressedSize;

                        //Get the length of the file name.
                        objHeaderFileStream.Seek(longHeaderStruct + intFileNameLengthPosition, SeekOrigin.Begin);
                        objHeaderFileStream.Read(byte8HoldingValue, 0, 2);
                        uint16FileNameLength = BitConverter.ToUInt16(byte8HoldingValue, 0);

                        //Get the ExtraField length
                        objHeaderFileStream.Seek(longHeaderStruct + intExtraFieldLengthPosition, SeekOrigin.Begin);
                        objHeaderFileStream.Read(byte8HoldingValue, 0, 2);
                        uint16ExtraFieldLength = BitConverter.ToUInt16(byte8HoldingValue, 0);

                        //Calculate the length of the header portion of this struct.
                        uintHeaderSize = Convert.ToUInt32(30) + uint16FileNameLength + uint16ExtraFieldLength;

                        //promote our index up one.
                        intPositionIndex++;

                        //Point our next struct to the next header position.
                        longHeaderStruct += uintHeaderSize;

                        //Move to the next header.
                        objHeaderFileStream.Seek(longHeaderStruct, SeekOrigin.Begin);
                    }
                    else
                    {
                        //Read the rest of the header file.
                        objHeaderFileStream.Seek(longHeaderStruct, SeekOrigin.Begin);
                        int intBytesLeft = (int)(objHeaderFileStream.Length - objHeaderFileStream.Position);
                        byte[] aryExtraContent = new byte[intBytesLeft];
                        objHeaderFileStream.Read(aryExtraContent, 0, intBytesLeft);
                        boolContinue = false;
                    }
                }

                //Set everything back to zero.
                objHeaderFileStream.Seek(0, SeekOrigin.Begin);

                return longTotalFileSize;
            }

            /// <summary>
            /// Computes the exact output sizes. The data size is the sum of the uncompressed sizes.
            /// The header size is the sum of the local header lengths plus the tail, including its
            /// 4-byte signature.
            /// </summary>
            private static GetDeconstructedFileSizeResult GetDeconstructedFileSize(Stream objF3DFileStream)
            {
                GetDeconstructedFileSizeResult objResult = new GetDeconstructedFileSizeResult();

                uint uintHeaderSize = 0;

                uint uintHeaderStruct = 0;//504B0304
                bool boolContinue = true;

                int intCompressedSizePosition = 18;
                uint uint32CompressedSize = 0;

                int intUncompressedPosition = 22;
                uint uint32UncompressedSize = 0;

                int intFileNameLengthPosition = 26;
                UInt16 uint16FileNameLength = 0;

                int intExtraFieldLengthPosition = 28;
                uint uint16ExtraFieldLength = 0;

                byte[] byte8HoldingValue = new byte[2];
                byte[] byte32HoldingValue = new byte[4];
                byte[] byteHeaderStruct = new byte[4];

                int intPositionIndex = 0;

                while (boolContinue)
                {
                    objF3DFileStream.Read(byteHeaderStruct, 0, 4);
                    String strHeaderInfo = BitConverter.ToString(byteHeaderStruct).ToLower().Replace("-", "");

                    if (strHeaderInfo == "504b0304")
                    {
                        //Get the compressed file size.
                        objF3DFileStream.Seek(uintHeaderStruct + intCompressedSizePosition, SeekOrigin.Begin);
                        objF3DFileStream.Read(byte32HoldingValue, 0, 4);
                        uint32CompressedSize = BitConverter.ToUInt32(byte32HoldingValue, 0);

                        //get the uncompressed file size.
                        objF3DFileStream.Seek(uintHeaderStruct + intUncompressedPosition, SeekOrigin.Begin);
                        objF3DFileStream.Read(byte32HoldingValue, 0, 4);
                        uint32UncompressedSize = BitConverter.ToUInt32(byte32HoldingValue, 0);
                        //Final Adjustments.
                        objResult.DataFileSize += uint32UncompressedSize;

                        //Get the length of the file name.
                        objF3DFileStream.Seek(uintHeaderStruct + intFileNameLengthPosition, SeekOrigin.Begin);
                        objF3DFileStream.Read(byte8HoldingValue, 0, 2);
                        uint16FileNameLength = BitConverter.ToUInt16(byte8HoldingValue, 0);

                        //Get the ExtraField length
                        objF3DFileStream.Seek(uintHeaderStruct + intExtraFieldLengthPosition, SeekOrigin.Begin);
                        objF3DFileStream.Read(byte8HoldingValue, 0, 2);
                        uint16ExtraFieldLength = BitConverter.ToUInt16(byte8HoldingValue, 0);

                        //Calculate the length of the header portion of this struct.
                        uintHeaderSize = Convert.ToUInt32(30) + uint16FileNameLength + uint16ExtraFieldLength;

                        if ((long)uintHeaderStruct + uintHeaderSize + uint32CompressedSize > objF3DFileStream.Length)
                        {
                            throw new InvalidDataException("Entry size exceeds the length of the archive.");
                        }

                        //Final Adjustments.
                        objResult.HeaderFileSize += uintHeaderSize;

                        //We can skip as we don't need to do anything with the extra field data or the file name data.
                        uintHeaderStruct = uintHeaderStruct + uintHeaderSize + uint32CompressedSize;

                        objF3DFileStream.Seek(uintHeaderStruct, SeekOrigin.Begin);

                        //promote our index up one.
                        intPositionIndex++;
                    }
                    else
                    {
                        //Record the final amount of bytes that will be used in our header calculations.
                        int intDifference = (int)(objF3DFileStream.Length - objF3DFileStream.Position);
                        // The position is 4 past the signature, so adding 4 counts the tail from
                        // its signature. This matches what DeconstructF3DFile writes.
                        objResult.HeaderFileSize += intDifference + byteHeaderStruct.Length;


                        boolContinue = false;
                    }
                }

                //Set everything back to zero.
                objF3DFileStream.Seek(0, SeekOrigin.Begin);

                return objResult;
            }

            /// <summary>
            /// Rebuilds the file from the two parts. Each header is written as stored, then the
            /// next uncompressed-size bytes of the data stream are recompressed. The data stream is
            /// read strictly in entry order.
            /// </summary>
            private static void ReconstructF3DFile(Stream objHeaderFileStream, Stream objDataFileStream, Stream objOutputFileStream)
            {
                long longHeaderStruct = 0;//504B0304
                uint uintHeaderSize = 0;

                bool boolContinue = true;

                int intCompressedSizePosition = 18;
                uint uint32CompressedSize = 0;

                int intUncompressedPosition = 22;
                uint uint32UncompressedSize = 0;

                int intFileNameLengthPosition = 26;
                UInt16 uint16FileNameLength = 0;

                int intExtraFieldLengthPosition = 28;
                uint uint16ExtraFieldLength = 0;

                byte[] byte8HoldingValue = new byte[2];
                byte[] byte32HoldingValue = new byte[4];
                byte[] byteHeaderStruct = new byte[4];

                int intPositionIndex = 0;

                while (boolContinue)
                {
                    objHeaderFileStream.Read(byteHeaderStruct, 0, 4);
                    String strHeaderInfo = BitConverter.ToString(byteHeaderStruct).ToLower().Replace("-", "");

                    if (strHeaderInfo == "504b0304")
                    {
                        //Get the compressed file size.
                        objHeaderFileStream.Seek(longHeaderStruct + intCompressedSizePosition, SeekOrigin.Begin);
                        objHeaderFileStream.Read(byte32HoldingValue, 0, 4);
                        uint32CompressedSize = BitConverter.ToUInt32(byte32HoldingValue, 0);

                        //get the uncompressed file size.
                        objHeaderFileStream.Seek(longHeaderStruct + intUncompressedPosition, SeekOrigin.Begin);
                        objHeaderFileStream.Read(byte32HoldingValue, 0, 4);
                        uint32UncompressedSize = BitConverter.ToUInt32(byte32HoldingValue, 0);

                        //Get the length of the file name.
                        objHeaderFileStream.Seek(longHeaderStruct + intFileNameLengthPosition, SeekOrigin.Begin);
                        objHeaderFileStream.Read(byte8HoldingValue, 0, 2);
                        uint16FileNameLength = BitConverter.ToUInt16(byte8HoldingValue, 0);

                        //Get the ExtraField length
                        objHeaderFileStream.Seek(longHeaderStruct + intExtraFieldLengthPosition, SeekOrigin.Begin);
                        objHeaderFileStream.Read(byte8HoldingValue, 0, 2);
                        uint16ExtraFieldLength = BitConverter.ToUInt16(byte8HoldingValue, 0);

                        //Calculate the length of the header portion of this struct.
                        uintHeaderSize = Convert.ToUInt32(30) + uint16FileNameLength + uint16ExtraFieldLength;

                        //promote our index up one.
                        intPositionIndex++;

                        //Set the header size location.
                        objHeaderFileStream.Seek(longHeaderStruct, SeekOrigin.Begin);

                        //Get the header for this portion of the file.
                        byte[] aryHeaderBuffer = new byte[Convert.ToInt32(uintHeaderSize)];
                        // Reading the header leaves the stream at the next header, where the next
                        // loop pass reads its signature.
                        objHeaderFileStream.Read(aryHeaderBuffer, 0, Convert.ToInt32(uintHeaderSize));

                        //Write the header to our output file.
                        objOutputFileStream.Write(aryHeaderBuffer, 0, aryHeaderBuffer.Length);

                        if (longHeaderStruct + uintHeaderSize > objHeaderFileStream.Length ||
                            uint32UncompressedSize > objDataFileStream.Length - objDataFileStream.Position)
                        {
                            throw new InvalidDataException("Entry size exceeds the length of the header or data content.");
                        }

                        // The bounds check above keeps this read within the remaining data.
                        byte[] aryDataBuffer = new byte[uint32UncompressedSize];
                        objDataFileStream.Read(aryDataBuffer, 0, aryDataBuffer.Length);

                        //Save the data out to a new file.
                        if (aryDataBuffer.Length != 0)
                        {
                            MemoryStream objMemoryWriter = new MemoryStream(aryDataBuffer);
                            // leaveOpen is true, so closing the deflate stream finishes this entry
                            // without closing the output stream.
                            var objDeflateStream = new System.IO.Compression.DeflateStream(objOutputFileStream, System.IO.Compression.CompressionMode.Compress, true);
                            objMemoryWriter.CopyTo(objDeflateStream);
                            objDeflateStream.Close();
                        }

                        //Point our next struct to the next header position.
                        longHeaderStruct += uintHeaderSize;
                    }
                    else
                    {
                        //Copy the rest of the header file into the output file.
                        objHeaderFileStream.Seek(longHeaderStruct, SeekOrigin.Begin);
                        // Everything from the first non-entry signature to the end is copied
                        // unchanged.
                        int intBytesLeft = (int)(objHeaderFileStream.Length - objHeaderFileStream.Position);
                        byte[] aryExtraContent = new byte[intBytesLeft];
                        objHeaderFileStream.Read(aryExtraContent, 0, intBytesLeft);
                        objOutputFileStream.Write(aryExtraContent, 0, intBytesLeft);

                        boolContinue = false;
                    }
                }
            }
        }
    }
}
