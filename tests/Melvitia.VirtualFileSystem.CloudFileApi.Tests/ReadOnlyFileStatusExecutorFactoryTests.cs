using System;
using System.IO;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.FileSystem.Common;
using Xunit;
using File = System.IO.File;

namespace Melvitia.VirtualFileSystem.CloudFileApi.Tests
{
    public class ReadOnlyFileStatusExecutorFactoryTests : IDisposable
    {
        private readonly string _path = Path.Combine(Path.GetTempPath(), "readonly-" + Guid.NewGuid().ToString("N") + ".txt");

        public ReadOnlyFileStatusExecutorFactoryTests() => File.WriteAllText(_path, "content");

        public void Dispose()
        {
            File.SetAttributes(_path, FileAttributes.Normal);
            File.Delete(_path);
        }

        private bool IsReadOnly => File.GetAttributes(_path).HasFlag(FileAttributes.ReadOnly);

        [Fact]
        public void A_read_only_file_is_writable_inside_the_scope_and_read_only_again_after_restore()
        {
            File.SetAttributes(_path, FileAttributes.ReadOnly);

            using (new ReadOnlyFileStatusExecutorFactory().Create(ReadOnlyOption.Restore, new FileSystemPath(_path)))
            {
                Assert.False(IsReadOnly);
                File.WriteAllText(_path, "changed");
            }

            Assert.True(IsReadOnly);
            Assert.Equal("changed", File.ReadAllText(_path));
        }

        [Fact]
        public void Set_read_only_marks_a_writable_file()
        {
            new ReadOnlyFileStatusExecutorFactory().Create(ReadOnlyOption.SetReadOnly, new FileSystemPath(_path)).Dispose();

            Assert.True(IsReadOnly);
        }

        [Fact]
        public void Dont_restore_leaves_the_flag_cleared()
        {
            File.SetAttributes(_path, FileAttributes.ReadOnly);

            new ReadOnlyFileStatusExecutorFactory().Create(ReadOnlyOption.DontRestore, new FileSystemPath(_path)).Dispose();

            Assert.False(IsReadOnly);
        }

        [Fact]
        public void Restore_of_a_writable_file_keeps_it_writable()
        {
            new ReadOnlyFileStatusExecutorFactory().Create(ReadOnlyOption.Restore, new FileSystemPath(_path)).Dispose();

            Assert.False(IsReadOnly);
        }
    }
}
