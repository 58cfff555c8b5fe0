// Stand-in for a document opened by the Inventor file reference manager. The stand-in keeps a
// document as text lines: "VERSION <major>", "REVISION <id>",
// "REF <fileId>|<foreign 0/1>|<fullFileName>|<resolvedPath>|<library>|<lastSavedLocation>|<cloud 0/1>|<driveId>",
// "REDIRECTIONS <base64 xml>".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace InventorFileReferenceManager
{
    public sealed class Document : IDisposable
    {
        private readonly string _fileName;
        private readonly List<string> _lines;

        internal Document(string fileName)
        {
            _fileName = fileName;
            _lines = File.ReadAllLines(fileName).ToList();
        }

        internal static string Value(IEnumerable<string> lines, string key) =>
            lines.Where(l => l.StartsWith(key + " ", StringComparison.Ordinal)).Select(l => l.Substring(key.Length + 1)).FirstOrDefault();

        public string GetFullFileName() => _fileName;

        public string GetDatabaseRevisionId() => Value(_lines, "REVISION") ?? string.Empty;

        public bool GetReferences(List<FileDescriptor> references)
        {
            foreach (var f in _lines.Where(l => l.StartsWith("REF ", StringComparison.Ordinal)).Select(l => l.Substring(4).Split('|')))
            {
                references.Add(new FileDescriptor
                {
                    m_FileID = int.Parse(f[0]), m_IsForeignReference = f[1] == "1", m_FullFileName = f[2], m_ResolvedFullFileName = f[3],
                    m_LibraryName = f[4], m_LastSavedLocation = f[5], m_IsCloudFile = f[6] == "1", m_PermanentDriveId = f[7]
                });
            }
            return true;
        }

        public string GetRedirectionInfo()
        {
            var value = Value(_lines, "REDIRECTIONS");
            return value == null ? null : Encoding.UTF8.GetString(Convert.FromBase64String(value));
        }

        public void SetRedirectionInfo(string xml)
        {
            _lines.RemoveAll(l => l.StartsWith("REDIRECTIONS ", StringComparison.Ordinal));
            _lines.Add("REDIRECTIONS " + Convert.ToBase64String(Encoding.UTF8.GetBytes(xml)));
            File.WriteAllLines(_fileName, _lines);
        }

        public void Dispose()
        {
        }
    }
}
