using System;
using System.IO;

namespace Melvitia.Core.Filter
{
    /// <summary>
    /// Backups that AFT flow models leave next to the model: "Model.fth.bak", "Model.arw.bak",
    /// "Model.imp.bak", "Model.xtr.bak".
    /// </summary>
    internal sealed class AftBackupFileFilter : IFileNameFilter
    {
        private static readonly string[] ModelExtensions = { ".fth", ".arw", ".imp", ".xtr" };

        public bool ShouldFilter(string fullPath, string nameOnly, string extensionOnly)
        {
            if (!string.Equals(extensionOnly, ".bak", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            string modelExtension = Path.GetExtension(Path.GetFileNameWithoutExtension(nameOnly));
            return Array.Exists(ModelExtensions, e => string.Equals(e, modelExtension, StringComparison.OrdinalIgnoreCase));
        }
    }
}
