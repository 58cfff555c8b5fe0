using System.Collections.Generic;
using Autodesk.Common.IO;

namespace Melvitia.FileSystem.Common.Contracts.Currency
{
    /// <summary>One item to translate: which file, into what, and where the output goes.</summary>
    public sealed class TranslationItem
    {
        public TranslationItem(FileSystemId itemId, string translationType, FilePath outputPath, IEnumerable<KeyValuePair<string, object>> customParameters)
        {
            ItemID = itemId;
            TranslationType = translationType;
            OutputPath = outputPath?.Value;
            CustomParameters = new Dictionary<string, object>();
            foreach (var parameter in customParameters ?? new KeyValuePair<string, object>[0])
            {
                CustomParameters[parameter.Key] = parameter.Value;
            }
        }

        public FileSystemId ItemID { get; }

        public string TranslationType { get; }

        public string? OutputPath { get; }

        public IDictionary<string, object> CustomParameters { get; }
    }
}
