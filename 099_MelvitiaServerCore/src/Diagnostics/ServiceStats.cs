/*
 * Serializable data holders for diagnostic statistics: a list of cache entries with sizes and a
 * list of data sources. Their type converters let a property grid expand the arrays and each
 * element.
 */
namespace Melvitia.Server.Core.Diagnostics
{
    using System;
    using System.ComponentModel;

    [Serializable]
    public class ServiceStats
    {
        public ServiceStats()
        {
        }

        [Category("Services")]
        [TypeConverter(typeof(ArrayConverter))]
        public CacheStat[] ShellServiceCache { get; internal set; }

        [Category("Add-Ins")]
        public StatDataSource[] DataSources { get; internal set; }
    }

    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class CacheStat
    {
        public CacheStat(string id, long cacheSize)
        {
            Id = id;
            CacheSize = cacheSize;
        }

        public string Id { get; internal set; }

        public long CacheSize { get; internal set; }
    }

    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class StatDataSource
    {
        public string Id { get; internal set; }

        public string Name { get; internal set; }

        public string Root { get; internal set; }
    }
}
