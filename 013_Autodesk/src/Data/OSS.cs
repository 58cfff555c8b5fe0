/*
 * Static client for a REST object store, with small nested helper classes. Each operation takes a
 * parameter object: CreateWebRequest builds an authenticated HttpWebRequest from it, and
 * ProcessRequestWithBody or ProcessRequestWithoutBody sends the request, retries some failure
 * codes and raises the parameter's Success or Failure callback. Large transfers are cut into byte
 * ranges: uploads go through CreateTransferList, DoUpload workers and Transfer, and downloads
 * through DownloadMT and DoDownload, with ranges of one file sharing a single stream. Signature,
 * delta and patch jobs are started by one request and then polled through GetStatus until a final
 * code, an error or an idle timeout. Measured transfer and patch rates are kept as rolling
 * averages in Properties.Settings.Default, which the nested Benchmark class also reads and writes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using Autodesk.Data.Model;
using Autodesk.Data.Model.Response;
using Autodesk.Model.Results;
using Autodesk.Runtime;
using System.ComponentModel;

using System.Text;
using System.Net;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using System.Security.Cryptography;
using System.Diagnostics;
using Properties = OSS_SDK.Properties;

namespace Autodesk.Data
{
    /// <summary>
    /// The Object Storage Service (OSS) provides a simple RESTful API for objects and buckets.
    /// </summary>
    public class OSS
    {

        #region Public static functions

        /// <summary>
        /// Applies a patch to a previous version of an object.  If successful, the patch and previous object are deleted and the new object becomes the official version.
        /// </summary>
        /// <param name="objParameters">The ApplyPatchParameters class configured with the request paramters.</param>
        /// <returns>A result indicating success or failure.</returns>
        public static Result ApplyPatch(ApplyPatchParameter objParameters)
        {
            // Start of the idle window for the polling loop. It is reset whenever the polled
            // status code changes, so TimeoutInSeconds limits the time spent without progress
            // rather than the total time of the job.
            DateTime LastUpdateTime = DateTime.Now;

            // The flag is raised only around the job-submission request and lowered again before
            // polling, so the Progress, Success and Failure calls made from the polling results
            // below run with it cleared.
            objParameters.SupressEvents = true;
            Result objResult = ProcessRequestWithBody(objParameters);
            // A non-200 submission result is returned as is, without polling. Unlike CreateDelta
            // and CreateSignature, this method does not raise Failure on this path.
            if (objResult.Code != (int)HttpStatusCode.OK)
            {
                return objResult;
            }

            objParameters.SupressEvents = false;
            ProgressResult objProgressResult;
            string strURL = "";
            string strDocumentID = "";
            string strToken = objParameters.Token;

            // Two ways to follow the job. With PollUsingAPI the status endpoint is queried by
            // document ID with a bearer token. Otherwise the submission response carries a status
            // URL, which GetStatus(string) fetches without an Authorization header.
            if (objParameters.PollUsingAPI)
            {
                if (String.IsNullOrEmpty(strToken))
                {
                    // When the parameter holds no token yet, the authentication function is called
                    // and its JSON reply is parsed for access_token. That token is reused for
                    // every poll of this job.
                    strToken = JsonConvert.DeserializeObject<AuthenticationResponse>(objParameters.AuthenticationFunction()).access_token;
                }

                // In API mode the submission body is JSON that holds the DocumentID of the
                // server-side job.
                strDocumentID = JsonConvert.DeserializeObject<DocumentIDResult>(objResult.Description).DocumentID;
                objProgressResult = GetStatus(strDocumentID, strToken, ProcessType.ApplyPatch, objParameters.OSSEndpointInfo.CDEEndpoint, objParameters.OSSEndpointInfo.CDEVersion, objParameters.ProxySetting);
            }
            else
            {
                // In URL mode the submission body is itself a serialized Result, and its
                // Description field holds the status URL.
                strURL = JsonConvert.DeserializeObject<Result>(objResult.Description).Description;
                objProgressResult = GetStatus(strURL);
            }

            // LastCode starts at 0, so the first poll inside the loop that returns a nonzero code
            // raises Progress. The status read before the loop never raises Progress by itself.
            long LastCode = 0;
            // The loop runs until the code reaches 5 (the success code for this job type), turns
            // negative (GetStatus turns any exception into -1), or stays unchanged for
            // TimeoutInSeconds. Example: with a 60 s timeout, a 5 s interval and the code stuck at
            // 2, about twelve polls pass before the timeout branch below is taken.
            while (objProgressResult.Code != 5 && objProgressResult.Code >= 0 && DateTime.Now.Subtract(LastUpdateTime).TotalSeconds < objParameters.TimeoutInSeconds)
            {
                // Blocks the calling thread for the whole interval. An interval of 0 polls back to
                // back.
                System.Threading.Thread.Sleep(objParameters.PollIntervalInSeconds * 1000);
                if (objParameters.PollUsingAPI)
                {
                    objProgressResult = GetStatus(strDocumentID, strToken, ProcessType.ApplyPatch, objParameters.OSSEndpointInfo.CDEEndpoint, objParameters.OSSEndpointInfo.CDEVersion, objParameters.ProxySetting);
                }
                else
                {
                    objProgressResult = GetStatus(strURL);
                }
                // Progress fires only when the code changes, and the idle window restarts at the
                // same moment.
                if (LastCode != objProgressResult.Code)
                {
                    objParameters.Progress(new OSSEventArgs(objProgressResult));
                    LastUpdateTime = DateTime.Now;
                }
                LastCode = objProgressResult.Code;
            }

            // Outcome mapping: 5 raises Success, a negative code raises Failure with the
            // description from the server or the exception, and anything else is treated as a
            // timeout. The same ProgressResult is returned in all three cases.
            if (objProgressResult.Code == 5)
            {
                objParameters.Success(new OSSEventArgs(objProgressResult));
            }
            else if (objProgressResult.Code < 0)
            {
                objParameters.Failure(new OSSEventArgs(objProgressResult));
            }
            else
            {
                // A timeout is rewritten as -1 so that callers can test Code < 0 for every kind of
                // failure.
                objProgressResult.Code = -1;
                objProgressResult.Description = "Timeout.";
                objParameters.Failure(new OSSEventArgs(objProgressResult));
            }
            return objProgressResult;


        }

        /// <summary>
        /// Runs ApplyPatch on a Task.Factory thread. The Thread.Sleep calls in its polling loop
        /// keep that thread busy for the whole job.
        /// </summary>
        public static Task<Result> ApplyPatchAsync(ApplyPatchParameter objParam)
        {
            Task<Result> T = Task<Result>.Factory.StartNew(() => { return ApplyPatch(objParam); });
            T.ConfigureAwait(false);
            return T;
        }


        /// <summary>
        /// Creates a copy of a previously uploaded object.
        /// </summary>
        /// <param name="objParam">The ApplyPatchParameters class configured with the request paramters.</param>
        /// <returns>A result indicating success or failure.</returns>
        public static Result CopyObject(CopyObjectParameter objParam)
        {
            // No body is sent. Validation, retry and the callbacks come from
            // ProcessRequestWithoutBody.
            return Autodesk.Data.OSS.ProcessRequestWithoutBody(objParam);
        }

        public static Task<Result> CopyObjectAsync(CopyObjectParameter objParam)
        {
            Task<Result> T = Task<Result>.Factory.StartNew(() => { return CopyObject(objParam); });
            T.ConfigureAwait(false);
            return T;
        }

        /// <summary>
        /// Creates a new storage "bucket".  A bucket is necessary to store objects in the Object Storage Service.  
        /// </summary>
        /// <param name="objParam">The CreateBucketParameters class configured with the request paramters.</param>
        /// <returns>A result indicating success or failure.</returns>
        public static CreateBucketResult CreateBucket(CreateBucketParameter objParam)
        {
            // The raw Result is passed to the CreateBucketResult constructor, which turns the
            // response text into the typed result.
            return new CreateBucketResult(Autodesk.Data.OSS.ProcessRequestWithBody(objParam));
        }

        public static Task<CreateBucketResult> CreateBucketAsync(CreateBucketParameter objParam)
        {
            Task<CreateBucketResult> T = Task<CreateBucketResult>.Factory.StartNew(() => { return CreateBucket(objParam); });
            T.ConfigureAwait(false);
            return T;

        }

        /// <summary>
        /// Creates a delta between two versions of an object.
        /// </summary>
        /// <param name="objParameters">The CreateDeltaParameters class configured with the request paramters.</param>
        /// <returns>A result indicating success or failure.</returns>
        public static Result CreateDelta(CreateDeltaParameter objParameters)
        {
            //Call with CDE support
            DateTime LastUpdateTime = DateTime.Now;

            // Same submit-then-poll flow as ApplyPatch. Here a failed submission also raises
            // Failure before it returns.
            objParameters.SupressEvents = true;
            Result objResult = ProcessRequestWithBody(objParameters);
            if (objResult.Code != (int)HttpStatusCode.OK)
            {
                objParameters.Failure(new OSSEventArgs(objResult));
                return objResult;
            }
            objParameters.SupressEvents = false;
            ProgressResult objProgressResult;
            string strURL = "";
            string strDocumentID = "";
            string strToken = objParameters.Token;

            if (objParameters.PollUsingAPI)
            {
                if (String.IsNullOrEmpty(strToken))
                {
                    strToken = JsonConvert.DeserializeObject<AuthenticationResponse>(objParameters.AuthenticationFunction()).access_token;
                }

                strDocumentID = JsonConvert.DeserializeObject<DocumentIDResult>(objResult.Description).DocumentID;
                objProgressResult = GetStatus(strDocumentID, strToken, ProcessType.CreateDelta, objParameters.OSSEndpointInfo.CDEEndpoint, objParameters.OSSEndpointInfo.CDEVersion, objParameters.ProxySetting);
            }
            else
            {
                strURL = JsonConvert.DeserializeObject<Result>(objResult.Description).Description;
                objProgressResult = GetStatus(strURL);
            }

            long LastCode = 0;
            // For delta jobs the final success code is 7, not 5. The same value must be kept in
            // the check below so that success is reported.
            while (objProgressResult.Code != 7 && objProgressResult.Code >= 0 && DateTime.Now.Subtract(LastUpdateTime).TotalSeconds < objParameters.TimeoutInSeconds)
            {
                System.Threading.Thread.Sleep(objParameters.PollIntervalInSeconds * 1000);
                if (objParameters.PollUsingAPI)
                {
                    objProgressResult = GetStatus(strDocumentID, strToken, ProcessType.CreateDelta, objParameters.OSSEndpointInfo.CDEEndpoint, objParameters.OSSEndpointInfo.CDEVersion, objParameters.ProxySetting);
                }
                else
                {
                    objProgressResult = GetStatus(strURL);
                }

                if (LastCode != objProgressResult.Code)
                {
                    objParameters.Progress(new OSSEventArgs(objProgressResult));
                    LastUpdateTime = DateTime.Now;
                }
                LastCode = objProgressResult.Code;
            }

            if (objProgressResult.Code == 7)
            {
                objParameters.Success(new OSSEventArgs(objProgressResult));
            }
            else if (objProgressResult.Code < 0)
            {
                objParameters.Failure(new OSSEventArgs(objProgressResult));
            }
            else
            {
                objProgressResult.Code = -1;
                objProgressResult.Description = "Timeout.";
                objParameters.Failure(new OSSEventArgs(objProgressResult));
            }
            return objProgressResult;
        }

        public static Task<Result> CreateDeltaAsync(CreateDeltaParameter objParam)
        {
            Task<Result> T = Task<Result>.Factory.StartNew(() => { return CreateDelta(objParam); });
            T.ConfigureAwait(false);
            return T;
        }

        /// <summary>
        /// Creates a cryptographic signature for an object.
        /// </summary>
        /// <param name="objParameters">The CreateSignatureParameters class configured with the request paramters.</param>
        /// <returns>A result indicating success or failure.</returns>
        public static Result CreateSignature(CreateSignatureParameter objParameters)
        {
            //Call with CDE support
            DateTime LastUpdateTime = DateTime.Now;

            // LastCode is declared before the request, but it is first compared inside the polling
            // loop, so the behaviour matches the other polled jobs.
            objParameters.SupressEvents = true;
            long LastCode = 0;


            Result objResult = ProcessRequestWithBody(objParameters);
            if (objResult.Code != (int)HttpStatusCode.OK)
            {
                objParameters.Failure(new OSSEventArgs(objResult));
                return objResult;
            }
            objParameters.SupressEvents = false;
            ProgressResult objProgressResult;
            string strURL = "";
            string strDocumentID = "";
            string strToken = objParameters.Token;

            if (objParameters.PollUsingAPI)
            {
                if (String.IsNullOrEmpty(strToken))
                {
                    strToken = JsonConvert.DeserializeObject<AuthenticationResponse>(objParameters.AuthenticationFunction()).access_token;
                }

                strDocumentID = JsonConvert.DeserializeObject<DocumentIDResult>(objResult.Description).DocumentID;
                objProgressResult = GetStatus(strDocumentID, strToken, ProcessType.CreateSignature, objParameters.OSSEndpointInfo.CDEEndpoint, objParameters.OSSEndpointInfo.CDEVersion, objParameters.ProxySetting);
            }
            else
            {
                strURL = JsonConvert.DeserializeObject<Result>(objResult.Description).Description;
                objProgressResult = GetStatus(strURL);
            }

            // Signature jobs finish on code 5, like ApplyPatch. The idle timeout resets on each
            // code change, as the comment below describes.
            while (objProgressResult.Code != 5 && objProgressResult.Code >= 0 && DateTime.Now.Subtract(LastUpdateTime).TotalSeconds < objParameters.TimeoutInSeconds)
            {
                System.Threading.Thread.Sleep(objParameters.PollIntervalInSeconds * 1000);
                if (objParameters.PollUsingAPI)
                {
                    objProgressResult = GetStatus(strDocumentID, strToken, ProcessType.CreateSignature, objParameters.OSSEndpointInfo.CDEEndpoint, objParameters.OSSEndpointInfo.CDEVersion, objParameters.ProxySetting);
                }
                else
                {
                    objProgressResult = GetStatus(strURL);
                }

                //Trip new event for each new response code, but not if polling overruns the timeout (happens when a single status request gets hung for extended time)
                if (LastCode != objProgressResult.Code)
                {
                    objParameters.Progress(new OSSEventArgs(objProgressResult));
                    LastUpdateTime = DateTime.Now;
                }
                LastCode = objProgressResult.Code;
            }

            if (objProgressResult.Code == 5)
            {
                objParameters.Success(new OSSEventArgs(objProgressResult));
            }
            else if (objProgressResult.Code < 0)
            {
                objParameters.Failure(new OSSEventArgs(objProgressResult));
            }
            else
            {
                objProgressResult.Code = -1;
                objProgressResult.Description = "Timeout.";
                objParameters.Failure(new OSSEventArgs(objProgressResult));
            }
            return objProgressResult;
        }




        public static Task<Result> CreateSignatureAsync(CreateSignatureParameter objParam)
        {
            Task<Result> T = Task<Result>.Factory.StartNew(() => { return CreateSignature(objParam); });
            T.ConfigureAwait(false);
            return T;
        }

        /// <summary>
        /// Creates a signed URL that can be shared with 3rd parties to allow access to an object without requiring a session token.
        /// </summary>
        /// <param name="objParam">The CreateSignedURLParameters class configured with the request paramters.</param>
        /// <returns>A result indicating success or failure.</returns>
        public static CreateSignedResourceResponse CreateSignedResource(CreateSignedResourceParameter objParam)
        {
            Result objResult;
            CreateSignedResourceResponse objCreateSignedResourceResponse = new CreateSignedResourceResponse();
            // The object key is checked locally before any request. On a bad key the 400 Result
            // goes only to the Failure callback. The method then returns the default
            // CreateSignedResourceResponse built above, which does not hold that code.
            if (!CommonFunctions.isValidObjectName(objParam.ObjectKey))
            {
                objResult = new Result();
                objResult.Code = (int)HttpStatusCode.BadRequest;
                objResult.Description = "Invalid OSS object name.  OSS objects must be between 3 and 1024 characters.";
                objParam.Failure(new OSSEventArgs(objResult));

            }
            else
            {
                // On a valid key, the response is built from the POST result, and its constructor
                // reads the signed URL from the response text.
                objResult = Autodesk.Data.OSS.ProcessRequestWithBody(objParam);
                objCreateSignedResourceResponse = new CreateSignedResourceResponse(objResult);
            }
            return objCreateSignedResourceResponse;
        }

        public static Task<Result> CreateSignedResourceAsync(CreateSignedResourceParameter objParam)
        {
            Task<Result> T = Task<Result>.Factory.StartNew(() => { return CreateSignedResource(objParam); });
            T.ConfigureAwait(false);
            return T;
        }

        /// <summary>
        /// Deletes an empty bucket.  Buckets with contents are not allowed to be deleted.
        /// </summary>
        /// <param name="objParam">The DeleteBucketParameters class configured with the request paramters.</param>
        /// <returns>A result indicating success or failure.</returns>
        public static DeleteBucketResult DeleteBucket(DeleteBucketParameter objParam)
        {
            // The bucket name is checked inside ProcessRequestWithoutBody. The server decides
            // whether the bucket is empty.
            return new DeleteBucketResult(Autodesk.Data.OSS.ProcessRequestWithoutBody(objParam));
        }

        public static Task<DeleteBucketResult> DeleteBucketAsync(DeleteBucketParameter objParam)
        {
            Task<DeleteBucketResult> T = Task<DeleteBucketResult>.Factory.StartNew(() => { return DeleteBucket(objParam); });
            T.ConfigureAwait(false);
            return T;
        }
        /// <summary>
        /// Deletes an object.
        /// </summary>
        /// <param name="objParam">The DeleteObjectParameters class configured with the request paramters.</param>
        /// <returns>A result indicating success or failure.</returns>
        public static Result DeleteObject(DeleteObjectParameter objParam)
        {
            Result objResult;

            // A bad object key yields a 400 result and a Failure callback, and no request is sent.
            if (!CommonFunctions.isValidObjectName(objParam.ObjectKey))
            {
                objResult = new Result();
                objResult.Code = (int)HttpStatusCode.BadRequest;
                objResult.Description = "Invalid OSS object name.  OSS objects must be between 3 and 1024 characters.";
                objParam.Failure(new OSSEventArgs(objResult));

            }
            else
            {
                objResult = Autodesk.Data.OSS.ProcessRequestWithoutBody(objParam);
            }
            return objResult;
        }

        public static Task<Result> DeleteObjectAsync(DeleteObjectParameter objParam)
        {
            Task<Result> T = Task<Result>.Factory.StartNew(() => { return DeleteObject(objParam); });
            T.ConfigureAwait(false);
            return T;
        }

        /// <summary>
        /// Deletes the signature and a patch unneeded for delta based uploads.
        /// </summary>
        /// <param name="objParam">The DeleteSignatureAndPatchParameters class configured with the request paramters.</param>
        /// <returns>A result indicating success or failure.</returns>
        public static Result DeleteSignatureAndPatch(DeleteSignatureAndPatchParameter objParam)
        {
            // Request without a body. It retries like the other helpers that use
            // ProcessRequestWithoutBody.
            return Autodesk.Data.OSS.ProcessRequestWithoutBody(objParam);
        }

        public static Task<Result> DeleteSignatureAndPatchAsync(DeleteSignatureAndPatchParameter objParam)
        {
            Task<Result> T = Task<Result>.Factory.StartNew(() => { return DeleteSignatureAndPatch(objParam); });
            T.ConfigureAwait(false);
            return T;
        }

        /// <summary>
        /// Does a basic file download.  Logged in version when using user accounts, anonymous version when using app accounts.  Will fail if Authentication is not correct.
        /// </summary>
        /// <param name="FilePath">The full path to save the file to after download.  Extension should be included at the end of the file path.</param>
        /// <param name="ObjectKey">The name of the object to download.  (i.e. filename.filetype)  This name must exactly match the name of the object in OSS</param>
        /// <param name="BucketKey">The exact name of the bucket in OSS.  View applications already created to retrieve a bucket name.</param>
        /// <returns></returns>
        public static Result Download(string Key, string SecretKey, string FilePath, string ObjectKey, string BucketKey)
        {

            // Blocking wrapper: reading T.Result waits until DownloadAsync's continuation has
            // closed the file, so the file is complete and released when this returns.
            Task<Result> T = DownloadAsync(Key, SecretKey, FilePath, ObjectKey, BucketKey);
            T.ConfigureAwait(false);
            return T.Result;

        }

        public static Task<Result> DownloadAsync(string Key, string SecretKey, string FilePath, string ObjectKey, string BucketKey)
        {
            // Builds a one-object download job for the multi-range downloader. The chunk size
            // 4194304 is 4 × 1024 × 1024 bytes, so each range request asks for at most 4 MiB.
            DownloadParameter objDownloadParameters = new DownloadParameter();
            objDownloadParameters.BucketName = BucketKey;
            objDownloadParameters.ObjectKey = new string[] { ObjectKey };
            objDownloadParameters.ChunkSize = 4194304;
            // Each call of this function authenticates again with the key pair. DownloadMT calls
            // it once at the start and reuses the result for all ranges, calling it again only
            // after a 401.
            objDownloadParameters.AuthenticationFunction = () => { return Utilities.DefaultAuthenticate(Key, SecretKey); };
            FileInfo objFileInfo = new FileInfo(FilePath);
            // FileMode.Create truncates an existing file. DoDownload writes each range at its own
            // offset, so the file fills out of order. The stream is write-only, so DownloadMT's
            // SHA1 check skips it because CanRead is false.
            objDownloadParameters.IOStreamArray = new Stream[] { objFileInfo.Open(FileMode.Create, FileAccess.Write, FileShare.ReadWrite) };


            Task<Result> T = DownloadMTAsync(objDownloadParameters);
            T.ConfigureAwait(false);
            // The continuation closes the file after DownloadMT has ended, on success or failure,
            // and then passes its result through.
            return T.ContinueWith((Task<Result> objTask) => { objDownloadParameters.IOStreamArray[0].Close(); return objTask.Result; });
        }

        /// <summary>
        /// Downloads a previously uploaded object using the OSS delta system.  The delta/signature/patch process must be in place for this method to work.
        /// </summary>
        /// <param name="objDownloadRelatedParam">A DownloadRelatedParameters class describing the delta download.</param>
        /// <returns>A synchronous result.</returns>
        public static Result DownloadRelated(DownloadRelatedParameter objDownloadRelatedParam)
        {
            // Rebuilds the current server version of an object from a local older copy plus a
            // patch the server already holds. The object's deltas list must contain the SHA1 of
            // that local copy.
            Result objResult = new Result();
            try
            {

                // Built with LoadPreviousValues set, so the stored local and CDE rates are read
                // from the settings into this instance.
                Benchmark objBenchmark = new Benchmark(true, objDownloadRelatedParam.OSSEndpointInfo);

                // Becomes true only when one of the object's deltas has a sha1 equal to the SHA1
                // of the local original file.
                bool self_signed = false;


                //originalPath to sha1
                string originalPathSHA1 = CommonFunctions.GetFileSHA1(objDownloadRelatedParam.OriginalFilePath);

                //Get the object info
                Task<GetObjectInfoResult> objGetObjectInfoAsync_result = GetObjectInfoAsync(new GetObjectInfoParameter()
                {
                    AuthenticationFunction = objDownloadRelatedParam.AuthenticationFunction,
                    OSSHeaders = objDownloadRelatedParam.OSSHeaders,
                    BucketName = objDownloadRelatedParam.BucketName,
                    ObjectKey = objDownloadRelatedParam.ObjectKey,
                    OSSEndpointInfo = objDownloadRelatedParam.OSSEndpointInfo
                });

                //check if file have the right delta;
                if (objGetObjectInfoAsync_result.Result.Code == (int)HttpStatusCode.OK)
                {
                    // A failed info request and an object without deltas are both treated as "no
                    // matching delta" below. GetObjectInfoAsync(...).Result blocks until the info
                    // request is done.
                    if (objGetObjectInfoAsync_result.Result.Object.deltas != null)
                    {
                        foreach (var delta_i in objGetObjectInfoAsync_result.Result.Object.deltas)
                        {
                            if (delta_i.sha1 == originalPathSHA1)
                            {
                                self_signed = true;
                            }
                        }
                    }
                }


                // With no matching delta, the method returns 400 before anything is downloaded or
                // written.
                if (!self_signed)
                {
                    objResult.Code = (int)HttpStatusCode.BadRequest;
                    objResult.Description = "Delta not found for specified file.";
                    return objResult;
                }

                //Generate delta
                DownloadPatchParameter objDownloadPatchParameters = new DownloadPatchParameter();
                // The patch request is keyed by two hashes. SourceHash is the SHA1 of the local
                // original, and TargetHash is the SHA1 the server reports for the current object.
                objDownloadPatchParameters.AuthenticationFunction = objDownloadRelatedParam.AuthenticationFunction;
                objDownloadPatchParameters.BucketName = objDownloadRelatedParam.BucketName;
                objDownloadPatchParameters.OSSEndpointInfo = objDownloadRelatedParam.OSSEndpointInfo;
                // Copies the caller's extra headers into the patch parameter's own header
                // dictionary, so those headers go with the patch download too.
                CommonFunctions.AppendDictionary(objDownloadPatchParameters.OSSHeaders, objDownloadRelatedParam.OSSHeaders);
                objDownloadPatchParameters.SourceHash = originalPathSHA1;
                objDownloadPatchParameters.TargetHash = objGetObjectInfoAsync_result.Result.Object.sha1;
                objDownloadPatchParameters.ObjectKey = new string[] { objDownloadRelatedParam.ObjectKey };

                FileStream objStream;
                // The patch goes to a new temporary file. ReadWrite sharing lets other handles
                // open the file while this stream is still open.
                objStream = new FileStream(Path.GetTempFileName(), FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite);
                objDownloadPatchParameters.IOStreamArray = new Stream[] { objStream };
                //Download patch
                Download(objDownloadPatchParameters);
                // The stream is closed before the patch is applied, so Wrapper.ApplyPatch reads a
                // complete, flushed file. Name stays valid after Close.
                objStream.Close();
                string strPatchFile = objStream.Name;

                //Apply patch
                string TempFile = "";
                Stopwatch objStopwatch = new Stopwatch();
                objStopwatch.Start();
                // Wrapper.ApplyPatch writes the rebuilt file to OutputFilePath. When it fails, the
                // text it left in TempFile is added to the error description.
                if (Wrapper.ApplyPatch(objDownloadRelatedParam.OriginalFilePath, strPatchFile, objDownloadRelatedParam.OutputFilePath, ref TempFile))
                {
                    objResult.Code = (int)HttpStatusCode.OK;
                    objStopwatch.Stop();
                    long lngFileTransferTime = objStopwatch.ElapsedMilliseconds;
                    // The rate is output bytes per millisecond of patch time. Example: a
                    // 10,000,000-byte output built in 2,000 ms gives 5,000.
                    double dblApplyPatchRate = (new FileInfo(objDownloadRelatedParam.OutputFilePath).Length + 0.0) / Convert.ToDouble(lngFileTransferTime);
                    if (Properties.Settings.Default.LocalApplyPatchRate != 0)
                    {
                        // A stored value of 0 means no sample yet, so the first sample is stored
                        // directly. After that the code keeps an exponential average that weights
                        // the new sample 1/10. Example: old 4,000 and new 5,000 give (36,000 +
                        // 5,000) / 10 = 4,100.
                        Properties.Settings.Default.LocalApplyPatchRate = (Properties.Settings.Default.LocalApplyPatchRate * 9 + dblApplyPatchRate) / 10;
                    }
                    else
                    {
                        Properties.Settings.Default.LocalApplyPatchRate = dblApplyPatchRate;
                    }
                    Properties.Settings.Default.Save();
                }
                else
                {
                    objStopwatch.Stop();
                    objResult.Code = (int)HttpStatusCode.BadRequest;
                    objResult.Description = "Apply patch failed:  " + TempFile;
                }
            }
            catch (Exception ex)
            {
                // Every exception, including failures raised inside the nested calls, ends as a
                // 400 carrying the exception message.
                objResult.Code = (int)HttpStatusCode.BadRequest;
                objResult.Description = ex.Message;
            }
            return objResult;
        }

        public static Task<Result> DownloadRelatedAsync(DownloadRelatedParameter objDownloadRelatedParam)
        {
            Task<Result> T = Task.Factory.StartNew<Result>(() => { return DownloadRelated(objDownloadRelatedParam); });
            T.ConfigureAwait(false);
            return T;
        }

        /// <summary>
        /// Downloads an object in a single request and waits for the download to finish.
        /// </summary>
        /// <param name="objParam">A DownloadParameter class describing the download.</param>
        /// <returns>A result indicating success or failure.</returns>
        public static Result Download(DownloadParameter objParam)
        {
            // Blocking wrapper over the single-request DownloadAsync. Wait and Result hold the
            // calling thread until the whole body has been written.
            Task<Result> T = DownloadAsync(objParam);
            T.ConfigureAwait(false);
            T.Wait();
            return T.Result;
        }

        /// <summary>
        /// Downloads ObjectKey[0] in a single GET and copies the body to IOStreamArray[0] in order,
        /// while reporting progress. With VerifyDownload set, it hashes the bytes and compares the
        /// hash with the SHA1 the server reports. Afterwards it updates the local download rate.
        /// </summary>
        public static async Task<Result> DownloadAsync(DownloadParameter objDownloadParameter)
        {
            Result objResult = new Result();
            string RequestText = "";
            string ResponseText = "";
            long TotalBytesTransferred = 0;

            Stopwatch objStopwatch = new Stopwatch();
            objStopwatch.Start();

            // Returns early with a 400 and a Failure callback. Neither the request nor the rate
            // update runs on this path.
            if (!CommonFunctions.isValidObjectName(objDownloadParameter.BucketName))
            {
                objResult.Code = (int)HttpStatusCode.BadRequest;
                objResult.Description = "Invalid OSS bucket name.  OSS buckets can only contain lowercase letters, numbers, periods, underscores, and hyphens.";
                objDownloadParameter.Failure(new OSSEventArgs(objResult));
                return objResult;
            }
            // Only the first key in ObjectKey is checked and downloaded by this method.
            if (!CommonFunctions.isValidObjectName(objDownloadParameter.ObjectKey[0]))
            {
                objResult.Code = (int)HttpStatusCode.BadRequest;
                objResult.Description = "Invalid OSS object name.  OSS objects must be between 3 and 1024 characters.";
                objDownloadParameter.Failure(new OSSEventArgs(objResult));
                return objResult;
            }

            try
            {
                HttpWebRequest objRequest = CreateWebRequest(objDownloadParameter);
                // In CDN mode the bearer token, which CreateWebRequest has already filled in, is
                // also sent in x-ads-authorization. A fresh CookieContainer lets cookies from the
                // response be kept for this request.
                if (objDownloadParameter.UseCDN)
                {
                    objRequest.Headers.Set("x-ads-authorization", objDownloadParameter.Token);
                    objRequest.CookieContainer = new CookieContainer();
                }
                // The request text is kept only so that the error handlers below can append it to
                // LogFilePath.
                RequestText = OSS_SDK.HttpExtensions.GetHttpWebRequestText(objRequest).Description;
                objRequest.Timeout = objDownloadParameter.ConnectionTimeoutInMs;
                Task<WebResponse> GetResponse = objRequest.GetResponseAsync();
                // Polls every 250 ms until the response headers arrive. This blocks the thread
                // inside the async method and does not check for cancellation.
                while (!GetResponse.Wait(250))
                {
                }

                using (HttpWebResponse objResponse = (HttpWebResponse)GetResponse.Result)
                {
                    objResult.Code = (int)objResponse.StatusCode;
                    // HttpWebResponse gives -1 when Content-Length is missing. That value then
                    // becomes the progress total and goes into the rate calculation.
                    TotalBytesTransferred = objResponse.ContentLength;
                    long BytesDownloaded = 0;
                    using (Stream objStream = objResponse.GetResponseStream())
                    {
                        // The read buffer is ChunkSize bytes, and each ReadAsync may return fewer
                        // bytes. The loop ends when a read returns 0.
                        byte[] Bytes = new byte[objDownloadParameter.ChunkSize];
                        // The hash object is created only when verification is requested. Every
                        // later use is guarded by the same flag.
                        SHA1 objSHA1 = null;
                        if (objDownloadParameter.VerifyDownload)
                        {
                            objSHA1 = SHA1.Create();
                        }

                        //Copy the response into the output stream chunk by chunk
                        int numRead;
                        while ((numRead = await objStream.ReadAsync(Bytes, 0, Bytes.Length).ConfigureAwait(false)) != 0)
                        {
                            BytesDownloaded += numRead;
                            await objDownloadParameter.IOStreamArray[0].WriteAsync(Bytes, 0, numRead).ConfigureAwait(false);
                            // Flushes after every chunk. Progress reports cumulative bytes against
                            // the Content-Length total, with a completed-file count of 0.
                            objDownloadParameter.IOStreamArray[0].Flush();
                            objDownloadParameter.Progress(new OSSProgressEventArgs(BytesDownloaded, TotalBytesTransferred, BytesDownloaded, 0, objDownloadParameter.ProgressInfo));
                            if (objDownloadParameter.VerifyDownload)
                            {
                                // Feeds exactly the bytes just written into the running SHA1.
                                // Passing the same buffer as the output only copies the bytes back
                                // onto themselves.
                                objSHA1.TransformBlock(Bytes, 0, numRead, Bytes, 0);
                            }
                        }

                        if (objDownloadParameter.VerifyDownload)
                        {
                            // A zero-length final block finishes the hash, and only then can Hash
                            // be read.
                            objSHA1.TransformFinalBlock(Bytes, 0, 0);
                            StringBuilder objHash = new StringBuilder();
                            foreach (byte HashByte in objSHA1.Hash)
                            {
                                // Each byte becomes two uppercase hex digits. Example: 0x0A, 0xFF
                                // gives "0AFF". The comparison below ignores case, so this matches
                                // lowercase server hashes too.
                                objHash.Append(string.Format("{0:X2}", HashByte));
                            }
                            string strSHA1 = objHash.ToString();

                            // Object info is read after the body has arrived. SupressEvents is set
                            // on this parameter, and the token is passed on so that
                            // CreateWebRequest does not have to authenticate again.
                            GetObjectInfoResult objGetObjectInfoResult = GetObjectInfo(new GetObjectInfoParameter()
                            {
                                AuthenticationFunction = objDownloadParameter.AuthenticationFunction,
                                BucketName = objDownloadParameter.BucketName,
                                ObjectKey = objDownloadParameter.ObjectKey[0],
                                OSSHeaders = objDownloadParameter.OSSHeaders,
                                ProxySetting = objDownloadParameter.ProxySetting,
                                SupressEvents = true,
                                Token = objDownloadParameter.Token
                            });
                            // On a failed info request or a hash mismatch the method returns 400
                            // right away. That early return skips Success and also skips the rate
                            // update at the end.
                            if (!(objGetObjectInfoResult.Code == (int)HttpStatusCode.OK && String.Equals(objGetObjectInfoResult.Object.sha1, strSHA1, StringComparison.OrdinalIgnoreCase)))
                            {
                                objResult.Code = (int)HttpStatusCode.BadRequest;
                                objResult.Description = "File was downloaded but SHA1 could not be verified.";
                                return objResult;
                            }
                        }
                    }
                }
                objDownloadParameter.Success(new OSSEventArgs(objResult));
            }
            catch (WebException ex)
            {
                // HandleWebException turns the exception into a Result. Request and response text
                // are logged only when LogFilePath is set.
                objResult = HTTPErrorMessages.HandleWebException(ex);
                objDownloadParameter.Failure(new OSSEventArgs(objResult));
                if (!String.IsNullOrEmpty(objDownloadParameter.LogFilePath))
                {
                    ResponseText = OSS_SDK.HttpExtensions.GetHttpWebResponseText((HttpWebResponse)ex.Response).Description;
                    File.AppendAllText(objDownloadParameter.LogFilePath, RequestText);
                    File.AppendAllText(objDownloadParameter.LogFilePath, ResponseText);
                }
            }
            catch (AggregateException ex)
            {
                // Exceptions thrown through Task.Result or Wait arrive wrapped in an
                // AggregateException, so the inner exception is tested by its type name and
                // handled like a direct WebException.
                if (ex.InnerException.GetType().Name == "WebException")
                {
                    objResult = HTTPErrorMessages.HandleWebException((WebException)ex.InnerException);
                    objDownloadParameter.Failure(new OSSEventArgs(objResult));
                    if (!String.IsNullOrEmpty(objDownloadParameter.LogFilePath))
                    {
                        ResponseText = OSS_SDK.HttpExtensions.GetHttpWebResponseText((HttpWebResponse)((WebException)ex.InnerException).Response).Description;
                        File.AppendAllText(objDownloadParameter.LogFilePath, RequestText);
                        File.AppendAllText(objDownloadParameter.LogFilePath, ResponseText);
                    }
                }
                else
                {
                    // Any other inner failure becomes code -1 with the inner message.
                    objResult.Code = -1;
                    objResult.Description = (ex.InnerException.Message);
                    objDownloadParameter.Failure(new OSSEventArgs(objResult));
                }
            }
            catch (Exception ex)
            {
                // Unlike the other handlers, this one adds the stack trace to the description.
                objResult.Code = (int)HttpStatusCode.BadRequest;
                objResult.Description = ex.Message + " " + ex.StackTrace;
                objDownloadParameter.Failure(new OSSEventArgs(objResult));
            }

            objStopwatch.Stop();
            // Elapsed seconds, used for a bytes-per-second rate. This code also runs after a
            // failure, using whatever TotalBytesTransferred holds.
            double dblFileTransferTime = 0 + (objStopwatch.ElapsedMilliseconds / 1000.0);
            // 0 means no sample yet, so the first measurement is stored as is. After that, a
            // rolling average over LocalBenchmarkWindow samples is kept, rounded to 2 decimals.
            // Example: window 10, old 1,000, new 2,000 gives (9,000 + 2,000) / 10 = 1,100.
            if (Properties.Settings.Default.LocalDownloadRate == 0)
            {
                Properties.Settings.Default.LocalDownloadRate = 0 + TotalBytesTransferred / dblFileTransferTime;
            }
            else
            {
                //Calculate rolling average
                int BenchmarkWindow = Properties.Settings.Default.LocalBenchmarkWindow;
                Properties.Settings.Default.LocalDownloadRate = Math.Round((Properties.Settings.Default.LocalDownloadRate * (BenchmarkWindow - 1) + TotalBytesTransferred / dblFileTransferTime) / BenchmarkWindow, 2);
            }
            Properties.Settings.Default.Save();
            return objResult;
        }

        /// <summary>
        /// Runs the multi-range downloader on a Task.Factory thread. DownloadMT blocks on WhenAny
        /// while it schedules the ranges.
        /// </summary>
        public static Task<Result> DownloadMTAsync(DownloadParameter objParam)
        {
            Task<Result> T = Task<Result>.Factory.StartNew(() => { return DownloadMT(objParam); });
            T.ConfigureAwait(false);
            return T;
        }

        /// <summary>
        /// Downloads one or more objects by splitting them into byte ranges that are fetched on several threads.
        /// </summary>
        /// <param name="objDownloadParameter">A DownloadParameter class describing the download.</param>
        /// <returns>A result indicating success or failure.</returns>
        public static Result DownloadMT(DownloadParameter objDownloadParameter)
        {
            // Downloads one or more objects. Each object is cut into inclusive byte ranges, at
            // most ThreadCount ranges run at a time through DoDownload, and failed ranges are
            // retried or abandoned depending on their HTTP code. The hashes can be checked at the
            // end. IOStreamArray[i] receives object i.
            Result objResult = new Result();

            Stopwatch objStopwatch = new Stopwatch();
            objStopwatch.Start();
            long lngTotalSize = 0;

            try
            {
                // Holds the server SHA1 for each object, filled in wherever the object info is
                // fetched below. The verification step compares against these values.
                string[] strObjectSHA1 = new string[objDownloadParameter.ObjectKey.Length];
                // ObjectSize is replaced by a zero-filled array with one slot per key. Each slot
                // is filled from the object info fetched in the loop below.
                objDownloadParameter.ObjectSize = new long[objDownloadParameter.ObjectKey.Length];
                long lngBytesDownloaded = 0;
                long lngObjectSize = 0;
                // Authenticates once. Every range's AuthenticationFunction returns this captured
                // variable, so a new value stored in it after a 401 is seen by all range closures.
                string AuthenticationFunctionResult = objDownloadParameter.AuthenticationFunction();
                List<DownloadRangeParameter> lstDownloadRangeParameters = new List<DownloadRangeParameter>();
                // One token source for the whole download. It is cancelled when the download gives
                // up, and every range parameter carries its token.
                CancellationTokenSource objCancellationTokenSource = new CancellationTokenSource();
                CancellationToken objCancellationToken = objCancellationTokenSource.Token;

                //Break each object into byte ranges
                for (int i = 0; i < objDownloadParameter.ObjectKey.Length; i++)
                {
                    string strObjectKey = objDownloadParameter.ObjectKey[i];
                    // Uses a size from the caller only when it is nonzero and no verification is
                    // needed. Otherwise the object info supplies the size and the SHA1.
                    if (objDownloadParameter.ObjectSize != null && objDownloadParameter.ObjectSize.Length >= i && objDownloadParameter.ObjectSize[i] != 0 && !objDownloadParameter.VerifyDownload)
                    {
                        lngObjectSize = objDownloadParameter.ObjectSize[i];
                    }
                    else
                    {
                        GetObjectInfoResult objGetObjectInfoResult = GetObjectInfo(new GetObjectInfoParameter()
                        {
                            AuthenticationFunction = objDownloadParameter.AuthenticationFunction,
                            BucketName = objDownloadParameter.BucketName,
                            ObjectKey = strObjectKey,
                            OSSEndpointInfo = objDownloadParameter.OSSEndpointInfo,
                            OSSHeaders = objDownloadParameter.OSSHeaders,
                            ConnectionTimeoutInMs = objDownloadParameter.ConnectionTimeoutInMs
                        });
                        // Any failed info request ends the whole download with that code, before
                        // any range has started.
                        if (objGetObjectInfoResult.Code != (int)HttpStatusCode.OK)
                        {
                            objResult.Code = objGetObjectInfoResult.Code;
                            objResult.Description = objGetObjectInfoResult.Description;
                            return objResult;
                        }
                        lngObjectSize = objGetObjectInfoResult.Object.size;
                        strObjectSHA1[i] = objGetObjectInfoResult.Object.sha1;
                        objDownloadParameter.ObjectSize[i] = objGetObjectInfoResult.Object.size;
                    }
                    // The total over all objects is used for progress and for the rate update at
                    // the end.
                    lngTotalSize += lngObjectSize;

                    // An empty SignedURL array is swapped for one slot per object. A null array
                    // here would throw and be reported through the general catch.
                    if (objDownloadParameter.SignedURL.Length == 0)
                    {
                        objDownloadParameter.SignedURL = new string[objDownloadParameter.ObjectKey.Length];
                    }
                    // A signed URL is created only when signed-URL download is on and the slot is
                    // still empty. All ranges share the array, so every range of this object uses
                    // the same URL.
                    if (objDownloadParameter.DownloadUsingSignedURL && String.IsNullOrEmpty(objDownloadParameter.SignedURL[i]))
                    {
                        CreateSignedResourceResponse objSignedResource = CreateSignedResource(new CreateSignedResourceParameter()
                        {
                            BucketName = objDownloadParameter.BucketName,
                            ObjectKey = objDownloadParameter.ObjectKey[i],
                            AuthenticationFunction = objDownloadParameter.AuthenticationFunction,
                            OSSEndpointInfo = objDownloadParameter.OSSEndpointInfo
                        });
                        objDownloadParameter.SignedURL[i] = objSignedResource.SignedUrl;
                    }

                    DownloadRangeParameter objRange;
                    long lngStartPosition = 0;
                    // Full chunks with inclusive ends, as HTTP Range headers expect. Example: a
                    // 10,485,760-byte object with 4 MiB chunks gives 0–4194303 and 4194304–8388607
                    // here, and the final fragment below is 8388608–10485759. An object of size 0
                    // gets no ranges at all.
                    for (; lngStartPosition + objDownloadParameter.ChunkSize < lngObjectSize; lngStartPosition += objDownloadParameter.ChunkSize)
                    {
                        objRange = new DownloadRangeParameter();
                        objRange.UseCDN = objDownloadParameter.UseCDN;
                        objRange.ByteRange = new FileByteRange();
                        // Returns the shared cached auth JSON instead of authenticating once per
                        // range.
                        objRange.AuthenticationFunction = () => { return AuthenticationFunctionResult; };
                        objRange.BucketName = objDownloadParameter.BucketName;
                        objRange.CancellationToken = objCancellationToken;
                        objRange.ContentType = objDownloadParameter.ContentType;
                        // All ranges share the caller's stream array and key array.
                        // ByteRange.FileIndex picks the stream and key for each range.
                        objRange.IOStreamArray = objDownloadParameter.IOStreamArray;
                        objRange.ObjectKey = objDownloadParameter.ObjectKey;
                        objRange.OSSEndpointInfo = objDownloadParameter.OSSEndpointInfo;
                        objRange.OSSHeaders = objDownloadParameter.OSSHeaders;
                        objRange.ByteRange.StartPosition = lngStartPosition;
                        objRange.ByteRange.EndPosition = lngStartPosition + objDownloadParameter.ChunkSize - 1;
                        objRange.ByteRange.FileIndex = i;
                        objRange.DownloadUsingSignedURL = objDownloadParameter.DownloadUsingSignedURL;
                        objRange.SignedURL = objDownloadParameter.SignedURL;
                        lstDownloadRangeParameters.Add(objRange);
                    }

                    // Adds the tail when the object size is not a whole multiple of ChunkSize, and
                    // also when the object is smaller than one chunk. Its end is the object's last
                    // byte.
                    if (lngStartPosition < lngObjectSize)
                    {
                        //Add the final fragment
                        objRange = new DownloadRangeParameter();
                        objRange.UseCDN = objDownloadParameter.UseCDN;
                        objRange.ByteRange = new FileByteRange();
                        objRange.AuthenticationFunction = () => { return AuthenticationFunctionResult; };
                        objRange.BucketName = objDownloadParameter.BucketName;
                        objRange.CancellationToken = objCancellationToken;
                        objRange.ContentType = objDownloadParameter.ContentType;
                        objRange.IOStreamArray = objDownloadParameter.IOStreamArray;
                        objRange.ObjectKey = objDownloadParameter.ObjectKey;
                        objRange.OSSEndpointInfo = objDownloadParameter.OSSEndpointInfo;
                        objRange.ByteRange.FileIndex = i;
                        objRange.OSSHeaders = objDownloadParameter.OSSHeaders;
                        objRange.ByteRange.StartPosition = lngStartPosition;
                        objRange.ByteRange.EndPosition = lngObjectSize - 1;
                        objRange.SignedURL = objDownloadParameter.SignedURL;
                        objRange.DownloadUsingSignedURL = objDownloadParameter.DownloadUsingSignedURL;
                        lstDownloadRangeParameters.Add(objRange);
                    }
                }

                //Start the first batch of workers
                List<Task<DownloadRangeParameter>> lstWorkerTasks = new List<Task<DownloadRangeParameter>>();
                // Starts up to ThreadCount ranges, taking them from the front of the queue. With
                // fewer ranges than threads, only that many start.
                for (int t = 0; t < objDownloadParameter.ThreadCount; t++)
                {
                    if (lstDownloadRangeParameters.Count > 0)
                    {
                        DownloadRangeParameter objNextRange = lstDownloadRangeParameters[0];
                        lstDownloadRangeParameters.RemoveAt(0);
                        lstWorkerTasks.Add(DoDownloadAsync(objNextRange));
                    }
                }

                bool blnContinue = true;
                // Scheduler loop. WhenAny(...).Result blocks until some range finishes. After a
                // fatal error the loop keeps removing finished tasks without looking at them.
                while (lstWorkerTasks.Count > 0)
                {
                    Task<DownloadRangeParameter> objFinishedTask = Task.WhenAny<DownloadRangeParameter>(lstWorkerTasks.ToArray()).Result;
                    lstWorkerTasks.Remove(objFinishedTask);
                    if (!blnContinue)
                    {
                        continue;
                    }
                    // objResult always holds the latest finished range's result. A successful run
                    // overwrites it at the end.
                    objResult = objFinishedTask.Result.Result;
                    if (objResult.Code == (int)HttpStatusCode.OK || objResult.Code == (int)HttpStatusCode.PartialContent)
                    {
                        // Download ranges have an inclusive end, which is why one is added.
                        // Progress counts only ranges that have finished, not bytes still in
                        // flight.
                        lngBytesDownloaded += objFinishedTask.Result.ByteRange.Length + 1;
                        objDownloadParameter.Progress(new OSSProgressEventArgs(lngBytesDownloaded, lngTotalSize, lngBytesDownloaded, 0, objDownloadParameter.ProgressInfo));
                        if (objResult.Code == (int)HttpStatusCode.PartialContent)
                        {
                            // ByteRangeSuccess is raised only for 206 Partial Content. A plain 200
                            // counts toward progress but raises no event.
                            objDownloadParameter.ByteRangeSuccess(new OSSEventArgs(objResult));
                        }
                    }
                    else
                    {
                        // Each failure adds to that range's own FailCount. Once it reaches
                        // MaximumAttempts, the whole download fails, the shared token is cancelled
                        // and the loop is left.
                        objDownloadParameter.ByteRangeFailure(new OSSEventArgs(objResult));
                        objFinishedTask.Result.FailCount++;
                        if (objFinishedTask.Result.FailCount >= objDownloadParameter.MaximumAttempts)
                        {
                            //Too many attempts for this range - give up
                            objResult = objFinishedTask.Result.Result;
                            blnContinue = false;
                            objDownloadParameter.Failure(new OSSEventArgs(objResult));
                            objCancellationTokenSource.Cancel();
                            break;
                        }

                        bool blnRetry = false;
                        // On a 401 the download authenticates again and clears the cached Token on
                        // this range and on every queued range, so CreateWebRequest puts the new
                        // access token on them. Ranges already running keep their old token.
                        if (objFinishedTask.Result.Result.Code == (int)HttpStatusCode.Unauthorized)
                        {
                            //Token expired - authenticate again
                            AuthenticationFunctionResult = objDownloadParameter.AuthenticationFunction();
                            objFinishedTask.Result.AuthenticationFunction = () => { return AuthenticationFunctionResult; };
                            objFinishedTask.Result.Token = null;
                            foreach (DownloadRangeParameter objPendingRange in lstDownloadRangeParameters)
                            {
                                objPendingRange.AuthenticationFunction = () => { return AuthenticationFunctionResult; };
                                objPendingRange.Token = null;
                            }
                            blnRetry = true;
                        }
                        else if (objFinishedTask.Result.Result.Code == 429)
                        {
                            //Too many requests - back off
                            System.Threading.Thread.Sleep(5000);
                            // A 429 makes the scheduler sleep 5 seconds on this thread before the
                            // range is queued again. No new range starts during that pause.
                            blnRetry = true;
                        }
                        else if (objFinishedTask.Result.Result.Code == (int)HttpStatusCode.InternalServerError || objFinishedTask.Result.Result.Code == (int)HttpStatusCode.BadGateway || objFinishedTask.Result.Result.Code == (int)HttpStatusCode.ServiceUnavailable || objFinishedTask.Result.Result.Code == (int)HttpStatusCode.GatewayTimeout)
                        {
                            // 500, 502, 503 and 504 are retried at once, with no pause.
                            blnRetry = true;
                        }

                        if (blnRetry)
                        {
                            // A retried range goes to the front of the queue, so it is the next
                            // one started.
                            lstDownloadRangeParameters.Insert(0, objFinishedTask.Result);
                        }
                        else
                        {
                            // Any other failing code, such as 403, 404 or 416, is fatal: Failure
                            // fires, all ranges are told to cancel, and the loop drains the
                            // remaining tasks.
                            objResult = objFinishedTask.Result.Result;
                            blnContinue = false;
                            objDownloadParameter.Failure(new OSSEventArgs(objResult));
                            objCancellationTokenSource.Cancel();
                        }
                    }

                    // Starts one new range for each range that finished, which keeps no more than
                    // ThreadCount ranges running.
                    if (blnContinue && lstDownloadRangeParameters.Count > 0)
                    {
                        DownloadRangeParameter objNextRange = lstDownloadRangeParameters[0];
                        lstDownloadRangeParameters.RemoveAt(0);
                        lstWorkerTasks.Add(DoDownloadAsync(objNextRange));
                    }
                }

                // Still true here only if no range hit a fatal code or used up its attempts.
                if (blnContinue)
                {
                    // Each stream is read again from position 0 and hashed. Write-only or
                    // non-seekable streams are skipped, so they never fail this check.
                    if (objDownloadParameter.VerifyDownload)
                    {
                        bool blnVerificationFailed = false;
                        for (int i = 0; i < objDownloadParameter.ObjectKey.Length; i++)
                        {
                            Stream objStream = objDownloadParameter.IOStreamArray[i];
                            if (objStream.CanRead && objStream.CanSeek)
                            {
                                objStream.Seek(0, SeekOrigin.Begin);
                                string strSHA1 = CommonFunctions.GetStreamSHA1(objStream);
                                // Plain ordinal comparison, so both sides must use the same hex
                                // case. DownloadAsync, by contrast, compares ignoring case.
                                if (strSHA1 != strObjectSHA1[i])
                                {
                                    blnVerificationFailed = true;
                                    objResult.Code = (int)HttpStatusCode.BadRequest;
                                    objResult.Description = "File verification failed.  Expected SHA1: " + strObjectSHA1[i] + ".  Received SHA1: " + strSHA1 + ".";
                                    break;
                                }
                            }
                        }
                        if (blnVerificationFailed)
                        {
                            objDownloadParameter.Failure(new OSSEventArgs(objResult));
                            // The final progress event uses lngObjectSize, which holds the size of
                            // the last object in the key list.
                            objDownloadParameter.Progress(new OSSProgressEventArgs(lngBytesDownloaded, lngObjectSize, lngBytesDownloaded, 0, objDownloadParameter.ProgressInfo));
                        }
                        else
                        {
                            objResult.Code = (int)HttpStatusCode.OK;
                            objDownloadParameter.Success(new OSSEventArgs(objResult));
                            objDownloadParameter.Progress(new OSSProgressEventArgs(lngBytesDownloaded, lngObjectSize, lngBytesDownloaded, 0, objDownloadParameter.ProgressInfo));
                        }
                    }
                    else
                    {
                        // Without verification, a completed range loop means success.
                        objResult.Code = (int)HttpStatusCode.OK;
                        objDownloadParameter.Success(new OSSEventArgs(objResult));
                        objDownloadParameter.Progress(new OSSProgressEventArgs(lngBytesDownloaded, lngObjectSize, lngBytesDownloaded, 0, objDownloadParameter.ProgressInfo));
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions anywhere in the setup or the loop become a 400 with the message. A
                // rate sample is still recorded below.
                objResult.Code = (int)HttpStatusCode.BadRequest;
                objResult.Description = ex.Message;
                objDownloadParameter.Failure(new OSSEventArgs(objResult));
            }

            objStopwatch.Stop();
            // Bytes-per-second rolling average, calculated as in DownloadAsync. It uses the
            // planned total size even when the download failed part of the way.
            double dblFileTransferTime = 0 + (objStopwatch.ElapsedMilliseconds / 1000.0);
            if (Properties.Settings.Default.LocalDownloadRate == 0)
            {
                Properties.Settings.Default.LocalDownloadRate = 0 + lngTotalSize / dblFileTransferTime;
            }
            else
            {
                //Calculate rolling average
                int BenchmarkWindow = Properties.Settings.Default.LocalBenchmarkWindow;
                Properties.Settings.Default.LocalDownloadRate = Math.Round((Properties.Settings.Default.LocalDownloadRate * (BenchmarkWindow - 1) + lngTotalSize / dblFileTransferTime) / BenchmarkWindow, 2);
            }
            Properties.Settings.Default.Save();
            return objResult;
        }

        /// <summary>
        /// Returns DoDownload's task directly. DoDownload runs on the caller's thread until its
        /// first unfinished await, and it blocks on GetResponse.Result before that, so DownloadMT's
        /// scheduling loop waits for each new range's response headers.
        /// </summary>
        private static Task<DownloadRangeParameter> DoDownloadAsync(DownloadRangeParameter objParam)
        {
            Task<DownloadRangeParameter> T = DoDownload(objParam);
            T.ConfigureAwait(false);
            return T;
        }

        /// <summary>
        /// Downloads one inclusive byte range and writes it into the shared output stream at the
        /// matching offset. Errors are stored on the parameter, not thrown, and the same parameter
        /// is returned, so DownloadMT reads Result, ByteRange and FailCount from the task's result.
        /// </summary>
        private static async Task<DownloadRangeParameter> DoDownload(DownloadRangeParameter objParam)
        {
            string RequestText = "";
            string ResponseText = "";
            try
            {
                // A fresh Result on each attempt, so a retried range does not show the previous
                // attempt's code.
                objParam.Result = new Result();
                HttpWebRequest objRequest = CreateWebRequest(objParam);
                // CDN mode adds the same extra header and cookie container as the single-request
                // download.
                if (objParam.UseCDN)
                {
                    objRequest.Headers.Set("x-ads-authorization", objParam.Token);
                    objRequest.CookieContainer = new CookieContainer();
                }
                RequestText = OSS_SDK.HttpExtensions.GetHttpWebRequestText(objRequest).Description;
                // AddRange(start, end) sends "Range: bytes=start-end" with an inclusive end, which
                // matches the ranges DownloadMT builds.
                objRequest.AddRange(objParam.ByteRange.StartPosition, objParam.ByteRange.EndPosition);
                objRequest.Timeout = objParam.ConnectionTimeoutInMs;
                Task<WebResponse> GetResponse = objRequest.GetResponseAsync();
                // Blocks until the response arrives. An HTTP error shows up as an
                // AggregateException around a WebException, which is handled below.
                using (HttpWebResponse objResponse = (HttpWebResponse)GetResponse.Result)
                {
                    objParam.Result.Code = (int)objResponse.StatusCode;
                    using (Stream objStream = objResponse.GetResponseStream())
                    {
                        // The buffer size is the range parameter's ChunkSize, and reads may return
                        // fewer bytes.
                        byte[] Bytes = new byte[objParam.ChunkSize];
                        long FileLocation = objParam.ByteRange.StartPosition;
                        int numRead;
                        while ((numRead = await objStream.ReadAsync(Bytes, 0, Bytes.Length).ConfigureAwait(false)) != 0)
                        {
                            //Write the bytes at their position in the output stream
                            lock (objParam.IOStreamArray[objParam.ByteRange.FileIndex])
                            {
                                // Several ranges of one file share one stream, so the seek and the
                                // write must happen together under a lock on that stream. Example:
                                // a range starting at 4194304 whose reads return 65,536 bytes each
                                // writes at 4194304, then at 4259840, and so on.
                                objParam.IOStreamArray[objParam.ByteRange.FileIndex].Seek(FileLocation, SeekOrigin.Begin);
                                objParam.IOStreamArray[objParam.ByteRange.FileIndex].Write(Bytes, 0, numRead);
                                objParam.IOStreamArray[objParam.ByteRange.FileIndex].Flush();
                            }
                            // Moves forward by the bytes actually read, not by the buffer size.
                            FileLocation += numRead;
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                // Failure here is the range parameter's own callback. DownloadMT separately raises
                // ByteRangeFailure on the overall parameter for the same outcome.
                objParam.Result = HTTPErrorMessages.HandleWebException(ex);
                objParam.Failure(new OSSEventArgs(objParam.Result));
                if (!String.IsNullOrEmpty(objParam.LogFilePath))
                {
                    ResponseText = OSS_SDK.HttpExtensions.GetHttpWebResponseText((HttpWebResponse)ex.Response).Description;
                    File.AppendAllText(objParam.LogFilePath, RequestText);
                    File.AppendAllText(objParam.LogFilePath, ResponseText);
                }
            }
            catch (AggregateException ex)
            {
                if (ex.InnerException.GetType().Name == "WebException")
                {
                    objParam.Result = HTTPErrorMessages.HandleWebException((WebException)ex.InnerException);
                    objParam.Failure(new OSSEventArgs(objParam.Result));
                    if (!String.IsNullOrEmpty(objParam.LogFilePath))
                    {
                        ResponseText = OSS_SDK.HttpExtensions.GetHttpWebResponseText((HttpWebResponse)((WebException)ex.InnerException).Response).Description;
                        File.AppendAllText(objParam.LogFilePath, RequestText);
                        File.AppendAllText(objParam.LogFilePath, ResponseText);
                    }
                }
                else
                {
                    // Non-HTTP inner failures become -1, a code DownloadMT does not retry, so the
                    // whole download ends.
                    objParam.Result.Code = -1;
                    objParam.Result.Description = ex.InnerException.Message;
                    objParam.Failure(new OSSEventArgs(objParam.Result));
                }
            }
            catch (Exception ex)
            {
                // Any other exception becomes 400, which DownloadMT also treats as fatal.
                objParam.Result.Code = (int)HttpStatusCode.BadRequest;
                objParam.Result.Description = ex.Message;
                objParam.Failure(new OSSEventArgs(objParam.Result));
            }
            // Always returns the parameter itself, carrying its Result, so the scheduler can queue
            // the same object again.
            return objParam;
        }

        /// <summary>
        /// Expires a previously created signed resource.
        /// </summary>
        /// <param name="objParam">The ExpireSignedResourceParameter class configured with the request paramters.</param>
        /// <returns>A result indicating success or failure.</returns>
        public static Result ExpireSignedResource(ExpireSignedResourceParameter objParam)
        {
            // Request without a body. It retries like every caller of ProcessRequestWithoutBody.
            return ProcessRequestWithoutBody(objParam);
        }

        public static Task<Result> ExpireSignedResourceAsync(ExpireSignedResourceParameter objParam)
        {
            Task<Result> T = Task<Result>.Factory.StartNew(() => { return ExpireSignedResource(objParam); });
            T.ConfigureAwait(false);
            return T;
        }

        /// <summary>
        /// Retrieves the details of a bucket.
        /// </summary>
        /// <param name="objParam">The GetBucketInfoParameter class configured with the request paramters.</param>
        /// <returns>A result containing the bucket details.</returns>
        public static GetBucketInfoResult GetBucketInfo(GetBucketInfoParameter objParam)
        {
            return new GetBucketInfoResult(ProcessRequestWithoutBody(objParam));
        }

        public static Task<GetBucketInfoResult> GetBucketInfoAsync(GetBucketInfoParameter objParam)
        {
            Task<GetBucketInfoResult> T = Task<GetBucketInfoResult>.Factory.StartNew(() => { return GetBucketInfo(objParam); });
            T.ConfigureAwait(false);
            return T;
        }

        /// <summary>
        /// Retrieves the details of an object.
        /// </summary>
        /// <param name="objParam">The GetObjectInfoParameter class configured with the request paramters.</param>
        /// <returns>A result containing the object details.</returns>
        public static GetObjectInfoResult GetObjectInfo(GetObjectInfoParameter objParam)
        {
            GetObjectInfoResult objResult;
            // A bad key gives a 400 GetObjectInfoResult and a Failure callback without any
            // request. DownloadMT and UploadRelatedObject stop when they see a non-200 here.
            if (!CommonFunctions.isValidObjectName(objParam.ObjectKey))
            {
                objResult = new GetObjectInfoResult();
                objResult.Code = (int)HttpStatusCode.BadRequest;
                objResult.Description = "Invalid OSS object name.  OSS objects must be between 3 and 1024 characters.";
                objParam.Failure(new OSSEventArgs(objResult));
            }
            else
            {
                // GetObjectInfoResult's constructor parses the response text, which supplies size,
                // sha1, deltas and blocksizes to the callers in this class.
                objResult = new GetObjectInfoResult(ProcessRequestWithoutBody(objParam));
            }
            return objResult;
        }

        public static Task<GetObjectInfoResult> GetObjectInfoAsync(GetObjectInfoParameter objParam)
        {
            Task<GetObjectInfoResult> T = Task<GetObjectInfoResult>.Factory.StartNew(() => { return GetObjectInfo(objParam); });
            T.ConfigureAwait(false);
            return T;
        }

        /// <summary>
        /// Retrieves the byte ranges already received for a resumable upload.
        /// </summary>
        /// <param name="objParam">The GetUploadInfoParameter class configured with the request paramters.</param>
        /// <returns>A result containing the received byte ranges.</returns>
        public static GetUploadInfoResult GetUploadInfo(GetUploadInfoParameter objParam)
        {
            // Reads which byte ranges of a resumable upload the server already holds, using the
            // Range response header. This method has no retry, unlike the shared request helpers.
            GetUploadInfoResult objResult = new GetUploadInfoResult();
            string RequestText = "";
            string ResponseText = "";
            try
            {
                // The bucket is checked with the folder-name rule and the key with the object-name
                // rule. Either failure returns before any request.
                if (!CommonFunctions.isValidOSSFolderName(objParam.BucketName))
                {
                    objResult.Code = (int)HttpStatusCode.BadRequest;
                    objResult.Description = "Invalid OSS bucket name.  OSS buckets can only contain lowercase letters, numbers, periods, underscores, and hyphens.";
                    objParam.Failure(new OSSEventArgs(objResult));
                    return objResult;
                }
                if (!CommonFunctions.isValidObjectName(objParam.ObjectKey))
                {
                    objResult.Code = (int)HttpStatusCode.BadRequest;
                    objResult.Description = "Invalid OSS object name.  OSS objects must be between 3 and 1024 characters.";
                    objParam.Failure(new OSSEventArgs(objResult));
                    return objResult;
                }

                HttpWebRequest objRequest = CreateWebRequest(objParam);
                RequestText = OSS_SDK.HttpExtensions.GetHttpWebRequestText(objRequest).Description;
                objRequest.Timeout = objParam.ConnectionTimeoutInMs;
                Task<WebResponse> GetResponse = objRequest.GetResponseAsync();
                // Waits at most the request timeout in milliseconds. If the response has not
                // arrived by then, the result is a 400 "Connection timeout." and Failure fires.
                if (!GetResponse.Wait(objRequest.Timeout))
                {
                    objResult.Code = (int)HttpStatusCode.BadRequest;
                    objResult.Description = "Connection timeout.  Check internet connection.";
                    objParam.Failure(new OSSEventArgs(objResult));
                    return objResult;
                }
                using (HttpWebResponse objResponse = (HttpWebResponse)GetResponse.Result)
                {
                    objResult.Code = (int)objResponse.StatusCode;
                    // Example: "bytes=0-999,2000-2999" gives [0, 999] and [2000, 2999]. A missing
                    // header makes the indexer return null, and the resulting exception lands in
                    // the last catch as code -1.
                    string[] strRanges = objResponse.Headers["Range"].Replace("bytes=", "").Split(new char[] { ',' });
                    objResult.Object = new GetUploadInfoResponse();
                    objResult.Object.ByteRanges = new ByteRange[strRanges.Length];
                    for (int i = 0; i < strRanges.Length; i++)
                    {
                        ByteRange objByteRange = new ByteRange();
                        // Each part is split at '-'. The text before the dash is the start and the
                        // text after it the end, both parsed as 64-bit integers.
                        objByteRange.StartPosition = Convert.ToInt64(strRanges[i].Split(new char[] { '-' })[0]);
                        objByteRange.EndPosition = Convert.ToInt64(strRanges[i].Split(new char[] { '-' })[1]);
                        objResult.Object.ByteRanges[i] = objByteRange;
                    }
                }
                // Raised only after every range has parsed.
                objParam.Success(new OSSEventArgs(objResult));
            }
            catch (WebException ex)
            {
                // Web errors are wrapped into the typed result, so callers always get a
                // GetUploadInfoResult.
                objResult = new GetUploadInfoResult(HTTPErrorMessages.HandleWebException(ex));
                objParam.Failure(new OSSEventArgs(objResult));
                if (!String.IsNullOrEmpty(objParam.LogFilePath))
                {
                    ResponseText = OSS_SDK.HttpExtensions.GetHttpWebResponseText((HttpWebResponse)ex.Response).Description;
                    File.AppendAllText(objParam.LogFilePath, RequestText);
                    File.AppendAllText(objParam.LogFilePath, ResponseText);
                }
            }
            catch (AggregateException ex)
            {
                if (ex.InnerException.GetType().Name == "WebException")
                {
                    objResult = new GetUploadInfoResult(HTTPErrorMessages.HandleWebException((WebException)ex.InnerException));
                    objParam.Failure(new OSSEventArgs(objResult));
                    if (!String.IsNullOrEmpty(objParam.LogFilePath))
                    {
                        ResponseText = OSS_SDK.HttpExtensions.GetHttpWebResponseText((HttpWebResponse)((WebException)ex.InnerException).Response).Description;
                        File.AppendAllText(objParam.LogFilePath, RequestText);
                        File.AppendAllText(objParam.LogFilePath, ResponseText);
                    }
                }
                else
                {
                    objResult.Code = -1;
                    objResult.Description = (ex.InnerException.Message);
                    objParam.Failure(new OSSEventArgs(objResult));
                }
            }
            catch (Exception ex)
            {
                // Parse failures, for example a missing Range header, end here with code -1.
                objResult.Code = -1;
                objResult.Description = (ex.Message);
                objParam.Failure(new OSSEventArgs(objResult));
            }
            return objResult;
        }

        public static Task<GetUploadInfoResult> GetUploadInfoAsync(GetUploadInfoParameter objParam)
        {
            Task<GetUploadInfoResult> T = Task<GetUploadInfoResult>.Factory.StartNew(() => { return GetUploadInfo(objParam); });
            T.ConfigureAwait(false);
            return T;
        }

        /// <summary>
        /// Grants access to a bucket.
        /// </summary>
        /// <param name="objParam">The GrantBucketAccessParameter class configured with the request paramters.</param>
        /// <returns>A result indicating success or failure.</returns>
        public static GrantBucketAccessResult GrantBucketAccess(GrantBucketAccessParameter objParam)
        {
            // POST with a body, so it gets the retry rules of ProcessRequestWithBody, which also
            // leave 409 unretried.
            return new GrantBucketAccessResult(ProcessRequestWithBody(objParam));
        }

        public static Task<GrantBucketAccessResult> GrantBucketAccessAsync(GrantBucketAccessParameter objParam)
        {
            Task<GrantBucketAccessResult> T = Task<GrantBucketAccessResult>.Factory.StartNew(() => { return GrantBucketAccess(objParam); });
            T.ConfigureAwait(false);
            return T;
        }

        /// <summary>
        /// Lists the buckets available to the caller.
        /// </summary>
        /// <param name="objParam">The ListBucketsParameter class configured with the request paramters.</param>
        /// <returns>A result containing the buckets.</returns>
        public static ListBucketsResult ListBuckets(ListBucketsParameter objParam)
        {
            // ListBucketsParameter is exempt from the bucket-name check inside
            // ProcessRequestWithoutBody, since no bucket is named.
            return new ListBucketsResult(ProcessRequestWithoutBody(objParam));
        }

        public static Task<ListBucketsResult> ListBucketsAsync(ListBucketsParameter objParam)
        {
            Task<ListBucketsResult> T = Task<ListBucketsResult>.Factory.StartNew(() => { return ListBuckets(objParam); });
            T.ConfigureAwait(false);
            return T;
        }

        /// <summary>
        /// Asks the service to prepare its cache for an object.
        /// </summary>
        /// <param name="objParameters">The PrepareCacheParameter class configured with the request paramters.</param>
        /// <returns>A result indicating success or failure.</returns>
        public static Result PrepareCache(PrepareCacheParameter objParameters)
        {
            // Sends the parameter's DataToSend as the body and returns the raw result.
            return ProcessRequestWithBody(objParameters);
        }

        public static Task<Result> PrepareCacheAsync(PrepareCacheParameter objParam)
        {
            Task<Result> T = Task<Result>.Factory.StartNew(() => { return PrepareCache(objParam); });
            T.ConfigureAwait(false);
            return T;
        }

        /// <summary>
        /// Resets the expiration of an object.
        /// </summary>
        /// <param name="objParam">The ResetObjectExpirationParameter class configured with the request paramters.</param>
        /// <returns>A result indicating success or failure.</returns>
        public static ResetObjectExpirationResult ResetObjectExpiration(ResetObjectExpirationParameter objParam)
        {
            // The typed result is built from the raw Result of a request without a body.
            return new ResetObjectExpirationResult(ProcessRequestWithoutBody(objParam));
        }

        public static Task<ResetObjectExpirationResult> ResetObjectExpirationAsync(ResetObjectExpirationParameter objParam)
        {
            Task<ResetObjectExpirationResult> T = Task<ResetObjectExpirationResult>.Factory.StartNew(() => { return ResetObjectExpiration(objParam); });
            T.ConfigureAwait(false);
            return T;
        }

        /// <summary>
        /// Revokes access to a bucket.
        /// </summary>
        /// <param name="objParam">The RevokeBucketAccessParameter class configured with the request paramters.</param>
        /// <returns>A result indicating success or failure.</returns>
        public static Result RevokeBucketAccess(RevokeBucketAccessParameter objParam)
        {
            // Sends DataToSend with the same retry rules as GrantBucketAccess.
            return ProcessRequestWithBody(objParam);
        }

        public static Task<Result> RevokeBucketAccessAsync(RevokeBucketAccessParameter objParam)
        {
            Task<Result> T = Task<Result>.Factory.StartNew(() => { return RevokeBucketAccess(objParam); });
            T.ConfigureAwait(false);
            return T;
        }

        /// <summary>
        /// Restores a deleted object.
        /// </summary>
        /// <param name="objParam">The UndeleteObjectParameter class configured with the request paramters.</param>
        /// <returns>A result indicating success or failure.</returns>
        public static Result UndeleteObject(UndeleteObjectParameter objParam)
        {
            // Request without a body, with the standard retry rules.
            return ProcessRequestWithoutBody(objParam);
        }

        public static Task<Result> UndeleteObjectAsync(UndeleteObjectParameter objParam)
        {
            Task<Result> T = Task<Result>.Factory.StartNew(() => { return UndeleteObject(objParam); });
            T.ConfigureAwait(false);
            return T;
        }

        /// <summary>
        /// Performs a basic (one-part) upload of a stream/buffer of data to an OSS bucket.
        /// Common return codes:
        /// <list type="bullet">
        ///     <item>
        ///         <description>200:  OK - 1 or more byte ranges was received, all checksums successfully validated, and all data was successfully persisted. Returns a JSON encoded file-info object.</description>
        ///     </item>
        ///     <item>
        ///         <description>400:  BODY TOO SHORT - More than 1 byte range was received, and the content-length header was not the same as the requested byte range count.</description>
        ///     </item>
        ///     <item>
        ///         <description>404:  BUCKET NOT FOUND - Bucket cannot be found.</description>
        ///     </item>
        ///     <item>
        ///         <description>413:  BODY TOO LARGE - Received content length is greater than the allowed single upload limit.</description>
        ///     </item>
        ///     <item>
        ///         <description>416:  WRONG BYTE RANGE - The bytes in the request body don't match the offset and range specified in the Content-Range header.</description>
        ///     </item>
        ///     <item>
        ///         <description>500:  INVALID RANGE - The last received byte range was greater than any known object extent.</description>
        ///     </item>
        /// </list>
        /// </summary>
        /// <param name="Key">Appication Client Key</param>
        /// <param name="SecretKey">Application Client Secret</param>
        /// <param name="FilePath">The location on local storage of the file to upload to OSS.</param>
        /// <param name="ObjectKey">Target object name.  Will contain extension and will match the name of the file, but can be different from the original name.  (i.e. filename.filetype)</param>
        /// <param name="BucketKey">The exact name of the bucket in OSS.  View applications already created to retrieve a bucket name.</param>
        /// <returns>An UploadObjectResult object</returns>
        public static Task<UploadObjectResult> UploadAsync(string Key, string SecretKey, string FilePath, string ObjectKey, string BucketKey, OSSEndpointInfo objOSSEndpointInfo)
        {

            // Runs the key-and-secret Upload overload on a Task.Factory thread. That overload
            // blocks until the file stream has been closed.
            Task<UploadObjectResult> T = Task<UploadObjectResult>.Factory.StartNew(() => { return Upload(Key, SecretKey, FilePath, ObjectKey, BucketKey, objOSSEndpointInfo); });
            T.ConfigureAwait(false);
            return T;

        }

        public static UploadObjectResult Upload(string Key, string SecretKey, string FilePath, string ObjectKey, string BucketKey, OSSEndpointInfo objOSSEndpointInfo)
        {

            UploadParameter objUploadParameter = new UploadParameter();
            // Each call authenticates with the key pair. CreateTransferList calls it once and
            // shares the result with all ranges.
            objUploadParameter.AuthenticationFunction = () => { return Utilities.DefaultAuthenticate(Key, SecretKey); };
            objUploadParameter.OSSEndpointInfo = objOSSEndpointInfo;
            objUploadParameter.BucketName = BucketKey;
            objUploadParameter.ObjectKey = new string[] { ObjectKey };
            // The file is opened for reading with ReadWrite sharing, so other processes may keep
            // writing to it while it uploads.
            objUploadParameter.IOStreamArray = new Stream[] { new FileStream(FilePath, FileMode.OpenOrCreate, FileAccess.Read, FileShare.ReadWrite) };
            // A chunk size one byte larger than the file keeps CreateTransferList's chunk loop
            // from running, so the whole file goes as a single non-resumable range. Example: a
            // 5,000,000-byte file gets chunk size 5,000,001 and one range [0, 5,000,000).
            objUploadParameter.ChunkSize = (int)objUploadParameter.IOStreamArray[0].Length + 1;
            // The continuation closes the file whatever the outcome, and .Result blocks until that
            // is done.
            return UploadAsync(objUploadParameter).ContinueWith((Task<UploadObjectResult> T) => { objUploadParameter.IOStreamArray[0].Close(); return T.Result; }).Result;
        }
        /// <summary>
        /// Performs a basic (one-part) upload of a stream/buffer of data to an OSS bucket.
        /// Common return codes:
        /// <list type="bullet">
        ///     <item>
        ///         <description>200:  OK - 1 or more byte ranges was received, all checksums successfully validated, and all data was successfully persisted. Returns a JSON encoded file-info object.</description>
        ///     </item>
        ///     <item>
        ///         <description>400:  BODY TOO SHORT - More than 1 byte range was received, and the content-length header was not the same as the requested byte range count.</description>
        ///     </item>
        ///     <item>
        ///         <description>404:  BUCKET NOT FOUND - Bucket cannot be found.</description>
        ///     </item>
        ///     <item>
        ///         <description>413:  BODY TOO LARGE - Received content length is greater than the allowed single upload limit.</description>
        ///     </item>
        ///     <item>
        ///         <description>416:  WRONG BYTE RANGE - The bytes in the request body don't match the offset and range specified in the Content-Range header.</description>
        ///     </item>
        ///     <item>
        ///         <description>500:  INVALID RANGE - The last received byte range was greater than any known object extent.</description>
        ///     </item>
        /// </list>
        /// </summary>
        /// <param name="objParameters">An UploadParameters class configured with the necessary parameters to call the upload function.</param>
        /// <returns>An UploadObjectResult object.</returns>
        public static Task<UploadObjectResult> UploadAsync(UploadParameter objParameters)
        {

            // Runs Upload on a Task.Factory thread. The upload itself starts its own worker tasks
            // and waits for them.
            Task<UploadObjectResult> T = Task<UploadObjectResult>.Factory.StartNew(() => { return Upload(objParameters); });
            T.ConfigureAwait(false);
            return T;

        }

        /// <summary>
        /// Uploads every stream in IOStreamArray. CreateTransferList cuts them into ranges, up to
        /// ThreadCount DoUpload workers share that range list, and the final statuses of the ranges
        /// decide success, failure or cancellation. On success the object infos go to Success and a
        /// local upload rate is recorded.
        /// </summary>
        public static UploadObjectResult Upload(UploadParameter objUploadParameters)
        {
            UploadObjectResult objResult = new UploadObjectResult();

            Stopwatch objStopwatch = new Stopwatch();
            objStopwatch.Start();
            // The sum of all stream lengths, used only for the rate update.
            long lngTotalSize = 0;

            //Set ServicePoint values to ensure efficient communication
            ServicePointManager.Expect100Continue = false;

            // Creates the cancellation source before the ranges are built from this parameter, so
            // the upload always has one to cancel.
            if (objUploadParameters.CancellationToken == null)
            {
                objUploadParameters.CancellationToken = new CancellationTokenSource();
            }

            try
            {
                // A bad bucket name returns 400 before any stream is read or any authentication
                // call is made.
                if (!CommonFunctions.isValidOSSFolderName(objUploadParameters.BucketName))
                {
                    objResult.Code = (int)HttpStatusCode.BadRequest;
                    objResult.Description = "Invalid OSS bucket name.  OSS buckets can only contain lowercase letters, numbers, periods, underscores, and hyphens.";
                    objUploadParameters.Failure(new OSSEventArgs(objResult));
                    return objResult;
                }


                // One session ID per upload. Transfer sends it as the Session-Id header with every
                // resumable range, which ties all the chunks to one upload.
                if (String.IsNullOrEmpty(objUploadParameters.UploadSessionID))
                {
                    objUploadParameters.UploadSessionID = Guid.NewGuid().ToString();
                }

                foreach (Stream objStream in objUploadParameters.IOStreamArray)
                {
                    lngTotalSize += objStream.Length;
                }

                //Compute a  byte range from the source files
                //Plus create a bucket of work UploadRangeParameters based on the byte range
                List<UploadRangeParameter> lstUploadRangeParameters = CreateTransferList(objUploadParameters);

                //Create temporary status storage
                List<Task> WorkerTasks = new List<Task>();

                //Cap the thread count
                if (lstUploadRangeParameters.Count < objUploadParameters.ThreadCount)
                {
                    // Never more workers than ranges. This changes the caller's ThreadCount value.
                    objUploadParameters.ThreadCount = lstUploadRangeParameters.Count;
                }


                // Every worker runs DoUpload over the same list. Ranges are claimed under a lock
                // on each item, so each claim goes to only one worker.
                for (int t = 0; t < objUploadParameters.ThreadCount; t++)
                {
                    Task T = new Task(() => { DoUpload(lstUploadRangeParameters); });
                    T.Start();
                    WorkerTasks.Add(T);
                }

                // Waits in 500 ms steps until every worker has returned, blocking this thread.
                while (!Task.WhenAll(WorkerTasks).Wait(500))
                {
                }
                //All threads have finished processing bytes

                //Check that the object was created properly
                //Summarize the info objects from each result
                List<GetObjectInfoResponse> lstResponses = new List<GetObjectInfoResponse>();
                bool blnCancelled = false;
                foreach (UploadRangeParameter Task in lstUploadRangeParameters)
                {
                    // 200, 202 and 416 count as a finished range. A range never sent (no Result)
                    // or with a Result code of -1 was stopped by the cancellation, so the object
                    // is incomplete: the upload ends with -1 after this loop, unless another
                    // range's code ends it first. Any other code ends the upload with that code
                    // as the result.
                    if (Task.Status != (int)HttpStatusCode.OK && Task.Status != (int)HttpStatusCode.Accepted && Task.Status != (int)HttpStatusCode.RequestedRangeNotSatisfiable)
                    {
                        if (Task.Result == null || Task.Result.Code == -1)
                        {
                            //unable to process filerange - upload cancelled.
                            blnCancelled = true;
                            continue;
                        }
                        else
                        {
                            //Unrecoverable
                            Task.Status = (int)Task.Result.Code;
                            objResult.Code = Task.Status;
                            objResult.Description = Task.Result.Description;

                            objUploadParameters.Failure(new OSSEventArgs(objResult));
                            return objResult;
                        }
                    }

                    // Only ranges that ended with 200 carry a parsed object info. Ranges that
                    // ended with 202 or 416 count as done but add nothing to the list.
                    if (Task.Status == (int)HttpStatusCode.OK)
                    {
                        lstResponses.Add(Task.Result.Object);
                        objResult.Code = (int)HttpStatusCode.OK;
                    }

                }

                // A single cancelled or never-sent range fails the whole upload with -1, as long
                // as no range reported another error code first.
                if (blnCancelled)
                {
                    objResult.Code = -1;
                    objResult.Description = "Upload cancelled.";
                    objUploadParameters.Failure(new OSSEventArgs(objResult));
                    return objResult;
                }

                //File uploaded sucessfully.
                OSSEventArgs e = new OSSEventArgs(objResult);
                // The infos are attached to the event args before Success is raised.
                e.ObjectInfos = lstResponses.ToArray();
                objUploadParameters.Success(e);

                // The result's description becomes the JSON array of infos only when there is
                // exactly one 200 response per input stream. Null fields are left out of that
                // JSON.
                if (objUploadParameters.IOStreamArray.Length == lstResponses.Count)
                {
                    objResult.Code = (int)HttpStatusCode.OK;
                    objResult.Description = JsonConvert.SerializeObject(e.ObjectInfos, Formatting.None, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                }
                objStopwatch.Stop();
                // Seconds, so the stored upload rate is in bytes per second.
                double lngFileTransferTime = 0 + (objStopwatch.ElapsedMilliseconds / 1000.0);

                // 0 means no sample yet, and the first value is stored as is. After that, a
                // rolling average over LocalBenchmarkWindow samples is kept, rounded to 2
                // decimals, as for downloads.
                if (Properties.Settings.Default.LocalUploadRate == 0)
                {
                    Properties.Settings.Default.LocalUploadRate = 0 + lngTotalSize / lngFileTransferTime;
                }
                else
                {
                    //Calculate rolling average
                    int BenchmarkWindow = Properties.Settings.Default.LocalBenchmarkWindow;
                    Properties.Settings.Default.LocalUploadRate = Math.Round((Properties.Settings.Default.LocalUploadRate * (BenchmarkWindow - 1) + lngTotalSize / lngFileTransferTime) / BenchmarkWindow, 2);
                }
                Properties.Settings.Default.Save();


            }
            catch (Exception ex)
            {
                // This also catches the exceptions CreateTransferList throws for a bad byte range,
                // and turns them into a 400.
                objResult.Code = (int)HttpStatusCode.BadRequest;
                objResult.Description = ex.Message;
                objUploadParameters.Failure(new OSSEventArgs(objResult));
            }

            return objResult;
        }
        #endregion


        #region functions for this class only
        /// <summary>
        /// Worker loop over the shared range list. Status 0 means unclaimed and 1 means claimed;
        /// after Transfer the field holds the HTTP code when one was set. A failed range goes back
        /// to 0, and index i steps back one so the next scan can pick the range up again, by this
        /// worker or by another.
        /// </summary>
        private static void DoUpload(List<UploadRangeParameter> lstDoUploadParameters)
        {
            int i = 0;
            // Stops at the end of the list, or as soon as the shared source has been cancelled.
            while (i != lstDoUploadParameters.Count && (!lstDoUploadParameters[i].CancellationToken.IsCancellationRequested))
            {
                UploadRangeParameter NextFileRange = null;
                //Find a task that needs to be run
                for (int j = i; j < lstDoUploadParameters.Count; j++)
                {
                    // i follows j, so the next scan starts at the range just claimed instead of at
                    // 0.
                    i = j;
                    lock (lstDoUploadParameters[i])
                    {
                        // Checking and setting Status inside the lock makes the claim atomic, so
                        // two workers never upload the same range at the same time.
                        if (lstDoUploadParameters[i].Status == 0)
                        {
                            lstDoUploadParameters[i].Status = 1;  //task pending processing
                            NextFileRange = lstDoUploadParameters[i];
                            break;
                        }
                    }
                }

                //No unassigned tasks found, stop processing
                if (NextFileRange == null)
                {
                    break;
                }

                // A range that used up its attempts cancels the shared source and ends this
                // worker. The range keeps Status 1 and its last Result, and Upload then reports
                // that Result's code.
                if (NextFileRange.RetryCount >= NextFileRange.MaximumAttempts)
                {
                    //We've tried to upload this file (range) too many times without success - give up.
                    NextFileRange.CancellationToken.Cancel();
                    return;

                }

                //Do the upload to the server
                Transfer(ref NextFileRange);

                //Managed reattempts
                if (NextFileRange.Status != (int)HttpStatusCode.OK && NextFileRange.Status != (int)HttpStatusCode.Accepted && NextFileRange.Status != (int)HttpStatusCode.RequestedRangeNotSatisfiable)
                {
                    // Any final status other than 200, 202 or 416 is retried. Example: this worker
                    // claims range 3, which fails, so RetryCount becomes 1, Status goes back to 0
                    // and i becomes 2. The next scan skips range 2 if it is done and claims range
                    // 3 again.
                    NextFileRange.RetryCount++;
                    NextFileRange.Status = 0;
                    if (i > 0)
                    {
                        i--;
                    }
                }

            }
        }

        /// <summary>
        /// Builds the list of upload ranges. Upload ranges use an exclusive end: a range [start,
        /// end) sends end − start bytes. With ByteRange set, only stream 0 is cut; otherwise every
        /// stream is cut into ChunkSize pieces. All ranges share one authentication result, and
        /// each range's progress args come from the objProgress passed by ref.
        /// </summary>
        private static List<UploadRangeParameter> CreateTransferList(UploadParameter objUploadParam)
        {
            OSSProgressEventArgs objProgress = new OSSProgressEventArgs();

            List<UploadRangeParameter> WorkerResult = new List<UploadRangeParameter>();
            // Authenticates once for the whole upload. A failure here throws, and Upload reports
            // it as a 400.
            string AuthenticationFunctionResult = objUploadParam.AuthenticationFunction();
            UploadRangeParameter UploadParameter = null;

            if (objUploadParam.ByteRange != null)
            {
                //Single stream upload with user defined byte range
                long lngStartPosition = objUploadParam.ByteRange.StartPosition;
                long lngEndPosition = objUploadParam.ByteRange.EndPosition;
                // An end of 0 means "up to the end of the stream".
                if (lngEndPosition == 0)
                {
                    lngEndPosition = objUploadParam.IOStreamArray[0].Length;
                }
                // Both checks throw, and the exception reaches Upload's catch and comes back as a
                // 400.
                if (objUploadParam.IOStreamArray[0].Length < lngEndPosition)
                {
                    throw new Exception("Endpoint is past the end of the input stream.");
                }
                if (lngEndPosition < lngStartPosition)
                {
                    throw new Exception("End point is before the starting point");
                }
                // The loop runs while a whole chunk still fits before the end of the stream.
                // Example: a 10,000-byte stream with chunk 4,000 and start 0 gives [0, 4000) and
                // [4000, 8000), and the final fragment below is [8000, 10000).
                while (lngStartPosition + objUploadParam.ChunkSize < objUploadParam.IOStreamArray[0].Length)
                {
                    //Upload all the segments up to but not including the end fragment
                    UploadParameter = new UploadRangeParameter(objUploadParam, ref objProgress);
                    UploadParameter.AuthenticationFunction = () => { return AuthenticationFunctionResult; };
                    UploadParameter.ByteRange = new FileByteRange();

                    UploadParameter.ByteRange.StartPosition = lngStartPosition;
                    UploadParameter.ByteRange.EndPosition = lngStartPosition + objUploadParam.ChunkSize;
                    UploadParameter.ByteRange.FileIndex = 0;
                    // Adds this range's size to TotalBytes. Transfer later adds to Bytes and
                    // BytesAcknowledged under a lock on the same args object.
                    UploadParameter.ProgressEventArgs.TotalBytes += UploadParameter.ByteRange.Length;
                    UploadParameter.ConnectionTimeoutInMs = objUploadParam.ConnectionTimeoutInMs;

                    //Add the task to the task table
                    WorkerResult.Add(UploadParameter);

                    //Next starting point is one segment forward
                    lngStartPosition += objUploadParam.ChunkSize;
                }

                //Handle the special edge cases
                if (WorkerResult.Count == 0)
                {
                    //max length was smaller than chunksize
                    objUploadParam.Resumable = false; //not necessary for small file uploads
                    // Only one range is needed, and Resumable is turned off on the upload
                    // parameter before this range is built from it.
                    UploadParameter = new UploadRangeParameter(objUploadParam, ref objProgress);
                    UploadParameter.AuthenticationFunction = () => { return AuthenticationFunctionResult; };
                    UploadParameter.ByteRange = new FileByteRange();
                    UploadParameter.ByteRange.StartPosition = lngStartPosition;
                    UploadParameter.ByteRange.EndPosition = lngEndPosition;
                    UploadParameter.ByteRange.FileIndex = 0;
                    UploadParameter.ProgressEventArgs.TotalBytes += UploadParameter.ByteRange.Length;
                    UploadParameter.ConnectionTimeoutInMs = objUploadParam.ConnectionTimeoutInMs;
                    WorkerResult.Add(UploadParameter);
                }
                else
                {
                    // Adds the tail [start, length) when the chunks did not end exactly at the end
                    // of the stream.
                    if (lngStartPosition != objUploadParam.IOStreamArray[0].Length)
                    {
                        //ChunkSize is not evenly divisible into stream length
                        //Add the final fragment
                        UploadParameter = new UploadRangeParameter(objUploadParam, ref objProgress);
                        UploadParameter.AuthenticationFunction = () => { return AuthenticationFunctionResult; };
                        UploadParameter.ByteRange = new FileByteRange();
                        UploadParameter.ByteRange.StartPosition = lngStartPosition;
                        UploadParameter.ByteRange.EndPosition = objUploadParam.IOStreamArray[0].Length;
                        UploadParameter.ByteRange.FileIndex = 0;
                        UploadParameter.ProgressEventArgs.TotalBytes += UploadParameter.ByteRange.Length;
                        UploadParameter.ConnectionTimeoutInMs = objUploadParam.ConnectionTimeoutInMs;
                        WorkerResult.Add(UploadParameter);
                    }
                }
                // The signature parameter is built from UploadParameter, which at this point is
                // the last range created.
                if (objUploadParam.CreateSignature)
                {
                    if (objUploadParam.CreateSignatureParameters == null)
                    {
                        objUploadParam.CreateSignatureParameters = new CreateSignatureParameter[] { new CreateSignatureParameter(UploadParameter) };
                    }
                }

            }
            else
            {
                //Multi-Stream upload (all of a stream, not byte ranges particularly)
                for (int i = 0; i < objUploadParam.IOStreamArray.Length; i++)
                {
                    // Counts the input streams, one per file.
                    objProgress.TotalFileCount++;
                    long lngStartPosition = 0;
                    while (lngStartPosition + objUploadParam.ChunkSize < objUploadParam.IOStreamArray[i].Length)
                    {
                        //Upload all the segments up to but not including the end fragment

                        UploadParameter = new UploadRangeParameter(objUploadParam, ref objProgress);
                        UploadParameter.AuthenticationFunction = () => { return AuthenticationFunctionResult; };
                        UploadParameter.ByteRange = new FileByteRange();

                        UploadParameter.ByteRange.StartPosition = lngStartPosition;
                        UploadParameter.ByteRange.EndPosition = lngStartPosition + objUploadParam.ChunkSize;
                        UploadParameter.ByteRange.FileIndex = i;
                        UploadParameter.ProgressEventArgs.TotalBytes += UploadParameter.ByteRange.Length;
                        UploadParameter.ConnectionTimeoutInMs = objUploadParam.ConnectionTimeoutInMs;

                        //Add the task to the task table
                        WorkerResult.Add(UploadParameter);

                        //Next starting point is one segment forward
                        lngStartPosition += objUploadParam.ChunkSize;
                    }

                    // The tail range is added when bytes remain, and also for an empty stream,
                    // which gets the range [0, 0) so that an empty object is still created.
                    if (lngStartPosition != objUploadParam.IOStreamArray[i].Length || objUploadParam.IOStreamArray[i].Length == 0)
                    {
                        //Add the final fragment
                        UploadParameter = new UploadRangeParameter(objUploadParam, ref objProgress);
                        // A stream of at most one chunk goes as a single non-resumable range.
                        // Larger streams keep Resumable on every piece, the last one included.
                        if (objUploadParam.IOStreamArray[i].Length <= objUploadParam.ChunkSize)
                        {
                            UploadParameter.Resumable = false;  //not necessary for small file uploads
                        }
                        UploadParameter.AuthenticationFunction = () => { return AuthenticationFunctionResult; };
                        UploadParameter.ByteRange = new FileByteRange();
                        UploadParameter.ByteRange.StartPosition = lngStartPosition;
                        UploadParameter.ByteRange.EndPosition = objUploadParam.IOStreamArray[i].Length;
                        UploadParameter.ByteRange.FileIndex = i;
                        UploadParameter.ProgressEventArgs.TotalBytes += UploadParameter.ByteRange.Length;
                        UploadParameter.ConnectionTimeoutInMs = objUploadParam.ConnectionTimeoutInMs;
                        WorkerResult.Add(UploadParameter);
                    }
                    if (objUploadParam.CreateSignature)
                    {
                        if (objUploadParam.CreateSignatureParameters == null)
                        {
                            objUploadParam.CreateSignatureParameters = new CreateSignatureParameter[objUploadParam.IOStreamArray.Length];
                        }
                        // Each stream's signature parameter is built from that stream's final
                        // range.
                        objUploadParam.CreateSignatureParameters[i] = new CreateSignatureParameter(UploadParameter);
                    }

                }

            }
            return WorkerResult;
        }

        /// <summary>
        /// Sends one range as its own request and records the outcome on the range: Result always,
        /// and Status when a response code or certain local errors are known. Cancellation and the
        /// inner write-failure paths return early with Status left as it was, and skip the
        /// ByteRangeSuccess and ByteRangeFailure events at the end.
        /// </summary>
        private static void Transfer(ref UploadRangeParameter objUploadRangeParameter)
        {
            objUploadRangeParameter.Result = new UploadObjectResult();
            // Only the WebException and AggregateException handlers set this, so other exceptions
            // still end with ByteRangeSuccess.
            bool fail_flag = false;

            long StartPosition = objUploadRangeParameter.ByteRange.StartPosition;
            long EndPosition = objUploadRangeParameter.ByteRange.EndPosition;
            // An end of 0 is replaced by the length of the first stream in the array.
            if (EndPosition == 0)
            {
                EndPosition = objUploadRangeParameter.IOStreamArray[0].Length;
            }
            // A range running past the end of its stream sets 500 in both Status and Result and
            // returns with no request. Upload then treats it as unrecoverable.
            if (objUploadRangeParameter.IOStreamArray[objUploadRangeParameter.ByteRange.FileIndex].Length < EndPosition)
            {
                objUploadRangeParameter.Status = (int)HttpStatusCode.InternalServerError;
                objUploadRangeParameter.Result.Code = (int)HttpStatusCode.InternalServerError;
                objUploadRangeParameter.Result.Description = "End position is past the end of the input stream.";
                return;
            }
            // An inverted range sets Result to -1 but leaves Status as 1, so DoUpload retries it,
            // and Upload reports it as cancelled.
            if (EndPosition < StartPosition)
            {
                objUploadRangeParameter.Result.Description = "End position is before the starting position";
                objUploadRangeParameter.Result.Code = -1;
                return;
            }
            //Construct Request
            string RequestText = "";
            string ResponseText = "";
            try
            {
                HttpWebRequest objRequest = CreateWebRequest(objUploadRangeParameter);
                RequestText = OSS_SDK.HttpExtensions.GetHttpWebRequestText(objRequest).Description;
                // The exclusive end gives the exact byte count. Example: [4000, 8000) sends 4,000
                // bytes.
                objRequest.ContentLength = objUploadRangeParameter.ByteRange.EndPosition - objUploadRangeParameter.ByteRange.StartPosition;

                if (objUploadRangeParameter.Resumable)
                {
                    // The header uses an inclusive end and the full stream length. Example: [4000,
                    // 8000) of a 10,000-byte stream sends "bytes 4000-7999/10000".
                    objRequest.Headers.Add("Content-Range", "bytes " + objUploadRangeParameter.ByteRange.StartPosition + "-" + (objUploadRangeParameter.ByteRange.EndPosition - 1) + "/" + objUploadRangeParameter.IOStreamArray[objUploadRangeParameter.ByteRange.FileIndex].Length); //required by the API Gateway to support resumable uploads.  Not needed for <5 MB objects
                    objRequest.Headers.Add("Session-Id", objUploadRangeParameter.UploadSessionID);
                }

                //Get stream to send
                Task<Stream> GetRequestStream = objRequest.GetRequestStreamAsync();
                // Waits for the request stream in 250 ms steps, so a cancellation is noticed
                // within about 250 ms and the request is aborted.
                while (!GetRequestStream.Wait(250))
                {
                    if (objUploadRangeParameter.CancellationToken.IsCancellationRequested)
                    {
                        objUploadRangeParameter.Result.Code = -1;
                        objUploadRangeParameter.Result.Description = "Upload cancelled.";
                        objRequest.Abort();
                        return;
                    }
                }

                //Check for cancellation before moving on
                if (objUploadRangeParameter.CancellationToken.IsCancellationRequested)
                {
                    objUploadRangeParameter.Result.Code = -1;
                    objUploadRangeParameter.Result.Description = "Upload cancelled.";
                    return;
                }

                bool flag_request_complete = false;
                Task WriteDataTask;


                try
                {
                    using (Stream requestStream = GetRequestStream.Result)
                    {
                        //Read from disk into a buffer
                        byte[] Bytes = new byte[objUploadRangeParameter.ByteRange.Length];
                        int numRead = 0;
                        // A monitor on the stream shared by all ranges of the same file makes the
                        // seek and the read happen together. The code waits for ReadAsync to
                        // finish while holding the monitor.
                        Monitor.Enter(objUploadRangeParameter.IOStreamArray[objUploadRangeParameter.ByteRange.FileIndex]);
                        try
                        {
                            objUploadRangeParameter.IOStreamArray[objUploadRangeParameter.ByteRange.FileIndex].Seek(objUploadRangeParameter.ByteRange.StartPosition, SeekOrigin.Begin);
                            // Asks for the whole range in one read. numRead holds the count
                            // actually returned, and only that many bytes are written.
                            Task<int> T = objUploadRangeParameter.IOStreamArray[objUploadRangeParameter.ByteRange.FileIndex].ReadAsync(Bytes, 0, Bytes.Length);
                            T.Wait();
                            numRead = T.Result;
                        }
                        finally
                        {
                            Monitor.Exit(objUploadRangeParameter.IOStreamArray[objUploadRangeParameter.ByteRange.FileIndex]);
                        }


                        //Check for cancellation before moving on
                        if (objUploadRangeParameter.CancellationToken.IsCancellationRequested)
                        {
                            // The cancellation is checked again after the disk read, before any
                            // bytes go out.
                            objUploadRangeParameter.Result.Code = -1;
                            objUploadRangeParameter.Result.Description = "Upload cancelled.";
                            return;
                        }

                        //Write into upload stream
                        WriteDataTask = requestStream.WriteAsync(Bytes, 0, numRead);
                        while (!flag_request_complete)
                        {
                            // Waits for the write in ConnectionTimeoutInMs steps. A step that runs
                            // out does not abort the write, it only gives the loop a chance to
                            // check for cancellation again.
                            flag_request_complete = WriteDataTask.Wait(objUploadRangeParameter.ConnectionTimeoutInMs);
                            if (objUploadRangeParameter.CancellationToken.IsCancellationRequested)
                            {
                                objUploadRangeParameter.Result.Code = -1;
                                objUploadRangeParameter.Result.Description = "Upload cancelled.";
                                return;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors while sending the body give a 400 without setting Status, so DoUpload
                    // retries the range. The message depends on whether the write had finished.
                    if (!flag_request_complete)
                    {
                        objUploadRangeParameter.Result.Code = (int)HttpStatusCode.BadRequest;
                        objUploadRangeParameter.Result.Description = "File upload timeout.";
                        return;

                    }
                    else
                    {
                        objUploadRangeParameter.Result.Code = (int)HttpStatusCode.BadRequest;
                        objUploadRangeParameter.Result.Description = "File upload failed.";
                        return;
                    }
                }

                // Bytes counts data handed to the connection. The percentage in
                // OSSProgressEventArgs is based on BytesAcknowledged, which is only added after
                // the server has replied.
                lock (objUploadRangeParameter.ProgressEventArgs)
                {
                    objUploadRangeParameter.ProgressEventArgs.Bytes += objUploadRangeParameter.ByteRange.Length;
                }
                objUploadRangeParameter.Progress(objUploadRangeParameter.ProgressEventArgs);
                //Parse response
                objRequest.Timeout = objUploadRangeParameter.ConnectionTimeoutInMs;
                // The response wait works the same way as the request-stream wait: 250 ms steps,
                // with an abort on cancellation.
                Task<WebResponse> GetResponse = objRequest.GetResponseAsync();
                while (!GetResponse.Wait(250))
                {
                    if (objUploadRangeParameter.CancellationToken.IsCancellationRequested)
                    {
                        objUploadRangeParameter.Result.Code = -1;
                        objUploadRangeParameter.Result.Description = "Upload cancelled.";
                        objRequest.Abort();
                        return;
                    }
                }

                using (HttpWebResponse objResponse = (HttpWebResponse)GetResponse.Result)
                {
                    // HttpWebRequest throws for error statuses, so only success and redirect codes
                    // reach this line. Status is set from that code.
                    objUploadRangeParameter.Result.Code = (int)objResponse.StatusCode;
                    objUploadRangeParameter.Status = (int)objUploadRangeParameter.Result.Code;
                    using (Stream responseStream = objResponse.GetResponseStream())
                    {
                        Task<string> GetResult = new StreamReader(responseStream).ReadToEndAsync();
                        GetResult.Wait();
                        objUploadRangeParameter.Result.Description = GetResult.Result;


                    }
                }


                // A 200 marks a finished file: the response body is parsed as object info and
                // FileUploadComplete fires. Other success codes, such as 202, only add to the
                // acknowledged bytes.
                if (objUploadRangeParameter.Result.Code == (int)HttpStatusCode.OK)
                {
                    objUploadRangeParameter.Status = (int)objUploadRangeParameter.Result.Code;
                    objUploadRangeParameter.ProgressEventArgs.CompletedFileCount += 1;
                    objUploadRangeParameter.Result.Object = new GetObjectInfoResponse(objUploadRangeParameter.Result.Description);
                    objUploadRangeParameter.FileUploadComplete(new OSSFileCompleteEventArgs(objUploadRangeParameter.Result.Object));
                }
                lock (objUploadRangeParameter.ProgressEventArgs)
                {
                    objUploadRangeParameter.ProgressEventArgs.BytesAcknowledged += objUploadRangeParameter.ByteRange.Length;
                }
                objUploadRangeParameter.Progress(objUploadRangeParameter.ProgressEventArgs);
            }
            catch (WebException ex)
            {

                // Protocol errors carry a response, so its status code and body become the range's
                // Result and Status.
                fail_flag = true;
                objUploadRangeParameter.Result = new UploadObjectResult();
                objUploadRangeParameter.Result.Code = (int)((HttpWebResponse)ex.Response).StatusCode;
                objUploadRangeParameter.Result.Description = (new StreamReader(ex.Response.GetResponseStream()).ReadToEnd());
                objUploadRangeParameter.Status = (int)objUploadRangeParameter.Result.Code;
                if (!String.IsNullOrEmpty(objUploadRangeParameter.LogFilePath))
                {
                    ResponseText = objUploadRangeParameter.Result.Description;
                    File.AppendAllText(objUploadRangeParameter.LogFilePath, RequestText);
                    File.AppendAllText(objUploadRangeParameter.LogFilePath, ResponseText);
                }
            }
            catch (AggregateException ex)
            {

                fail_flag = true;
                // Failures that come through Wait or Result arrive wrapped in an
                // AggregateException. The WebException branch sets Result but not Status, so
                // DoUpload's check sees Status 1 and retries the range.
                if (ex.InnerException.GetType().Name == "WebException")
                {
                    objUploadRangeParameter.Result = new UploadObjectResult();
                    objUploadRangeParameter.Result.Code = (int)((HttpWebResponse)((WebException)ex.InnerException).Response).StatusCode;
                    objUploadRangeParameter.Result.Description = (new StreamReader(((WebException)ex.InnerException).Response.GetResponseStream()).ReadToEnd());
                    if (!String.IsNullOrEmpty(objUploadRangeParameter.LogFilePath))
                    {
                        File.AppendAllText(objUploadRangeParameter.LogFilePath, RequestText);
                        File.AppendAllText(objUploadRangeParameter.LogFilePath, objUploadRangeParameter.Result.Description);
                    }
                }
                else
                {
                    // Non-web inner failures are set to 400, which DoUpload also retries.
                    objUploadRangeParameter.Result.Code = (int)HttpStatusCode.BadRequest;
                    objUploadRangeParameter.Result.Description = (ex.InnerException.Message);
                    objUploadRangeParameter.Status = (int)HttpStatusCode.BadRequest;
                }

            }
            catch (Exception ex)
            {
                // Any other exception becomes 400, and ByteRangeSuccess still fires for it because
                // fail_flag stays false.
                objUploadRangeParameter.Result.Code = (int)HttpStatusCode.BadRequest;
                objUploadRangeParameter.Result.Description = ex.Message;
                objUploadRangeParameter.Status = (int)HttpStatusCode.BadRequest;
            }

            if (fail_flag)
            {
                objUploadRangeParameter.ByteRangeFailure(new OSSEventArgs(objUploadRangeParameter.Result));
            }
            else
            {
                objUploadRangeParameter.ByteRangeSuccess(new OSSEventArgs(objUploadRangeParameter.Result));
            }

        }

        private static bool ShouldUploadPatch(string ObjectV1FilePath, string ObjectV2FilePath, int BlockSize, Benchmark objBenchmark, bool ObjectV1_IsSignature = false)
        {
            // Returns true for every input, so UploadRelatedObject always goes the patch way.
            return true;
        }
        #endregion


        #region Support functions



        /// <summary>
        /// Creates a web request object with the minimum parameters to communicate w/ OSS.
        /// </summary>
        /// <param name="objParameters"></param>
        /// <returns></returns>
        protected static HttpWebRequest CreateWebRequest(ParameterBase objParameters)
        {
            // Builds a request from the parameter's endpoint, method and content type. The
            // parameter's extra headers are added, and a bearer token is attached, fetched lazily
            // and cached on the parameter. Every HTTP path in this class except the GetStatus and
            // CDE benchmark calls starts here.
            HttpWebRequest objRequest = null;
            objRequest = WebRequest.CreateHttp(objParameters.EndpointAddress);

            objRequest.Method = objParameters.HttpMethod;
            objRequest.ContentType = objParameters.ContentType;
            // 0 keeps the HttpWebRequest default timeout. Several callers later overwrite Timeout
            // with the same field anyway.
            if (objParameters.ConnectionTimeoutInMs != 0)
            {
                objRequest.Timeout = objParameters.ConnectionTimeoutInMs;
            }

            // Each OSSHeaders entry is added as is. A duplicate key or a restricted header name
            // makes Headers.Add throw, which the caller's catch reports.
            if(objParameters.OSSHeaders != null)
            {
                foreach (String key in objParameters.OSSHeaders.Keys)
                {
                    objRequest.Headers.Add(key, objParameters.OSSHeaders[key]);
                }
            }
            // The token is fetched only when missing and then stored on the parameter, so retries
            // and later requests with the same parameter skip authentication. DownloadMT clears it
            // to force a new token after a 401.
            if (String.IsNullOrEmpty(objParameters.Token))
            {

                objParameters.Token = JsonConvert.DeserializeObject<AuthenticationResponse>(objParameters.AuthenticationFunction()).access_token;
            }
            objRequest.Headers.Add("Authorization", "Bearer " + objParameters.Token);

            // When no proxy setting is given, the request keeps the default proxy.
            if (!(objParameters.ProxySetting is null))
            {
                objRequest.Proxy = objParameters.ProxySetting.WebProxy;
            }
            return objRequest;
        }

        /// <summary>
        /// Sends DataToSend as an ASCII body, reads the whole response text into
        /// Result.Description, and raises Success or Failure for every attempt. Some codes are
        /// retried by calling this method again after a pause, and the retry count is kept on the
        /// parameter.
        /// </summary>
        protected static Result ProcessRequestWithBody(SendDataParameterBase objParam)
        {
            Result objResult = new Result();
            string RequestText = "";
            string ResponseText = "";
            try
            {
                // Every body request needs a valid bucket name, including ones that only name an
                // object.
                if (!CommonFunctions.isValidOSSFolderName(objParam.BucketName))
                {
                    objResult.Code = (int)HttpStatusCode.BadRequest;
                    objResult.Description = "Invalid OSS bucket name.  OSS buckets can only contain lowercase letters, numbers, periods, underscores, and hyphens.";
                    objParam.Failure(new OSSEventArgs(objResult));
                    return objResult;
                }

                HttpWebRequest objRequest = CreateWebRequest(objParam);
                // Encoding.ASCII turns characters outside ASCII into '?', so the byte count below
                // matches what is sent.
                byte[] postBytes = Encoding.ASCII.GetBytes(objParam.DataToSend);
                objRequest.ContentLength = postBytes.Length;
                RequestText = OSS_SDK.HttpExtensions.GetHttpWebRequestText(objRequest, objParam.DataToSend).Description;
                Task<Stream> GetRequestStream = objRequest.GetRequestStreamAsync();
                GetRequestStream.Wait();
                using (Stream requestStream = GetRequestStream.Result)
                {
                    requestStream.WriteAsync(postBytes, 0, postBytes.Length).Wait();
                }
                // Timeout is set after the body is written, so it limits the wait for the
                // response.
                objRequest.Timeout = objParam.ConnectionTimeoutInMs;
                Task<WebResponse> GetResponse = objRequest.GetResponseAsync();
                GetResponse.Wait();
                using (HttpWebResponse objResponse = (HttpWebResponse)GetResponse.Result)
                {
                    objResult.Code = (int)objResponse.StatusCode;
                    using (Stream responseStream = objResponse.GetResponseStream())
                    {
                        Task<string> GetResult = new StreamReader(responseStream).ReadToEndAsync();
                        GetResult.Wait();
                        objResult.Description = GetResult.Result;
                    }
                }
                objParam.Success(new OSSEventArgs(objResult));
            }
            catch (WebException ex)
            {
                objResult = HTTPErrorMessages.HandleWebException(ex);
                objParam.Failure(new OSSEventArgs(objResult));
                if (!String.IsNullOrEmpty(objParam.LogFilePath))
                {
                    ResponseText = OSS_SDK.HttpExtensions.GetHttpWebResponseText((HttpWebResponse)ex.Response).Description;
                    File.AppendAllText(objParam.LogFilePath, RequestText);
                    File.AppendAllText(objParam.LogFilePath, ResponseText);
                }
            }
            catch (AggregateException ex)
            {
                if (ex.InnerException.GetType().Name == "WebException")
                {
                    objResult = HTTPErrorMessages.HandleWebException((WebException)ex.InnerException);
                    objParam.Failure(new OSSEventArgs(objResult));
                    if (!String.IsNullOrEmpty(objParam.LogFilePath))
                    {
                        ResponseText = OSS_SDK.HttpExtensions.GetHttpWebResponseText((HttpWebResponse)((WebException)ex.InnerException).Response).Description;
                        File.AppendAllText(objParam.LogFilePath, RequestText);
                        File.AppendAllText(objParam.LogFilePath, ResponseText);
                    }
                }
                else
                {
                    objResult.Code = -1;
                    objResult.Description = (ex.InnerException.Message);
                    objParam.Failure(new OSSEventArgs(objResult));
                }
            }
            catch (Exception ex)
            {
                objResult.Code = (int)HttpStatusCode.BadRequest;
                objResult.Description = (ex.Message);
                objParam.Failure(new OSSEventArgs(objResult));
            }
            // Codes 200, 404, 401, 403 and 409 are returned as they are. Every other code, -1 from
            // exceptions included, is retried after a 2-second sleep. Example: a steady 500 is
            // tried with RetryCount 0, 1, 2 and 3, which makes four requests and about 8 s of
            // sleeping before the last result comes back.
            if (!(objResult.Code == (int)HttpStatusCode.OK) && !(objResult.Code == (int)HttpStatusCode.NotFound) && !(objResult.Code == (int)HttpStatusCode.Unauthorized) && !(objResult.Code == (int)HttpStatusCode.Forbidden) && !(objResult.Code == (int)HttpStatusCode.Conflict))
            {
                System.Threading.Thread.Sleep(2000);

                //Retry
                if (objParam.RetryCount >= 3)
                {
                    //Max retries reached
                    return objResult;
                }
                else
                {
                    // RetryCount stays on the parameter, so using the same parameter again after
                    // retries leaves fewer attempts.
                    objParam.RetryCount++;
                    return ProcessRequestWithBody(objParam);
                }
            }
            else
            {
                //Success or a failed request w/ a code that won't be corrected with a retry
                return objResult;
            }
        }

        /// <summary>
        /// Same flow as ProcessRequestWithBody but with no body. It also sets the process-wide
        /// ServicePointManager.Expect100Continue to false for the request and back to true
        /// afterwards, which changes that setting for every other request in the process, uploads
        /// included.
        /// </summary>
        protected static Result ProcessRequestWithoutBody(ParameterBase objParam)
        {
            Result objResult = new Result();
            string RequestText = "";
            string ResponseText = "";

            try
            {
                //Set ServicePoint values to ensure efficient communication
                ServicePointManager.Expect100Continue = false;

                // The type names are compared as strings, so renaming or moving these two
                // parameter classes would bring back the bucket-name check for them.
                if (!(objParam.GetType().ToString() == "Autodesk.Data.Model.DeleteSignedResourceParameter") && !(objParam.GetType().ToString() == "Autodesk.Data.Model.ListBucketsParameter"))
                {
                    if (!CommonFunctions.isValidOSSFolderName(objParam.BucketName))
                    {
                        objResult.Code = (int)HttpStatusCode.BadRequest;
                        objResult.Description = "Invalid OSS bucket name.  OSS buckets can only contain lowercase letters, numbers, periods, underscores, and hyphens.";
                        objParam.Failure(new OSSEventArgs(objResult));
                        return objResult;
                    }
                }

                // The request stream is never opened, so the method in the parameter is sent with
                // no body.
                HttpWebRequest objRequest = CreateWebRequest(objParam);
                RequestText = OSS_SDK.HttpExtensions.GetHttpWebRequestText(objRequest).Description;
                objRequest.Timeout = objParam.ConnectionTimeoutInMs;
                Task<WebResponse> GetResponse = objRequest.GetResponseAsync();
                GetResponse.Wait();
                using (HttpWebResponse objResponse = (HttpWebResponse)GetResponse.Result)
                {
                    objResult.Code = (int)objResponse.StatusCode;
                    using (Stream responseStream = objResponse.GetResponseStream())
                    {
                        using (StreamReader objStreamReader = new StreamReader(responseStream))
                        {
                            Task<string> t = objStreamReader.ReadToEndAsync();
                            t.Wait();
                            objResult.Description = t.Result;
                        }
                    }
                }
                objParam.Success(new OSSEventArgs(objResult));
            }
            catch (WebException ex)
            {
                objResult = HTTPErrorMessages.HandleWebException(ex);
                objParam.Failure(new OSSEventArgs(objResult));
                if (!String.IsNullOrEmpty(objParam.LogFilePath))
                {
                    ResponseText = OSS_SDK.HttpExtensions.GetHttpWebResponseText((HttpWebResponse)ex.Response).Description;
                    File.AppendAllText(objParam.LogFilePath, RequestText);
                    File.AppendAllText(objParam.LogFilePath, ResponseText);
                }
            }
            catch (AggregateException ex)
            {
                if (ex.InnerException.GetType().Name == "WebException")
                {
                    objResult = HTTPErrorMessages.HandleWebException((WebException)ex.InnerException);
                    objParam.Failure(new OSSEventArgs(objResult));
                    if (!String.IsNullOrEmpty(objParam.LogFilePath))
                    {
                        ResponseText = OSS_SDK.HttpExtensions.GetHttpWebResponseText((HttpWebResponse)((WebException)ex.InnerException).Response).Description;
                        File.AppendAllText(objParam.LogFilePath, RequestText);
                        File.AppendAllText(objParam.LogFilePath, ResponseText);
                    }
                }
                else
                {
                    objResult.Code = -1;
                    objResult.Description = (ex.InnerException.Message);
                    objParam.Failure(new OSSEventArgs(objResult));
                }
            }
            catch (Exception ex)
            {
                objResult.Code = -1;
                objResult.Description = (ex.Message);
                objParam.Failure(new OSSEventArgs(objResult));
            }
            //Set ServicePoint values to ensure efficient communication
            ServicePointManager.Expect100Continue = true;

            // The same retry rule as ProcessRequestWithBody, except that 409 is retried here too.
            if (!(objResult.Code == (int)HttpStatusCode.OK) && !(objResult.Code == (int)HttpStatusCode.NotFound) && !(objResult.Code == (int)HttpStatusCode.Unauthorized) && !(objResult.Code == (int)HttpStatusCode.Forbidden))
            {
                System.Threading.Thread.Sleep(2000);

                //Retry
                if (objParam.RetryCount >= 3)
                {
                    //Max retries reached
                    return objResult;
                }
                else
                {
                    objParam.RetryCount++;
                    return ProcessRequestWithoutBody(objParam);
                }
            }
            else
            {
                //Success or a failed request w/ a code that won't be corrected with a retry
                return objResult;
            }
        }

        /// <summary>
        /// For applypatch, createsignature, and createdelta methods - checks status of patch application, creation of signature file, or creation of an upload diff patch respectively.
        /// </summary>
        /// <param name="URL"></param>
        /// <returns></returns>
        public static ProgressResult GetStatus(string URL, ProxySettings ProxySetting = null)
        {
            // Unauthenticated status read from a job's URL: the JSON body is turned into a
            // ProgressResult. Any exception, including an HTTP error or bad JSON, gives Code -1,
            // which ends the callers' polling loops.
            ProgressResult objGetStatusResult = new ProgressResult();
            try
            {
                WebClient wc = new WebClient();
                if (!(ProxySetting == null))
                {
                    wc.Proxy = ProxySetting.WebProxy;
                }
                // DownloadString blocks until the whole body has arrived. This WebClient is never
                // reused.
                objGetStatusResult = JsonConvert.DeserializeObject<ProgressResult>(wc.DownloadString(URL));
            }
            catch (Exception ex)
            {
                objGetStatusResult.Code = -1;
                objGetStatusResult.Description = ex.Message;
            }
            return objGetStatusResult;
        }

        /// <summary>
        /// Authenticated status read for a CDE job by document ID. The process type picks a path
        /// segment, and CreateSignature also serves as the fallback for unknown values.
        /// </summary>
        public static ProgressResult GetStatus(string DocumentID, string Token, ProcessType Process, string CDEEndpoint, string APIVersion = "v1", ProxySettings ProxySetting = null)
        {
            ProgressResult objGetStatusResult = new ProgressResult();
            try
            {
                WebClient wc = new WebClient();
                if (!(ProxySetting == null))
                {
                    wc.Proxy = ProxySetting.WebProxy;
                }
                wc.Headers.Add("Authorization", "Bearer " + Token);
                string strProcess = "";

                switch (Process)
                {
                    case ProcessType.ApplyPatch:
                        strProcess = "applypatch";
                        break;
                    case ProcessType.CreateDelta:
                        strProcess = "createdelta";
                        break;
                    default:
                        strProcess = "createsignature";
                        break;
                }
                // The URL is built as CDEEndpoint, then /cde/api/, the version, the process
                // segment and the document ID. Example: version "v1", ApplyPatch and ID "abc" end
                // in "/cde/api/v1/applypatch/abc".
                string URL = CDEEndpoint + "/cde/api/" + APIVersion + "/" + strProcess + "/" + DocumentID;
                objGetStatusResult = JsonConvert.DeserializeObject<ProgressResult>(wc.DownloadString(URL));
                // The document ID is added to the description so that the Progress and Failure
                // messages name the job.
                objGetStatusResult.Description = objGetStatusResult.Description + "  DocumentID: " + DocumentID;
            }
            catch (Exception ex)
            {
                objGetStatusResult.Code = -1;
                objGetStatusResult.Description = ex.Message;
            }
            return objGetStatusResult;
        }

        #region Supporting classes

        /// <summary>
        /// A class to hold benchmark values for time to transfer, upload/download, signing, patching, or other OSS activities.
        /// </summary>
        public class Benchmark
        {

            #region CDE properties
            /// <summary>
            /// Keeps local and CDE rate figures. The local ones are copied to and from
            /// Properties.Settings.Default. The CDE rates are fetched from the CDE benchmark
            /// endpoint the first time a getter runs and again after RefreshInterval, and each
            /// fetch saves them to the settings.
            /// </summary>
            protected string CDEEndpoint;
            protected string CDEVersion;

            /// <summary>
            /// The constructor always assigns this field from its argument, even when that argument
            /// is null. A null function makes GetCDEBenchmarks fail, and its catch then writes -1
            /// rates to the settings.
            /// </summary>
            [JsonIgnore]
            public Func<string> AuthenticationFunction = () => { throw new NotImplementedException("Please provide an authentication function."); };
            /// <summary>
            /// -1 means "not loaded", and any getter that sees it starts a fetch.
            /// </summary>
            protected double m_dCDEApplyPatchRate = -1;
            protected double m_dCDECreateDeltaRate = -1;
            protected double m_dCDECreateSignatureRate = -1;
            protected double m_dCDEDownloadRate = -1;
            protected double m_dCDEUploadRate = -1;
            public virtual double CDEApplyPatchRate
            {
                get
                {
                    // Fetches when the value was never loaded or the last refresh is older than
                    // RefreshInterval. A failed fetch leaves the field at -1 and does not update
                    // the refresh time, so every later read fetches again.
                    if (m_dCDEApplyPatchRate == -1 || LastBenchmarkRefreshTime.Add(RefreshInterval) < DateTime.Now)
                    {
                        GetCDEBenchmarks();
                    }
                    return m_dCDEApplyPatchRate;
                }
                set
                {
                    m_dCDEApplyPatchRate = value;
                }
            }

            public virtual double CDECreateDeltaRate
            {
                get
                {
                    if (m_dCDECreateDeltaRate == -1 || LastBenchmarkRefreshTime.Add(RefreshInterval) < DateTime.Now)
                    {
                        GetCDEBenchmarks();
                    }
                    return m_dCDECreateDeltaRate;
                }
                set
                {
                    m_dCDECreateDeltaRate = value;
                }
            }


            public virtual double CDECreateSignatureRate
            {
                get
                {
                    if (m_dCDECreateSignatureRate == -1 || LastBenchmarkRefreshTime.Add(RefreshInterval) < DateTime.Now)
                    {
                        GetCDEBenchmarks();
                    }
                    return m_dCDECreateSignatureRate;
                }
                set
                {
                    m_dCDECreateSignatureRate = value;
                }
            }

            public virtual double CDEDownloadRate
            {
                get
                {
                    if (m_dCDEDownloadRate == -1 || LastBenchmarkRefreshTime.Add(RefreshInterval) < DateTime.Now)
                    {
                        GetCDEBenchmarks();
                    }
                    return m_dCDEDownloadRate;
                }
                set
                {
                    m_dCDEDownloadRate = value;
                }
            }
            public virtual double CDEUploadRate
            {
                get
                {
                    if (m_dCDEUploadRate == -1 || LastBenchmarkRefreshTime.Add(RefreshInterval) < DateTime.Now)
                    {
                        GetCDEBenchmarks();
                    }
                    return m_dCDEUploadRate;
                }
                set
                {
                    m_dCDEUploadRate = value;
                }
            }

            #endregion


            /// <summary>
            /// Default values are left out when this class is serialized with Json.NET.
            /// DateTime.MinValue means "never refreshed", which makes every CDE getter fetch.
            /// </summary>
            [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
            public DateTime LastBenchmarkRefreshTime = DateTime.MinValue;

            /// <summary>
            /// One day between CDE benchmark fetches by default.
            /// </summary>
            [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
            [DefaultValue("1.00:00:00")]
            public TimeSpan RefreshInterval = TimeSpan.FromDays(1);

            /// <summary>
            /// Local patch-apply rate in bytes per millisecond, as DownloadRelated measures it. The
            /// download and upload rates below are in bytes per second.
            /// </summary>
            [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
            public double LocalApplyPatchRate;


            [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
            public double LocalCreateDeltaRate;

            [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
            public double LocalCreateSignatureRate;

            [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
            public double LocalDownloadRate;

            [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
            public double LocalUploadRate;

            /// <summary>
            /// Creates the holder and, when asked, loads the stored rates. Without endpoint info, a
            /// custom endpoint set is built through HostSetting.Apply, and only its CDE endpoint
            /// and version are kept.
            /// </summary>
            public Benchmark(bool LoadPreviousValues = false, OSSEndpointInfo EndpointInfo = null, Func<string> Authentication = null)
            {
                // Replaces the throwing default function with the argument, which may be null.
                AuthenticationFunction = Authentication;

                if (EndpointInfo == null)
                {
                    EndpointInfo = new OSSEndpointInfo(Endpoint.Production);
                    EndpointInfo = new OSSEndpointInfo(Endpoint.Custom);
                    EndpointInfo.APIEndpoint = OSS_SDK.HostSetting.Apply("https://api-dev.example");
                    EndpointInfo.DownloadEndpoint = OSS_SDK.HostSetting.Apply("https://api-dev.example");
                    EndpointInfo.UploadEndpoint = OSS_SDK.HostSetting.Apply("https://api-dev.example");
                    EndpointInfo.CDEEndpoint = OSS_SDK.HostSetting.Apply("http://cde-dev.example");
                }

                // Only the CDE endpoint and version are stored, for building the benchmark URL.
                this.CDEEndpoint = EndpointInfo.CDEEndpoint;
                this.CDEVersion = EndpointInfo.CDEVersion;

                // If loading fails, the current field values are written back to the settings:
                // zero rates, MinValue as refresh time and a one-day interval unless loading had
                // already set them.
                try
                {
                    if (LoadPreviousValues == true)
                    {
                        LoadBenchmarks();
                    }
                }
                catch (Exception ex)
                {
                    //Ignore as it will be regenerated when benchmarks are run.
                    Properties.Settings.Default.LocalApplyPatchRate = LocalApplyPatchRate;
                    Properties.Settings.Default.LocalCreateDeltaRate = LocalCreateDeltaRate;
                    Properties.Settings.Default.LocalCreateSignatureRate = LocalCreateSignatureRate;
                    Properties.Settings.Default.LocalDownloadRate = LocalDownloadRate;
                    Properties.Settings.Default.LocalUploadRate = LocalUploadRate;
                    Properties.Settings.Default.LastBenchmarkRefreshTime = LastBenchmarkRefreshTime;
                    Properties.Settings.Default.RefreshInterval = RefreshInterval;
                    Properties.Settings.Default.Save();
                }
            }

            /// <summary>
            /// Resets all local rates to 0 and the refresh time to MinValue, so the next transfers
            /// start their averages again and the next CDE read fetches anew.
            /// </summary>
            public static void ClearLocalBenchmarks()
            {
                Properties.Settings.Default.LastBenchmarkRefreshTime = DateTime.MinValue;
                Properties.Settings.Default.RefreshInterval = new TimeSpan(1, 0, 0, 0);
                Properties.Settings.Default.LocalApplyPatchRate = 0;
                Properties.Settings.Default.LocalCreateDeltaRate = 0;
                Properties.Settings.Default.LocalCreateSignatureRate = 0;
                Properties.Settings.Default.LocalDownloadRate = 0;
                Properties.Settings.Default.LocalUploadRate = 0;
                Properties.Settings.Default.Save();
            }
            /// <summary>
            /// Copies one instance's local rates and refresh values into the settings and saves
            /// them.
            /// </summary>
            public static void StoreLocalBenchmarks(Benchmark objBenchmark)
            {
                Properties.Settings.Default.LocalApplyPatchRate = objBenchmark.LocalApplyPatchRate;
                Properties.Settings.Default.LocalCreateDeltaRate = objBenchmark.LocalCreateDeltaRate;
                Properties.Settings.Default.LocalCreateSignatureRate = objBenchmark.LocalCreateSignatureRate;
                Properties.Settings.Default.LocalDownloadRate = objBenchmark.LocalDownloadRate;
                Properties.Settings.Default.LocalUploadRate = objBenchmark.LocalUploadRate;
                Properties.Settings.Default.LastBenchmarkRefreshTime = objBenchmark.LastBenchmarkRefreshTime;
                Properties.Settings.Default.RefreshInterval = objBenchmark.RefreshInterval;
                Properties.Settings.Default.Save();
            }

            /// <summary>
            /// Reads all rates from the settings. The CDE values go through the property setters,
            /// which never fetch, so loading makes no network call.
            /// </summary>
            private void LoadBenchmarks()
            {
                this.LocalApplyPatchRate = Properties.Settings.Default.LocalApplyPatchRate;
                this.LocalCreateDeltaRate = Properties.Settings.Default.LocalCreateDeltaRate;
                this.LocalCreateSignatureRate = Properties.Settings.Default.LocalCreateSignatureRate;
                this.LocalDownloadRate = Properties.Settings.Default.LocalDownloadRate;
                this.LocalUploadRate = Properties.Settings.Default.LocalUploadRate;

                // A failure while reading these two settings is swallowed, and the field keeps its
                // default.
                try
                {
                    this.LastBenchmarkRefreshTime = Properties.Settings.Default.LastBenchmarkRefreshTime;
                }
                catch (Exception ex)
                {
                    //Ignore as it will be regenerated when benchmarks are run.
                }

                try
                {
                    this.RefreshInterval = Properties.Settings.Default.RefreshInterval;
                }
                catch (Exception ex)
                {
                    //Ignore as it will be regenerated when benchmarks are run.
                }

                this.CDEApplyPatchRate = Properties.Settings.Default.CDEApplyPatchRate;
                this.CDECreateDeltaRate = Properties.Settings.Default.CDECreateDeltaRate;
                this.CDECreateSignatureRate = Properties.Settings.Default.CDECreateSignatureRate;
                this.CDEDownloadRate = Properties.Settings.Default.CDEDownloadRate;
                this.CDEUploadRate = Properties.Settings.Default.CDEUploadRate;
            }
            /// <summary>
            /// Fetches the CDE benchmark JSON, copies the rates to the fields, stamps the refresh
            /// time and stores everything in the settings. On any error, -1 rates are saved to the
            /// settings and the fields are left unchanged.
            /// </summary>
            private void GetCDEBenchmarks()
            {
                try
                {
                    string strToken = JsonConvert.DeserializeObject<AuthenticationResponse>(AuthenticationFunction()).access_token;

                    WebClient wc = new WebClient();
                    wc.Headers.Add("Authentication", "Bearer " + strToken);
                    string URL = CDEEndpoint + "/cde/api/" + CDEVersion + "/benchmark";
                    CDEBenchmarks objBenchmarks = JsonConvert.DeserializeObject<CDEBenchmarks>(wc.DownloadString(URL));

                    this.CDEApplyPatchRate = objBenchmarks.CDEApplyPatchRate;
                    this.CDECreateDeltaRate = objBenchmarks.CDECreateDeltaRate;
                    this.CDECreateSignatureRate = objBenchmarks.CDECreateSignatureRate;
                    this.CDEDownloadRate = objBenchmarks.CDEDownloadRate;
                    this.CDEUploadRate = objBenchmarks.CDEUploadRate;
                    // Must be set before the properties are read back below. With a stale
                    // timestamp, those getters would call this method again.
                    this.LastBenchmarkRefreshTime = DateTime.Now;

                    Properties.Settings.Default.CDEApplyPatchRate = CDEApplyPatchRate;
                    Properties.Settings.Default.CDECreateDeltaRate = CDECreateDeltaRate;
                    Properties.Settings.Default.CDECreateSignatureRate = CDECreateSignatureRate;
                    Properties.Settings.Default.CDEDownloadRate = CDEDownloadRate;
                    Properties.Settings.Default.CDEUploadRate = CDEUploadRate;
                    Properties.Settings.Default.LastBenchmarkRefreshTime = LastBenchmarkRefreshTime;

                    Properties.Settings.Default.Save();
                }
                catch (Exception ex)
                {
                    //server error
                    Properties.Settings.Default.CDEApplyPatchRate = -1;
                    // Writing -1 to the settings means the next LoadBenchmarks gives fields of -1,
                    // which starts a fetch on the next read.
                    Properties.Settings.Default.CDECreateDeltaRate = -1;
                    Properties.Settings.Default.CDECreateSignatureRate = -1;
                    Properties.Settings.Default.CDEDownloadRate = -1;
                    Properties.Settings.Default.CDEUploadRate = -1;
                    Properties.Settings.Default.Save();
                }
            }
        }

        /// <summary>
        /// Holds CDE Benchmarks retrieved from CDE.
        /// </summary>
        public class CDEBenchmarks
        {
            /// <summary>
            /// Deserialization target for the CDE benchmark reply. Only the five rates are copied
            /// into Benchmark, and RefreshInterval is not read by the shown code.
            /// </summary>
            [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
            [DefaultValue("1.00:00:00")]
            public TimeSpan RefreshInterval;
            public double CDEApplyPatchRate;
            public double CDECreateDeltaRate;
            public double CDECreateSignatureRate;
            public double CDEDownloadRate;
            public double CDEUploadRate;

        }
        /// <summary>
        /// Used for general progress/completion events
        /// </summary>
        public class OSSEventArgs : EventArgs
        {
            #region Constructors

            /// <summary>
            /// Constructor, uses another result object to create the object.
            /// </summary>
            /// <param name="FailResult"></param>
            public OSSEventArgs(Result FailResult)
            {
                // Wraps any Result, successful or not, even though the parameter is named
                // FailResult.
                this.Result = FailResult;
            }
            public OSSEventArgs()
            {
            }
            #endregion

            public Result Result;
            /// <summary>
            /// Filled only by Upload's Success event, with one info for each file whose final range
            /// got a 200.
            /// </summary>
            public GetObjectInfoResponse[] ObjectInfos;

        }

        /// <summary>
        /// Called when a file has uploaded as part of an upload process
        /// </summary>
        public class OSSFileCompleteEventArgs : EventArgs
        {

            public OSSFileCompleteEventArgs(GetObjectInfoResponse Result)
            {
                this.ObjectInfo = Result;
            }

            /// <summary>
            /// The object info parsed from a 200 upload response.
            /// </summary>
            public GetObjectInfoResponse ObjectInfo;
        }

        /// <summary>
        /// Progress figures. The upload code shares one instance across ranges and updates it under
        /// a lock, while the download code creates a new instance for every event.
        /// </summary>
        public class OSSProgressEventArgs : EventArgs
        {
            /// <summary>
            /// Bytes sent or written so far.
            /// </summary>
            public long Bytes;
            public long TotalBytes;
            /// <summary>
            /// Bytes the server has confirmed. This is the figure the percentage is based on.
            /// </summary>
            public long BytesAcknowledged;
            public int CompletedFileCount;
            public int TotalFileCount;
            /// <summary>
            /// Whole percentage of acknowledged bytes, truncated toward zero, and 100 when
            /// TotalBytes is 0. Example: 2 of 3 bytes gives 66, and 3 of 4 gives 75.
            /// </summary>
            public int Progress
            {
                get
                {
                    int Progress = 100;
                    if (TotalBytes != 0)
                    {
                        Progress = (int)(100 * (double)BytesAcknowledged / (double)TotalBytes);
                    }
                    return Progress;
                }
            }
            /// <summary>
            /// Caller-supplied text that is passed through unchanged in every event.
            /// </summary>
            public string ProgressInfo;


            public OSSProgressEventArgs()
            {

            }
            /// <summary>
            /// TotalFileCount is not set by this constructor and stays 0.
            /// </summary>
            public OSSProgressEventArgs(long Bytes, long TotalBytes, long BytesAcknowledged, int CompletedFileCount, string ProgressInfo)
            {
                this.ProgressInfo = ProgressInfo;
                this.Bytes = Bytes;
                this.TotalBytes = TotalBytes;
                this.BytesAcknowledged = BytesAcknowledged;
                this.CompletedFileCount = CompletedFileCount;

            }

        }

        #endregion


        #endregion


        #region Public enumerators

        /// <summary>
        /// Selects the path segment in the authenticated GetStatus overload. CreateSignature is
        /// also the fallback there.
        /// </summary>
        public enum ProcessType
        {
            CreateSignature,
            CreateDelta,
            ApplyPatch
        }
        #endregion

        /// <summary>
        /// Creates a patch with a selfsigned signature blockstream for the target
        /// Downloads a signature for a file, creates a patch based on the downloaded signature, then uploads the patch
        /// </summary>
        /// <param name="objUploadRelatedParam"></param>
        /// <returns></returns>
        public static Task<Result> UploadRelatedObjectAsync(UploadRelatedParameter objUploadRelatedParam)
        {

            // Runs UploadRelatedObject on a Task.Factory thread, and the patch polling blocks that
            // thread until it ends.
            Task<Result> T = Task<Result>.Factory.StartNew(() => { return UploadRelatedObject(objUploadRelatedParam); });
            T.ConfigureAwait(false);
            return T;

        }


        //Patches the object
        public static Result UploadRelatedObject(UploadRelatedParameter objUploadRelatedParam)
        {
            // Uploads a new version of an object as a patch against an older one. It obtains the
            // older object's signature, builds a patch locally, uploads the patch under the older
            // object's key and asks the server to apply it. Temporary files are kept in a new
            // folder named by a GUID.
            Result objResult = new Result();

            //Create temporary working directory
            string TemporaryDirectory = System.IO.Path.GetTempPath();
            // A new GUID folder for each call, so parallel calls never share signature or patch
            // files.
            TemporaryDirectory = System.IO.Path.Combine(TemporaryDirectory, Guid.NewGuid().ToString());
            System.IO.Directory.CreateDirectory(TemporaryDirectory);
            try
            {

                // Loads the stored rates and passes them to ShouldUploadPatch.
                Benchmark objBenchmark = new Benchmark(true, objUploadRelatedParam.OSSEndpointInfo, objUploadRelatedParam.AuthenticationFunction);

                //decide if patch is appropriate
                bool UploadPatch = false;
                // The signature-path variant is used whenever a signature path is given, even one
                // whose file is missing.
                if (String.IsNullOrEmpty(objUploadRelatedParam.DerivedFromSignaturePath))
                {
                    UploadPatch = ShouldUploadPatch(objUploadRelatedParam.DerivedFromObjectPath, objUploadRelatedParam.ObjectPath, 2048, objBenchmark); //'get local signature to get a comparable baseline
                }
                else
                {
                    UploadPatch = ShouldUploadPatch(objUploadRelatedParam.DerivedFromSignaturePath, objUploadRelatedParam.ObjectPath, 2048, objBenchmark, true); //download server's signature to get a comparable baseline
                }


                // With ShouldUploadPatch returning true for every input, this whole-object branch
                // is never reached.
                if (UploadPatch == false)
                {
                    //Upload entire object
                    UploadParameter objEntireUploadParam = new UploadParameter();
                    objEntireUploadParam.AuthenticationFunction = objUploadRelatedParam.AuthenticationFunction;
                    objEntireUploadParam.BucketName = objUploadRelatedParam.BucketName;
                    objEntireUploadParam.IOStreamArray = new Stream[] { new FileStream(objUploadRelatedParam.ObjectPath, FileMode.Open, FileAccess.Read) };
                    objEntireUploadParam.ObjectKey = new string[] { objUploadRelatedParam.ObjectKey };
                    objEntireUploadParam.OSSEndpointInfo = objUploadRelatedParam.OSSEndpointInfo;
                    objEntireUploadParam.OSSHeaders = objUploadRelatedParam.OSSHeaders;
                    objEntireUploadParam.ProgressInfo = objUploadRelatedParam.ProgressInfo;
                    objEntireUploadParam.ProxySetting = objUploadRelatedParam.ProxySetting;

                    UploadObjectResult objEntireUploadResult = Upload(objEntireUploadParam);

                    objResult.Code = objEntireUploadResult.Code;
                    objResult.Description = objEntireUploadResult.Description;
                    return objResult; //'return upload's response
                }

                //apply source sign

                string localSigPath = Path.Combine(TemporaryDirectory, "signature.sig");
                string originalSHA1 = "";

                //If the location of a signature for the source has not been provided
                if (!File.Exists(objUploadRelatedParam.DerivedFromSignaturePath))
                {
                    // Without a local signature file, the server must already hold a signature for
                    // the older object: a successful info reply with a non-empty blocksizes array.
                    GetObjectInfoResult objGetObjInfoResult = GetObjectInfo(new GetObjectInfoParameter
                    {
                        AuthenticationFunction = objUploadRelatedParam.AuthenticationFunction,
                        BucketName = objUploadRelatedParam.BucketName,
                        ObjectKey = objUploadRelatedParam.DerivedFromObjectKey,
                        OSSEndpointInfo = objUploadRelatedParam.OSSEndpointInfo,
                        OSSHeaders = objUploadRelatedParam.OSSHeaders
                    });
                    if (objGetObjInfoResult.Code != (int)HttpStatusCode.OK)
                    {
                        objResult.Code = objGetObjInfoResult.Code;
                        objResult.Description = objGetObjInfoResult.Description;
                        return objResult;
                    }

                    // Checks for a null info object too, so a body that did not parse gives a 400
                    // instead of an exception.
                    if (objGetObjInfoResult.Object == null || objGetObjInfoResult.Object.blocksizes == null || objGetObjInfoResult.Object.blocksizes.Length == 0)
                    {
                        //no signature presented from server
                        objResult.Code = (int)HttpStatusCode.BadRequest;
                        objResult.Description = "No signature exists for the previous object.";
                        return objResult;
                    }

                    //Upload provenance could come in here for optimal patches
                    originalSHA1 = objGetObjInfoResult.Object.sha1;

                    // Downloads the older object's signature into the temporary folder with the
                    // single-request download. Its result is not checked before the patch is
                    // built.
                    DownloadSignatureParameter objDownloadSignatureParam = new DownloadSignatureParameter();
                    objDownloadSignatureParam.AuthenticationFunction = objUploadRelatedParam.AuthenticationFunction;
                    objDownloadSignatureParam.BucketName = objUploadRelatedParam.BucketName;
                    objDownloadSignatureParam.ObjectKey = new string[] { objUploadRelatedParam.DerivedFromObjectKey };
                    objDownloadSignatureParam.OSSEndpointInfo = objUploadRelatedParam.OSSEndpointInfo;
                    CommonFunctions.AppendDictionary(objDownloadSignatureParam.OSSHeaders, objUploadRelatedParam.OSSHeaders);
                    // OpenOrCreate does not truncate a file, but the GUID folder is new, so the
                    // file always starts out empty.
                    FileStream objStream = new FileStream(localSigPath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite);
                    objDownloadSignatureParam.IOStreamArray = new Stream[] { objStream };
                    Result objDownloadResult = Download(objDownloadSignatureParam);

                    //Wait for the download to finish completely
                    objStream.Close();
                }
                else
                {
                    //Helps with performance tests
                    //use existing;
                    localSigPath = objUploadRelatedParam.DerivedFromSignaturePath;
                    Signature self_s = new Signature();
                    FileStream textReader_StreamReader = new FileStream(localSigPath, FileMode.Open);
                    self_s.ImportSignature(textReader_StreamReader);
                    // The signature header's SHA1 becomes lowercase hex without dashes. Example:
                    // bytes AB 01 give "AB-01" from BitConverter, then "ab01".
                    originalSHA1 = BitConverter.ToString(self_s.SignatureHeader.SHA1).Replace("-", "").ToLower();
                    textReader_StreamReader.Close();
                }

                //Create the patch
                string apply_temp_file = "";
                string PatchFilePath = Path.Combine(TemporaryDirectory, "patch.bin");

                //Track how long it takes to create the patch file and keep a rolling average on the local machine
                Stopwatch objStopwatch = new Stopwatch();
                objStopwatch.Start();
                // Builds the patch from the new file and the signature into patch.bin. On failure,
                // the text left in apply_temp_file becomes the 400 description.
                if (!Wrapper.CreatePatch(objUploadRelatedParam.ObjectPath, localSigPath, PatchFilePath, 1, ref apply_temp_file))
                {
                    objResult.Code = (int)HttpStatusCode.BadRequest;
                    objResult.Description = apply_temp_file;
                    return objResult;
                }
                objStopwatch.Stop();
                long lngFileTransferTime = objStopwatch.ElapsedMilliseconds;
                // Bytes of the new file per millisecond. It is blended into the stored rate with
                // weight 1/10, or stored directly when no sample exists yet.
                double dblCreateDeltaRate = Convert.ToDouble(new FileInfo(objUploadRelatedParam.ObjectPath).Length) / Convert.ToDouble(lngFileTransferTime);
                if (Properties.Settings.Default.LocalCreateDeltaRate != 0)
                {
                    Properties.Settings.Default.LocalCreateDeltaRate = (Properties.Settings.Default.LocalCreateDeltaRate * 9 + dblCreateDeltaRate) / 10;
                }
                else
                {
                    Properties.Settings.Default.LocalCreateDeltaRate = dblCreateDeltaRate;
                }
                Properties.Settings.Default.Save();



                //Upload the patch
                UploadPatchParameter objUploadParam = new UploadPatchParameter(originalSHA1, CommonFunctions.GetFileSHA1(objUploadRelatedParam.ObjectPath));
                // The patch goes up under the older object's key, tagged with the older SHA1 and
                // the SHA1 of the new file computed locally.
                objUploadParam.AuthenticationFunction = objUploadRelatedParam.AuthenticationFunction;
                objUploadParam.BucketName = objUploadRelatedParam.BucketName;
                objUploadParam.ObjectKey = new string[] { objUploadRelatedParam.DerivedFromObjectKey };
                objUploadParam.OSSEndpointInfo = objUploadRelatedParam.OSSEndpointInfo;
                CommonFunctions.AppendDictionary(objUploadParam.OSSHeaders, objUploadRelatedParam.OSSHeaders);

                FileStream objPatchStream = new FileStream(PatchFilePath, FileMode.OpenOrCreate, FileAccess.Read, FileShare.ReadWrite);

                objUploadParam.IOStreamArray = new Stream[] { objPatchStream };
                // Upload blocks until every range has finished, and only then is the patch stream
                // closed.
                UploadObjectResult objUploadResult = Upload(objUploadParam);
                objUploadParam.IOStreamArray[0].Close();

                // A failed patch upload stops here, and no apply job is started.
                if (objUploadResult.Code != (int)HttpStatusCode.OK)
                {
                    objResult.Code = objUploadResult.Code;
                    objResult.Description = "Upload of patch failed.";
                    return objResult;
                }

                // Asks the server to apply the patch to the older object and store the result as
                // ObjectKey. NewObjectSHA1 comes from the caller's ObjectSHA1 and is not computed
                // here.
                ApplyPatchParameter objApplyParameters = new ApplyPatchParameter
                {
                    BucketName = objUploadRelatedParam.BucketName,
                    ObjectKey = objUploadRelatedParam.DerivedFromObjectKey,
                    NewObjectName = objUploadRelatedParam.ObjectKey,
                    NewObjectSHA1 = objUploadRelatedParam.ObjectSHA1,
                    MaximumAttempts = 5,
                    AuthenticationFunction = objUploadRelatedParam.AuthenticationFunction,
                    OSSEndpointInfo = objUploadRelatedParam.OSSEndpointInfo
                };

                CommonFunctions.AppendDictionary(objApplyParameters.OSSHeaders, objUploadRelatedParam.OSSHeaders);
                objApplyParameters.PollIntervalInSeconds = objUploadRelatedParam.PollIntervalInSeconds;

                // ApplyPatch polls until the job finishes, fails or goes idle for too long, and
                // its ProgressResult becomes this method's result.
                objResult = ApplyPatch(objApplyParameters);

            }
            catch (Exception ex)
            {
                // Any exception becomes a 400 with the message, and the cleanup below still runs.
                objResult.Code = (int)HttpStatusCode.BadRequest;
                objResult.Description = ex.Message;

            }


            //Cleanup temporary files
            try
            {
                // Directory.Delete without the recursive flag fails on a folder that still holds
                // files. Such a failure is swallowed.
                Directory.Delete(TemporaryDirectory);
            }
            catch (Exception ex)
            {
                //Do nothing;
            }
            return objResult;
        }

    }


}
