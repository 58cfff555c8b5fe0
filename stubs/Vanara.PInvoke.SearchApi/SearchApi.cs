// Stand-in for the members of Vanara.PInvoke.SearchApi that the product calls: the default crawl
// scope rules of a Windows Search catalog. There is no indexer here: each catalog keeps its rules
// in this process, and rule changes take effect (become the catalog's rules) on SaveAll.
using System;
using System.Collections.Generic;

namespace Vanara.PInvoke
{
    public static class SearchApi
    {
        [Flags]
        public enum FOLLOW_FLAGS
        {
            FF_INDEXCOMPLEXURLS = 0x1,
            FF_SUPPRESSINDEXING = 0x2,
        }

        public interface ISearchManager
        {
            ISearchCatalogManager GetCatalog(string pszCatalog);
        }

        public interface ISearchCatalogManager
        {
            ISearchCrawlScopeManager GetCrawlScopeManager();
        }

        public interface ISearchCrawlScopeManager
        {
            void AddDefaultScopeRule(string pszURL, bool fInclude, FOLLOW_FLAGS fFollowFlags);

            void RemoveDefaultScopeRule(string pszURL);

            void SaveAll();
        }

        public class CSearchManager : ISearchManager
        {
            private static readonly Dictionary<string, Catalog> Catalogs = new Dictionary<string, Catalog>(StringComparer.OrdinalIgnoreCase);

            public ISearchCatalogManager GetCatalog(string pszCatalog)
            {
                if (pszCatalog == null)
                {
                    throw new ArgumentNullException(nameof(pszCatalog));
                }

                lock (Catalogs)
                {
                    if (!Catalogs.TryGetValue(pszCatalog, out var catalog))
                    {
                        catalog = new Catalog();
                        Catalogs.Add(pszCatalog, catalog);
                    }

                    return catalog;
                }
            }
        }

        private sealed class Catalog : ISearchCatalogManager
        {
            /// <summary>The saved default scope rules: URL, and whether it is included (false: excluded).</summary>
            internal readonly Dictionary<string, bool> Rules = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

            public ISearchCrawlScopeManager GetCrawlScopeManager() => new CrawlScopeManager(this);
        }

        private sealed class CrawlScopeManager : ISearchCrawlScopeManager
        {
            private readonly Catalog _catalog;
            private readonly List<KeyValuePair<string, bool?>> _pending = new List<KeyValuePair<string, bool?>>();

            internal CrawlScopeManager(Catalog catalog) => _catalog = catalog;

            public void AddDefaultScopeRule(string pszURL, bool fInclude, FOLLOW_FLAGS fFollowFlags) =>
                _pending.Add(new KeyValuePair<string, bool?>(pszURL ?? throw new ArgumentNullException(nameof(pszURL)), fInclude));

            public void RemoveDefaultScopeRule(string pszURL) =>
                _pending.Add(new KeyValuePair<string, bool?>(pszURL ?? throw new ArgumentNullException(nameof(pszURL)), null));

            public void SaveAll()
            {
                lock (_catalog.Rules)
                {
                    foreach (var change in _pending)
                    {
                        if (change.Value.HasValue)
                        {
                            _catalog.Rules[change.Key] = change.Value.Value;
                        }
                        else
                        {
                            _catalog.Rules.Remove(change.Key);
                        }
                    }
                }

                _pending.Clear();
            }
        }
    }
}
