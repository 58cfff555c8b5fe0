using Autodesk.Common.IO;
using Melvitia.NamespaceExtension.Contracts;

namespace Melvitia.VirtualFileSystem.Shell.Tests
{
    internal sealed class TestOptions : INseOptions
    {
        public TestOptions(string name, string workspace)
        {
            Name = name;
            WorkspaceLocation = new FolderPath(workspace);
        }

        public string Name { get; }

        public FilePath IconPath => new FilePath("drive.ico");

        public FolderPath WorkspaceLocation { get; }
    }
}
