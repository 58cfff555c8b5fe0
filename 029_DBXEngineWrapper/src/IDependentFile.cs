/*
 * Describes one referenced file by its source, saved, absolute and destination paths, a type code
 * and a reference id; only the destination path can be set, and each instance is IDisposable.
 */
using System;

namespace DBXEngineWrapper
{
    public interface IDependentFile : IDisposable
    {
        public string GetSourcePath();
        public string GetSavedPath();
        public string GetAbsolutePath();
        public string GetDestinationPath();
        public int GetFileType();
        public string GetRefId();
        public bool GetSupportRepath();
        public bool GetIsOverlay();
        public void SetDestinationPath(string destPath);
    }
}
