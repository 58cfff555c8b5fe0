using System.Collections.Generic;
using Melvitia.FileSystem.Common.Contracts.Currency;
using TranslationResult = Melvitia.FileSystem.Common.Contracts.Currency.TranslationResult;

namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations
{
    internal interface ITranslateItemsImplementation
    {
        IEnumerable<TranslationResult> Execute(IEnumerable<TranslationItem> items);
    }
}
