/*
 * Builds and loads block signatures of a file for block-by-block comparison: each fixed-size block
 * yields a 4-byte Adler-32 weak checksum followed by a leading slice of its MD5 hash. The creating
 * constructor writes a 36-byte header into a temp folder. CreateSignature then computes every
 * record on the calling thread and joins header and records into one output file.
 * CreateSignatureAsync instead splits the blocks across BackgroundWorkers, and the handler of
 * whichever worker finishes last merges their numbered part files and zips them with the header.
 * The ImportSignature overloads parse header-plus-records back into WeakChecksums and
 * aryStrongChecksums, and Progress averages the per-worker percentages that CreateChecksums writes
 * through a ref into intPercentDone.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Ionic.Zip;
using Ionic.Zlib;
using Autodesk.Runtime;
using System.Runtime.CompilerServices;
using LZMA;
using Autodesk.Model.Results;
using System.ComponentModel;
using System.Linq;

namespace Autodesk
{
    /// <summary>
    /// One instance serves either creation (built with the parameterised constructor) or loading
    /// (built empty, then filled by ImportSignature). The fields below are shared by the
    /// synchronous, background-worker and completion-handler paths, so they are public and read
    /// back by callers after the work ends.
    /// </summary>
    public class Signature
    {
        /// <summary>
        /// Set from the constructor when creating and from the header's second field when
        /// importing; CreateSignature checks it for F3D to delete the preprocessed temp copy.
        /// </summary>
        public PrePostProcess Process;
        public string InputFilePath;
        public string OutputFilePath;
        /// <summary>
        /// Block range fields. The worker split in CreateSignatureAsync is carried in
        /// CreateChecksumParameters rather than in these fields.
        /// </summary>
        public Int64 BlockOffset;
        public Int64 BlocksToRead;
        public Int64 BlockSize;
        /// <summary>
        /// Filled only by ImportSignature: the number of records derived from the signature length,
        /// which sizes the dictionary and array and scales import progress.
        /// </summary>
        public Int64 BlockCount;
        public Int64 ThreadNumber;
        public SignatureHeader SignatureHeader;
        public Int64 StrongChecksumLength;
        public string TempFolderPath;
        /// <summary>
        /// Completed is set once a run has ended in any way; CompletedWithErrors tells whether that
        /// end was a failure. Callers polling the async paths read both.
        /// </summary>
        public bool Completed;
        public bool CompletedWithErrors;

        /// <summary>
        /// Temp-folder path of the 36-byte header written by the creating constructor; both create
        /// paths read it and then delete it.
        /// </summary>
        private string SignatureHeaderPath;
        public string StrongChecksumDataFilePath;
        /// <summary>
        /// Defaults to true in both constructors. When false, the file import leaves
        /// aryStrongChecksums unfilled and records the signature path in
        /// StrongChecksumDataFilePath, and the stream import refuses to run.
        /// </summary>
        public bool UseMemoryForStrongChecksum;
        public CompressionLevelEnum CompressionLevel;
        /// <summary>
        /// Block indices are stored as decimal text joined with "|", so two blocks 3 and 7 sharing
        /// a weak checksum give the value "3|7".
        /// </summary>
        public Dictionary<UInt32, string> WeakChecksums;        // Weak Checksums dictionary; Key is the hash, value is the block index list
        /// <summary>
        /// Indexed by block number, with one spare slot because the array is allocated BlockCount +
        /// 1 long.
        /// </summary>
        public StrongChecksum[] aryStrongChecksums;     // Strong Checksums array; Offset is the offset
        /// <summary>
        /// One flag per async worker, indexed by thread number; the completion handler sets a
        /// worker's flag and checks them all under a lock on ResultsList.
        /// </summary>
        List<bool> BackgroundWorkerIsFinished;
        /// <summary>
        /// Collects every worker's CreateChecksumResult; it is also the lock object that serialises
        /// the completion handlers.
        /// </summary>
        List<CreateChecksumResult> ResultsList;

        public delegate void CreateChecksumsCompleteEventHandler(object sender, ChecksumCompleteEventArgs e);
        /// <summary>
        /// Backing delegates for the two events; the handler copies each into a local before the
        /// null check so that a concurrent unsubscribe cannot null it between the check and the
        /// call.
        /// </summary>
        private CreateChecksumsCompleteEventHandler CreateChecksumsCompleteEvent;
        public delegate void CreateChecksumsCompleteWithErrorsEventHandler(object sender, ChecksumCompleteEventArgs e);
        private CreateChecksumsCompleteWithErrorsEventHandler CreateChecksumsCompleteWithErrorsEvent;
        /// <summary>
        /// Synchronized accessors lock on this instance, so subscribing or unsubscribing from
        /// another thread does not race with the completion handler that raises these events.
        /// </summary>
        public event CreateChecksumsCompleteEventHandler CreateChecksumsComplete
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.CreateChecksumsCompleteEvent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.CreateChecksumsCompleteEvent -= value;
            }
        }
        public event CreateChecksumsCompleteWithErrorsEventHandler CreateChecksumsCompleteWithErrors
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.CreateChecksumsCompleteWithErrorsEvent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.CreateChecksumsCompleteWithErrorsEvent -= value;
            }
        }
        /// <summary>
        /// One percentage slot per worker, written by CreateChecksums through a ref to its element.
        /// Reassigning the array leaves any running worker writing into the old array.
        /// </summary>
        int[] intPercentDone;
        /// <summary>
        /// Averages all slots and rounds. With 3 workers, CreateSignatureAsync allocates 4 slots
        /// and no worker is given the last one, so that slot stays 0 until completion sets every
        /// slot to 100. For example, slots 100, 100, 100, 0 read as round(300/4) = 75.
        /// </summary>
        public long Progress
        {
            get
            {
                long lngProgress = 0;
                if (intPercentDone.Length > 0)
                {
                    long intSum = 0;
                    for (long intCounter = 0; intCounter <= intPercentDone.Length - 1; intCounter++)
                    {
                        intSum = (intSum + intPercentDone[intCounter]);
                    }
                    // The cast to int keeps the value in 0..100 range arithmetic; an empty array
                    // would leave the result at 0, but both constructors allocate at least one
                    // slot.
                    lngProgress = (int)Math.Round(((double)intSum) / intPercentDone.Length);
                }
                return lngProgress;
            }
        }

        /// <summary>
        /// True only when every worker flag is set. An empty list yields true, so this reads as
        /// complete before CreateSignatureAsync has added any flags.
        /// </summary>
        public bool CreateChecksumComplete
        {
            get
            {
                foreach (bool bln in BackgroundWorkerIsFinished)
                {
                    if (bln == false)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Fixed at 36 by both import paths, because versions 0 and 1 share the layout 2+2+20+8+2+2
        /// bytes.
        /// </summary>
        public int HeaderLength;            // Signature Header Length
        public int SignatureVersion = 1;    // Version 0; No Pre/Post Processing
        // Version 1; Pre/Post Processing
        public enum CompressionLevelEnum
        {
            /// <summary>
            /// Values 0..9 match Ionic.Zlib.CompressionLevel by number, which lets the completion
            /// handler cast directly. LevelLZMA (10) has no counterpart there and takes a separate
            /// branch.
            /// </summary>
            LevelNone,
            Level1,
            Level2,
            Level3,
            Level4,
            Level5,
            Level6,
            Level7,
            Level8,
            Level9,
            LevelLZMA
        }

        /// <summary>
        /// Pre and post process the file. Common file types are pre-processed.
        /// </summary>
        [Flags]
        public enum PrePostProcess
        {
            /// <summary>
            /// Written into the header as a 16-bit value. Only the exact value F3D triggers
            /// preprocessing in the constructor, so JSON or a combined F3D|JSON skips it.
            /// </summary>
            None = 0,
            F3D = 1,
            JSON = 2
        }
        /// <summary>
        /// Carries one worker's slice of the job into CreateChecksums. The ref parameters are only
        /// read, and assigning them to fields copies the values, so later changes to the caller's
        /// loop counter do not reach a running worker.
        /// </summary>
        public class CreateChecksumParameters
        {
            public SignatureHeader SignatureHeader;
            public string InputFilePath;
            public string OutputFilePath;
            public Int64 ThreadNumber;
            public Int64 BlocksToRead;
            public Int64 BlockOffset;
            public Int64 StrongChecksumLength;
            public CreateChecksumParameters(ref SignatureHeader objSignatureHeader, ref string strInputFilePath, ref string strOutputFilePath, ref Int64 intThreadNumber, ref Int64 lngBlocksToRead, ref Int64 lngBlockOffset, Int64 intStrongChecksumLength)
            {
                SignatureHeader = objSignatureHeader;
                InputFilePath = strInputFilePath;
                OutputFilePath = strOutputFilePath;
                ThreadNumber = intThreadNumber;
                BlocksToRead = lngBlocksToRead;
                BlockOffset = lngBlockOffset;
                StrongChecksumLength = intStrongChecksumLength;
            }
            public CreateChecksumParameters()
            {
            }
        }
        /// <summary>
        /// Argument passed through the BackgroundWorker to BackgroundImportSignature.
        /// </summary>
        public class ImportSignatureParameters
        {
            public string TempFolderPath;
            public string FilePath;
            public ImportSignatureParameters()
            {
            }
        }
        /// <summary>
        /// Passed to both completion events. OutputZipFilePath is the zip written by the async
        /// path.
        /// </summary>
        public class ChecksumCompleteEventArgs : EventArgs
        {
            public List<CreateChecksumResult> ResultsList;
            public string OutputZipFilePath;
            public ChecksumCompleteEventArgs()
            {
            }
        }
        public class ImportSignatureCompleteEventArgs : EventArgs
        {
            public long Code;
            public string Description;
            public ImportSignatureCompleteEventArgs()
            {
            }
        }
        /// <summary>
        /// Create a Signature file for block by block comparison
        /// </summary>
        /// <param name="InputFilePath"></param>
        /// <param name="BlockSize"></param>
        /// <param name="OutputFilePath"></param>
        public Signature(string InputFilePath, byte[] SHA1, Int64 BlockSize, string OutputFilePath, Int64 StrongChecksumLength = 8, CompressionLevelEnum CompressionLevel = CompressionLevelEnum.Level6, string TempFolderPath = "", int SignatureVersion = 0, PrePostProcess Process = PrePostProcess.None)
        {
            // For F3D input the file is first rewritten by Difference.F3D.PreProcess into a temp
            // copy, and the copy becomes the file whose blocks are checksummed. CreateSignature
            // deletes that copy at the end.
            this.Process = Process;
            if (Process != PrePostProcess.None)
            {
                if (Process == PrePostProcess.F3D)
                {
                    // GetTempFileName creates an empty file to reserve a unique name. The file is
                    // deleted straight away, and only the name is reused, optionally moved under
                    // TempFolderPath.
                    string strTempFilePath = System.IO.Path.GetTempFileName();
                    System.IO.File.Delete(strTempFilePath);
                    if (!string.IsNullOrEmpty(TempFolderPath))
                    {
                        strTempFilePath = System.IO.Path.Combine(TempFolderPath, System.IO.Path.GetFileName(strTempFilePath));
                    }
                    uint[] ary = null;
                    Difference.F3D objF3D = new Difference.F3D();
                    objF3D.PreProcess(InputFilePath, strTempFilePath, ref ary, "");
                    // Rebinding the parameter makes every later use in this constructor, including
                    // the FileInfo and this.InputFilePath, refer to the preprocessed copy.
                    InputFilePath = strTempFilePath;
                }
            }
            this.SignatureVersion = SignatureVersion;
            Completed = false;
            CompletedWithErrors = false;
            UseMemoryForStrongChecksum = true;
            // Overwritten further down by the CompressionLevel argument.
            this.CompressionLevel = CompressionLevelEnum.Level6;
            BackgroundWorkerIsFinished = new List<bool>();
            ResultsList = new List<CreateChecksumResult>();
            // Single slot for the synchronous path; CreateSignatureAsync replaces it with one slot
            // per worker plus one.
            intPercentDone = new int[1];
            FileInfo InputFileInfo = new FileInfo(InputFilePath);
            FileStream SignatureHeaderFileStream = null;

            // Passing false is the fourth constructor argument of SignatureHeader, whose meaning
            // is defined outside this class.
            SignatureHeader = new SignatureHeader(SHA1, BlockSize, StrongChecksumLength, false);
            WeakChecksums = new Dictionary<UInt32, string>();

            this.InputFilePath = InputFilePath;
            this.OutputFilePath = OutputFilePath;
            this.BlockSize = BlockSize;
            this.StrongChecksumLength = StrongChecksumLength;
            this.CompressionLevel = CompressionLevel;


            // On success the helper returns the created folder in Description. On failure
            // TempFolderPath keeps the argument, which may be empty, so the header path then
            // resolves against the working directory.
            Result objCreateFolderResult = CommonFunctions.CreateTempFolder(TempFolderPath);
            if (objCreateFolderResult.Code == 0)
            {
                TempFolderPath = objCreateFolderResult.Description;
                this.TempFolderPath = TempFolderPath;
            }
            SignatureHeaderPath = Path.Combine(TempFolderPath, "signature.hdr");
            try
            {
                SignatureHeaderFileStream = new FileStream(SignatureHeaderPath, FileMode.Create, FileAccess.Write);
                byte[] bytSignatureVersion = new byte[2];
                byte[] bytPrePostProcess = new byte[2];
                byte[] bytBlockSize = new byte[8];
                byte[] bytChecksumLength = new byte[2];
                byte[] bytEmpty = new byte[2];

                // BitConverter writes in the machine's byte order; the import paths read these
                // fields back with BitConverter, so both ends must share it. Convert.ToUInt16 and
                // Convert.ToInt16 throw OverflowException for values out of 16-bit range, e.g. a
                // checksum length of 40000.
                bytSignatureVersion = BitConverter.GetBytes(Convert.ToUInt16(SignatureVersion));
                bytPrePostProcess = BitConverter.GetBytes(Convert.ToUInt16(Process));
                bytBlockSize = BitConverter.GetBytes(BlockSize);
                bytChecksumLength = BitConverter.GetBytes(Convert.ToInt16(StrongChecksumLength));
                bytEmpty = BitConverter.GetBytes(Convert.ToInt16(0));

                SignatureHeaderFileStream.Write(bytSignatureVersion, 0, 2);     // Write Signature Version
                SignatureHeaderFileStream.Write(bytPrePostProcess, 0, 2);       // Write Pre/Post Process Value
                // SHA1 must hold at least 20 bytes, or Write throws. Only the first 20 bytes are
                // stored.
                SignatureHeaderFileStream.Write(SHA1, 0, 20);                   // Write SHA1
                SignatureHeaderFileStream.Write(bytBlockSize, 0, 8);            // Write Block Size
                SignatureHeaderFileStream.Write(bytChecksumLength, 0, 2);       // Write Strong Checksum Length
                // Two zero bytes pad the header to 36 bytes, matching the fixed HeaderLength the
                // importers use.
                SignatureHeaderFileStream.Write(bytEmpty, 0, 2);                // Write 00
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // Closes the header so that the later JoinFiles or zip step can open it.
                if (SignatureHeaderFileStream != null)
                {
                    if (SignatureHeaderFileStream.CanWrite == true)
                    {
                        SignatureHeaderFileStream.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Read and Load a Signature File
        /// </summary>
        public Signature()
        {
            // Leaves paths, header and block size unset; ImportSignature fills them from the
            // signature data.
            Completed = false;
            CompletedWithErrors = false;
            UseMemoryForStrongChecksum = true;
            CompressionLevel = CompressionLevelEnum.Level6;
            BackgroundWorkerIsFinished = new List<bool>();
            ResultsList = new List<CreateChecksumResult>();
            intPercentDone = new int[1];
            StrongChecksumLength = 8;
        }

        /// <summary>
        /// Runs the whole input as one slice on the calling thread. It returns the checksum result
        /// and sets Completed and CompletedWithErrors itself; no event is raised.
        /// </summary>
        public CreateChecksumResult CreateSignature(bool Overwrite = true)
        {
            intPercentDone = new int[1];
            CreateChecksumResult objResult = null;
            // CreateChecksums appends ".000" for thread 0, so the records land in
            // "signaturedata.000" inside the temp folder.
            string strTempFilePath = Path.Combine(TempFolderPath, "signaturedata");
            // A failed delete is ignored. JoinFiles then gets whatever file is still at
            // OutputFilePath.
            if (File.Exists(OutputFilePath) & Overwrite)
            {
                try
                {
                    File.Delete(OutputFilePath);
                }
                catch (Exception ex)
                {

                }
            }
            var objInputFileInfo = new FileInfo(InputFilePath);
            // The file length in bytes is passed as the block count, so the byte budget in
            // CreateChecksums (blocks × BlockSize) always exceeds the file. The read loop ends
            // when Read returns 0, and a trailing partial block produces no record. For example,
            // 10,000 bytes with BlockSize 4096 give 2 records.
            Int64 filesize = objInputFileInfo.Length;
            Int64 i = 0;
            Int64 j = 0;

            // i is thread 0 and j is block offset 0; progress goes to slot 0, the only slot.
            objResult = CreateChecksums(new CreateChecksumParameters(ref SignatureHeader, ref InputFilePath, ref strTempFilePath, ref i, ref filesize, ref j, StrongChecksumLength), ref intPercentDone[0]);

            Completed = true;
            // Negative codes come from CreateChecksums catching an exception; the output file is
            // then not written, but temp cleanup below still runs.
            if (objResult.Code < 0)
            {
                CompletedWithErrors = true;
            }
            else
            {
                // Join header and checksum data into the output file.
                CommonFunctions.JoinFiles(new List<string> { SignatureHeaderPath, strTempFilePath + ".000" }, OutputFilePath);
                // The joined output is raw, header followed by records, which is the layout both
                // ImportSignature overloads parse. The async path zips the same parts instead.
                try
                {
                    File.Delete(SignatureHeaderPath);
                }
                catch (Exception ex)
                {
                }
                try
                {
                    File.Delete(strTempFilePath + ".000");
                }
                catch (Exception ex)
                {
                }
                try
                {
                    // The .7z names are produced only by the LZMA branch of the async path;
                    // deleting them here just clears leftovers, and any error is ignored.
                    File.Delete(SignatureHeaderPath + ".7z");
                }
                catch (Exception ex)
                {
                }
                try
                {
                    File.Delete(strTempFilePath + ".000.7z");
                }
                catch (Exception ex)
                {
                }
                CompletedWithErrors = false;
            }
            // Removes the temp folder recursively, including the header if the join was skipped.
            try
            {
                Directory.Delete(TempFolderPath, true);
            }
            catch (Exception ex)
            {
            }
            try
            {
                // Only for F3D does InputFilePath point to the constructor's preprocessed temp
                // copy, so the user's own file is never deleted here.
                if (Process == PrePostProcess.F3D)
                {
                    if (!(string.IsNullOrEmpty(InputFilePath)))
                    {
                        File.Delete(InputFilePath);
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return objResult;
        }

        /// <summary>
        /// Starts ThreadCount workers and returns at once with an empty Result. Completion is
        /// reported through the events, through Completed, CompletedWithErrors and Progress, and
        /// through the zip at OutputFilePath. ThreadCount must be at least 1, since it is a divisor
        /// below.
        /// </summary>
        public Result CreateSignatureAsync(Int64 ThreadCount = 1)
        {
            // One slot per worker, indexed by thread number, plus one extra slot that no worker
            // writes.
            intPercentDone = new int[ThreadCount + 1];
            Result objResult = new Result();
            FileInfo objFileInfo = new FileInfo(InputFilePath);
            Int64 BlocksPerThread;
            CreateChecksumParameters ThreadParameters;
            BackgroundWorker CreateChecksumBackgroundWorker;

            Completed = false;
            CompletedWithErrors = false;
            // Integer division, so a trailing partial block is not assigned to any worker.
            Int64 NumberOfBlocks = objFileInfo.Length / BlockSize;
            // Every worker but the last takes BlocksPerThread blocks; the last also takes the
            // remainder. With 10,003 blocks and 3 threads, workers 0 and 1 read 3334 blocks each
            // at offsets 0 and 3334, and worker 2 reads 3335 at offset 6668. With fewer blocks
            // than threads, every worker but the last gets 0 blocks and writes an empty part.
            BlocksPerThread = NumberOfBlocks / ThreadCount;
            Int64 RemainderBlocks = NumberOfBlocks % ThreadCount;

            // All flags exist before any worker starts, so a fast first worker cannot see a short
            // list and conclude the run is finished.
            for (Int64 intCounter = 0; intCounter <= ThreadCount - 1; intCounter++)
            {
                BackgroundWorkerIsFinished.Add(false);
            }
            for (Int64 intCounter = 0; intCounter <= ThreadCount - 1; intCounter++)
            {
                if (intCounter != (ThreadCount - 1))
                {
                    Int64 BlockOffset = intCounter * BlocksPerThread;
                    // Workers write to OutputFilePath plus ".000", ".001" and so on. The
                    // completion handler joins and zips those parts under OutputFilePath itself.
                    ThreadParameters = new CreateChecksumParameters(ref SignatureHeader, ref InputFilePath, ref OutputFilePath, ref intCounter, ref BlocksPerThread, ref BlockOffset, StrongChecksumLength);
                }
                else
                {
                    Int64 BlocksToRead = BlocksPerThread + RemainderBlocks;
                    Int64 BlockOffset = intCounter * BlocksPerThread;
                    ThreadParameters = new CreateChecksumParameters(ref SignatureHeader, ref InputFilePath, ref OutputFilePath, ref intCounter, ref BlocksToRead, ref BlockOffset, StrongChecksumLength);
                }

                CreateChecksumBackgroundWorker = new BackgroundWorker();
                // DoWork runs on a pool thread. The completed handler runs on the thread chosen by
                // the current synchronization context, which may be a pool thread, so it relies on
                // the ResultsList lock.
                CreateChecksumBackgroundWorker.DoWork += BackgroundCreateSignature;
                CreateChecksumBackgroundWorker.RunWorkerCompleted += BackgroundCreateSignatureCompleted;
                if (ThreadParameters != null)
                {
                    CreateChecksumBackgroundWorker.RunWorkerAsync(ThreadParameters);
                }

            }
            return objResult;
        }

        /// <summary>
        /// Reads a signature from the stream's current position, which must be the start of the
        /// header, because BlockCount is derived from the stream's full Length. The stream must
        /// support Length and Position.
        /// </summary>
        public Result ImportSignature(System.IO.Stream SignatureStream)
        {
            Result objResult = new Result();
            // Without a file path there is nowhere to read strong checksums from later, so the
            // in-memory array is required.
            if (UseMemoryForStrongChecksum == false)
            {
                objResult.Code = -1;
                objResult.Description = "If importing via a stream, use memory must be enabled.";
                return objResult;
            }
            // Resets progress; slot 0 carries the import percentage.
            intPercentDone = new int[2];
            // If the folder cannot be created, the system temp path is used instead, and it is
            // then left alone by the cleanup at the end because blnTempFolderCreated is false.
            objResult = CommonFunctions.CreateTempFolder(TempFolderPath);
            bool blnTempFolderCreated = objResult.Code == 0;
            if (objResult.Code == 0)
            {
                TempFolderPath = objResult.Description;
            }
            else
            {
                TempFolderPath = Path.GetTempPath();
            }
            try
            {
                BlockCount = 0;
                SignatureHeader = new SignatureHeader();

                byte[] bytSignatureVersion = new byte[2];
                byte[] bytPrePostProcess = new byte[2];

                int numBytesToRead = 0;

                SignatureStream.Read(bytSignatureVersion, 0, 2);                 // Read Signature Version
                SignatureStream.Read(bytPrePostProcess, 0, 2);                   // Read Pre/Post Process Value

                // Both values are read as signed 16-bit, while the creator writes them unsigned;
                // for versions 0 and 1 and the defined flag values the two readings agree.
                int SignatureVersion = BitConverter.ToInt16(bytSignatureVersion, 0);
                int ProcessValue = BitConverter.ToInt16(bytPrePostProcess, 0);
                bool unsupported = false;

                // SHA1 20bytes
                // Blocksize 8 bytes
                // Strong Checksum Length 2 bytes
                // 2 empty bytes after checksum length
                Process = (PrePostProcess)ProcessValue;
                // Versions 0 and 1 share one header layout, so only the range check differs
                // between them.
                if (SignatureVersion >= 0 && SignatureVersion <= 1)
                {
                    byte[] bytSHA1 = new byte[20];
                    byte[] bytBlockSize = new byte[8];
                    byte[] bytChecksumLength = new byte[2];
                    byte[] bytEmpty = new byte[2];

                    SignatureStream.Read(bytSHA1, 0, 20);                               // Read SHA1
                    SignatureStream.Read(bytBlockSize, 0, 8);                           // Read Block Size
                    SignatureStream.Read(bytChecksumLength, 0, 2);                      // Read Strong Checksum Length
                    SignatureStream.Read(bytEmpty, 0, 2);                               // Read 2 empty bytes

                    SignatureHeader.StrongChecksumLength = BitConverter.ToInt16(bytChecksumLength, 0);
                    SignatureHeader.BlockSize = BitConverter.ToInt64(bytBlockSize, 0);
                    SignatureHeader.SHA1 = bytSHA1;

                    // 2+2+20+8+2+2 bytes, the layout the creating constructor writes.
                    HeaderLength = 36;
                }
                else
                {
                    // The signature version is newer than this version of the API supports.
                    unsupported = true;
                }

                if (unsupported)
                {
                    Result objUnsupportedResult = new Result();
                    objUnsupportedResult.Code = -1;
                    objUnsupportedResult.Description = "This signature version is not supported.";
                    return objUnsupportedResult;
                }
                StrongChecksumLength = SignatureHeader.StrongChecksumLength;
                BlockSize = SignatureHeader.BlockSize;
                // Rejects a length outside 0..16 or a block size of 0 or less, before either value
                // sizes a buffer or divides a length.
                if (!IsValidHeader(StrongChecksumLength, BlockSize))
                {
                    Result objInvalidResult = new Result();
                    objInvalidResult.Code = -1;
                    objInvalidResult.Description = "The signature header is invalid.";
                    return objInvalidResult;
                }
                // Each record is 4 weak bytes plus StrongChecksumLength strong bytes. With an
                // 8-byte strong checksum and 12,036 bytes in total, (12036 - 36) / 12 gives 1000
                // blocks. Rounding covers a length that is not an exact multiple.
                BlockCount = (Int64)Math.Round(((double)(SignatureStream.Length - HeaderLength)) / (StrongChecksumLength + 4));
                // The capacity hint avoids rehashing while loading; distinct weak checksums can be
                // fewer than BlockCount.
                WeakChecksums = new Dictionary<UInt32, string>((int)BlockCount);

                // Resize if needed
                if (UseMemoryForStrongChecksum)
                {
                    // A previous array's entries are copied into the new one, and slots for
                    // indices past BlockCount - 1 stay null apart from the spare slot.
                    StrongChecksum[] aryNewStrongChecksums = new StrongChecksum[(int)BlockCount + 1];
                    if (aryStrongChecksums != null)
                    {
                        Array.Copy(aryStrongChecksums, aryNewStrongChecksums, aryStrongChecksums.Length);
                    }
                    aryStrongChecksums = aryNewStrongChecksums;
                }

                long Total = SignatureStream.Length;
                // Reads 1000 records per chunk. With an 8-byte strong checksum that is 12,000
                // bytes.
                numBytesToRead = (int)(1000 * (StrongChecksumLength + 4));

                byte[] BigArray = new byte[numBytesToRead];
                long counter = 0;
                // Stops while more than one chunk remains, so the last 1..chunk bytes fall to the
                // tail read below. A record therefore never straddles a chunk, provided each Read
                // returns the full amount.
                while ((Total - SignatureStream.Position) > numBytesToRead)
                {
                    long read = SignatureStream.Read(BigArray, 0, numBytesToRead);
                    int n;
                    n = 0;
                    int intStrongChecksumLength = (int)StrongChecksumLength;
                    // Walks the chunk record by record; counter is the global block index and
                    // keeps increasing across chunks.
                    for (n = 0; n < read; n += intStrongChecksumLength + 4)
                    {
                        byte[] Checksum = new byte[intStrongChecksumLength];
                        StrongChecksum objChecksum = new StrongChecksum();
                        objChecksum.Checksum = Checksum;
                        // The first 4 bytes of each record are the weak checksum, used as the
                        // dictionary key; the next StrongChecksumLength bytes are copied into the
                        // strong checksum.
                        UInt32 BitConverterChecksum = BitConverter.ToUInt32(BigArray, n);

                        Buffer.BlockCopy(BigArray, n + 4, objChecksum.Checksum, 0, intStrongChecksumLength);
                        // Different blocks can share a weak checksum, so a key maps to every block
                        // index that has it, appended in file order.
                        if (!WeakChecksums.ContainsKey(BitConverterChecksum))
                        {
                            WeakChecksums.Add(BitConverterChecksum, counter.ToString());
                        }
                        else
                        {
                            WeakChecksums[BitConverterChecksum] = WeakChecksums[BitConverterChecksum] + "|" + counter.ToString();
                        }
                        if (UseMemoryForStrongChecksum)
                        {
                            aryStrongChecksums[(int)counter] = objChecksum;
                        }
                        counter += 1;
                    }
                    // Percentage of records read, minus one, kept non-negative by Math.Abs. For
                    // example, 500 of 1000 records read gives 49, and the final value is forced to
                    // 100 after the loop.
                    intPercentDone[0] = Math.Abs((int)Math.Round(100 * (counter / (double)BlockCount)) - 1);
                }
                // Reads everything left after the last full chunk; the cast to int is safe because
                // the remainder is at most one chunk.
                int ReadBytes = SignatureStream.Read(BigArray, 0, (int)(Total - SignatureStream.Position));
                int intStrongChecksumLength1 = (int)StrongChecksumLength;

                // Same record parsing as the chunk loop, applied to the tail.
                for (int i = 0; i < ReadBytes; i += intStrongChecksumLength1 + 4)
                {
                    byte[] Checksum = new byte[intStrongChecksumLength1];
                    StrongChecksum objChecksum = new StrongChecksum();
                    objChecksum.Checksum = Checksum;
                    UInt32 BitConverterChecksum = BitConverter.ToUInt32(BigArray, i);
                    Buffer.BlockCopy(BigArray, i + 4, objChecksum.Checksum, 0, intStrongChecksumLength1);
                    if (!WeakChecksums.ContainsKey(BitConverterChecksum))
                    {
                        WeakChecksums.Add(BitConverterChecksum, counter.ToString());
                    }
                    else
                    {
                        WeakChecksums[BitConverterChecksum] = WeakChecksums[BitConverterChecksum] + "|" + counter.ToString();
                    }
                    if (UseMemoryForStrongChecksum)
                    {
                        aryStrongChecksums[(int)counter] = objChecksum;
                    }
                    counter += 1;
                    intPercentDone[0] = Math.Abs((int)Math.Round(100 * (counter / (double)BlockCount)) - 1);
                }
            }
            catch (Exception e)
            {
                objResult.Code = -1;
                objResult.Description = e.Message;
            }
            // An import opens no files in the temp folder, so the folder it created is removed
            // again; a reused system temp path is never removed.
            if (UseMemoryForStrongChecksum && blnTempFolderCreated)
            {
                try
                {
                    Directory.Delete(TempFolderPath, true);
                }
                catch (Exception e)
                {

                }
            }
            // Set even when the import failed, so a poll on Progress alone cannot tell success
            // apart; the returned Result carries the code.
            intPercentDone[0] = 100;
            return objResult;
        }

        /// <summary>
        /// Same parsing as the stream overload, but the stream is a file opened for shared read and
        /// BlockCount comes from the file length. It also works with UseMemoryForStrongChecksum
        /// false, in which case only the weak checksums are loaded.
        /// </summary>
        public Result ImportSignature(string strFilePath, string TempFolderPath = "")
        {
            intPercentDone = new int[2];
            Result objResult = new Result();
            objResult = CommonFunctions.CreateTempFolder(TempFolderPath);
            bool blnTempFolderCreated = objResult.Code == 0;
            if (objResult.Code == 0)
            {
                TempFolderPath = objResult.Description;
            }
            else
            {
                TempFolderPath = Path.GetTempPath();
            }
            try
            {
                BlockCount = 0;
                // The using block closes the file even on the early returns for an unsupported
                // version or an invalid header.
                using (var SignatureFileStream = new FileStream(strFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {

                    SignatureHeader = new SignatureHeader();

                    byte[] bytSignatureVersion = new byte[2];
                    byte[] bytPrePostProcess = new byte[2];

                    SignatureFileStream.Read(bytSignatureVersion, 0, 2);                 // Read Signature Version
                    SignatureFileStream.Read(bytPrePostProcess, 0, 2);                   // Read Pre/Post Process Value

                    int SignatureVersion = BitConverter.ToInt16(bytSignatureVersion, 0);
                    int ProcessValue = BitConverter.ToInt16(bytPrePostProcess, 0);
                    bool unsupported = false;

                    // SHA1 20bytes
                    // Blocksize 8 bytes
                    // Strong Checksum Length 2 bytes
                    // 2 empty bytes after checksum length

                    Process = (PrePostProcess)ProcessValue;
                    if (SignatureVersion >= 0 && SignatureVersion <= 1)
                    {
                        byte[] bytSHA1 = new byte[20];
                        byte[] bytBlockSize = new byte[8];
                        byte[] bytChecksumLength = new byte[2];
                        byte[] bytEmpty = new byte[2];

                        SignatureFileStream.Read(bytSHA1, 0, 20);                               // Read SHA1
                        SignatureFileStream.Read(bytBlockSize, 0, 8);                           // Read Block Size
                        SignatureFileStream.Read(bytChecksumLength, 0, 2);                      // Read Strong Checksum Length
                        SignatureFileStream.Read(bytEmpty, 0, 2);                               // Read 2 empty bytes

                        SignatureHeader.StrongChecksumLength = BitConverter.ToInt16(bytChecksumLength, 0);
                        SignatureHeader.BlockSize = BitConverter.ToInt64(bytBlockSize, 0);
                        SignatureHeader.SHA1 = bytSHA1;

                        HeaderLength = 36;
                    }
                    else
                    {
                        // The signature version is newer than this version of the API supports.
                        unsupported = true;
                    }

                    if (unsupported)
                    {
                        Result objUnsupportedResult = new Result();
                        objUnsupportedResult.Code = -1;
                        objUnsupportedResult.Description = "This signature version is not supported.";
                        return objUnsupportedResult;
                    }
                    StrongChecksumLength = SignatureHeader.StrongChecksumLength;
                    BlockSize = SignatureHeader.BlockSize;
                    if (!IsValidHeader(StrongChecksumLength, BlockSize))
                    {
                        Result objInvalidResult = new Result();
                        objInvalidResult.Code = -1;
                        objInvalidResult.Description = "The signature header is invalid.";
                        return objInvalidResult;
                    }
                    FileInfo objInfo = new FileInfo(strFilePath);
                    // Same derivation as the stream overload: (length - 36) /
                    // (StrongChecksumLength + 4), rounded.
                    BlockCount = (long)Math.Round(((double)(objInfo.Length - HeaderLength)) / (StrongChecksumLength + 4));
                    WeakChecksums = new Dictionary<UInt32, string>((int)BlockCount);

                    // Resize if needed
                    if (UseMemoryForStrongChecksum == true)
                    {
                        StrongChecksum[] aryNewStrongChecksums = new StrongChecksum[(int)BlockCount + 1];
                        if (aryStrongChecksums != null)
                        {
                            // Copies only as many entries as fit, so a previous, larger array
                            // cannot overflow the new one.
                            Array.Copy(aryStrongChecksums, aryNewStrongChecksums, Math.Min(aryStrongChecksums.Length, aryNewStrongChecksums.Length));
                        }
                        aryStrongChecksums = aryNewStrongChecksums;
                    }

                    long Total = SignatureFileStream.Length;
                    int numBytesToRead = (int)(1000 * (StrongChecksumLength + 4));
                    byte[] BigArray = new byte[numBytesToRead];
                    long counter = 0;
                    // Chunk loop identical to the stream overload: 1000 records per read, with the
                    // remainder handled after it.
                    while ((Total - SignatureFileStream.Position) > numBytesToRead)
                    {
                        long read = SignatureFileStream.Read(BigArray, 0, numBytesToRead);
                        int n;
                        n = 0;
                        int intStrongChecksumLength = (int)StrongChecksumLength;
                        for (n = 0; n < read; n += intStrongChecksumLength + 4)
                        {
                            byte[] Checksum = new byte[intStrongChecksumLength];
                            StrongChecksum objChecksum = new StrongChecksum();
                            objChecksum.Checksum = Checksum;
                            UInt32 BitConverterChecksum = BitConverter.ToUInt32(BigArray, n);
                            Buffer.BlockCopy(BigArray, n + 4, objChecksum.Checksum, 0, intStrongChecksumLength);
                            if (!WeakChecksums.ContainsKey(BitConverterChecksum))
                            {
                                WeakChecksums.Add(BitConverterChecksum, counter.ToString());
                            }
                            else
                            {
                                WeakChecksums[BitConverterChecksum] = WeakChecksums[BitConverterChecksum] + "|" + counter.ToString();
                            }
                            if (UseMemoryForStrongChecksum)
                            {
                                aryStrongChecksums[(int)counter] = objChecksum;
                            }
                            counter += 1;
                        }
                        intPercentDone[0] = Math.Abs((int)Math.Round(100 * (counter / (double)BlockCount)) - 1);
                    }
                    // Tail of at most one chunk, parsed record by record below.
                    int ReadBytes = SignatureFileStream.Read(BigArray, 0, (int)(Total - SignatureFileStream.Position));
                    int intStrongChecksumLength1 = (int)StrongChecksumLength;
                    for (int i = 0; i < ReadBytes; i += intStrongChecksumLength1 + 4)
                    {
                        byte[] Checksum = new byte[intStrongChecksumLength1];
                        StrongChecksum objChecksum = new StrongChecksum();
                        objChecksum.Checksum = Checksum;
                        UInt32 BitConverterChecksum = BitConverter.ToUInt32(BigArray, i);
                        Buffer.BlockCopy(BigArray, i + 4, objChecksum.Checksum, 0, intStrongChecksumLength1);
                        if (!WeakChecksums.ContainsKey(BitConverterChecksum))
                        {
                            WeakChecksums.Add(BitConverterChecksum, counter.ToString());
                        }
                        else
                        {
                            WeakChecksums[BitConverterChecksum] = WeakChecksums[BitConverterChecksum] + "|" + counter.ToString();
                        }
                        if (UseMemoryForStrongChecksum)
                        {
                            aryStrongChecksums[(int)counter] = objChecksum;
                        }
                        counter += 1;
                        intPercentDone[0] = Math.Abs((int)Math.Round(100 * (counter / (double)BlockCount)) - 1);
                    }
                }
                // In file mode the signature file itself stands in for the strong checksum array,
                // and its path is kept for later lookups outside this class.
                if (!UseMemoryForStrongChecksum)
                {
                    StrongChecksumDataFilePath = strFilePath;
                }
            }
            catch (Exception e)
            {
                objResult.Code = -1;
                objResult.Description = e.Message;
            }
            // Same cleanup rule as the stream overload: only a folder created by this call, and
            // only in memory mode.
            if (UseMemoryForStrongChecksum && blnTempFolderCreated)
            {
                try
                {
                    Directory.Delete(TempFolderPath, true);
                }
                catch (Exception ex)
                {

                }
            }
            intPercentDone[0] = 100;
            return objResult;
        }

        /// <summary>
        /// Runs the file import on a BackgroundWorker and returns at once. The returned Result
        /// reports only a failure to start; completion is signalled by Completed and Progress.
        /// </summary>
        public Result ImportSignatureAsync(string strFilePath, string TempFolderPath = "")
        {
            Result objResult = new Result();
            BackgroundWorker objImportSignatureBackgroundWorker = new System.ComponentModel.BackgroundWorker();

            try
            {
                ImportSignatureParameters objImportSignatureParameters = new ImportSignatureParameters();
                objImportSignatureParameters.FilePath = strFilePath;
                objImportSignatureParameters.TempFolderPath = TempFolderPath;
                objImportSignatureBackgroundWorker.DoWork += BackgroundImportSignature;
                objImportSignatureBackgroundWorker.RunWorkerCompleted += BackgroundImportSignatureComplete;
                // The parameters object carries both arguments because RunWorkerAsync passes a
                // single object.
                objImportSignatureBackgroundWorker.RunWorkerAsync(objImportSignatureParameters);
            }
            catch (Exception e)
            {
                objResult.Code = -1;
                objResult.Description = e.Message;
            }
            return objResult;
        }

        // The strong checksum is a leading portion of an MD5 hash (16 bytes).
        private static bool IsValidHeader(Int64 lngStrongChecksumLength, Int64 lngBlockSize)
        {
            // A length of 0 is allowed and gives 4-byte records holding only the weak checksum.
            return lngStrongChecksumLength >= 0 && lngStrongChecksumLength <= 16 && lngBlockSize > 0;
        }

        /// <summary>
        /// DoWork body for each create worker.
        /// </summary>
        private void BackgroundCreateSignature(object sender, DoWorkEventArgs e)
        {
            CreateChecksumParameters objParameters;
            objParameters = (CreateChecksumParameters)e.Argument;
            // Passes a ref to this worker's own slot, so each worker updates only its own
            // percentage, and Progress reads them all without locking.
            e.Result = CreateChecksums(objParameters, ref intPercentDone[(int)objParameters.ThreadNumber]);
        }

        /// <summary>
        /// DoWork body for the async import; the import's Result is stored as the worker's result.
        /// </summary>
        private void BackgroundImportSignature(object sender, DoWorkEventArgs e)
        {
            ImportSignatureParameters objParameters;
            objParameters = (ImportSignatureParameters)e.Argument;
            string FilePath = objParameters.FilePath;
            string TempFolderPath = objParameters.TempFolderPath;
            e.Result = ImportSignature(FilePath, TempFolderPath);
        }

        /// <summary>
        /// Runs after the import worker ends, whether or not it succeeded; it marks the run
        /// complete and progress as full.
        /// </summary>
        private void BackgroundImportSignatureComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            intPercentDone[0] = 100;
            Completed = true;
        }

        /// <summary>
        /// Runs as each worker finishes. Only the last one, found when every flag in
        /// BackgroundWorkerIsFinished is set, merges the outputs, zips them and raises an event.
        /// An exception in here is reported through CreateChecksumsCompleteWithErrors.
        /// </summary>
        private void BackgroundCreateSignatureCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // A worker that threw inside DoWork would make e.Result throw here, and that
                // exception is caught below and reported as an error.
                CreateChecksumResult objResult = (CreateChecksumResult)e.Result;
                bool blnAllFinished;
                // Adding the result, setting this worker's flag and checking all flags happen
                // atomically. Only the worker whose flag completes the set sees true, so the merge
                // and zip run once.
                lock (ResultsList)
                {
                    ResultsList.Add((CreateChecksumResult)e.Result);

                    BackgroundWorkerIsFinished[(int)objResult.ThreadNumber] = true;
                    blnAllFinished = CreateChecksumComplete;
                }
                if (blnAllFinished == true)
                {
                    // ZipFile with this name starts a new archive, so a stale file at
                    // OutputFilePath is removed first.
                    if (File.Exists(OutputFilePath))
                    {
                        File.Delete(OutputFilePath);
                    }
                    try
                    {
                        // Any negative worker code switches to the error event and skips joining
                        // and zipping.
                        foreach (CreateChecksumResult objCreateChecksumResult in ResultsList)
                        {
                            if (objCreateChecksumResult.Code < 0)
                            {
                                CompletedWithErrors = true;
                                break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                    }

                    Signature.ChecksumCompleteEventArgs objChecksumCompleteEventArgs = new Signature.ChecksumCompleteEventArgs();
                    objChecksumCompleteEventArgs.ResultsList = ResultsList;
                    objChecksumCompleteEventArgs.OutputZipFilePath = OutputFilePath;
                    // On errors the part files and header stay on disk.
                    if (CompletedWithErrors == true)
                    {
                        Completed = true;
                        CreateChecksumsCompleteWithErrorsEventHandler objUpdateEvent = CreateChecksumsCompleteWithErrorsEvent;
                        if (objUpdateEvent != null)
                        {
                            objUpdateEvent(this, objChecksumCompleteEventArgs);
                        }
                        return;
                    }
                    else
                    {
                        List<string> aryStrings = new List<string>();
                        // With one worker the only part is already ".000". Otherwise parts ".001"
                        // onward are passed to JoinFiles with ".000" as target, and only ".000" is
                        // put in the zip.
                        if (BackgroundWorkerIsFinished.Count > 1)
                        {
                            for (Int64 i = 1; i <= BackgroundWorkerIsFinished.Count - 1; i++)
                            {
                                aryStrings.Add(OutputFilePath + "." + i.ToString().PadLeft(3, '0'));
                            }
                            CommonFunctions.JoinFiles(aryStrings, OutputFilePath + "." + 0.ToString().PadLeft(3, '0'));
                        }
                        // The archive holds the header and the ".000" part, plain or
                        // LZMA-compressed, not the single joined file that CreateSignature writes.
                        using (var objZipFile = new ZipFile(OutputFilePath))
                        {
                            // In DotNetZip, -1 turns off parallel deflate for all entry sizes.
                            objZipFile.ParallelDeflateThreshold = -1;
                            if (!(string.IsNullOrEmpty(TempFolderPath)))
                            {
                                objZipFile.TempFileFolder = TempFolderPath;
                            }
                            // For LZMA the entries are already compressed into .7z files, so the
                            // zip stores them without deflate.
                            if (CompressionLevel == CompressionLevelEnum.LevelLZMA)
                            {
                                objZipFile.CompressionLevel = Ionic.Zlib.CompressionLevel.None;
                                LZMA.LZMAWrapper.CompressFileLZMA(SignatureHeaderPath, SignatureHeaderPath + ".7z");
                                objZipFile.AddFile(SignatureHeaderPath + ".7z", ".");
                                LZMA.LZMAWrapper.CompressFileLZMA(OutputFilePath + ".000", OutputFilePath + ".000.7z");
                                objZipFile.AddFile(OutputFilePath + ".000.7z", ".");
                            }
                            else
                            {
                                // Works by number: Level6 (6) becomes Ionic.Zlib level 6 and
                                // LevelNone (0) becomes None.
                                objZipFile.CompressionLevel = (Ionic.Zlib.CompressionLevel)CompressionLevel;
                                objZipFile.AddFile(SignatureHeaderPath, ".");
                                objZipFile.AddFile(OutputFilePath + ".000", ".");
                            }
                            // Switches to ZIP64 only if the entries need it, for example beyond 4
                            // GB.
                            objZipFile.UseZip64WhenSaving = Zip64Option.AsNecessary;
                            objZipFile.Save();
                        }
                        try
                        {
                            File.Delete(SignatureHeaderPath);
                        }
                        catch (Exception ex)
                        {

                        }
                        // Deletes every part, ".000" through the last thread's number; each delete
                        // ignores its own error so one locked part does not stop the rest.
                        for (Int64 i = 0; i <= BackgroundWorkerIsFinished.Count - 1; i++)
                        {
                            try
                            {
                                File.Delete(OutputFilePath + "." + i.ToString().PadLeft(3, '0'));
                            }
                            catch (Exception ex)
                            {

                            }
                        }
                        try
                        {
                            File.Delete(OutputFilePath + ".000.7z");
                        }
                        catch (Exception ex)
                        {

                        }
                        try
                        {
                            File.Delete(SignatureHeaderPath + ".7z");
                        }
                        catch (Exception ex)
                        {

                        }
                        Completed = true;
                        // Forces every slot, including the extra one no worker writes, to 100 so
                        // that Progress reads exactly 100.
                        for (Int64 i = 0; i <= intPercentDone.Count() - 1; i++)
                        {
                            intPercentDone[i] = 100;
                        }
                        CompletedWithErrors = false;
                        CreateChecksumsCompleteEventHandler objUpdateEvent = CreateChecksumsCompleteEvent;
                        if (objUpdateEvent != null)
                        {
                            objUpdateEvent(this, objChecksumCompleteEventArgs);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the merge, zip or event setup ends here and is reported
                // through the error event with whatever results were collected.
                CompletedWithErrors = true;
                Completed = true;
                CreateChecksumsCompleteWithErrorsEventHandler objErrorEvent = CreateChecksumsCompleteWithErrorsEvent;
                if (objErrorEvent != null)
                {
                    Signature.ChecksumCompleteEventArgs objErrorEventArgs = new Signature.ChecksumCompleteEventArgs();
                    objErrorEventArgs.ResultsList = ResultsList;
                    objErrorEventArgs.OutputZipFilePath = OutputFilePath;
                    objErrorEvent(this, objErrorEventArgs);
                }
            }
        }

        /// <summary>
        /// Reads BlocksToRead blocks starting at block BlockOffset and writes one record per whole
        /// block to OutputFilePath plus "." and the three-digit thread number, e.g. ".002" for
        /// thread 2. Each record is 4 Adler-32 bytes followed by the first StrongChecksumLength MD5
        /// bytes, with no header or separator. It returns Code 0 on success or -1 with the
        /// exception message.
        /// </summary>
        private static CreateChecksumResult CreateChecksums(CreateChecksumParameters objParameters, ref int Progress)
        {
            byte[] Checksum = new byte[4];
            byte[] CheckSum = new byte[16];
            CreateChecksumResult objResult = new CreateChecksumResult();
            // Tagging the result with ThreadNumber lets the completion handler set the right flag.
            objResult.Code = -2;
            objResult.ThreadNumber = objParameters.ThreadNumber;
            try
            {
                const Int64 BlocksPerRead = 128;
                // Staging buffer for up to 128 blocks per read; with BlockSize 4096 that is 512
                // KiB. The expressions reduce to 128 × BlockSize and BlockSize.
                byte[] Source = new byte[(BlocksPerRead * objParameters.SignatureHeader.BlockSize - 1) + 1];
                byte[] Block = new byte[(objParameters.SignatureHeader.BlockSize - 1) + 1];
                Int64 TotalBlocksToRead = objParameters.BlocksToRead;
                byte[] hashCheckSum = new byte[(objParameters.StrongChecksumLength - 1) + 1];

                // The part file is created before the input is opened, so an empty part exists
                // even when a slice has 0 blocks.
                var ioStream = new FileStream(objParameters.OutputFilePath + "." + objParameters.ThreadNumber.ToString().PadLeft(3, '0'), FileMode.Create, FileAccess.Write);

                using (var MD5 = new MD5CryptoServiceProvider())
                {
                    using (FileStream fs = new FileStream(objParameters.InputFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {

                        // Byte budget for this slice; the loop counts it down and stops at 0 or at
                        // end of file.
                        long totalfilebyteslength = ((objParameters.BlocksToRead * objParameters.SignatureHeader.BlockSize));
                        long totalfilebyteslength_orig = totalfilebyteslength;

                        // Moves to the slice's first byte. For example, block offset 3334 with
                        // BlockSize 4096 seeks to byte 13,656,064.
                        fs.Seek(objParameters.BlockOffset * objParameters.SignatureHeader.BlockSize, SeekOrigin.Begin);

                        Adler32 Checksumer;
                        Checksumer = new Adler32();
                        while (totalfilebyteslength > 0)
                        {
                            // Progress before this read, from the bytes left. With an original
                            // 1,000,000 and 250,000 left it reads 75. The last value written is
                            // below 100 until the async completion forces 100.
                            Progress = (int)Math.Round(100 * (1 - ((double)totalfilebyteslength / (double)totalfilebyteslength_orig)));
                            long BytesRead = 0;
                            // Reads a full 128-block batch, or only the blocks left when fewer
                            // remain, so a slice never reads into the next worker's blocks.
                            if (TotalBlocksToRead > BlocksPerRead)
                            {
                                BytesRead = fs.Read(Source, 0, (int)(objParameters.SignatureHeader.BlockSize * (BlocksPerRead)));
                            }
                            else
                            {
                                BytesRead = fs.Read(Source, 0, (int)(objParameters.SignatureHeader.BlockSize * (TotalBlocksToRead)));
                            }

                            if (BytesRead == 0)
                            {
                                break;
                            }
                            // Whole blocks only; the bytes of a final partial block are read but
                            // get no record.
                            long BlocksRead = BytesRead / objParameters.SignatureHeader.BlockSize;
                            TotalBlocksToRead -= BlocksRead;
                            for (Int64 j = 0; j <= BlocksRead - 1; j++)
                            {

                                // Copies each block out of the batch because Adler32.Update and
                                // ComputeHash here take a whole array.
                                Buffer.BlockCopy(Source, (int)(j * objParameters.SignatureHeader.BlockSize), Block, 0, (int)(objParameters.SignatureHeader.BlockSize));

                                // Weak Checksum (Not meant to be Secure)
                                // 4byte Checksum
                                Checksumer.Reset();
                                Checksumer.Update(Block);
                                // Reset before each Update makes each weak checksum cover one
                                // block only.
                                Checksum = Checksumer.GetValueAsByteArray();

                                // Write 4 bytes
                                // No Header
                                ioStream.Write(Checksum, 0, Checksum.Length);

                                // Strong Checksum
                                // MD5 Checksum, of which a portion is taken.
                                CheckSum = MD5.ComputeHash(Block);
                                // Keeps the leading StrongChecksumLength bytes of the 16-byte MD5.
                                // An 8-byte length keeps half the hash.
                                Array.Copy(CheckSum, hashCheckSum, objParameters.StrongChecksumLength);

                                // Write strong checksum length bytes
                                // No Header
                                ioStream.Write(hashCheckSum, 0, (int)objParameters.StrongChecksumLength);
                            }
                            // Counts down by the bytes actually read, which matches the requested
                            // amount except at end of file.
                            totalfilebyteslength = totalfilebyteslength - BytesRead;
                        }
                        ioStream.Close();
                        // Reached only after the part file is closed, so a 0 code means the part
                        // is complete on disk.
                        objResult.Code = 0;
                    }
                }
            }
            catch (Exception e)
            {
                objResult.Code = -1;
                objResult.Description = e.Message;
            }
            return objResult;
        }
    }

}
