/*
 * Builds block-level binary patches between file versions and applies them again. CreatePatchMT
 * splits a new file into slices, one per thread. Each thread slides a window over its slice, looks
 * up checksums from imported signature files, and appends 'signature|block|offset|count' lines
 * under a lock to one shared instruction file. That file and the payload copy are then zipped,
 * with each entry optionally LZMA-compressed. Both ApplyPatch overloads, one in memory and one on
 * disk, match header hashes to the supplied sources and then copy the listed source blocks over
 * the extracted payload at the given offsets. A JSON form lists byte ranges instead, and
 * ConvertPatchToJSON rewrites text patches into it; Progress and Result are instance state shared
 * by every operation.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Security.Cryptography;
using Ionic.Zip;
using Newtonsoft.Json;
using Autodesk.Model.Results;
using Autodesk.Runtime;
using Newtonsoft.Json.Linq;

namespace Autodesk
{
    public partial class Patch
    {

        #region Members
        /// <summary>
        /// Set only by ApplyPatchAsync and CreatePatchAsync and never cleared. Once either has run,
        /// the progress code in both ApplyPatch overloads reports through this worker instead of
        /// writing Progress directly.
        /// </summary>
        private BackgroundWorker objBackgroundWorker;
        /// <summary>
        /// Percentage from 0 to 100. Worker threads in CreatePatchMT write it without locking, and
        /// it is set to 100 at the end of CreatePatchMT and by the async completion handlers.
        /// </summary>
        private long _Progress;
        /// <summary>
        /// Each operation that uses it assigns a fresh Result at its start, fills it and returns
        /// that same object. The async completion handlers then replace it with the worker's
        /// Result.
        /// </summary>
        private Result _Result;
        #endregion

        #region Properties
        public long Progress { get => _Progress; set => _Progress = value; }

        public Result Result { get => _Result; set => _Result = value; }
        #endregion

        /// <summary>
        /// Deflate level for the patch zip. The constructor sets Level6, and CreatePatchMT
        /// overwrites it from its argument on every call. LevelLZMA switches to per-entry LZMA
        /// files stored without deflate.
        /// </summary>
        public Signature.CompressionLevelEnum CompressionLevel;

        #region Constructor
        public Patch(){
            CompressionLevel = Signature.CompressionLevelEnum.Level6;
        }
        #endregion
        
        #region CreatePatch
        /// <summary>
        /// Creates a patch zip at PatchFilePath that describes DerivativeFilePath in terms of
        /// blocks of the files behind SignatureFilePaths. With Destructive, the input file itself
        /// becomes the payload and is deleted after zipping; otherwise a temp copy is used. A
        /// ThreadCount of zero fails in the slice division and ends as Code -1. Every failure,
        /// including an existing patch file, returns Code -1 with a message.
        /// </summary>
        public Result CreatePatchMT(string DerivativeFilePath, string[] SignatureFilePaths, string PatchFilePath, Int32 ThreadCount, Int32 FileBufferSizeInMegs = 1, Boolean Destructive = false, String TempFolderPath = "", Boolean LoadIntoMemory = true, Signature.CompressionLevelEnum CompressionLevel = Signature.CompressionLevelEnum.Level6)
        {
            // Both paths are used only for the F3D process. PostInstructionsPath receives the
            // preprocessed derivative that is patched instead of the input, and
            // PreInstructionsPath receives the side data zipped as INFO. An empty string means no
            // INFO entry is added.
            String PostInstructionsPath = "";
            String PreInstructionsPath = "";


            Result objResult = new Result();

            // Get Signature(s) from signature files.
            Signature[] objSignature = new Signature[SignatureFilePaths.Length];

            // Streams are opened only when LoadIntoMemory is false, one per signature, and all
            // threads share them. GetStrongChecksumFromFile locks each stream while it seeks and
            // reads. Otherwise the slots stay null, which the closing loop at the end tolerates.
            FileStream[] objSignatureStream = new FileStream[SignatureFilePaths.Length];

            var blnErrorFound = false;
            String errors = "";
            this.CompressionLevel = CompressionLevel;
            // Every signature is imported even after a failure, so all error messages are joined
            // into one description; two bad files give 'msgA;  msgB;  '.
            for (var i = 0; i <= SignatureFilePaths.Length - 1; i++)
            {
                objSignature[i] = new Signature();
                objSignature[i].UseMemoryForStrongChecksum = LoadIntoMemory;
                objResult = objSignature[i].ImportSignature(SignatureFilePaths[i], TempFolderPath);

                if (objResult.Code < 0)
                {
                    blnErrorFound = true;
                    errors = errors + objResult.Description + ";  ";
                }
                else
                {
                    if (!LoadIntoMemory)
                    {
                        objSignatureStream[i] = new FileStream(objSignature[i].StrongChecksumDataFilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                    }
                }
            }

            if (blnErrorFound)
            {
                objResult.Code = -1;
                objResult.Description = errors;
                return objResult;
            }

            // All signatures must carry the same PrePostProcess value. Only the first signature's
            // value decides how the derivative is prepared and what the header records.
            if (objSignature.Length > 1)
            {
                var Process = objSignature[0].Process;
                foreach (var o in objSignature)
                {
                    if (Process != o.Process)
                    {
                        objResult.Code = -1; objResult.Description = "Not all signatures have the same preprocess step applied.";
                        return objResult;
                    }
                }
            }


            Signature.PrePostProcess Process1 = objSignature[0].Process;
            if (Process1 == Signature.PrePostProcess.F3D)
            {
                // GetTempFileName creates an empty file; deleting it keeps only a unique name.
                // When TempFolderPath is given, both names are moved under it. PreProcess writes
                // the processed derivative and its side data, and every later step works on the
                // processed file.
                PostInstructionsPath = Path.GetTempFileName();
                File.Delete(PostInstructionsPath);
                
                PreInstructionsPath = Path.GetTempFileName();
                File.Delete(PreInstructionsPath);
                if (!String.IsNullOrEmpty(TempFolderPath))
                {
                    PostInstructionsPath = Path.Combine(TempFolderPath, Path.GetFileName(PostInstructionsPath));
                    PreInstructionsPath = Path.Combine(TempFolderPath, Path.GetFileName(PreInstructionsPath));
                }
                
                uint[] sigs = null;
                var objPP = new Difference.F3D();
                objPP.PreProcess(DerivativeFilePath, PostInstructionsPath, ref sigs,PreInstructionsPath);
                DerivativeFilePath = PostInstructionsPath;
            }

            var blnTruncate1 = false;

            // From here on the instance Result carries the outcome; objResult above only carried
            // import errors.
            Progress = 0;
            Result = new Result();

            // An existing patch file is never overwritten; the call fails with Code -1 instead.
            if (File.Exists(PatchFilePath))
            {
                Result.Description = "Patch file exists at specified patch file path.";
                Result.Code = -1;
                return Result;
            }

            // Another reserved temp name, moved into the prepared temp folder below. In
            // non-destructive mode it becomes the working copy of the derivative, which ends up as
            // patch.bin.
            var strOriginalInstructionFilePath = Path.GetTempFileName();
            var strDerivativeFileFolder = Path.GetDirectoryName(DerivativeFilePath);
            var strDerivativeFileName = Path.GetFileName(DerivativeFilePath);

            // Set before the temp folder is prepared, so the success branch below removes that
            // folder recursively.
            blnTruncate1 = true;

            // Prepare Temp Folder
            Result = CommonFunctions.CreateTempFolder(TempFolderPath);
            if (Result.Code != 0)
            {
                return Result;
            }

            // CreateTempFolder reports the folder it prepared in Description. That path replaces
            // TempFolderPath for every later step.
            TempFolderPath = Result.Description;

            // Create Instruction File
            DeleteFile(strOriginalInstructionFilePath);

            // The file made by GetTempFileName has just been deleted; only its name is reused
            // inside the temp folder.
            strOriginalInstructionFilePath = Path.Combine(TempFolderPath, Path.GetFileName(strOriginalInstructionFilePath));

            // Non-destructive mode copies the input, so the rollers and the delete after zipping
            // act on the copy only. The existence check catches a copy that produced no file.
            if (!Destructive)
            {
                try
                {
                    // File File needs to be copied to TempDirectory to keep path correlation in patch file.
                    File.Copy(DerivativeFilePath, strOriginalInstructionFilePath, true);
                    DerivativeFilePath = strOriginalInstructionFilePath;
                    if (!File.Exists(DerivativeFilePath))
                    {
                        Result.Code = -1;
                        Result.Description = "Could not create output file.";
                        return Result;
                    }
                }
                catch (Exception e)
                {
                    Result.Code = -1;
                    Result.Description = e.Message;
                    return Result;
                }
            }


            // Instructions are first written as '<derivative name>.ipi' in the temp folder and are
            // renamed to instructions.txt only inside the zip.
            var strInstructionFilePath = Path.Combine(TempFolderPath, strDerivativeFileName + ".ipi");


            try
            {
                if (!File.Exists(DerivativeFilePath))
                {
                    Result.Code = -1;
                    Result.Description = "Input file is invalid.";
                    return Result;
                }

                // Create Instruction File Stream
                var OutputStream = new StreamWriter(File.Open(strInstructionFilePath, FileMode.OpenOrCreate, FileAccess.Write));
                // AutoFlush, together with the explicit Flush calls in ThreadCode, pushes each
                // line out as soon as it is written.
                OutputStream.AutoFlush = true;

                // Create InstructionFile header
                CreatePatchHeader(ref objSignature, ref OutputStream, ref DerivativeFilePath, objSignature[0].Process);

                // The first signature's block size sets the window size of every roller and the
                // overlap between thread slices.
                Int64 BlockSize = objSignature[0].SignatureHeader.BlockSize;
                // Slice length per thread, rounded down: a 10,000-byte file and 4 threads give sw
                // = 2500.
                Int64 sw = Convert.ToInt64(Math.Floor((decimal)new FileInfo(DerivativeFilePath).Length / (decimal)ThreadCount));

                List<Thread> tList = new List<Thread>();
                Difference[] tRoller = new Difference[ThreadCount];
                String[] tErrors = new String[ThreadCount];
                for (int i = 0; i < ThreadCount; i++)
                {
                    // Local intances used for threads      
                    Difference tempRoller;
                    Int32 tempIndex = i;
                    // Each slice after the first starts one block early, so a block straddling a
                    // slice boundary can still be matched. With 10,000 bytes, 4 threads and
                    // BlockSize 2048, the rollers get (0, 2500), (452, 4548), (2952, 4548) and
                    // (5452, 4548). For threads 1 to 3, start plus the second value lands on the
                    // next multiple of 2500.
                    Int64 FileStart = sw * i - BlockSize;
                    Int64 FileEnd;
                    if (i == 0)
                    {
                        FileStart = 0;
                        FileEnd = sw;
                    }
                    else
                    {
                        FileEnd = sw + BlockSize;
                    }
                    // Each thread gets its own Difference over the same file, so rolling state is
                    // not shared. Only the instruction writer and the signature streams are
                    // shared.
                    tRoller[i] = new Difference(BlockSize);
                    tRoller[i].BeginRollFromOffset(DerivativeFilePath, FileStart, FileEnd, FileBufferSizeInMegs);

                    // tempRoller and tempIndex are fresh per iteration, so each lambda captures
                    // its own roller and result slot rather than the loop variable.
                    tempRoller = tRoller[i];
                    // ThreadCode returns 'Success' or an exception message, which lands in tErrors
                    // at this thread's index.
                    Thread t = new Thread(() => tErrors[tempIndex] = ThreadCode(ref OutputStream, objSignature, tempRoller, FileBufferSizeInMegs, strInstructionFilePath, LoadIntoMemory, objSignatureStream));
                    t.Start();

                    tList.Add(t);
                }

                // Waits for every thread by polling the oldest remaining one every 100 ms until it
                // stops. The writer must not close while any thread may still write to it.
                while (tList.Count > 0)
                {
                    while (tList[0].ThreadState != System.Threading.ThreadState.Stopped)
                    {
                        Thread.Sleep(100);
                    }
                    tList.RemoveAt(0);
                }
                // Close file stream
                OutputStream.Close();

                // Runs once per roller, only after all threads have finished and the instruction
                // writer is closed.
                for (Int32 i = 0; i < ThreadCount; i++)
                {
                    // Close file stream
                    tRoller[i].ZeroOutInputFile();
                }

                // Any slot other than 'Success' marks the whole run failed. With several failures
                // the description keeps the last one in thread order.
                foreach (var tError in tErrors)
                {
                    if (tError != "Success")
                    {
                        Result.Code = -1;
                        Result.Description = tError;
                    }
                }

            }
            catch (Exception e)
            {
                Result.Code = -1;
                Result.Description = e.Message;
            }

            try
            {
                // The zip is built only when the threaded scan succeeded. On failure the working
                // files stay, and only the signature streams are closed below.
                if (Result.Code != -1)
                {
                    // Compress Patch Files
                    // Prepare zip file
                    using (var objZipFile = new ZipFile(PatchFilePath))
                    {
                        objZipFile.ParallelDeflateThreshold = -1; // don't do it in parallel
                        if (!String.IsNullOrEmpty(TempFolderPath))
                        {
                            objZipFile.TempFileFolder = TempFolderPath;
                        }

                        // Add instructions file
                        if (CompressionLevel == Signature.CompressionLevelEnum.LevelLZMA)
                        {
                            // LZMA mode stores entries without deflate because each file is
                            // already compressed into a '.7z' sibling. The entry names get a '.7z'
                            // suffix, which the file ApplyPatch strips when it decompresses.
                            objZipFile.CompressionLevel = Ionic.Zlib.CompressionLevel.None;
                            LZMA.LZMAWrapper.CompressFileLZMA(DerivativeFilePath, DerivativeFilePath + ".7z");

                            objZipFile.AddFile(DerivativeFilePath + ".7z", ".").FileName = "patch.bin.7z";

                            LZMA.LZMAWrapper.CompressFileLZMA(strInstructionFilePath, strInstructionFilePath + ".7z");
                            
                            objZipFile.AddFile(strInstructionFilePath + ".7z", ".").FileName = "instructions.txt.7z";

                            // PreInstructionsPath is non-empty only for the F3D process, so only
                            // those patches carry an INFO entry.
                            if (!String.IsNullOrEmpty(PreInstructionsPath))
                            {
                                LZMA.LZMAWrapper.CompressFileLZMA(PreInstructionsPath, PreInstructionsPath + ".7z");
                                objZipFile.AddFile(PreInstructionsPath + ".7z", ".").FileName = "INFO.7z";
                            }
                        }
                        else
                        {
                            // The cast relies on the enum's numeric values lining up with the
                            // Ionic.Zlib levels.
                            objZipFile.CompressionLevel = (Ionic.Zlib.CompressionLevel)CompressionLevel;
                            objZipFile.AddFile(DerivativeFilePath, ".").FileName = "patch.bin";
                            objZipFile.AddFile(strInstructionFilePath, ".").FileName = "instructions.txt";
                            if (!String.IsNullOrEmpty(PreInstructionsPath))
                            {
                                objZipFile.AddFile(PreInstructionsPath, ".").FileName = "INFO";
                            }
                        }
                        // Zip64 extensions are written only when sizes or entry counts require
                        // them.
                        objZipFile.UseZip64WhenSaving = Zip64Option.AsNecessary;
                        objZipFile.Save();
                    }

                    // Once zipped, the working payload is deleted along with any '.7z' siblings.
                    // That payload is the temp copy, the input itself in Destructive mode, or the
                    // processed file for F3D.
                    DeleteFile(strInstructionFilePath);
                    DeleteFile(DerivativeFilePath);
                    DeleteFile(strInstructionFilePath + ".7z");
                    DeleteFile(DerivativeFilePath + ".7z");

                    if (objSignature[0].Process != Signature.PrePostProcess.None)
                    {
                        DeleteFile(DerivativeFilePath);
                    }

                    
                    if (blnTruncate1)
                    {
                        try
                        {
                            // The temp folder is removed recursively; a failure here leaves Result
                            // unchanged.
                            Directory.Delete(TempFolderPath, true);
                        }
                        catch (Exception e)
                        {
                            // Not a problem keep going.
                        }
                    }

                    try
                    {
                        // PostInstructionsPath may lie outside the folder just removed when no
                        // TempFolderPath was supplied, so it is deleted on its own.
                        if (!string.IsNullOrEmpty(PostInstructionsPath))
                        {
                            File.Delete(PostInstructionsPath);
                        }
                    }
                    catch (Exception e)
                    {
                        // do nothing
                    }
                }
            }
            catch (Exception e)
            {
                Result.Code = -1;
                Result.Description = e.Message;
            }

            // Close Signature(s)
            for (Int64 i = 0; i <= objSignature.Count() - 1; i++)
            {
                // Slots are null when LoadIntoMemory is true. The resulting exception is caught,
                // so each remaining stream still gets closed.
                try
                {
                    objSignatureStream[i].Close();
                }
                catch (Exception e)
                {
                    // do not care
                }
            }
            // Progress is pinned to 100 on every path that reaches here, whether it succeeded or
            // failed.
            Progress = 100;

            return Result;
        }
           
        /// <summary>
        /// Scans one roller's slice and appends 'signatureIndex|firstBlock|outputOffset|blockCount'
        /// lines for runs of consecutive matching blocks. A run grows only while each new window
        /// matches the same signature directly after the previous match. Otherwise the pending run
        /// is written and a new one starts. Returns 'Success', or the message of any exception,
        /// which ends this thread's scan.
        /// </summary>
        private string ThreadCode(ref StreamWriter InstructionStream, Signature[] Signatures, Difference Roller, Int32 FileBufferSizeInMegs, String strInstructionFilePath, Boolean LoadIntoMemory, FileStream[] SignatureFileStreams)
        {
            try
            {

                #region INIT
                // PrevSigIndex and BlockCount describe the run not yet written, with -1 and 0
                // meaning none. lngPatchStart and lngLengthStart hold that run's first signature
                // block and its byte offset in the derivative. LastPatchStart tracks the block
                // most recently added.
                var PrevSigIndex = -1;
                var BlockCount = 0;
                var LastBlockWasAMatch = false;
                var PrevFoundBlock = false;
                var blnEndReached = false;
                Int64 LastPatchStart = 0;
                Int64 lngPatchStart = 0;
                Int64 lngLengthStart = 0;
                Int64 Count = Signatures.Count();
                #endregion

                
                // The expression stream position minus buffer size plus offset within the buffer
                // recurs throughout. It gives the absolute offset reached in the file, and the
                // scan runs until that offset reaches PositionToRollTo.
                while (Roller.PositionToRollTo > Roller.InputFileStreamPosition - Roller.intFileBufferSize + Roller.lngNextFileBufferBytePosition)
                {

                    // Records whether the previous window matched, because a run can only grow
                    // across back-to-back matches.
                    PrevFoundBlock = LastBlockWasAMatch;

                    LastBlockWasAMatch = false;

                    if (Roller.PositionToRollTo != 0)
                    {
                        // Position 500 of 1000 gives |50 - 1| = 49; at position 0 the value is 1.
                        Progress = Math.Abs((Int32)Math.Round((double)(100 * Roller.InputFileStreamPosition) / (double)Roller.PositionToRollTo) - 1);
                    }


                    var checksum = Roller.WeakCheckSum;

                    #region Loop to find match
                    for (Int32 j = 0; j <= Count - 1; j++)
                    {
                        // Signatures are tried in array order. When several contain the window,
                        // the lowest index is tried first, and its number is what the instruction
                        // line records.
                        if (Signatures[j].WeakChecksums.ContainsKey(checksum))
                        {
                            // holds indices to strong checksum
                            var vals = Signatures[j].WeakChecksums[checksum].Split('|').ToList();
                            // Each weak checksum maps to a '|'-separated list of block indices. If
                            // the block after LastPatchStart is a candidate it is tested first, so
                            // runs continue cheaply; with LastPatchStart 7, the string '8' is
                            // sought in a list such as '3|8|12'.
                            Boolean blnCanIncrement = vals.Contains((LastPatchStart + 1).ToString());

                            var arySourceChecksum = Roller.GetStrongCheckSum();

                            // The roller's strong checksum is cut to this signature's stored
                            // length before comparing, for example its first 16 bytes when
                            // StrongChecksumLength is 16.
                            byte[] FoundFileChecksum = new byte[((Int32)Signatures[j].StrongChecksumLength - 1) + 1];
                            Array.Copy(arySourceChecksum, FoundFileChecksum, Signatures[j].StrongChecksumLength);

                            if (blnCanIncrement)
                            {
                                // Reduces search space if block is sequential to last block
                                Int64 index = vals.IndexOf((LastPatchStart + 1).ToString());

                                Int64 Location = Convert.ToInt64(vals[((Int32)index)]);

                                // Read strong checksum from file

                                byte[] Sig;
                                if (LoadIntoMemory)
                                {
                                    Sig = Signatures[j].aryStrongChecksums[((Int32)Location)].Checksum;
                                }
                                else
                                {
                                    // Each record is 4 bytes followed by the strong checksum,
                                    // after HeaderLength bytes of header. With HeaderLength 100
                                    // and length 16, block 3 starts at 100 + 3*20 = 160, and its
                                    // checksum is read from 164.
                                    Sig = GetStrongChecksumFromFile(Signatures[j].HeaderLength + Location * (4 + Signatures[j].StrongChecksumLength), SignatureFileStreams[j], Signatures[j].StrongChecksumLength);
                                }

                                // A weak match alone never counts; only equal strong checksums
                                // make a match.
                                if (Sig.SequenceEqual(FoundFileChecksum))
                                {
                                    // A run continues only when the previous window matched and
                                    // matched this same signature.
                                    if (PrevFoundBlock && (j == PrevSigIndex))
                                    {
                                        BlockCount++;
                                        LastPatchStart = Location;

                                    }
                                    else
                                    {

                                        // This is not a sequential block
                                        if (BlockCount > 0)
                                        {
                                            // All threads share one writer, so each line is
                                            // written and flushed under its lock, which keeps
                                            // lines whole and never interleaved.
                                            Monitor.Enter(InstructionStream);
                                            try
                                            {
                                                InstructionStream.WriteLine(PrevSigIndex + "|" + lngPatchStart + "|" + lngLengthStart + "|" + BlockCount);
                                                InstructionStream.Flush();
                                            }
                                            finally
                                            {
                                                Monitor.Exit(InstructionStream);
                                            }
                                        }

                                        // Starts a new run at this block. lngLengthStart is where
                                        // the matched block begins in the derivative, one block
                                        // before the current position, and ApplyPatch later writes
                                        // the source blocks at that offset.
                                        BlockCount = 1;
                                        PrevSigIndex = j;
                                        lngPatchStart = Location;
                                        LastPatchStart = lngPatchStart;
                                        lngLengthStart = Roller.InputFileStream.Position - Roller.intFileBufferSize + Roller.lngNextFileBufferBytePosition - Roller.BlockSize;
                                    }

                                    LastBlockWasAMatch = true;

                                    // Called on each matched block. ApplyPatch overwrites that
                                    // range of the payload with source blocks, so the payload's
                                    // bytes there are not read back.
                                    Roller.ZeroOutBlock();

                                    // If one more block would reach PositionToRollTo, the pending
                                    // run is written and the scan ends. Otherwise the window jumps
                                    // a whole block and the signature loop starts again for the
                                    // new window.
                                    if (Roller.InputFileStream.Position - Roller.intFileBufferSize + Roller.lngNextFileBufferBytePosition + Roller.BlockSize >= Roller.PositionToRollTo)
                                    {
                                        if (BlockCount > 0)
                                        {
                                            Monitor.Enter(InstructionStream);

                                            try
                                            {
                                                InstructionStream.WriteLine(PrevSigIndex + "|" + lngPatchStart + "|" + lngLengthStart + "|" + BlockCount);
                                                InstructionStream.Flush();
                                            }
                                            finally
                                            {
                                                Monitor.Exit(InstructionStream);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Get next block if not at the end
                                        Roller.RollBlock();
                                        // This break leaves the signature loop. Because
                                        // LastBlockWasAMatch is set, the outer loop then skips
                                        // RollOneByte.
                                        break;
                                    }
                                    // Clearing the run after its final write keeps it from being
                                    // written twice, and blnEndReached stops the outer loop.
                                    PrevSigIndex = -1;
                                    BlockCount = 0;
                                    blnEndReached = true;
                                    break;
                                }
                            }



                            // Searches every candidate index when the sequential candidate is
                            // absent or did not match, using the same run, write and roll steps as
                            // above. An exception while scanning candidates discards the rest of
                            // that list, and the next signature is tried.
                            try
                            {
                                foreach (String strVal in vals)
                                {
                                    Int64 Location = Convert.ToInt64(strVal);

                                    // Read strong checksum from file

                                    byte[] Sig;

                                    if (LoadIntoMemory)
                                    {
                                        Sig = Signatures[j].aryStrongChecksums[((Int32)Location)].Checksum;
                                    }
                                    else
                                    {
                                        Sig = GetStrongChecksumFromFile(Signatures[j].HeaderLength + Location * (4 + Signatures[j].StrongChecksumLength), SignatureFileStreams[j], Signatures[j].StrongChecksumLength);
                                    }

                                    if (Sig.SequenceEqual(FoundFileChecksum))
                                    {
                                        Boolean CheckSequential = false;
                                        // Here the run continues only when the candidate directly
                                        // follows LastPatchStart.
                                        if (LastPatchStart + 1 == Location)
                                        {
                                            CheckSequential = true;
                                        }
                                        if (PrevFoundBlock && CheckSequential && (j == PrevSigIndex))
                                        {
                                            BlockCount++;
                                            LastPatchStart = Location + 1;
                                        }
                                        else
                                        {
                                            // This is not a sequential block
                                            if (BlockCount > 0)
                                            {
                                                Monitor.Enter(InstructionStream);

                                                try
                                                {
                                                    InstructionStream.WriteLine(PrevSigIndex + "|" + lngPatchStart + "|" + lngLengthStart + "|" + BlockCount);
                                                    InstructionStream.Flush();
                                                }
                                                finally
                                                {
                                                    Monitor.Exit(InstructionStream);
                                                }
                                            }

                                            BlockCount = 1;
                                            PrevSigIndex = j;
                                            lngPatchStart = Location;
                                            LastPatchStart = lngPatchStart;
                                            lngLengthStart = Roller.InputFileStream.Position - Roller.intFileBufferSize + Roller.lngNextFileBufferBytePosition - Roller.BlockSize;
                                        }

                                        LastBlockWasAMatch = true;

                                        Roller.ZeroOutBlock();

                                        if (Roller.InputFileStream.Position - Roller.intFileBufferSize + Roller.lngNextFileBufferBytePosition + Roller.BlockSize >= Roller.PositionToRollTo)
                                        {
                                            if (BlockCount > 0)
                                            {
                                                Monitor.Enter(InstructionStream);

                                                try
                                                {
                                                    InstructionStream.WriteLine(PrevSigIndex + "|" + lngPatchStart + "|" + lngLengthStart + "|" + BlockCount);
                                                    InstructionStream.Flush();
                                                }
                                                finally
                                                {
                                                    Monitor.Exit(InstructionStream);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Get next block if not at the end
                                            Roller.RollBlock();
                                            break;
                                        }
                                        PrevSigIndex = -1;
                                        BlockCount = 0;
                                        blnEndReached = true;
                                        break;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {

                            }

                            // After the end-of-slice write, this leaves the signature loop, and
                            // the check below ends the scan.
                            if (blnEndReached)
                            {
                                break;
                            }
                        }
                        else
                        {
                            // The key is not in this signature, so the next one is tried.
                            LastBlockWasAMatch = false;
                        }


                    }
                    #endregion
                    if (blnEndReached)
                    {
                        break;
                    }
                    // No signature matched this window, so the pending run ends here and is
                    // written, and then the window slides by one byte.
                    if (!LastBlockWasAMatch)
                    {
                        if (BlockCount > 0)
                        {
                            Monitor.Enter(InstructionStream);

                            try
                            {
                                InstructionStream.WriteLine(PrevSigIndex + "|" + lngPatchStart + "|" + lngLengthStart + "|" + BlockCount);
                                InstructionStream.Flush();
                            }
                            finally
                            {
                                Monitor.Exit(InstructionStream);
                            }
                            PrevSigIndex = -1;
                            BlockCount = 0;
                        }
                        Roller.RollOneByte();
                    }

                }
                
                // Each thread closes its own roller's stream; CreatePatchMT later calls
                // ZeroOutInputFile on every roller.
                Roller.InputFileStream.Close();

                return "Success";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Reads one strong checksum of StrongChecksumLength bytes from a signature data stream at
        /// record offset lngChecksumLocation, skipping the record's 4-byte prefix. Returns null for
        /// a non-seekable stream or a short read.
        /// </summary>
        private byte[] GetStrongChecksumFromFile(Int64 lngChecksumLocation, FileStream objFileStream, Int64 StrongChecksumLength)
        {
            var blnStrongChecksumWasFound = false;
            var Checksum = new byte[StrongChecksumLength];

            if (objFileStream.CanSeek)
            {
                // All threads share the stream, so the relative seek from Position and the read
                // must happen under one lock.
                lock (objFileStream)
                {
                    Int64 diff;
                    // checked makes a distance that does not fit in Int64 throw OverflowException
                    // instead of wrapping.
                    checked
                    {
                        diff = lngChecksumLocation - objFileStream.Position;
                    }

                    objFileStream.Seek(diff + 4, SeekOrigin.Current);

                    if (objFileStream.Read(Checksum, 0, Convert.ToInt32(StrongChecksumLength)) == StrongChecksumLength)
                    {
                        blnStrongChecksumWasFound = true;
                    }
                }
                if (blnStrongChecksumWasFound)
                {
                    return Checksum;
                }
            }
            return null;
        }

        /// <summary>
        /// Writes one '*' line per signature in array order, and that order is the index that
        /// instruction lines use. The first line is
        /// '*&lt;sha1&gt;|&lt;blockSize&gt;|&lt;created&gt;|&lt;modified&gt;|&lt;process&gt;', with
        /// UTC times as MM/dd/yyyy HH:mm:ss and the process as a number. Later lines carry only the
        /// hash and block size, and ApplyPatch reads the timestamps back to stamp its output.
        /// </summary>
        private void CreatePatchHeader(ref Signature[] objSignature, ref StreamWriter OutputStream, ref String strDerivativeFilePath, Signature.PrePostProcess Process = Signature.PrePostProcess.None)
        {
            var objFileInfo = new FileInfo(strDerivativeFilePath);

            for (var i = 0; i <= objSignature.Count() - 1; i++)
            {
                // BitConverter yields 'AB-CD-...'; the dashes are stripped and the text
                // lowercased, so bytes 0xAB 0xCD become 'abcd'.
                var strSignatureSHA1 = BitConverter.ToString(objSignature[i].SignatureHeader.SHA1);
                strSignatureSHA1 = strSignatureSHA1.Replace("-", "");

                if (i == 0)
                {
                    OutputStream.WriteLine("*" + strSignatureSHA1.ToLower() + "|" + objSignature[i].SignatureHeader.BlockSize + "|" + objFileInfo.CreationTimeUtc.ToString(@"MM/dd/yyyy HH:mm:ss") + "|" + objFileInfo.LastWriteTimeUtc.ToString(@"MM/dd/yyyy HH:mm:ss") + "|" + Convert.ToInt16(Process));
                }
                else
                {
                    OutputStream.WriteLine("*" + strSignatureSHA1.ToLower() + "|" + objSignature[i].SignatureHeader.BlockSize);
                }

            }

        }

        #endregion

        #region ApplyPatchToFileInMemory
        /// <summary>
        /// Applies a text or JSON patch held in memory to one source buffer and returns the new
        /// content in Output. Only the plain entry names written by the deflate branch of
        /// CreatePatchMT are recognised, and '.7z' entries are not decompressed here.
        /// UsingPreprocessedFile skips both the F3D pre-process of the source and the hash
        /// comparison. Errors come back as Code -1 with the exception message.
        /// </summary>
        public Result ApplyPatch(Byte[] PatchFileContents, Byte[] SourceFileContents, ref Byte[] Output, Boolean UsingPreprocessedFile = false)
        {
            #region Local Parameters
            Signature.PrePostProcess Process = Signature.PrePostProcess.None;
            Progress = 0;
            Result = new Result();
            byte[] disk = null;
            Byte[] jsonContents = null;
            // There is one source slot, matching the single source buffer this overload accepts.
            var SourceFile = new MemoryStream[1];
            SourceFile[0] = new MemoryStream(SourceFileContents);

            var objPatchFileMemoryStream = new MemoryStream(PatchFileContents);
            MemoryStream objInfoMemoryStream = null;
            MemoryStream objOutputFileMemoryStream = null;
            MemoryStream oms;
            List<String> Instructions = new List<string>();

            // These timestamps are parsed from the header, but this overload does not apply them
            // to any output.
            var OriginalFileCreationTime = DateTime.Now;
            var OriginalFileLastWriteTime = DateTime.Now;
            bool blnJSON = false;
            JSONPatch objJSONPatch = null;
            #endregion

            try
            {
                using (var zip = ZipFile.Read(objPatchFileMemoryStream))
                {
                    // Entries are routed by name. '.txt' or '.json' is the instruction list and
                    // 'info' is the F3D side data. Any other entry is the payload copied into
                    // Output, which later steps overwrite at the listed offsets.
                    foreach (var e in zip)
                    {
                        if (e.FileName.ToLower().EndsWith(".txt") || e.FileName.ToLower().EndsWith(".json"))
                        {
                            blnJSON = e.FileName.ToLower().EndsWith(".json");
                            var emp = e;
                            // The buffer is sized from UncompressedSize, so Extract fills it in
                            // place.
                            oms = new MemoryStream(new byte[e.UncompressedSize]);

                            emp.Extract(oms);

                            oms.Seek(0, SeekOrigin.Begin);
                            using (var objStreamReader = new StreamReader(oms, Encoding.ASCII))
                            {
                                if (blnJSON)
                                {
                                    // read JSON directly from the stream
                                    using (JsonReader reader = new JsonTextReader(objStreamReader))
                                    {
                                        JsonSerializer serializer = new JsonSerializer();
                                        objJSONPatch = serializer.Deserialize<JSONPatch>(reader);
                                    }
                                }
                                else
                                {
                                    // 'is var line' binds each line, and the loop stops at null,
                                    // the end of the stream.
                                    while (objStreamReader.ReadLine() is var line && line != null)
                                    {
                                        Instructions.Add(line);
                                    }

                                    // An empty sentinel line lets the loops below end on an empty
                                    // string instead of running off the list.
                                    Instructions.Add(""); // End of file
                                }
                            }
                            continue;
                        }
                        if (e.FileName.ToLower() == "info")
                        {
                            var emp = e;
                            jsonContents = new Byte[e.UncompressedSize];
                            objInfoMemoryStream = new MemoryStream(jsonContents);
                            emp.Extract(objInfoMemoryStream);
                            continue;
                        }
                        var emp1 = e;

                        Output = new Byte[e.UncompressedSize];
                        objOutputFileMemoryStream = new MemoryStream(Output);
                        emp1.Extract(objOutputFileMemoryStream);
                    }
                }
                // For JSON the extracted payload is copied to Input, because ApplyJSONPatch
                // replaces Output with a new buffer sized from its instructions.
                if (blnJSON)
                {
                    byte[] Input = new byte[Output.Length];
                    Output.CopyTo(Input,0);
                    return ApplyJSONPatch(objJSONPatch, SourceFileContents, Input, ref Output);
                }

                var strDerivedFileLine = Instructions[0];

                Instructions.RemoveAt(0);

                var Multiplier = new List<Int32>();
                var oFileInfoDic = new StringDictionary();
                var StreamCount = 0;
                // Header lines start with '*'. Each one adds a block size to Multiplier, indexed
                // like the signature number in instruction lines.
                while (strDerivedFileLine.StartsWith("*"))
                {
                    // The hash is recomputed for each header line from SourceFileContents, which
                    // holds processed content once the F3D step below has run.
                    var SHA1 = new String[] { CommonFunctions.GetSHA1(SourceFileContents) };

                    bool blnVersionFound;
                    // Only the first header line carries timestamps and, with a fifth field, the
                    // process type.
                    if (strDerivedFileLine.Split('|').Length > 3)
                    {
                        OriginalFileCreationTime = Convert.ToDateTime(strDerivedFileLine.Split('|')[2]);
                        OriginalFileLastWriteTime = Convert.ToDateTime(strDerivedFileLine.Split('|')[3]);
                        if (strDerivedFileLine.Split('|').Length > 4)
                        {
                            Process = (Signature.PrePostProcess)Convert.ToInt16(strDerivedFileLine.Split('|')[4]);
                            // For raw input, F3D patches need the source pre-processed the same
                            // way the signatures were, so PreProcess replaces SourceFileContents
                            // for the copy steps.
                            if ((!(UsingPreprocessedFile)) && (Process != Signature.PrePostProcess.None))
                            {
                                if (Process == Signature.PrePostProcess.F3D)
                                {                                  
                                    uint[] sigs = null;
                                    byte[] info = null;
                                    var objPP = new Difference.F3D();
                                    byte[] outDisk = null;
                                    objPP.PreProcess(SourceFileContents, ref outDisk, ref sigs, ref info);
                                    SourceFileContents = outDisk;
                                }
                            }

                        }

                    }

                    blnVersionFound = false;

                    strDerivedFileLine = strDerivedFileLine.Substring(1);
                    // '|' evaluates both sides, and a true UsingPreprocessedFile accepts the line
                    // whatever the hash. A match opens a stream over the current contents in the
                    // next slot.
                    if (strDerivedFileLine.Split('|')[0].ToUpper() == SHA1[0].ToUpper() | UsingPreprocessedFile)
                    {
                        blnVersionFound = true;
                        // Open MemoryStream
                        SourceFile[StreamCount] = new MemoryStream(SourceFileContents);
                        StreamCount++;
                    }

                    // Block size of this signature. An instruction for signature k copies
                    // Multiplier[k] * blockCount bytes, starting at block * Multiplier[k].
                    Multiplier.Add(Convert.ToInt32(strDerivedFileLine.Split('|')[1]));

                    // A header hash with no matching source closes the streams and aborts, ending
                    // as Code -1 through the catch below.
                    if (!blnVersionFound)
                    {
                        foreach (var o in SourceFile)
                            try
                            {
                                o.Close();
                            }
                            catch (Exception e)
                            {
                            }
                        throw new Exception("File content differs between source files and destination files.");
                    }

                    strDerivedFileLine = Instructions[0];

                    Instructions.RemoveAt(0);

                    // An empty line here means the list ended right after the header, leaving no
                    // copy instructions.
                    if (string.IsNullOrEmpty(strDerivedFileLine))
                    {
                        break;
                    }
                }

                Int64 OutputFileSize = Output.Length;

                Int32 CompletedPercent = 0;

                // Each line is 'source|block|outputOffset|count'. With Multiplier[0] at 2048,
                // '0|10|40960|3' copies 6144 bytes from source offset 20480 to output offset
                // 40960.
                while (!string.IsNullOrEmpty(strDerivedFileLine))
                {

                    var Instruction = Convert.ToInt32(strDerivedFileLine.Split('|')[0]);

                    var InputLocation = Convert.ToInt64(strDerivedFileLine.Split('|')[1]);

                    var OutputLocation = Convert.ToInt64(strDerivedFileLine.Split('|')[2]);

                    var BlockCount = Convert.ToInt32(strDerivedFileLine.Split('|')[3]);

                    // Copies larger than 5 MB go through this buffer in chunks; smaller ones take
                    // a single read and write.
                    Int64 BufferSize = 1024*1024*5; // 5 MB

                    byte[] ReadBuffer = new byte[((Int32)BufferSize - 1) + 1];

                    if ((Int64)Multiplier[Instruction] * BlockCount > BufferSize)
                    {
                        SourceFile[Instruction].Seek(InputLocation * Multiplier[Instruction], SeekOrigin.Begin);
                        objOutputFileMemoryStream.Seek(OutputLocation, SeekOrigin.Begin);
                        // 3000 blocks of 2048 bytes make 6,144,000 bytes: one 5,242,880-byte chunk
                        // moves in the loop, and the remaining 901,120 bytes follow after it.
                        Int64 ToRead = (Int64)Multiplier[Instruction] * BlockCount;
                        while (ToRead > BufferSize)
                        {

                            ToRead -= SourceFile[Instruction].Read(ReadBuffer, 0, (Int32)BufferSize);
                            objOutputFileMemoryStream.Write(ReadBuffer, 0, (Int32)BufferSize);
                        }
                        SourceFile[Instruction].Read(ReadBuffer, 0, (Int32)ToRead);
                        objOutputFileMemoryStream.Write(ReadBuffer, 0, (Int32)ToRead);
                    }
                    else
                    {
                        SourceFile[Instruction].Seek(InputLocation * Multiplier[Instruction], SeekOrigin.Begin);
                        SourceFile[Instruction].Read(ReadBuffer, 0, BlockCount * Multiplier[Instruction]);

                        objOutputFileMemoryStream.Seek(OutputLocation, SeekOrigin.Begin);

                        objOutputFileMemoryStream.Write(ReadBuffer, 0, BlockCount * Multiplier[Instruction]);
                    }
                    strDerivedFileLine = Instructions[0];

                    Instructions.RemoveAt(0);

                    // Progress is the floor of the output offset as a percentage of the output
                    // size and is published only when that whole number changes; offset 40960 of
                    // 102400 gives 40.
                    if (CompletedPercent != Math.Floor((double)(100 * OutputLocation) / (double)OutputFileSize))
                    {
                        CompletedPercent = (Int32)Math.Round(Math.Floor((double)(100 * OutputLocation) / (double)OutputFileSize));
                        // A worker left by an async call takes the report; otherwise Progress is
                        // set directly.
                        if (objBackgroundWorker != null)
                        {                            
                            objBackgroundWorker.ReportProgress(CompletedPercent);
                        }
                        else
                        {
                            Progress = CompletedPercent;
                        }
                    }
                }


                // end While
                if(Process != Signature.PrePostProcess.None)
                {
                    // F3D patches are restored to final form from the patched bytes and the INFO
                    // data, and Output then holds that result.
                    if (Process == Signature.PrePostProcess.F3D)
                    {
                        var objPP = new Difference.F3D();
                        objPP.PostProcess(Output, jsonContents, ref disk);
                        Output = disk;
                    }
                }
            }
            catch (Exception e)
            {
                Result.Code = -1;
                Result.Description = e.Message;

            }
            finally
            {
                // '?.' skips source slots that were never filled.
                if (SourceFile != null)
                {
                    foreach (var o in SourceFile)
                    {
                        o?.Close();
                    }
                }

                if (objOutputFileMemoryStream != null)
                {
                    objOutputFileMemoryStream.Close();
                }
            }
            return Result;
        }
        #endregion

        #region ApplyPatch
        /// <summary>
        /// Rebuilds OutputFilePath from a patch zip and the candidate SourceFiles. Entries are
        /// extracted into a fresh subfolder and '.7z' entries are LZMA-decompressed. The header
        /// hashes then pick which sources to open, and the extracted payload is patched in place
        /// before it replaces the output file. For F3D patches the entries of SourceFiles are
        /// swapped for pre-processed temp files, and the caller sees that through the ref
        /// parameter.
        /// </summary>
        public Result ApplyPatch(String OutputFilePath, String PatchFilePath, ref FileInfo[] SourceFiles, String TempExtractionPath = "", Boolean UsingPreprocessedFile = false)
        {
            #region Local Parameters
            Signature.PrePostProcess objPreProcess = Signature.PrePostProcess.None;
            String PostInstructionsPath = "";
            Progress = 0;
            Result = new Result();

            string strDerivedFile = null;
            string strInstructionFile = null;
            FileStream objPatchedOutputFileStream = null;
            var SourceFile = new FileStream[SourceFiles.Count()];
            String NewTempPath = null;
            if (String.IsNullOrEmpty(TempExtractionPath))
            {
                // The subfolder is named by the first 8 characters of a new GUID, which keeps runs
                // sharing a base folder apart. It is removed recursively at the end.
                NewTempPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString().Substring(0, 8));
            }
            else
            {
                NewTempPath = Path.Combine(TempExtractionPath, Guid.NewGuid().ToString().Substring(0, 8));
            }

            Directory.CreateDirectory(NewTempPath);

            var OriginalFileCreationTime = DateTime.Now;
            var OriginalFileLastWriteTime = DateTime.Now;

            bool isJSON = false;
            #endregion

            try
            {
                using (var zip = new ZipFile(PatchFilePath))
                {
                    if (!String.IsNullOrEmpty(TempExtractionPath))
                    {
                        zip.TempFileFolder = TempExtractionPath;
                    }
                    try
                    {
                        foreach (ZipEntry z in zip.Entries)
                        {
                            // Each entry name must resolve inside the extraction folder. Names
                            // such as '..\x' or absolute paths fail the whole call before the
                            // entry is extracted.
                            if (!IsPathInsideFolder(NewTempPath, z.FileName))
                            {
                                throw new Exception("Patch file contains an invalid entry name.");
                            }
                            z.Extract(NewTempPath, ExtractExistingFileAction.OverwriteSilently);

                            string FileName;
                            // LZMA patches store each file as '<name>.7z'. The name without the
                            // suffix is checked again and the file decompressed beside it, so
                            // 'instructions.txt.7z' becomes 'instructions.txt'.
                            if (z.FileName.EndsWith(".7z"))
                            {
                                FileName = z.FileName.Substring(0, z.FileName.Length - 3);
                                if (!IsPathInsideFolder(NewTempPath, FileName))
                                {
                                    throw new Exception("Patch file contains an invalid entry name.");
                                }
                                LZMA.LZMAWrapper.DecompressFileLZMA(Path.Combine(NewTempPath, z.FileName), Path.Combine(NewTempPath, FileName));
                            }
                            else
                            {
                                FileName = z.FileName;
                            }


                            // Routing matches the in-memory overload: '.txt' or '.json' is the
                            // instruction file, 'info' the F3D side data, and anything else the
                            // payload to patch.
                            if (FileName.ToLower().EndsWith(".txt") || FileName.ToLower().EndsWith(".json"))
                            {
                                strInstructionFile = Path.Combine(NewTempPath, FileName);
                                isJSON = FileName.ToLower().EndsWith(".json");
                            }
                            else if (FileName.ToLower() == "info")
                            {
                                PostInstructionsPath = Path.Combine(NewTempPath, FileName);
                            }
                            else
                            {
                                strDerivedFile = Path.Combine(NewTempPath, FileName);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Result.Code = -1;
                        Result.Description = ex.Message;
                        return Result;
                    }

                    zip.Save();
                }

                // JSON patches take a separate path that writes OutputFilePath directly.
                if (isJSON)
                {
                    return ApplyJSONPatch(OutputFilePath, strInstructionFile, strDerivedFile, ref SourceFiles);
                }
                var objInstructionStream = new StreamReader(File.OpenRead(strInstructionFile));
                var strDerivedFileLine = objInstructionStream.ReadLine();

                var Multiplier = new List<Int32>();
                var oFileInfoDic = new StringDictionary();
                var StreamCount = 0;
                // Hashes come from the files as given, before any F3D pre-processing below
                // replaces SourceFiles entries.
                var SHA1 = new String[SourceFiles.Length];
                for (int i = 0; i < SourceFiles.Length; i++)
                {
                    SHA1[i] = CommonFunctions.GetFileSHA1(SourceFiles[i].FullName);
                }
                while (strDerivedFileLine.StartsWith("*"))
                {
                    if (strDerivedFileLine.Split('|').Length > 3)
                    {
                        OriginalFileCreationTime = Convert.ToDateTime(strDerivedFileLine.Split('|')[2]);
                        OriginalFileLastWriteTime = Convert.ToDateTime(strDerivedFileLine.Split('|')[3]);
                        objPreProcess = (Signature.PrePostProcess)Convert.ToInt16(strDerivedFileLine.Split('|')[4]);

                        if (!UsingPreprocessedFile)
                        {
                            if (objPreProcess == Signature.PrePostProcess.None)
                            {
                                // Do nothing
                            }
                            else if (objPreProcess == Signature.PrePostProcess.F3D)
                            {
                                // Each source is pre-processed into a fresh name in the temp
                                // subfolder, and its FileInfo is swapped for the result so the
                                // streams opened below read processed data.
                                for (int i = 0; i < SourceFiles.Length; i++)
                                {
                                    string IntermediatePath = Path.GetTempFileName();
                                    File.Delete(IntermediatePath);

                                    if (!String.IsNullOrEmpty(NewTempPath))
                                    {
                                        IntermediatePath = Path.Combine(NewTempPath, Path.GetFileName(IntermediatePath));
                                    }


                                    uint[] sigs = null;
                                    var objPP = new Difference.F3D();
                                    objPP.PreProcess(SourceFiles[i].FullName, IntermediatePath, ref sigs, "");

                                    SourceFiles[i] = new FileInfo(IntermediatePath);
                                }
                            }
                        }
                    }


                    bool blnVersionFound = false;

                    strDerivedFileLine = strDerivedFileLine.Substring(1);

                    var strPreProcessedFileSHA1 = strDerivedFileLine.Split('|')[0].ToUpper();
                    // Slots are filled in header order, so slot k serves instruction lines that
                    // name signature k.
                    for (int i = 0; i < SourceFiles.Length; i++)
                    {
                        FileInfo f = SourceFiles[i];
                        // Preprocessed files cannot match the header's checksum: header line k takes source file k.
                        if (UsingPreprocessedFile ? i == Multiplier.Count : strPreProcessedFileSHA1 == SHA1[i].ToUpper())
                        {

                            blnVersionFound = true;
                            // Open File Stream
                            SourceFile[StreamCount] = File.OpenRead(f.FullName);
                            StreamCount++;
                        }
                    }

                    Multiplier.Add(Convert.ToInt32(strDerivedFileLine.Split('|')[1]));

                    if (!blnVersionFound)
                    {
                        foreach (var o in SourceFile)
                        {
                            try
                            {
                                o.Close();
                            }
                            catch (Exception e)
                            {
                            }
                        }
                        throw new Exception("File content differs between source files and destination files.");
                    }
                    strDerivedFileLine = objInstructionStream.ReadLine();

                    if (string.IsNullOrEmpty(strDerivedFileLine))
                    {
                        break;
                    }
                }

                // The extracted payload becomes the output. Its length is the output size, and
                // copies overwrite its ranges in place through a write-only stream.
                Int64 OutputFileSize = new FileInfo(strDerivedFile).Length;

                objPatchedOutputFileStream = File.Open(strDerivedFile, FileMode.Open, FileAccess.Write, FileShare.Write);

                Int32 CompletedPercent = 0;

                while (!string.IsNullOrEmpty(strDerivedFileLine))
                {

                    var Instruction = Convert.ToInt32(strDerivedFileLine.Split('|')[0]);

                    var InputLocation = Convert.ToInt64(strDerivedFileLine.Split('|')[1]);

                    var OutputLocation = Convert.ToInt64(strDerivedFileLine.Split('|')[2]);

                    var BlockCount = Convert.ToInt32(strDerivedFileLine.Split('|')[3]);

                    Int64 BufferSize = 1024 * 1024 * 5; // 5 MB

                    byte[] ReadBuffer = new byte[((Int32)BufferSize - 1) + 1];

                    // Uses the same 5 MB chunked copy as the in-memory overload.
                    if ((Int64)Multiplier[Instruction] * BlockCount > BufferSize)
                    {
                        SourceFile[Instruction].Seek(InputLocation * Multiplier[Instruction], SeekOrigin.Begin);
                        objPatchedOutputFileStream.Seek(OutputLocation, SeekOrigin.Begin);
                        Int64 ToRead = (Int64)Multiplier[Instruction] * BlockCount;
                        while (ToRead > BufferSize)
                        {

                            ToRead -= SourceFile[Instruction].Read(ReadBuffer, 0, (Int32)BufferSize);
                            objPatchedOutputFileStream.Write(ReadBuffer, 0, (Int32)BufferSize);
                        }
                        SourceFile[Instruction].Read(ReadBuffer, 0, (Int32)ToRead);
                        objPatchedOutputFileStream.Write(ReadBuffer, 0, (Int32)ToRead);
                    }
                    else
                    {
                        SourceFile[Instruction].Seek(InputLocation * Multiplier[Instruction], SeekOrigin.Begin);
                        SourceFile[Instruction].Read(ReadBuffer, 0, BlockCount * Multiplier[Instruction]);

                        objPatchedOutputFileStream.Seek(OutputLocation, SeekOrigin.Begin);

                        objPatchedOutputFileStream.Write(ReadBuffer, 0, BlockCount * Multiplier[Instruction]);
                    }
                    strDerivedFileLine = objInstructionStream.ReadLine();

                    // Uses the same whole-percent progress rule as the in-memory overload.
                    if (CompletedPercent != Math.Floor((double)(100 * OutputLocation) / (double)OutputFileSize))
                    {
                        CompletedPercent = (Int32)Math.Round(Math.Floor((double)(100 * OutputLocation) / (double)OutputFileSize));
                        if (objBackgroundWorker != null)
                        {
                            objBackgroundWorker.ReportProgress(CompletedPercent);
                        }
                        else
                        {
                            Progress = CompletedPercent;
                        }
                    }
                }


                // end While
                objInstructionStream.Close();

            }
            catch (Exception e)
            {
                Result.Code = -1;
                Result.Description = e.Message;

            }
            finally
            {
                // The instruction file and '.7z' files are deleted whatever the outcome; the
                // payload is kept for the steps below.
                DeleteFile(strInstructionFile);
                DeleteFile(strInstructionFile + ".7z");
                DeleteFile(strDerivedFile + ".7z");
                if (SourceFile != null)
                {
                    foreach (var o in SourceFile)
                    {
                        o?.Close();
                    }
                }

                objPatchedOutputFileStream?.Close();
            }

            // On failure the half-patched payload is deleted, and the existing output file is left
            // untouched.
            if (Result.Code == -1)
            {
                DeleteFile(strDerivedFile);
                return Result;
            }

            if (objPreProcess != Signature.PrePostProcess.None)
            {
                // PostProcess writes '<payload>.Post' from the patched payload and the INFO file,
                // and that file becomes the one moved into place.
                if (objPreProcess == Signature.PrePostProcess.F3D)
                {
                    var objPP = new Difference.F3D();
                    objPP.PostProcess(strDerivedFile, PostInstructionsPath, strDerivedFile + ".Post");

                    File.Delete(strDerivedFile);
                    strDerivedFile = strDerivedFile + ".Post";
                }
            }
            // The current output is first moved into the temp subfolder, so it can be put back if
            // the move, access or timestamp steps fail.
            var backupFile = Path.Combine(NewTempPath, Path.GetFileName(OutputFilePath) + ".old");
            try
            {
                if (File.Exists(OutputFilePath))
                {
                    File.Move(OutputFilePath, backupFile);
                }
                File.Move(strDerivedFile, OutputFilePath);
                // Access settings are taken from the first entry of SourceFiles.
                CommonFunctions.SetFileAccessToParentFolder(SourceFiles[0].FullName, Path.GetDirectoryName(OutputFilePath));

                // Timestamps come from the header line, so the output carries the derivative's
                // times recorded when the patch was made.
                File.SetCreationTimeUtc(OutputFilePath, OriginalFileCreationTime);

                File.SetLastWriteTimeUtc(OutputFilePath, OriginalFileLastWriteTime);

                if (File.Exists(backupFile))
                {
                    DeleteFile(backupFile);
                }

                
            }
            catch (Exception e)
            {
                try
                {
                    // Puts the previous output back; if no backup was made, this move fails and is
                    // ignored.
                    File.Move(backupFile, OutputFilePath);
                }
                catch (Exception ex)
                {

                }

                Result.Code = -1;
                Result.Description = e.Message;
            }

            try
            {
                // Removes the extraction subfolder, along with the backup and any intermediate
                // files, ignoring errors.
                Directory.Delete(NewTempPath, true);
            }
            catch (Exception e)
            {
                // Do Nothing
            }

            return Result;

        }
        #endregion

        #region JSON
        /// <summary>
        /// Builds Output by joining byte ranges in instruction order: inputFile 0 reads
        /// SourceFileContents, and any other value reads DerivedFileContents. Unlike text patches,
        /// positions and lengths are in bytes. Instructions {0,4096,100} then {1,0,20} give 120
        /// bytes: source 4096..4195 followed by payload 0..19.
        /// </summary>
        public Result ApplyJSONPatch(JSONPatch JSONPatch, byte[] SourceFileContents, Byte[] DerivedFileContents, ref byte[] Output)
        {
            // This local shadows the Result property, which keeps whatever value it already had.
            var Result = new Result();

            try
            {
                // The output size is the sum of all lengths, so each instruction must supply its
                // full range.
                Int64 OutputFileSize = 0;
                foreach (var i in JSONPatch.instructions)
                {
                    OutputFileSize += i.length;
                }

                Output = new Byte[OutputFileSize];

                // This is an exact, case-sensitive comparison with the string GetSHA1 produces;
                // this overload has no pre-processed bypass.
                if (CommonFunctions.GetSHA1(SourceFileContents) != JSONPatch.originalFileSha1)
                {
                    Result.Code = -1;
                    Result.Description = "File content differs between source files and destination files.";
                    return Result;
                }


                Int64 Location = 0;
                for (int i = 0; i < JSONPatch.instructions.Length; i++)
                {
                    var instruction = JSONPatch.instructions[i];
                    if(instruction.inputFile == 0)
                    {
                        Array.Copy(SourceFileContents, instruction.startPosition, Output, Location, instruction.length);
                    }
                    else
                    {
                        Array.Copy(DerivedFileContents, instruction.startPosition, Output, Location, instruction.length);
                    }
                    Location += instruction.length;
                }

            }
            catch (Exception e)
            {
                Result.Code = -1;
                Result.Description = e.Message + "\n" + e.StackTrace;
            }
            return Result;
        }

        /// <summary>
        /// File version of the JSON apply. Only SourceFiles[0] is used, and it must hash to
        /// originalFileSha1. OutputFilePath is created or truncated and written directly, without a
        /// backup or timestamp restore, and success sets Code to 1.
        /// </summary>
        public Result ApplyJSONPatch(String OutputFilePath, String InstructionFilePath, String DerivedFilePath, ref FileInfo[] SourceFiles)
        {
            var Result = new Result();
            
            try
            {
                JSONPatch objJSONPatch = JsonConvert.DeserializeObject<JSONPatch>(File.ReadAllText(InstructionFilePath));

                if (CommonFunctions.GetFileSHA1(SourceFiles[0])!= objJSONPatch.originalFileSha1)
                {
                    Result.Code = -1;
                    Result.Description = "File content differs between source files and destination files.";
                    return Result;
                }

                using (FileStream objOutputFileStream = File.Create(OutputFilePath))
                using (FileStream objSourceFileStream = SourceFiles[0].OpenRead())
                using (FileStream objDerivedFileStream = File.OpenRead(DerivedFilePath))
                {
                    foreach (var instruction in objJSONPatch.instructions)
                    {
                        // Each instruction gets a buffer of its own length. The Int32 conversion
                        // limits one instruction to Int32.MaxValue bytes.
                        byte[] OutBuffer = new Byte[instruction.length];
                        if(instruction.inputFile == 0)
                        {
                            objSourceFileStream.Seek(instruction.startPosition, SeekOrigin.Begin);
                            objSourceFileStream.Read(OutBuffer, 0, Convert.ToInt32(instruction.length));
                        }
                        else
                        {
                            objDerivedFileStream.Seek(instruction.startPosition, SeekOrigin.Begin);
                            objDerivedFileStream.Read(OutBuffer, 0, Convert.ToInt32(instruction.length));
                        }
                        objOutputFileStream.Write(OutBuffer, 0, OutBuffer.Length);
                    }
                    // Flush(true) also asks the operating system to write the data to disk before
                    // the streams close.
                    objOutputFileStream.Flush(true);
                }
                Result.Code = 1;
            }
            catch (Exception e)
            {
                Result.Code = -1;
                Result.Description = e.Message +"\n"+e.StackTrace;
            }
            return Result;
        }
        #endregion

        #region CreatePatchAsync
        /// <summary>
        /// Starts the file ApplyPatch on a BackgroundWorker and returns at once, so the returned
        /// Result reflects only setup errors. The real outcome appears in the Result property, with
        /// Progress at 100, once BackgroundWorkerApplyPatchComplete runs.
        /// </summary>
        public Result ApplyPatchAsync(String OutputFilePath, String PatchFilePath, FileInfo[] SourceFiles, String TempExtractionPath = "")
        {
            Progress = 0;
            Result = new Result();

            try
            {
                var objApplyPatchParameters = new ApplyPatchParameters();

                objApplyPatchParameters.OutputFilePath = OutputFilePath;
                objApplyPatchParameters.PatchFilePath = PatchFilePath;
                objApplyPatchParameters.TempExtractionPath = TempExtractionPath;

                // The array is copied, so the worker's ref parameter replaces entries in the copy
                // and not in the caller's array.
                objApplyPatchParameters.SourceFiles = new FileInfo[SourceFiles.Length];

                for (int i = 0; i <= SourceFiles.Length - 1; i++)
                {
                    objApplyPatchParameters.SourceFiles[i] = SourceFiles[i];
                }


                objBackgroundWorker = new BackgroundWorker();
                objBackgroundWorker.WorkerReportsProgress = true;
                objBackgroundWorker.DoWork += BackgroundWorkerApplyPatch;
                objBackgroundWorker.RunWorkerCompleted += BackgroundWorkerApplyPatchComplete;
                objBackgroundWorker.ProgressChanged += BackgroundWorkerProgress;
                objBackgroundWorker.RunWorkerAsync(objApplyPatchParameters);

            }
            catch (Exception e)
            {
                Result.Code = -1;
                Result.Description = e.Message;
            }


            return Result;
        }

        /// <summary>
        /// Handles the worker's ProgressChanged event by mirroring the percentage into Progress.
        /// </summary>
        private void BackgroundWorkerProgress(object sender, ProgressChangedEventArgs e)
        {
            Progress = e.ProgressPercentage;
        }

        /// <summary>
        /// Queues patch creation on a BackgroundWorker and returns at once with a Result covering
        /// setup only. When the worker completes, Result is replaced and Progress is set to 100.
        /// </summary>
        public Result CreatePatchAsync(String DerivativeFilePath, ref String[] SignatureFilePaths, String PatchFilePath, Int32 FileBufferSizeInMegs = 1, Boolean Destructive = false, String TempFolderPath = "")
        {
            Progress = 0;
            Result = new Result();

            try
            {
                var objCreatePatchParameters = new CreatePatchParameters();

                objCreatePatchParameters.DerivativeFilePath = DerivativeFilePath;
                objCreatePatchParameters.Destructive = Destructive;
                objCreatePatchParameters.FileBufferSizeInMB = FileBufferSizeInMegs;
                objCreatePatchParameters.PatchFilePath = PatchFilePath;
                objCreatePatchParameters.TempFolderPath = TempFolderPath;
                objCreatePatchParameters.SignatureFilePaths = SignatureFilePaths;

                objBackgroundWorker = new BackgroundWorker();
                objBackgroundWorker.WorkerReportsProgress = true;
                objBackgroundWorker.DoWork += BackgroundWorkerCreatePatch;
                objBackgroundWorker.RunWorkerCompleted += BackgroundWorkerCreatePatchComplete;
                objBackgroundWorker.ProgressChanged += BackgroundWorkerProgress;
                objBackgroundWorker.RunWorkerAsync(objCreatePatchParameters);
            }
            catch (Exception e)
            {
                Result.Code = -1;
                Result.Description = e.Message;
            }

            return Result;
        }

        /// <summary>
        /// DoWork handler: runs on the worker thread, and the Result that ApplyPatch returns
        /// becomes e.Result for the completion handler.
        /// </summary>
        public void BackgroundWorkerApplyPatch(object source, DoWorkEventArgs e)
        {
            var Params = (ApplyPatchParameters)e.Argument;
            e.Result = ApplyPatch(Params.OutputFilePath, Params.PatchFilePath, ref Params.SourceFiles, Params.TempExtractionPath);
        }

        /// <summary>
        /// Completion handler: copies the worker's Result into the property and marks Progress as
        /// 100.
        /// </summary>
        public void BackgroundWorkerApplyPatchComplete(object source, RunWorkerCompletedEventArgs e)
        {
            Progress = 100;
            Result = (Result)e.Result;
        }

        /// <summary>
        /// Passes the stored parameters to CreatePatch with LoadIntoMemory set to true, Level6
        /// compression and PrePostProcess.None.
        /// </summary>
        public void BackgroundWorkerCreatePatch(object source, DoWorkEventArgs e)
        {
            var Params = (CreatePatchParameters)e.Argument;
            e.Result = CreatePatch(Params.DerivativeFilePath, Params.SignatureFilePaths, Params.PatchFilePath, Params.FileBufferSizeInMB, Params.Destructive, Params.TempFolderPath, true, Signature.CompressionLevelEnum.Level6, Signature.PrePostProcess.None);
        }

        public void BackgroundWorkerCreatePatchComplete(object source, RunWorkerCompletedEventArgs e)
        {
            Progress = 100;
            Result = (Result)e.Result;
        }
        #endregion

        #region Delete File/Folder
        /// <summary>
        /// Deletes a file and ignores any error, for example a null path or a file in use.
        /// </summary>
        private void DeleteFile(String FilePath)
        {
            try
            {
                File.Delete(FilePath);
            }
            catch (Exception e)
            {
                // Do Nothing
            }
        }

        /// <summary>
        /// Returns true when EntryName combined with FolderPath resolves inside FolderPath. A
        /// separator is appended to the base, so a sibling such as 'C:\t\ab12cd345' does not pass
        /// for 'C:\t\ab12cd34', and '..\x' resolves to 'C:\t\x' and fails. The comparison is
        /// ordinal and therefore case-sensitive.
        /// </summary>
        private static bool IsPathInsideFolder(String FolderPath, String EntryName)
        {
            var basePath = Path.GetFullPath(FolderPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(Path.Combine(FolderPath, EntryName));
            return fullPath.StartsWith(basePath, StringComparison.Ordinal);
        }

        /// <summary>
        /// Directory.Delete without the recursive flag removes only an empty folder, and any error
        /// is ignored.
        /// </summary>
        private void DeleteFolder(String FolderPath)
        {
            try
            {
                Directory.Delete(FolderPath);
            }
            catch (Exception e)
            {
                // Do nothing
            }
        }
        #endregion

        #region EstimatePatchSize
        /// <summary>
        /// Estimates how many bytes of V2 are not covered by 2048-byte blocks found in V1. Blocks
        /// are compared by weak checksum only, so collisions count as matches. V1 is either a plain
        /// file or, with IsSignature, a signature file, and -1 is returned if the scan throws. V2
        /// of 10,000 bytes with 3 blocks found gives 10,000 - 6,144 = 3,856.
        /// </summary>
        public static Int64 EstimatePatchSize(String ObjectV1FilePath, String ObjectV2FilePath, Int32 BlockSize, Boolean IsSignature = false)
        {
            Int64 DifferenceSize = 0;
            Int64 V2FileSize = new FileInfo(ObjectV2FilePath).Length;
            var objBlockCheckSums = new HashSet<uint>();

            LoadBlockChecksums(ObjectV1FilePath, ref objBlockCheckSums, IsSignature);

            try
            {
                var Roller = new Difference(2048);

                Roller.BeginRollFromOffset(ObjectV2FilePath, 0, 0);

                Int64 BlocksFound = 0;
                // BytesRead starts at BlockSize and grows by 2048 per found block or by 1 per
                // miss; the loop stops once it reaches the V2 size.
                Int64 BytesRead = BlockSize;

                while (V2FileSize > BytesRead)
                {
                    if (objBlockCheckSums.Contains(Roller.WeakCheckSum))
                    {
                        BlocksFound++;
                        Roller.RollBlock();
                        BytesRead += 2048;
                    }
                    else
                    {
                        Roller.RollOneByte();
                        BytesRead++;
                    }
                }

                double CommonDataPercentage = (Convert.ToDouble(BlocksFound * BlockSize) / Convert.ToDouble(V2FileSize));
                DifferenceSize = V2FileSize - (BlocksFound * 2048);
            }
            catch (Exception e)
            {
                return -1;
            }

            return DifferenceSize;
        }

        /// <summary>
        /// Fills BlockChecksums with V1's weak checksums. For a signature these are all keys of its
        /// WeakChecksums; for a plain file, the roller's value after each 2048-byte step. Always
        /// returns 0.
        /// </summary>
        private static Int32 LoadBlockChecksums(String FilePath, ref HashSet<UInt32> BlockChecksums, Boolean IsSignature = false)
        {
            var myFile = new FileInfo(FilePath);

            var Roller = new Difference(2048);

            if (IsSignature)
            {
                var objSignature = new Signature();
                objSignature.ImportSignature(FilePath, "");

                foreach (UInt32 i in objSignature.WeakChecksums.Keys)
                {
                    BlockChecksums.Add(i);
                }
            }
            else
            {
                Roller.BeginRollFromOffset(FilePath, 0, 0);

                while (Roller.PositionToRollTo > Roller.InputFileStreamPosition - Roller.intFileBufferSize + Roller.lngNextFileBufferBytePosition)
                {
                    Roller.RollBlock();
                    try
                    {
                        BlockChecksums.Add(Roller.WeakCheckSum);
                    }
                    catch (Exception e)
                    {
                    }
                }
            }

            return 0;
        }
        #endregion
       
        #region Convert 7z to JSON
        /// <summary>
        /// Rewrites a text-instruction patch zip as a JSON patch. The new patch.bin keeps only
        /// bytes not covered by source copies, and instructions.json lists byte ranges that
        /// alternate between those bytes and the source. The input patch is deleted and the new zip
        /// is moved to OutputFilePath, which defaults to '&lt;name&gt;_converted.zip' beside it. On
        /// success Description holds that path.
        /// </summary>
        public static Result ConvertPatchToJSON(String PatchFilePath, string OutputFilePath = "", String TempFolderPath = "")
        {
            var result = new Result();

            string strDerivedFile = null;
            string strInstructionFile = null;
            string strInfoFile = null;
            string tmpPath = null;
            string outFolder = null;
            string outInstructions = "";

            try
            {

                if (String.IsNullOrEmpty(TempFolderPath))
                {
                    TempFolderPath = Path.GetTempPath();
                }

                if (string.IsNullOrEmpty(OutputFilePath))
                {
                    var fi = new FileInfo(PatchFilePath);
                    var dir = fi.DirectoryName;

                    OutputFilePath = Path.Combine(fi.DirectoryName, Path.GetFileNameWithoutExtension(PatchFilePath) + "_converted.zip");

                }

                String NewTempPath = TempFolderPath;

                // The new zip is first built at a GUID-named path in the temp folder and moved to
                // OutputFilePath only at the end.
                outInstructions = Path.Combine(NewTempPath, Guid.NewGuid().ToString());

                Signature.PrePostProcess f3d = Signature.PrePostProcess.None;

                NewTempPath = TempFolderPath;
                // tmpPath receives the extracted entries, and outFolder receives the new patch.bin
                // and instructions.json; both are removed recursively afterwards.
                tmpPath = Path.Combine(NewTempPath, Guid.NewGuid().ToString());
                Directory.CreateDirectory(tmpPath);

                outFolder = Path.Combine(NewTempPath, Guid.NewGuid().ToString());
                Directory.CreateDirectory(outFolder);
                String outFile = Path.Combine(outFolder, "patch.bin");
                String outJSONFile = Path.Combine(outFolder, "instructions.json");

                Directory.CreateDirectory(tmpPath);
                var OriginalFileCreationTime = DateTime.Now;
                var OriginalFileLastWriteTime = DateTime.Now;

                using (var zip = new ZipFile(PatchFilePath))
                {
                    if (!String.IsNullOrEmpty(tmpPath))
                    {
                        zip.TempFileFolder = tmpPath;
                    }
                    try
                    {
                        foreach (ZipEntry z in zip.Entries)
                        {
                            // Applies the same entry-name containment checks as the file
                            // ApplyPatch.
                            if (!IsPathInsideFolder(tmpPath, z.FileName))
                            {
                                throw new Exception("Patch file contains an invalid entry name.");
                            }
                            z.Extract(tmpPath, ExtractExistingFileAction.OverwriteSilently);

                            string FileName;
                            if (z.FileName.EndsWith(".7z"))
                            {
                                FileName = z.FileName.Substring(0, z.FileName.Length - 3);
                                if (!IsPathInsideFolder(tmpPath, FileName))
                                {
                                    throw new Exception("Patch file contains an invalid entry name.");
                                }
                                LZMA.LZMAWrapper.DecompressFileLZMA(Path.Combine(tmpPath, z.FileName), Path.Combine(tmpPath, FileName));
                            }
                            else
                            {
                                FileName = z.FileName;
                            }


                            // process the extracted file. 
                            if (FileName.ToLower().EndsWith(".txt"))
                            {
                                strInstructionFile = Path.Combine(tmpPath, FileName);
                            }
                            else if (FileName.ToLower() == "info")
                            {
                                strInfoFile = Path.Combine(tmpPath, FileName);
                            }
                            else
                            {
                                strDerivedFile = Path.Combine(tmpPath, FileName);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        result.Code = -1;
                        result.Description = e.Message;
                        return result;
                    }

                    zip.Save();

                }

                var objInstructionStream = new StreamReader(File.OpenRead(strInstructionFile));
                var strDerivedFileLine = objInstructionStream.ReadLine();

                var Multiplier = new List<Int32>();

                int BlockSize = 2048;
                var SignatureFileName = "";
                // The first header line supplies the source hash, timestamps and process type.
                // Each line's block size overwrites BlockSize, so the conversion uses one block
                // size, the last header's, for every instruction.
                while (strDerivedFileLine.StartsWith("*"))
                {

                    if (strDerivedFileLine.Split('|').Length > 3)
                    {
                        // The hash becomes originalFileSha1 as the header wrote it, in lowercase
                        // hex, and ApplyJSONPatch compares it with GetSHA1 output.
                        SignatureFileName = strDerivedFileLine.Split('|')[0].Replace("*", "");
                        OriginalFileCreationTime = Convert.ToDateTime(strDerivedFileLine.Split('|')[2]);
                        OriginalFileLastWriteTime = Convert.ToDateTime(strDerivedFileLine.Split('|')[3]);
                        f3d = (Signature.PrePostProcess)Convert.ToInt16(strDerivedFileLine.Split('|')[4]);
                    }

                    BlockSize = Convert.ToInt32(strDerivedFileLine.Split('|')[1]);
                    Multiplier.Add(BlockSize);

                    strDerivedFileLine = objInstructionStream.ReadLine();

                    if (string.IsNullOrEmpty(strDerivedFileLine))
                    {
                        break;
                    }
                }

                var InputStream = File.OpenRead(strDerivedFile);
                var OutputStream = File.Open(outFile, FileMode.CreateNew, FileAccess.Write, FileShare.Write);


                // Size of the old payload, which still spans the whole derivative; copied ranges
                // are left out of the new one.
                Int64 OutputFileSize = new FileInfo(strDerivedFile).Length;
                Int64 CurrentOutputFileLocation = 0;
                // CurrentInputFileLocation walks the old payload, which uses derivative offsets.
                // CurrentOutputFileLocation is the write position in the compacted new payload,
                // and lines are expected in ascending output offset without overlap.
                Int64 CurrentInputFileLocation = 0;

                JSONPatch objJSONPatch = new JSONPatch();
                objJSONPatch.originalFileSha1 = SignatureFileName;
                // Header times pass through ToUniversalTime and are written as ISO 8601 with
                // milliseconds and a 'Z' suffix.
                objJSONPatch.creationDate = OriginalFileCreationTime.ToUniversalTime().ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fff'Z'");
                objJSONPatch.lastModifiedDate = OriginalFileLastWriteTime.ToUniversalTime().ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fff'Z'");
                objJSONPatch.blockSize = BlockSize;
                objJSONPatch.processType = f3d;

                List<JSONInstruction> instructions = new List<JSONInstruction>();

                Int32 InstructionCount = 0;
                // Take 2048-byte blocks, a 10,000-byte payload and the single line '0|5|1000|2'.
                // This yields a literal {1,0,1000}, then a source range {0,10240,4096}, then a
                // trailing literal {1,1000,4904}, so the new payload is 5,904 bytes.
                while (!string.IsNullOrEmpty(strDerivedFileLine))
                {

                    Int64 InputLocation = Convert.ToInt64(strDerivedFileLine.Split('|')[1]);

                    Int64 OutputLocation = Convert.ToInt64(strDerivedFileLine.Split('|')[2]);

                    Int32 BlockCount = Convert.ToInt32(strDerivedFileLine.Split('|')[3]);

                    // Bytes between the last covered offset and this copy's target are literal
                    // data. They are appended to the new payload and referenced with inputFile 1
                    // at their compacted position.
                    if (OutputLocation > CurrentInputFileLocation)
                    {
                        // ADD New Step
                        InputStream.Seek(CurrentInputFileLocation, SeekOrigin.Begin);
                        var bits = new byte[OutputLocation - CurrentInputFileLocation];

                        InputStream.Read(bits, 0, bits.Length);

                        OutputStream.Seek(CurrentOutputFileLocation, SeekOrigin.Begin);
                        OutputStream.Write(bits, 0, bits.Length);


                        var jsonInstruction = new JSONInstruction();
                        jsonInstruction.inputFile = 1;
                        jsonInstruction.startPosition = CurrentOutputFileLocation;
                        jsonInstruction.length = bits.Length;

                        instructions.Add(jsonInstruction);

                        CurrentOutputFileLocation += bits.Length;

                        CurrentInputFileLocation = OutputLocation;
                    }

                    // The block copy becomes a source range in bytes, and CurrentInputFileLocation
                    // moves past the bytes it covers.
                    var instruct = new JSONInstruction();
                    instruct.inputFile = 0;
                    instruct.startPosition = InputLocation * BlockSize;
                    instruct.length = BlockCount * BlockSize;
                    instructions.Add(instruct);

                    CurrentInputFileLocation += instruct.length;

                    strDerivedFileLine = objInstructionStream.ReadLine();
                    InstructionCount += 1;
                }

                // Whatever lies after the last copied range is appended as a final literal.
                if (OutputFileSize > CurrentInputFileLocation)
                {
                    // ADD the new bytes after the last copied block
                    InputStream.Seek(CurrentInputFileLocation, SeekOrigin.Begin);
                    var bits = new byte[OutputFileSize - CurrentInputFileLocation];
                    InputStream.Read(bits, 0, bits.Length);
                    OutputStream.Seek(CurrentOutputFileLocation, SeekOrigin.Begin);
                    OutputStream.Write(bits, 0, bits.Length);
                    instructions.Add(new JSONInstruction { inputFile = 1, startPosition = CurrentOutputFileLocation, length = bits.Length });
                }

                var Instructions = instructions.ToArray();
                objJSONPatch.instructions = Instructions;
                String JSON = JsonConvert.SerializeObject(objJSONPatch, Newtonsoft.Json.Formatting.Indented);
                File.WriteAllText(outJSONFile, JSON);

                OutputStream.Close();

                using (var zip = new ZipFile(outInstructions))
                {

                    // Built single-threaded at Level6 with plain entry names, the same layout the
                    // deflate branch of CreatePatchMT produces, plus INFO when present.
                    zip.ParallelDeflateThreshold = -1;
                    zip.CompressionLevel = Ionic.Zlib.CompressionLevel.Level6;
                    zip.AddFile(outFile, ".").FileName = "patch.bin";
                    zip.AddFile(outJSONFile, ".").FileName = "instructions.json";
                    if (!String.IsNullOrEmpty(strInfoFile))
                    {
                        zip.AddFile(strInfoFile, ".").FileName = "INFO";
                    }

                    zip.UseZip64WhenSaving = Zip64Option.AsNecessary;

                    zip.Save();
                }
                InputStream.Close();
                objInstructionStream.Close();

                // A failed delete of an existing output is recorded, but the move is still
                // attempted.
                if (File.Exists(OutputFilePath))
                {
                    try
                    {
                        File.Delete(OutputFilePath);
                    }
                    catch (Exception e)
                    {
                        result.Code = -1;
                        result.Description = e.Message;
                    }
                }

                try
                {
                    // The input patch is replaced: it is deleted, and the converted zip is moved
                    // to OutputFilePath.
                    File.Delete(PatchFilePath);
                    File.Move(outInstructions, OutputFilePath);
                }
                catch (Exception e)
                {
                    result.Code = -1;
                    result.Description = e.Message;
                }
            }
            catch (Exception e)
            {
                result.Code = -1;
                result.Description = e.Message;
            }

            // Both working folders are removed once the main block completes, ignoring errors.
            try
            {
                Directory.Delete(tmpPath, true);
                Directory.Delete(outFolder, true);
            }
            catch (Exception e)
            {
            }

            // Code 0 means nothing failed, and callers then get the output path in Description.
            if (result.Code == 0)
            {
                result.Description = OutputFilePath;
            }
            return result;

        }
        #endregion
    }

}
