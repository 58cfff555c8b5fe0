using System;
using Autodesk.Common.IO;

namespace Melvitia.FileSystem.Common.Contracts.Notifications
{
    /// <summary>A file was locked, by the user or implicitly on open.</summary>
    public sealed class LockObtainedEventArgs : EventArgs
    {
        public LockObtainedEventArgs(FilePath file, bool isImplicit)
        {
            File = file;
            IsImplicit = isImplicit;
        }

        public FilePath File { get; }

        public bool IsImplicit { get; }
    }
}
