using System;
using System.Globalization;
using System.Net;
using System.Net.Http;
using Autodesk.HttpClient.Common.Exceptions;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Contracts.Storage;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Common;
using Melvitia.RemoteFileSystem.Common.Permissions;
using Melvitia.RemoteFileSystem.Common.Utilities;
using Xunit;

namespace Melvitia.RemoteFileSystem.Common.Tests
{
    public class RemoteFileSystemCommonTests
    {
        private sealed class Settings : IViewDownloadSettings
        {
            public bool ViewDownloadEnabled => true;

            public TimeSpan SyncInterval => TimeSpan.FromMinutes(5);
        }

        private sealed class Culture : ICultureInfoProvider
        {
            public CultureInfo GetCultureInfo() => CultureInfo.InvariantCulture;

            public void Initialize()
            {
            }
        }

        [Fact]
        public void PermissionsAreSyncedOnFirstSyncThenOncePerInterval()
        {
            var policy = new PermissionsSyncPolicyFactory(new Settings()).Create();
            var t0 = new DateTime(2026, 1, 1, 12, 0, 0, DateTimeKind.Utc);

            Assert.True(policy.ShouldSyncPermissions(SubscriptionSyncReason.Normal, t0));
            policy.RecordPermissionsSynced(t0);

            Assert.False(policy.ShouldSyncPermissions(SubscriptionSyncReason.Normal, t0.AddMinutes(4)));
            Assert.False(policy.ShouldSyncPermissions(SubscriptionSyncReason.IncrementalUpdate, t0.AddMinutes(4)));
            Assert.True(policy.ShouldSyncPermissions(SubscriptionSyncReason.FirstSync, t0.AddMinutes(1)));
            Assert.True(policy.ShouldSyncPermissions(SubscriptionSyncReason.ResetSync, t0.AddMinutes(1)));
            Assert.True(policy.ShouldSyncPermissions(SubscriptionSyncReason.Normal, t0.AddMinutes(5)));

            // Each sync client has a policy of its own.
            Assert.True(new PermissionsSyncPolicyFactory(new Settings()).Create().ShouldSyncPermissions(SubscriptionSyncReason.Normal, t0));
        }

        [Fact]
        public void ServiceErrorBecomesExpectedHttpExceptionWithTheMessageOfItsStatus()
        {
            var formatter = new HttpErrorDisplayFormatter(new Culture());
            var error = new AutodeskHttpResponseException("CommonWorkspace", new Uri("https://127.0.0.1/cw/projects"), "{}", HttpStatusCode.NotFound, "Not Found", "no such project", "PROJECT_NOT_FOUND");

            var wrapped = Assert.IsType<ExpectedHttpException>(HttpClientExceptionWrapper.WrapCommonExceptions("CommonWorkspace", new HttpRequestMessage(HttpMethod.Get, "https://127.0.0.1/cw/projects"), error, formatter));

            Assert.Equal("404", wrapped.ErrorCode);
            Assert.Equal("CommonWorkspace", wrapped.Service);
            Assert.Equal("The item was not found in the cloud. It may have been moved or deleted.", wrapped.Message);
        }

        [Fact]
        public void ConnectionFailureAndCancellationAreRequestErrors()
        {
            var formatter = new HttpErrorDisplayFormatter(new Culture());
            var request = new HttpRequestMessage(HttpMethod.Get, "https://127.0.0.1/cw/hubs");

            var offline = Assert.IsType<ExpectedHttpException>(HttpClientExceptionWrapper.WrapCommonExceptions("CommonWorkspace", request, new HttpRequestException("no route"), formatter));
            var cancelled = Assert.IsType<ExpectedHttpException>(HttpClientExceptionWrapper.WrapCommonExceptions("CommonWorkspace", request, new OperationCanceledException(), formatter));
            var other = new InvalidOperationException();

            Assert.Equal(HttpErrorType.WebExceptionStatus, offline.HttpErrorType);
            Assert.Equal("Could not connect to the cloud service. Check your network connection.", offline.Message);
            Assert.Equal("14", cancelled.ErrorCode);
            Assert.Equal("The cloud service did not answer in time. Please try again later.", cancelled.Message);
            Assert.Same(other, HttpClientExceptionWrapper.WrapCommonExceptions("CommonWorkspace", request, other, formatter));
        }

        [Fact]
        public void UnknownStatusFallsBackToTheGeneralMessage()
        {
            var formatter = new HttpErrorDisplayFormatter(new Culture());

            Assert.Equal("The cloud service could not complete the request. Please try again later.", formatter.GetMessage(HttpErrorType.ErrorResponse, "418", null!, null!));
        }
    }
}
