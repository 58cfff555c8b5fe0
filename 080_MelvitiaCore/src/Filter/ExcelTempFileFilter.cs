using System;
using System.Linq;

namespace Melvitia.Core.Filter
{
    /// <summary>
    /// Excel's temporary files: the owner file "~$Book.xlsx" kept while a workbook is open, and the
    /// eight hex digit file without extension written while saving.
    /// </summary>
    internal sealed class ExcelTempFileFilter : IFileNameFilter
    {
        public bool ShouldFilter(string fullPath, string nameOnly, string extensionOnly)
        {
            if (nameOnly.StartsWith("~$", StringComparison.Ordinal))
            {
                return true;
            }

            return string.IsNullOrEmpty(extensionOnly) && nameOnly.Length == 8 && nameOnly.All(Uri.IsHexDigit);
        }
    }
}
