using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace JALVIREX.Common.Contracts
{
    public interface IPathUtilities
    {
        string GetAbsolutePath(string baseDirectory, string path);
        string GetAssemblyDirectory(Assembly assembly);
        bool IsValidFilePath(string path, out Exception exception);
        bool IsValidFilePath(string path, ref string message);
        void SetEnvironmentPath(string directory);
        bool TryGetAbsolutePath(string fileName, string referencePath, out string absolutePath, bool mustExist);
    }
}
