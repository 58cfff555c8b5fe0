using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using MediatR;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Core.Exceptions;
using Melvitia.Core.FileSystemProperties;
using Melvitia.Core.JobProcessor;
using Melvitia.Core.SubscriptionManager;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using Xunit;
using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;
using Resources = Melvitia.Core.Properties.Resources;

namespace Melvitia.Core.Tests
{
    /// <summary>An upload whose copy of the local file fails: the message the job fails with.</summary>
    public class FileUploadCopyFailureTests
    {
        /// <summary>
        /// Answers from a table; copying a file throws the table's "Copy" exception; other calls give a completed task,
        /// a stand-in of the returned interface, or the default value.
        /// </summary>
        public class Stub : DispatchProxy
        {
            public Dictionary<string, object> Values { get; } = new Dictionary<string, object>();

            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                if (targetMethod.Name == nameof(IFileSystem.CopyFileWithReadLock)) throw (Exception)Values["Copy"];
                var name = targetMethod.Name.StartsWith("get_", StringComparison.Ordinal) ? targetMethod.Name.Substring(4) : targetMethod.Name;
                if (Values.TryGetValue(name, out var value)) return value;
                var type = targetMethod.ReturnType;
                if (type == typeof(Task)) return Task.CompletedTask;
                if (type.IsInterface) return Create(type);
                return type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
            }

            public static object Create(Type type) =>
                typeof(DispatchProxy).GetMethod(nameof(DispatchProxy.Create)).MakeGenericMethod(type, typeof(Stub)).Invoke(null, null);
        }

        private static T Create<T>(params (string Name, object Value)[] values)
        {
            var proxy = (T)Stub.Create(typeof(T));
            foreach (var (name, value) in values) ((Stub)(object)proxy).Values[name] = value;
            return proxy;
        }

        private sealed class JobInfo : ICreateFileJobInfo
        {
            public IFileSystemId GetParentFolderId() => null;
            public IEnumerable<IFileSystemReference> GetReferenceIds() => Enumerable.Empty<IFileSystemReference>();
            public IEnumerable<IFileSystemReference> GetCircularReferenceParentIds() => Enumerable.Empty<IFileSystemReference>();
            public void OnCompletion(IRemoteFile remoteFile, DateTime uploadedLastWriteTimeUtc) { }
        }

        [Fact]
        public async Task A_new_file_that_another_program_holds_open_fails_to_upload_saying_it_is_in_use()
        {
            var local = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "-plan.dwg");
            System.IO.File.WriteAllText(local, "plan");
            var inUse = new IOException("The process cannot access the file because it is being used by another process.", unchecked((int)0x80070020));
            var job = new CreateFileJob(new JobInfo(), new FileSystemName("plan.dwg"), new FilePath(local), new SyncEngine.ObjectHash("hash-1"),
                Create<ISyncFile>(), Create<IRemoteFileSystem>((nameof(IRemoteFileSystem.GetMaxFileSizeForUploadAsync), Task.FromResult(long.MaxValue))),
                Create<IMediator>(), Create<IJobUndoConfiguration>(), Array.Empty<IJob>(), Create<ILogger>(), Create<ISubscription>(),
                Create<INamingStandardChangedNotifier>(), Create<INamingStandardSettings>(), Create<IPropertyCache>(), Create<IRenameWizardPresenter>(),
                new IOExceptionHResultClassifier(), Create<IFileSystem>(("Copy", inUse)), Create<IFileUploadChecker>());

            job.Queue();
            var failure = await Assert.ThrowsAsync<ExpectedIOException>(() => job.RunAsync(CancellationToken.None));

            Assert.Equal(string.Format(Resources.ExpectedExceptionMessage_FileInUse, Path.GetFileName(local)), failure.Message);
            System.IO.File.Delete(local);
        }
    }
}
