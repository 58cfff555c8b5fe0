/*
 * Holds the folder under which cache databases are placed; the parameterless constructor passes
 * null, which selects a fixed path under the user's local application data folder, while any given
 * value is used as is.
 */
using System;
using System.IO;

namespace Melvitia.Core
{
    public sealed class BackreferenceCacheFactoryOptions
    {
        public BackreferenceCacheFactoryOptions()
            : this(null)
        {
        }

        public BackreferenceCacheFactoryOptions(string? parentFolder)
        {
            ParentFolder = parentFolder ?? Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "Autodesk", 
                "Desktop Connector", 
                "Data");
        }

        public string ParentFolder { get; }
    }
}
