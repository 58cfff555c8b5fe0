using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using Autodesk.Common.IO;
using CloudFileApi;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Core.ActivityLogger;
using Melvitia.Core.Contracts;
using Melvitia.Core.Troubleshooting.CloudUpdates;
using Xunit;

namespace Melvitia.Core.Tests
{
    /// <summary>The activity log's entries for remote changes that could not be applied on disk.</summary>
    public class RemoteSyncActivityLoggerTests
    {
        /// <summary>Takes every subscription and call without doing anything.</summary>
        public class Silent : DispatchProxy
        {
            protected override object Invoke(MethodInfo targetMethod, object[] args) => null;
        }

        private sealed class Writer : IActivityEventWriter
        {
            public List<object> Payloads { get; } = new List<object>();

            public void WriteEvent<TPayload>(ActivityCategory category, ActivityOperation operation, TPayload payload) => Payloads.Add(payload);
        }

        [Fact]
        public void A_failed_remote_update_is_logged_with_the_reason_the_cloud_files_and_the_core_mappers_give()
        {
            var changes = new AllRemoteToLocalWorkspaceChanges();
            var writer = new Writer();
            // The program's mapper asks the engine's own add-in and the Cloud Files one.
            var mapper = new RemoteToLocalExceptionMapper(new IRemoteToLocalExceptionMapperAddIn[] { new CoreRemoteToLocalExceptionMapper(), new CloudFileApiRemoteToLocalExceptionMapper() });
            using var logger = new RemoteSyncActivityLogger(changes, DispatchProxy.Create<IAllSyncManagerEvents, Silent>(), writer, mapper);
            var failures = new Dictionary<string, Exception>
            {
                ["open.dwg"] = new CloudFileApiException("The file is open elsewhere", CloudFileApiExceptionType.CouldNotObtainOplock),
                ["trailing .dwg"] = new CloudFileApiException("The name ends with a space", CloudFileApiExceptionType.LeadingOrTrailingWhitespace),
                ["pending.dwg"] = new CantApplyRemoteChangeBecauseScanPendingException(new FileSystemPath("/Project/pending.dwg")),
                ["edited.dwg"] = new CloudFileApiException("Not a cloud file", new Win32Exception(376)),
                ["taken.dwg"] = new Win32Exception(183),
            };

            foreach (var failure in failures)
            {
                changes.FireRemoteSyncActivityOccurred(new RemoteSyncActivity(RemoteSyncActivityOperation.Update, failure.Key, null, RemoteSyncActivityItemType.File, false, failure.Value));
            }

            Assert.Equal(new[]
            {
                new RemoteSyncUpdatePayload("open.dwg", "file", false, "file_open"),
                new RemoteSyncUpdatePayload("trailing .dwg", "file", false, "invalid_name"),
                new RemoteSyncUpdatePayload("pending.dwg", "file", false, "scan_pending"),
                new RemoteSyncUpdatePayload("edited.dwg", "file", false, "unapplied_local_changes"),
                new RemoteSyncUpdatePayload("taken.dwg", "file", false, "name_conflict"),
            }, writer.Payloads);
        }
    }
}
