using System;
using System.IO;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.FileSystem.Common;
using File = System.IO.File;

namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    /// <summary>
    /// Lets a change reach a read-only file: the read-only flag is cleared for the scope, and on disposing the
    /// flag is set, put back as it was, or left cleared, as the <see cref="ReadOnlyOption"/> says.
    /// </summary>
    internal sealed class ReadOnlyFileStatusExecutorFactory : IReadOnlyFileStatusExecutorFactory
    {
        public IDisposable Create(ReadOnlyOption option, FileSystemPath filePath) => new Executor(option, filePath.Value);

        private sealed class Executor : IDisposable
        {
            private readonly ReadOnlyOption _option;
            private readonly string _path;
            private readonly bool _wasReadOnly;

            public Executor(ReadOnlyOption option, string path)
            {
                _option = option;
                _path = path;
                if (File.Exists(path))
                {
                    var attributes = File.GetAttributes(path);
                    _wasReadOnly = attributes.HasFlag(FileAttributes.ReadOnly);
                    if (_wasReadOnly)
                    {
                        File.SetAttributes(path, attributes & ~FileAttributes.ReadOnly);
                    }
                }
            }

            public void Dispose()
            {
                // The file may be gone or not made yet; then there is nothing to mark.
                if (!File.Exists(_path))
                {
                    return;
                }

                if (_option == ReadOnlyOption.SetReadOnly || (_option == ReadOnlyOption.Restore && _wasReadOnly))
                {
                    File.SetAttributes(_path, File.GetAttributes(_path) | FileAttributes.ReadOnly);
                }
            }
        }
    }
}
