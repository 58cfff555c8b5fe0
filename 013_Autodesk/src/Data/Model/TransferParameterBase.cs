/*
 * Shared base for uploads and downloads of one or more files, named by the ObjectKey array, with
 * streams in IOStreamArray. When ByteRange is set, its FileIndex selects which entry a derived
 * request addresses. The class adds progress events and per-range success and failure events, each
 * raised only while SupressEvents is false. Its copy constructor is used by the upload and
 * upload-range copies.
 */
using System;
using System.IO;
using static Autodesk.Data.OSS;

namespace Autodesk.Data.Model
{
    public class TransferParameterBase : ParameterBase
    {
        #region Events
        public event EventHandler<OSSProgressEventArgs> OnProgress;
        public event EventHandler<OSSEventArgs> OnByteRangeSuccess;
        public event EventHandler<OSSEventArgs> OnByteRangeFailure;
        #endregion

        #region OSS File(s)

        /// <summary> Array of streams. </summary>
        public Stream[] IOStreamArray;

        /// <summary> File-names of files being transferred. </summary>
        public string[] ObjectKey;

        /// <summary>
        /// UploadParameter indexes ObjectKey with ByteRange.FileIndex and falls back to entry 0
        /// when this is null; DownloadRangeParameter always indexes with it.
        /// </summary>
        public FileByteRange ByteRange;
        #endregion

        #region Chunking Vars
        /// <summary> Number of simultaneous threads used to run the transfer </summary>
        public int ThreadCount = 8;

        /// <summary> Size of each chunk in bytes </summary>
        public int ChunkSize = 5 * 1024 * 1024;

        /// <summary> Number of attempts for each chunk. Default value = 2 </summary>
        public int MaximumAttempts = 2;
        #endregion

        #region CTor

        public TransferParameterBase()
            : base()
        {
            // Replaces the JSON default with an empty content type; the copy constructor does the
            // same after base(obj) has copied obj's value.
            this.ContentType = "";
        }

        public TransferParameterBase(TransferParameterBase obj)
          : base(obj)
        {
            this.ContentType = "";
            this.OnProgress = obj.OnProgress;
            this.OnByteRangeFailure = obj.OnByteRangeFailure;
            this.OnByteRangeSuccess = obj.OnByteRangeSuccess;

            // The key and stream arrays are shared, not cloned, so element changes made through
            // either object show in both.
            this.ObjectKey = obj.ObjectKey;
            this.IOStreamArray = obj.IOStreamArray;
            this.ByteRange = obj.ByteRange;

            this.ThreadCount = obj.ThreadCount;
            this.ChunkSize = obj.ChunkSize;
            this.MaximumAttempts = obj.MaximumAttempts;
        }


        #endregion

        #region Events

        public void Progress(OSSProgressEventArgs e)
        {
            EventHandler<OSSProgressEventArgs> progressEvent = OnProgress;
            if (progressEvent != null && !this.SupressEvents)
            {
                progressEvent(this, e);
            }
        }

        public void ByteRangeSuccess(OSSEventArgs e)
        {
            EventHandler<OSSEventArgs> successEvent = OnByteRangeSuccess;
            if (successEvent != null && !this.SupressEvents)
            {
                successEvent(this, e);
            }
        }

        public void ByteRangeFailure(OSSEventArgs e)
        {
            EventHandler<OSSEventArgs> failureEvent = OnByteRangeFailure;
            if (failureEvent != null && !this.SupressEvents)
            {
                failureEvent(this, e);
            }
        }
        #endregion
    }
}
