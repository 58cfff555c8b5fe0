/*
 * Turns Windows Search indexing of a folder on or off by editing the default crawl scope rules of
 * the SystemIndex catalog.
 */
namespace Melvitia.VirtualFileSystem.Shell
{
    using Autodesk.Common.IO;

    using Vanara.PInvoke;
    using static Vanara.PInvoke.SearchApi;

    internal sealed class SearchConfiguration : ISearchConfiguration
    {
        public void EnableSearchIndexing(FolderPath folder)
        {
            SetSearchIndexing(folder, true);
        }

        public void DisableSearchIndexing(FolderPath folder)
        {
            SetSearchIndexing(folder, false);
        }

        private static void SetSearchIndexing(FileSystemPath path, bool add)
        {
            var searchManager = (ISearchManager)new CSearchManager();
            var catalog = searchManager.GetCatalog("SystemIndex");
            var crawlScopeManager = catalog.GetCrawlScopeManager();

            // Enabling removes the folder's default rule; disabling adds a default rule with
            // include set to false, which excludes the folder.
            if (add)
            {
                crawlScopeManager.RemoveDefaultScopeRule(path.Value);
            }
            else
            {
                crawlScopeManager.AddDefaultScopeRule(path.Value, false, FOLLOW_FLAGS.FF_INDEXCOMPLEXURLS);
            }

            // Commits the scope change made above to the catalog.
            crawlScopeManager.SaveAll();
        }
    }
}
