// Stand-in for the Inventor file reference manager: opens documents (see Document for the stand-in
// format), and holds the active project, workspace and libraries.
using System;
using System.Collections.Generic;
using System.IO;

namespace InventorFileReferenceManager
{
    public sealed class FileReferenceManager : IDisposable
    {
        public const long CurrentMajorVersion = 29;

        private string _project;

        public static string Workspace { get; set; } = string.Empty;
        public static Dictionary<string, string> LibraryPaths { get; } = new Dictionary<string, string>();

        public string GetWorkspace() => Workspace;

        public string GetInstallLocation() => AppDomain.CurrentDomain.BaseDirectory;

        public bool IsInventorDWG(string fullFileName) =>
            string.Equals(Path.GetExtension(fullFileName), ".dwg", StringComparison.OrdinalIgnoreCase) && File.Exists(fullFileName)
            && long.TryParse(Document.Value(File.ReadAllLines(fullFileName), "VERSION"), out _);

        public SoftwareVersion GetSoftwareVersion() => new SoftwareVersion { Major = CurrentMajorVersion, DisplayVersion = CurrentMajorVersion.ToString() };

        /// <summary>
        /// Null when the file cannot be read as a document.
        /// </summary>
        public SoftwareVersion GetSoftwareVersionSaved(string docName)
        {
            if (!File.Exists(docName))
                return null;
            return long.TryParse(Document.Value(File.ReadAllLines(docName), "VERSION"), out long major) ? new SoftwareVersion { Major = major, DisplayVersion = major.ToString() } : null;
        }

        public Document OpenDocument(string docName) => new Document(docName);

        public void CloseDocument(Document document)
        {
        }

        public string GetProject() => _project;

        public void SetProject(string projectFullFileName, bool setAsDefaultProject) => _project = projectFullFileName;

        public void GetLibraries(Dictionary<string, string> libraries)
        {
            foreach (var library in LibraryPaths)
                libraries[library.Key] = library.Value;
        }

        public void Dispose()
        {
        }
    }
}
