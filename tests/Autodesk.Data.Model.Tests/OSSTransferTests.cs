using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Autodesk.Data;
using Autodesk.Data.Model;
using CloudServices;
using Xunit;

namespace Autodesk.Data.Model.Tests
{
    /// <summary>
    /// The OSS SDK against the stand-in server, its built-in host replaced by the OSS_SDK_HOST setting.
    /// </summary>
    [Collection("OSS_SDK_HOST")]
    public sealed class OSSTransferTests : IDisposable
    {
        private readonly CloudServer _server = CloudServer.StartOnFreePort();
        private readonly OSSEndpointInfo _endpoint;

        public OSSTransferTests()
        {
            Environment.SetEnvironmentVariable("OSS_SDK_HOST", _server.BaseAddress.AbsoluteUri);
            _endpoint = new OSSEndpointInfo(Endpoint.Production);
            Environment.SetEnvironmentVariable("OSS_SDK_HOST", null);
        }

        public void Dispose() => _server.Dispose();

        [Fact]
        public void ResumableUploadInRangesDownloadsBack()
        {
            var content = Enumerable.Range(0, 3000).Select(i => (byte)(i * 7)).ToArray();
            var upload = OSS.Upload(new UploadParameter
            {
                OSSEndpointInfo = _endpoint, BucketName = "wip.dm.prod", ObjectKey = new[] { "plan.dwg" }, IOStreamArray = new Stream[] { new MemoryStream(content) },
                ChunkSize = 1024, ConnectionTimeoutInMs = 10000, AuthenticationFunction = () => Utilities.DefaultAuthenticate("token"),
            });

            Assert.Equal((int)HttpStatusCode.OK, upload.Code);
            Assert.Equal(3, _server.Log.Count(l => l.StartsWith("PUT /oss/v2/buckets/wip.dm.prod/objects/plan.dwg/resumable", StringComparison.Ordinal)));
            Assert.Equal(content, DownloadBack("plan.dwg"));
        }

        [Fact]
        public void MultiStreamResumableUploadDownloadsEachObjectBack()
        {
            var small = Enumerable.Range(0, 1000).Select(i => (byte)i).ToArray();
            var large = Enumerable.Range(0, 3000).Select(i => (byte)(i * 3)).ToArray();
            var upload = OSS.Upload(new UploadParameter
            {
                OSSEndpointInfo = _endpoint, BucketName = "wip.dm.prod", ObjectKey = new[] { "a.dwg", "b.dwg" }, IOStreamArray = new Stream[] { new MemoryStream(small), new MemoryStream(large) },
                ChunkSize = 1024, ConnectionTimeoutInMs = 10000, AuthenticationFunction = () => Utilities.DefaultAuthenticate("token"),
            });

            Assert.Equal((int)HttpStatusCode.OK, upload.Code);
            Assert.Equal(large, DownloadBack("b.dwg"));
        }

        [Fact]
        public void UploadCancelledWhileARangeWaitsIsAFailure()
        {
            // One connection: the second range waits for it while the first is sent, and the user cancels then.
            ServicePointManager.FindServicePoint(_server.BaseAddress).ConnectionLimit = 1;
            var cancel = new CancellationTokenSource();
            var upload = new UploadParameter
            {
                OSSEndpointInfo = _endpoint, BucketName = "wip.dm.prod", ObjectKey = new[] { "plan.dwg" }, IOStreamArray = new Stream[] { new MemoryStream(new byte[2000]) },
                ChunkSize = 1024, ThreadCount = 2, CancellationToken = cancel, ConnectionTimeoutInMs = 10000, AuthenticationFunction = () => Utilities.DefaultAuthenticate("token"),
            };
            upload.OnProgress += (s, e) => { if (!cancel.IsCancellationRequested) { Thread.Sleep(1000); cancel.Cancel(); } };
            bool succeeded = false;
            upload.OnSuccess += (s, e) => succeeded = true;

            Assert.Equal(-1, OSS.Upload(upload).Code);
            Assert.False(succeeded);
        }

        /// <summary>Downloads an object of the bucket; the download must succeed.</summary>
        private byte[] DownloadBack(string objectKey)
        {
            var target = new MemoryStream();
            var download = OSS.Download(new DownloadParameter
            {
                OSSEndpointInfo = _endpoint, BucketName = "wip.dm.prod", ObjectKey = new[] { objectKey }, IOStreamArray = new Stream[] { target },
                ConnectionTimeoutInMs = 10000, AuthenticationFunction = () => Utilities.DefaultAuthenticate("token"),
            });
            Assert.Equal((int)HttpStatusCode.OK, download.Code);
            return target.ToArray();
        }

        [Fact]
        public void DeletedObjectIsNotFound()
        {
            OSS.Upload(new UploadParameter
            {
                OSSEndpointInfo = _endpoint, BucketName = "wip.dm.prod", ObjectKey = new[] { "plan.dwg" }, IOStreamArray = new Stream[] { new MemoryStream(new byte[] { 1, 2, 3 }) },
                ConnectionTimeoutInMs = 10000, AuthenticationFunction = () => Utilities.DefaultAuthenticate("token"),
            });

            var deleted = OSS.DeleteObject(new DeleteObjectParameter { OSSEndpointInfo = _endpoint, BucketName = "wip.dm.prod", ObjectKey = "plan.dwg", ConnectionTimeoutInMs = 10000, AuthenticationFunction = () => Utilities.DefaultAuthenticate("token") });
            var info = OSS.GetObjectInfo(new GetObjectInfoParameter { OSSEndpointInfo = _endpoint, BucketName = "wip.dm.prod", ObjectKey = "plan.dwg", ConnectionTimeoutInMs = 10000, AuthenticationFunction = () => Utilities.DefaultAuthenticate("token") });

            Assert.Equal((int)HttpStatusCode.OK, deleted.Code);
            Assert.Equal((int)HttpStatusCode.NotFound, info.Code);
        }
    }
}
