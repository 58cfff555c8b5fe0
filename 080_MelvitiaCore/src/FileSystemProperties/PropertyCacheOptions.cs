/*
 * Holds the property database file path. With no path given, it uses DatabaseName inside a fixed
 * data subfolder of local application data. PropertyCacheFactory always passes its own path
 * instead.
 */
using System;
using System.IO;
using Autodesk.Common.IO;

namespace Melvitia.Core.FileSystemProperties;

public class PropertyCacheOptions
{
    public PropertyCacheOptions() : this(databaseLocation: null) { }

    public PropertyCacheOptions(FilePath? databaseLocation)
    {
        DatabaseLocation = databaseLocation ?? new FilePath(
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "ExampleVendor", "Desktop Connector", "Data", DatabaseName));
    }

    public FilePath DatabaseLocation { get; }

    public static string DatabaseName => "Properties.db";
}
