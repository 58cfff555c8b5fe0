/*
 * Holds the parent folder for property cache files. When no folder is given, it defaults to a
 * fixed data subfolder under the user's local application data folder.
 */
using System;
using System.IO;
using Autodesk.Common.IO;
using Melvitia.Core.ExtensionMethods;

namespace Melvitia.Core.FileSystemProperties;

public class PropertyCacheFactoryOptions
{
    public PropertyCacheFactoryOptions() : this(parentFolder: null) { }

    public PropertyCacheFactoryOptions(FolderPath? parentFolder)
    {
        ParentFolder = parentFolder is not null ? (string)parentFolder : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
                                         , "ExampleVendor", "Desktop Connector", "Data");
    }

    public string ParentFolder { get; }
}
