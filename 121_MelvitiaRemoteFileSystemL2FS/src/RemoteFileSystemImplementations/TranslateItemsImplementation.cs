/*
 * Requests a derivative translation for each item, one at a time, and returns a result per item in
 * input order. Each item's file version and name come from the metadata stored in its id. Each
 * request waits synchronously for the derivative connection, and its success flag becomes Success
 * or Unknown.
 */
using Autodesk.Extensions;
using Autodesk.HttpClient.CommonWorkspace.Responses;
using System;
using System.Collections.Generic;
using Melvitia.Derivative;
using Melvitia.Derivative.Workflows.Models;
using Melvitia.FileSystem.Common.Contracts.Currency;
using TranslationResult = Melvitia.FileSystem.Common.Contracts.Currency.TranslationResult;


namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations
{
    internal sealed class TranslateItemsImplementation : ITranslateItemsImplementation
    {
        private readonly IDerivativeConnection derivativeConnection;

        public TranslateItemsImplementation(IDerivativeConnection derivativeService)
        {
            derivativeConnection = derivativeService;
        }

        public IEnumerable<TranslationResult> Execute(IEnumerable<TranslationItem> items)
        {
            // A null sequence throws here before any request is sent.
            _ = Check.IsNotNull(items, nameof(items));

            var translationResults = new List<TranslationResult>();
            foreach (var item in items)
            {
                var fileMetaData = L2FSMetaData.DeserializeFileData(MetaData.Deserialize(item.ItemID.MetaData));
                // Copies the caller's parameters with an ordinal key comparer; null becomes an
                // empty set, so the request always carries a dictionary.
                var customParams = new Dictionary<string, object>(
                    item.CustomParameters ?? new Dictionary<string, object>(), StringComparer.Ordinal);
                var translationRequest = new TranslationRequest
                {
                    DesignUrn = fileMetaData.VersionId,
                    FileName = fileMetaData.Name,
                    TranslationType = item.TranslationType,
                    OutputPath = (string)item.OutputPath,
                    CustomParameters = customParams
                };
                // Blocks the calling thread until this item's translation call finishes, so each
                // item waits for the previous one.
                var (success, downloadZipName) =
                    derivativeConnection.GetTranslateItemAsync(translationRequest).GetAwaiter().GetResult();
                // A failed call still yields a result, marked Unknown, and still uses the returned
                // zip name for its path.
                var translateItemResult = success
                    ? TranslateItemResult.Success
                    : TranslateItemResult.Unknown;
                translationResults.Add(new TranslationResult(item.ItemID,
                    new Autodesk.Common.IO.FilePath(downloadZipName),
                    translateItemResult));
            }

            // Returned as an array.
            return translationResults.ToArray();
        }
    }
}
