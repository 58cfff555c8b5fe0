using System.IO;
using callback.ShellBoost.Core;

namespace Melvitia.ShellBoost
{
    /// <summary>
    /// File content opened for reading only, while other processes may still read, write or
    /// delete the file.
    /// </summary>
    internal class ReadOnlyAndSharedFileShellContent : FileShellContent
    {
        public ReadOnlyAndSharedFileShellContent(string filePath)
            : base(filePath)
        {
        }

        protected override Stream OpenRead() => new FileStream(Info.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
    }
}
