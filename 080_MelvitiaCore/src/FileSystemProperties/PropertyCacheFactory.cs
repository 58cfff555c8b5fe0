/*
 * Creates and deletes per-subscription property cache databases. Both operations derive the same
 * file path from the configured parent folder, the drive type and the store key. As a result, the
 * cache created for a pair is the one DeletePropertyCache removes.
 */
using System;
using System.IO;
using Autodesk.Common.IO;
using Melvitia.Core.ExtensionMethods;
using Melvitia.Core.Utils;
using Melvitia.LiteDatabase;
using Microsoft.Extensions.Options;
using Melvitia.Common.Contracts.FileSystem.Common;
using File = System.IO.File;

namespace Melvitia.Core.FileSystemProperties;

internal class PropertyCacheFactory : IPropertyCacheFactory
{
    private readonly PropertyCacheFactoryOptions _options;
    private readonly ILiteDatabaseFactory _databaseFactory;
    private readonly IAttributeChangeDiffCalculator _changeDiffCalculator;

    public PropertyCacheFactory(ILiteDatabaseFactory databaseFactory, IOptions<PropertyCacheFactoryOptions> options, IAttributeChangeDiffCalculator changeDiffCalculator)
    {
        // The options are read once here, so later changes to them are not seen by this factory.
        _options = options.Value;
        _databaseFactory = databaseFactory ?? throw new ArgumentNullException(nameof(databaseFactory));
        _changeDiffCalculator = changeDiffCalculator ?? throw new ArgumentNullException(nameof(changeDiffCalculator));
    }

    public IPropertyCache CreatePropertyCache(string driveType, string storeKey)
    {
        var lockCacheLocation = GetLockCacheLocation(driveType, storeKey);
        
        // Each call builds a new PropertyCache with its own options object; nothing is kept or
        // shared between calls.
        return new PropertyCache(_databaseFactory,
            Options.Create(new PropertyCacheOptions(lockCacheLocation)),
            _changeDiffCalculator);
    }

    public void DeletePropertyCache(string driveType, string storeKey)
    {
        var lockCacheLocation = GetLockCacheLocation(driveType, storeKey);
        // File.Exists also returns false when the folder is missing, so no delete is tried then. A
        // file still in use can make File.Delete throw.
        if (File.Exists(lockCacheLocation))
        {
            File.Delete(lockCacheLocation);
        }
    }

    private FilePath GetLockCacheLocation(string driveType, string storeKey)
    {
        return SubscriptionStorePathResolver.GetStorePath(_options.ParentFolder, driveType, storeKey, ".properties.db");
    }
}
