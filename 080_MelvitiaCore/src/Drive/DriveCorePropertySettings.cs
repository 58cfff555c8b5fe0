/*
 * Defines the fixed properties every drive has: author, size and two local-state properties. It
 * also sets which of their ids are on by default for each of two consumers.
 */
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using System.Collections.Generic;
using Melvitia.Core.Properties;


namespace Melvitia.Core.Drive
{
    /// <summary>
    ///     Contains all core properties of the drives for reading or listing items on screen.
    /// </summary>
    internal class DriveCorePropertySettings : IDrivePropertySettings
    {
        public IEnumerable<PropertyDefinition> AvailablePropertyDefinitions { get; } = new[]
        {
            PropertyAuthor, PropertySize, PropertyLocalState, PropertyLocalStateIconEnum
        };

        /// <summary>
        /// The default lists hold ids taken from the definitions below rather than the definitions
        /// themselves, so renaming an id updates every list that uses it.
        /// </summary>
        public IEnumerable<string> DefaultApiPropertyDefinitions { get; } = new[]
        {
            PropertyAuthor.Id, PropertySize.Id
        };

        public IEnumerable<string> DefaultNsePropertyDefinitions { get; } = new[]
        {
            PropertySize.Id
        };


        /// <summary>
        /// Static properties are initialized before any instance exists, so the instance
        /// initializers above can read them even though they are declared later.
        /// </summary>
        private static PropertyDefinition PropertyAuthor { get; } = new PropertyDefinition("System.Author", Resources.PropertyDisplayName_Author, PropertyDataType.String, true);
        private static PropertyDefinition PropertySize { get; } = new PropertyDefinition("System.Size", Resources.PropertyDisplayName_Size, PropertyDataType.Number, true);
        private static PropertyDefinition PropertyLocalState { get; } = new PropertyDefinition("DesktopConnector.Core.LocalState", Resources.PropertyDisplayName_LocalState, PropertyDataType.String, false);
        /// <summary>
        /// Shares its display name with the local-state string property; the two differ only in id
        /// and data type.
        /// </summary>
        private static PropertyDefinition PropertyLocalStateIconEnum { get; } = new PropertyDefinition("DesktopConnector.Core.LocalStateIconEnum", Resources.PropertyDisplayName_LocalState, PropertyDataType.Number, false);
    }
}
