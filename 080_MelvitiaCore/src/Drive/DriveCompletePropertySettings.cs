/*
 * Merges the core drive properties with those a drive supplies, giving one property settings
 * object that lists both.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.FileSystem.Virtual;


namespace Melvitia.Core.Drive
{
    /// <summary>
    ///     Contains all core properties defined in Melvitia together with the additional properties provided by the
    ///     respective drive through <see cref="IDriveAdditionalPropertySettings"/>.
    /// </summary>
    internal class DriveCompletePropertySettings : IDrivePropertySettings
    {
        /// <summary>
        /// Union is lazy, so the merged sequences are rebuilt on each enumeration. They yield the
        /// core entries first and drop duplicates by the element type's default equality, so an id
        /// such as System.Size listed by both sides appears once.
        /// </summary>
        public DriveCompletePropertySettings(IDriveAdditionalPropertySettings additionalProperties)
        {
            Check.IsNotNull(additionalProperties, nameof(additionalProperties));

            // A new core settings instance is made for each call; its arrays are fixed, so every
            // instance lists the same core entries.
            var coreDriveSettings = new DriveCorePropertySettings();

            AvailablePropertyDefinitions = coreDriveSettings.AvailablePropertyDefinitions.Union(additionalProperties.AvailablePropertyDefinitions);
            DefaultApiPropertyDefinitions = coreDriveSettings.DefaultApiPropertyDefinitions.Union(additionalProperties.DefaultApiPropertyDefinitions);
            DefaultNsePropertyDefinitions = coreDriveSettings.DefaultNsePropertyDefinitions.Union(additionalProperties.DefaultNsePropertyDefinitions);
        }


        #region IDrivePropertySettings members
        public IEnumerable<PropertyDefinition> AvailablePropertyDefinitions { get; }
        public IEnumerable<string> DefaultApiPropertyDefinitions { get; }
        public IEnumerable<string> DefaultNsePropertyDefinitions { get; }
        #endregion
    }
}
