using System.Collections.Generic;

namespace JALVIREX.Testing.TestPlugins.Core.Data
{
    /// <summary>
    /// The file operations the harness offers, by the names its plugins are chosen with.
    /// </summary>
    public static class FileOperationTypes
    {
        public const string FileReferences = "File References";
        public const string FileProperties = "File Properties";
        public const string ComposedFileReferences = "Composed File References";

        public static List<string> GetAll(bool includeComposed)
        {
            var operations = new List<string> { FileReferences, FileProperties };
            if (includeComposed)
            {
                operations.Add(ComposedFileReferences);
            }

            return operations;
        }
    }
}
