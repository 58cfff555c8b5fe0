/*
 * Produces the diagnostics zip in a fixed order. It ensures the output directory exists and
 * removes any zip of the same name. It then has the injected collector copy logs into a new
 * temporary directory, zips that directory to the target path, and disposes the temporary
 * directory. Expected disk failures are thrown as DiagnosticLogsCreationException, while file
 * collection errors are returned so the caller can warn that the zip may be incomplete.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Utilities.FileCollector;
using Directory = System.IO.Directory;

namespace Melvitia.DiagnosticLogs
{
    internal sealed class DiagnosticLogsCreator : IDiagnosticLogsCreator
    {
        public DiagnosticLogsCreator(IAllProductLogsCollector allLogsCollector)
        {
            Check.IsNotNull(allLogsCollector, nameof(allLogsCollector));

            _allLogsCollector = allLogsCollector;
        }

        /// <summary>
        /// A null or empty argument throws ArgumentNullException. Otherwise the result is null on
        /// full success, or the collection exception when logs were only partly gathered.
        /// </summary>
        public Exception GenerateDiagnosticLogsZip(string fullPathDirLocation, string zipFileName)
        {
            if (string.IsNullOrEmpty(fullPathDirLocation))
                throw new ArgumentNullException(nameof(fullPathDirLocation));

            if (string.IsNullOrEmpty(zipFileName))
                throw new ArgumentNullException(nameof(zipFileName));

            return GenerateDiagnosticLogsZipInternal(fullPathDirLocation, zipFileName);
        }

        private Exception GenerateDiagnosticLogsZipInternal(string fullPathDirLocation, string zipFileName)
        {
            if (string.IsNullOrEmpty(fullPathDirLocation))
                throw new ArgumentNullException(nameof(fullPathDirLocation));

            if (string.IsNullOrEmpty(zipFileName))
                throw new ArgumentNullException(nameof(zipFileName));

            // Ensure logs output dir exists
            CreateDirectory(fullPathDirLocation);

            // Delete old logs zip file if we're overwriting it
            var fullPathZipFile = Path.Combine(fullPathDirLocation, zipFileName);
            // The old file must be removed before zipping because ZipFile.CreateFromDirectory
            // throws IOException when the destination file already exists.
            DeleteFileIfExists(fullPathZipFile);

            // Collect logs into temp dir and zip
            using (var tempDir = new DiagnosticLogTempDir())
            {
                string tempDirFullPath = tempDir.TempDirectory.FullName;
                // A collection error does not stop the run: the files copied so far are still
                // zipped, and the error is returned afterwards.
                var fileCollectionException = GatherLogs(tempDirFullPath);
                // Zipping happens inside the using block so the temporary directory still exists.
                // It is removed when the block ends, and an exception from that disposal replaces
                // the returned value.
                ZipLogs(tempDirFullPath, fullPathZipFile);
                return fileCollectionException;
            }
        }

        /// <summary>
        /// Only AggregateException and FileCollectorException become a return value; any other
        /// exception propagates and the zip step is skipped.
        /// </summary>
        private Exception GatherLogs(string tempDirFullPath)
        {
            try
            {
                _allLogsCollector.CollectTo(tempDirFullPath);
                return null;
            }
            catch (Exception ex)
            {
                // Log collection errors are expected to occur in corner cases, such as the file being opened elsewhere
                // for writing, or not being found. This would only happen during an already erroneous unexpected state
                // that we don't want to hide from users and developers, so just accumulate the file collection
                // exceptions to be shown to the user instead with a warning that the zip may be missing logs
                if (ex is AggregateException || ex is FileCollectorException)
                    return ex;

                throw;
            }
        }

        /// <summary>
        /// Path, I/O, access and unsupported-path failures become DiagnosticLogsCreationException,
        /// which the UI shows in its error dialog; other exception types pass through unchanged.
        /// </summary>
        private static void ZipLogs(string tempDirFullPath, string zipFullPath)
        {
            try
            {
                ZipFile.CreateFromDirectory(tempDirFullPath, zipFullPath);
            }
            catch (Exception ex)
            {
                if (ex is PathTooLongException || ex is IOException ||
                    ex is UnauthorizedAccessException || ex is NotSupportedException)
                {
                    throw new DiagnosticLogsCreationException(ex);
                }

                throw;
            }
        }

        private static void CreateDirectory(string fullPath) =>
            TryAndHandleExpectedCreateDirectoryExceptions(() => Directory.CreateDirectory(fullPath));

        private static void DeleteFileIfExists(string fullPath)
        {
            if (!System.IO.File.Exists(fullPath))
                return;

            // When SafeDelete returns false the stale zip is still there, so the run stops with a
            // formatted resource message that names the path.
            if (!Autodesk.Common.IO.File.SafeDelete(fullPath, false))
            {
                var message = string.Format(
                    CultureInfo.CurrentCulture,
                    Properties.Resources.DiagnosticLogZipCannotBeDeleted,
                    fullPath);
                throw new DiagnosticLogsCreationException(message);
            }
        }

        /// <summary>
        /// Shared wrapper for directory work. Exceptions matching IsExpectedIoException become
        /// DiagnosticLogsCreationException with the original as inner exception; everything else is
        /// rethrown.
        /// </summary>
        private static T TryAndHandleExpectedCreateDirectoryExceptions<T>(Func<T> f)
        {
            try
            {
                return f();
            }
            catch (Exception ex)
            {
                if (IsExpectedIoException(ex))
                    throw new DiagnosticLogsCreationException(ex);
                throw;
            }
        }

        /// <summary>
        /// Adapts an Action to the Func overload by returning a dummy true.
        /// </summary>
        private static void TryAndHandleExpectedCreateDirectoryExceptions(Action a) =>
            TryAndHandleExpectedCreateDirectoryExceptions(() => { a(); return true; });

        private static bool IsExpectedIoException(Exception ex) =>
            ex is IOException || ex is UnauthorizedAccessException ||
            ex is PathTooLongException || ex is DirectoryNotFoundException;

        /// <summary>
        /// Owns one TempDirectory for the length of a using block and applies the same exception
        /// mapping to both its creation and its disposal.
        /// </summary>
        private sealed class DiagnosticLogTempDir : IDisposable
        {
            public DiagnosticLogTempDir() =>
                TempDirectory = CreateTempDirectory();

            [SuppressMessage(
                "Usage",
                "CA2213:Disposable fields should be disposed",
                Justification = "Disposed by this DiagnosticLogTempDir at the end of the using block")]
            public TempDirectory TempDirectory { get; }

            public void Dispose()
            {
                try
                {
                    TempDirectory.Dispose();
                }
                catch (Exception ex)
                {
                    if (IsExpectedIoException(ex))
                        throw new DiagnosticLogsCreationException(ex);
                    throw;
                }
            }

            private static TempDirectory CreateTempDirectory() =>
                TryAndHandleExpectedCreateDirectoryExceptions(() => new TempDirectory());
        }

        /// <summary>
        /// Set once in the constructor and used only by GatherLogs.
        /// </summary>
        private readonly IAllProductLogsCollector _allLogsCollector;
    }
}
