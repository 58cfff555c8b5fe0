using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Melvitia.Common.Utilities.FileCollector;
using Xunit;

namespace Melvitia.DiagnosticLogs.Tests
{
    public class DiagnosticLogsCreatorTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        private sealed class WritingCollector : IAllProductLogsCollector
        {
            public Exception Failure;

            public void CollectTo(string directoryFullPath)
            {
                Directory.CreateDirectory(Path.Combine(directoryFullPath, "LocalAppData"));
                File.WriteAllText(Path.Combine(directoryFullPath, "LocalAppData", "tray.log"), "started");
                if (Failure != null)
                {
                    throw Failure;
                }
            }
        }

        public void Dispose()
        {
            if (Directory.Exists(_root))
            {
                Directory.Delete(_root, true);
            }
        }

        [Fact]
        public void ZipsTheCollectedFilesReplacingAnOlderZip()
        {
            Directory.CreateDirectory(_root);
            File.WriteAllText(Path.Combine(_root, "logs.zip"), "old");

            var result = new DiagnosticLogsCreator(new WritingCollector()).GenerateDiagnosticLogsZip(_root, "logs.zip");

            Assert.Null(result);
            using (var zip = ZipFile.OpenRead(Path.Combine(_root, "logs.zip")))
            {
                Assert.Equal("LocalAppData/tray.log", zip.Entries.Single().FullName.Replace('\\', '/'));
            }
        }

        [Fact]
        public void ACollectionFailureIsReturnedAndTheZipStillWritten()
        {
            var failure = new FileCollectorException("locked", null);

            var result = new DiagnosticLogsCreator(new WritingCollector { Failure = failure }).GenerateDiagnosticLogsZip(Path.Combine(_root, "out"), "logs.zip");

            Assert.Same(failure, result);
            Assert.True(File.Exists(Path.Combine(_root, "out", "logs.zip")));
        }

        [Fact]
        public void OtherCollectorErrorsPropagate()
        {
            var creator = new DiagnosticLogsCreator(new WritingCollector { Failure = new InvalidOperationException() });

            Assert.Throws<InvalidOperationException>(() => creator.GenerateDiagnosticLogsZip(_root, "logs.zip"));
            Assert.Throws<ArgumentNullException>(() => creator.GenerateDiagnosticLogsZip(_root, ""));
        }
    }
}
