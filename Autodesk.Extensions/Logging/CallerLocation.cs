using System.IO;
using System.Runtime.CompilerServices;

namespace Autodesk.Extensions.Logging
{
    /// <summary>
    /// Where in the code a log entry comes from; <c>new CallerLocation()</c> captures the calling
    /// member, file and line.
    /// </summary>
    public sealed class CallerLocation
    {
        public CallerLocation([CallerMemberName] string memberName = "", [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0)
        {
            MemberName = memberName;
            FilePath = filePath;
            LineNumber = lineNumber;
        }

        public string MemberName { get; }

        public string FilePath { get; }

        public int LineNumber { get; }

        public override string ToString() => $"{MemberName} ({Path.GetFileName(FilePath)}:{LineNumber})";
    }
}
