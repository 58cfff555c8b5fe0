using Autodesk.Common.IO;

namespace Melvitia.FileSystem.Common.Contracts.Currency
{
    /// <summary>The outcome of one translation, with where its output was written.</summary>
    public sealed class TranslationResult
    {
        public TranslationResult(FileSystemId itemId, string? resultPath, TranslateItemResult? itemResult)
        {
            ItemID = itemId;
            ResultPath = resultPath;
            ItemResult = itemResult;
        }

        public TranslationResult(FileSystemId itemId, FilePath? resultPath, TranslateItemResult? itemResult)
            : this(itemId, resultPath?.Value, itemResult)
        {
        }

        public FileSystemId ItemID { get; }

        public string? ResultPath { get; }

        public TranslateItemResult? ItemResult { get; }
    }
}
