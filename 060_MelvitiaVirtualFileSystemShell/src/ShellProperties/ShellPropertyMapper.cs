/*
 * Maps the drive's property definitions to shell property descriptions and back. The constructor
 * looks up each filtered definition once in the shell property system. It stores the result by
 * definition id and stores each found description's definition under its canonical name in a
 * reverse dictionary. Later lookups only read these dictionaries, apart from recording unknown ids
 * as null. A settings flag decides whether callers are offered the full list or only the drive's
 * defaults.
 */
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using callback.ShellBoost.Core.WindowsPropertySystem;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.NamespaceExtension.Contracts;
using Melvitia.VirtualFileSystem.Shell.Interfaces;
using Melvitia.VirtualFileSystem.Contracts;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Melvitia.VirtualFileSystem.Shell.ShellProperties
{
    internal class ShellPropertyMapper : IShellPropertyMapper
    {
        private readonly IReadOnlyNseSettings _nseSettings;
        private readonly ILogger _logger;

        private readonly string _hostDriveName;

        private readonly IDrivePropertySettings _drivePropertySettings;

        /// <summary>
        /// Definition id to description; a null value marks an id whose description was not found,
        /// so later lookups for it return null without logging again.
        /// </summary>
        private readonly ConcurrentDictionary<string, PropertyDescription> _shellToApi;

        /// <summary>
        /// Canonical shell name to definition; ids with no description never appear here.
        /// </summary>
        private readonly ConcurrentDictionary<string, PropertyDefinition> _apiToShell;

        public ShellPropertyMapper(INseOptions nseOptions, IReadOnlyNseSettings nseSettings, IMountedDrive mountedDrive, ILogger logger)
        {
            Check.IsNotNull(logger, nameof(logger));
            Check.IsNotNull(nseOptions, nameof(nseOptions));
            Check.IsNotNull(nseSettings, nameof(nseSettings));
            Check.IsNotNull(mountedDrive, nameof(mountedDrive));

            _nseSettings = nseSettings;
            _logger = logger;

            _hostDriveName = nseOptions.Name;

            _shellToApi = new ConcurrentDictionary<string, PropertyDescription>(StringComparer.InvariantCulture);
            _apiToShell = new ConcurrentDictionary<string, PropertyDefinition>(StringComparer.InvariantCulture);

            _drivePropertySettings = mountedDrive.Settings.PropertySettings;

            // A missing description is logged but still stored as null, so an unknown property
            // does not stop the loop.
            foreach (PropertyDefinition item in FullPropertyDefinitions)
            {
                PropertyDescription propertyDescription = PropertySystem.GetPropertyDescription(item.Id);
                if (propertyDescription == null)
                {
                    _logger?.Log(
                        LogType.Warning,
                        null,
                        null,
                        "Failed to retrieve shell property description {PropertyDescription} for drive {DriveName}",
                        item.Id, _hostDriveName);
                }
                _shellToApi[item.Id] = propertyDescription;
                if (propertyDescription != null)
                {
                    // If two definitions resolve to the same canonical name, the later one
                    // overwrites the earlier.
                    _apiToShell[propertyDescription.CanonicalName] = item;
                }
            }
        }

        /// <summary>
        /// Re-evaluated from the drive settings on every enumeration. It drops one id and swaps
        /// System.Author for a newly created string definition with a different id, building a
        /// fresh instance each time.
        /// </summary>
        public IEnumerable<PropertyDefinition> FullPropertyDefinitions => _drivePropertySettings.AvailablePropertyDefinitions
            .Where(def => def.Id != "DesktopConnector.Core.LocalStateIconEnum")
            .Select(def =>
                    // Special case "author" to not be an array. No idea why.
                    def.Id == "System.Author"
                        ? new PropertyDefinition("DesktopConnector.Core.Author", "Author", PropertyDataType.String, true)
                        : def);

        /// <summary>
        /// Picks the list by the ShowFullProperties setting, which is read again on each access.
        /// </summary>
        public IEnumerable<PropertyDefinition> PropertyDefinitionsToMakeAvailable
        {
            get
            {
                if (!_nseSettings.ShowFullProperties)
                {
                    return GetDefaultProperties();
                }
                return FullPropertyDefinitions;
            }
        }

        /// <summary>
        /// Keeps the definitions whose id is in the drive's default list; because the Author
        /// replacement has its own id, it appears only if that id is listed.
        /// </summary>
        public IEnumerable<PropertyDefinition> GetDefaultProperties()
        {
            return FullPropertyDefinitions.Where(def => _drivePropertySettings.DefaultNsePropertyDefinitions.Contains(def.Id));
        }

        /// <summary>
        /// On a miss this logs a warning and then stores null, so a repeated call for the same id
        /// finds the null entry and returns it without logging.
        /// </summary>
        public PropertyDescription GetApiDescription(PropertyDefinition shellDefinition)
        {
            if (_shellToApi.TryGetValue(shellDefinition.Id, out PropertyDescription propertyDescription))
            {
                return propertyDescription;
            }

            _logger?.Log(
                LogType.Warning,
                null,
                null,
                "Failed to get api property description associated with shell property definition {ShellPropertyDefinition} for drive {DriveName}",
                shellDefinition.Id, _hostDriveName);

            _shellToApi[shellDefinition.Id] = null;
            return null;
        }

        /// <summary>
        /// Returns null for a canonical name that was not registered at construction; unlike
        /// GetApiDescription, it neither logs nor records the miss.
        /// </summary>
        public PropertyDefinition GetShellDefinition(PropertyDescription propertyDescription)
        {
            if (_apiToShell.TryGetValue(propertyDescription.CanonicalName, out PropertyDefinition propertyDefinition))
            {
                return propertyDefinition;
            }

            return null;
        }
    }
}
