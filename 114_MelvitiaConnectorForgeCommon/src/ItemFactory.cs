/*
 * Builds the drive data-source Item objects that stand for cloud projects, folders and versioned
 * files, and turns items that cannot be shown normally into warning items. Each CreateItem
 * overload fills two lists, State with source identifiers such as SourceObjectType and
 * SourceObjectId, and Properties with displayed values, then sets permissions and checks names.
 * Folder paths come from a full-path conversion through the project name manager. Files take their
 * parent item's relative path plus their own name, which the composite and native Fusion rules may
 * reshape. Items with invalid names, duplicates or folder-share conflicts are replaced through
 * GenerateInvalidItem, which gives them a fresh id, a warning icon and no permissions.
 */
using Autodesk.A360.Client.Entities;
using Autodesk.Common.IO;
using Autodesk.Common.Windows.Utils;
using Autodesk.Extensions.Collections;
using Autodesk.Extensions.Comparison;
using Autodesk.WipDm.Client.Entities;
using Melvitia.Common.Utils;
using Autodesk.DesktopConnector.DataSources.API.Common;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
using Melvitia.Connector.Forge.Common.Connections;
using Melvitia.Connector.Forge.Common.Exceptions;
using Melvitia.Connector.Forge.Common.Paths;
using Melvitia.Connector.Forge.Common.Properties;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using @file = Autodesk.Common.IO.File;
using ExecutionContext = Autodesk.DesktopConnector.DataSources.API.Common.ExecutionContext;
using Folder = Autodesk.WipDm.Client.Entities.Folder;
using PropertyValue = Autodesk.WipDm.Client.Entities.PropertyValue;

// Ensure internal Forge code cannot create DesktopConnector (CoreDesktopConnector) items.
// We should only create DataSourceApi items here for consistency and understandability of our code.
using Item = Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource.Item;
using Melvitia.Common.Utilities.Win32;
namespace Melvitia.Connector.Forge.Common
{
    public static class ItemFactory
    {
        #region Private classes

        /// <summary>
        /// Pairs the name shown for a file with the relative path it is placed at; the composite
        /// and native Fusion rules change both, so they travel together out of
        /// ComputeDisplayNameAndRelativePathForVersionedFile.
        /// </summary>
        private sealed class DisplayNameAndRelativePath
        {
            public string DisplayName { get; }
            public string RelativePath { get; }

            public DisplayNameAndRelativePath(string displayName, string relativePath)
            {
                DisplayName = displayName;
                RelativePath = relativePath;
            }
        }

        #endregion

        #region Public/Internal Methods
        /// <summary>
        /// Builds a folder item at an already-converted relative path; callers must have ruled out
        /// the not-found folder, because that case throws instead of yielding an item.
        /// </summary>
        internal static Item CreateItem(Folder folder, string folderRelativePathOverride, bool canDeleteFolders)
        {
            if (folder.IsNotFoundFolder())
            {
                throw new ForgeCommonException("Missing check for FolderNotFound");
            }

            // State holds keys read back by code in this file, such as SourceObjectType, which
            // GenerateInvalidItem rewrites, while Properties holds the shown values.
            var state = new List<StringProperty>();
            var properties = new List<StringProperty>();

            state.Add(new StringProperty("Type", Resources.TypeProperty_Folder));
            state.Add(new StringProperty("SourceObjectType", ItemTypes.FOLDER.ToString()));
            state.Add(new StringProperty("SourceObjectId", folder.Urn.ToString()));

            properties.Add(new StringProperty("System.Title", folder.Title));
            // A folder without a last-modified time gets the default offset's DateTime, which is
            // DateTime.MinValue; it is written with the invariant culture so the text does not
            // depend on the user's locale.
            var modifiedTime = folder.LastModifiedTime.GetValueOrDefault().DateTime;
            properties.Add(new StringProperty("System.DateModified", modifiedTime.ToString(CultureInfo.InvariantCulture)));

            // The creation time is passed for both date arguments of the Item constructor; the
            // modified time reaches the item only through the System.DateModified property.
            var createTime = folder.CreateTime.GetValueOrDefault().DateTime;

            #region Get Relative Path

            // Project folders are shown by Title and other folders by Name; this chosen name is
            // also the one checked and replaced in the path further down.
            var displayName = folder.IsProjectFolder() ? folder.Title : folder.Name;

            var item = new Item(folder.Urn.ToString(),
                                displayName,
                                new RelativePath(folderRelativePathOverride),
                                createTime,
                                createTime,
                                isFolder: true)
            {
                State = state,
                Properties = properties,
                CanDelete = canDeleteFolders,
                IsDownloadable = true,           
            };

            // MELVITIA-3926 - Allow DELETE_FOLDER for all folders when user has "AllowDeleteFolder" enabled within registry
            // TEST ONLY FEATURE
            if (!item.CanDelete && RegistryUtils.ReadRegistryDWord(@"Software\Autodesk\Melvitia\Testing", "AllowDeleteFolder", 0) == 1)
            {
                // The registry value is read only when deletion was not already granted, and it
                // counts only when the DWORD equals 1, with 0 as the default. Because the
                // project-folder step runs afterwards, project folders stay non-deletable even
                // with this value set.
                item.CanDelete = true;
            }

            // MELVITIA-7116 - Override ItemAPI settings for Project Folders to enforce READ-ONLY MELVITIA-7116
            if (folder.IsProjectFolder())
            {
                // Runs after the CanDelete decisions above, so project folders always end up
                // unrenamable, undeletable and unmovable.
                SetProjectItemAtrributes(item);
            }

            #endregion

            #region Create Item

            // Adding checks for invalid folder names. Note the name is used as the RelativePath which means
            // that we need to take measures to fix it before melvitia uses it as a basis to create folders.
            var isValidFolderName = IsValidFolderName(displayName);

            if (isValidFolderName)
            {
                return item;
            }

            // Replace swaps every occurrence of the original name in the path string for the
            // cleaned name, so the path matches the name now shown; the item is then wrapped as an
            // invalid item with the invalid-characters tooltip.
            item.Name = FixInvalidFolderName(displayName);
            item.RelativePath = new RelativePath(item.RelativePath.Value.Replace(displayName, item.Name));
            return GenerateInvalidItem(item, Resources.InvalidCharactersTooltip);

            #endregion
        }

        // Creates a Project DataSource.Item from the cached A360Project.
        internal static Item CreateItem(Project a360Project, bool isDuplicate)
        {
            #region Create Custom State

            // Unlike the folder overload, a project item gets no Type entry and no Properties
            // list.
            var state = new List<StringProperty>();

            state.Add(new StringProperty("SourceObjectType", ItemTypes.PROJECT.ToString()));
            state.Add(new StringProperty("SourceObjectId", a360Project.RootFolderUrn.ToString()));
            #endregion

            #region Create Item

            var projectName = a360Project.Attributes.Name;

            // Both values come from the same removal helper: the cleaned name, and whether it
            // equals the original when compared ignoring case.
            var fixedProjectName = FixInvalidFolderName(projectName);
            var isValidName = IsValidFolderName(projectName);

            // Adding checks for invalid project names. Note the name is used as the RelativePath which means
            // that we need to take measures to fix it before melvitia uses it as a basis to create folders.
            var displayName = isValidName ? projectName : fixedProjectName;

            // Replacing the text UTC with Z lets the invariant-culture parse read the value as
            // UTC, and DateTime parsing then converts a Z-marked time to local time. A value the
            // parser cannot read throws FormatException, and a null Created value throws on
            // Replace.
            var createdDateTime = Convert.ToDateTime(a360Project.Attributes.Created.Replace("UTC", "Z"), CultureInfo.InvariantCulture);

            var item = new Item(a360Project.RootFolderUrn.ToString(),
                                displayName,
                                new RelativePath(fixedProjectName),
                                createdDateTime,
                                createdDateTime,
                                isFolder: true)
            {
                State = state,
                IsDownloadable = true,
            };

            // MELVITIA-7116 - Override ItemAPI settings for Project Folders to enforce READ-ONLY
            SetProjectItemAtrributes(item);

            // The duplicate check comes first, so a project that is both duplicated and badly
            // named shows the duplicate tooltip, which names the original projectName and not the
            // cleaned one.
            if(isDuplicate)
            {      
                return GenerateInvalidDuplicateProjectItem(item, projectName);
            }

            if (!isValidName)
            {
                return GenerateInvalidItem(item, Resources.InvalidCharactersTooltip);
            }
           
            return item;

            #endregion
        }

        // Creates a DataSource.Item from a DD Folder, converting its full path to a Windows relative path.
        internal static Item CreateItem(Folder folder, IProjectNameManager projectNameManager, CancellationToken cancellationToken, bool canDeleteFolders)
        {
            // Same not-found guard as the path-override overload, checked here before the path
            // conversion does any work.
            if (folder.IsNotFoundFolder())
            {
                throw new ForgeCommonException("Missing check for FolderNotFound");
            }

            // The folder's full cloud path is turned into a Windows relative path, with project
            // names resolved through the name manager; the cancellation token is passed on so a
            // long conversion can be stopped.
            var relativePath = PathConversion.ConvertFullPathToWindows(folder.Path, projectNameManager, cancellationToken);

            return CreateItem(folder, relativePath, canDeleteFolders);
        }

        /// <summary>
        /// Unwraps the pair so the file overload receives the version and its lineage separately.
        /// </summary>
        internal static Item CreateItem(VersionAndLineage vl, string melvitiaRelativePath)
        {
            return CreateItem(vl.VersionedFile, vl.Lineage, melvitiaRelativePath);
        }

        // Creates a DataSource.Item from a WipDm VersionedFile (and its parent Lineage Urn) and the relative path from the Item's parent folder.
        internal static Item CreateItem(VersionedFile version, Lineage lineage, string melvitiaRelativePath)
        {           
            var state = new List<StringProperty>();
            var properties = new List<StringProperty>();

            // add lineage urn to item state
            if (lineage.Urn != null && !lineage.Urn.IsNull())
            {
                // LineageUrn is stored only for a real URN, and GetPermanentUrn reads it back for
                // files, so a file without it has no LineageUrn for that method to find.
                state.Add(new StringProperty("LineageUrn", lineage.Urn.ToString()));
            }

            // Check if native fusion version and add extra state properties
            bool isNativeFusionVersion = FusionChecker.IsNativeFusionVersion(version);
            if (isNativeFusionVersion)
            {
                // The original version name is kept because native Fusion files are shown under
                // their title plus a type extension instead of this name.
                state.Add(new StringProperty("OrigFusionName", version.Name));
            }
            
            // Version/Lineage Properties xDio to support supercomposite files
            if (lineage.Properties.Count > 0 && lineage.Properties.ContainsKey("xDio"))
            {
                // Only a non-blank xDio value is copied into state; the Count check just skips the
                // key lookup on an empty dictionary.
                var xDioVal = lineage.Properties["xDio"];
                if(!string.IsNullOrWhiteSpace(xDioVal.Value))
                    state.Add(new StringProperty("xDio", xDioVal.Value));
            }

            // Modified date: Use FileModifiedDateMS if it exists, otherwise use LastModifiedTime
            var modifiedTime = version.LastModifiedTime.GetValueOrDefault().DateTime;

            var prop = version.Properties;
            if (prop != null && prop.Count > 0)
            {
                // FileModifiedDateMS wins over FileModifiedDate, and either wins over
                // LastModifiedTime. The chosen text is parsed with the invariant culture: a null
                // value gives DateTime.MinValue and an unreadable one throws FormatException.
                if (prop.TryGetValue("FileModifiedDateMS", out PropertyValue extendedValue)
                    || prop.TryGetValue("FileModifiedDate", out extendedValue))
                {
                    modifiedTime = Convert.ToDateTime(extendedValue.Value, CultureInfo.InvariantCulture);
                }
            }
            properties.Add(new StringProperty("System.DateModified", modifiedTime.ToString(CultureInfo.InvariantCulture)));

            // The composite and native Fusion flags steer three later choices: the display name
            // and path, whether the file is downloadable, and which icon it gets.
            var isCompositeFile = CompositeDesign.IsCompositeFile(version);
            // An invalid character in either the name or the title turns the finished item into an
            // invalid item at the end, even though the default display name is already cleaned.
            var containsInvalidChars = version.Name.ContainsInvalidFileNameCharacters() || version.Title.ContainsInvalidFileNameCharacters();

            // In the default case, a melvitiaRelativePath of Proj\Docs\part.dwg stays as it is and
            // the display name is the cleaned version name; composite and native Fusion files get
            // a reshaped path.
            var displayNameAndRelativePath = ComputeDisplayNameAndRelativePathForVersionedFile(version, melvitiaRelativePath, isCompositeFile, isNativeFusionVersion);
            // Neither native Fusion nor composite files can be downloaded as plain files.
            var isDownloadable = !isNativeFusionVersion && !isCompositeFile;

            var icon = IconFile.UseSystem();
            if (isCompositeFile)
            {
                // The composite icon is loaded from a Resources folder next to the running
                // assembly, so it depends on where the assembly is installed.
                icon = IconFile.FromFile(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Resources", "CompDesign.ico"));
            }

            // Modify the icon and display name for native fusion files
            else if (FusionChecker.HasCustomFusionIcon(version.MimeType))
            {
                // Reached only for non-composite files, so a file that is composite and also has a
                // custom Fusion icon keeps the composite icon.
                icon = FusionChecker.GetIconFileForNativeFusionMimeType(version.MimeType);
            }

            #region Create Item

            // Type comes from the version's own Type property and is an empty string when that
            // property is missing or the dictionary is null.
            state.Add(new StringProperty("Type", GetEntityType(prop)));
            state.Add(new StringProperty("SourceObjectType", ItemTypes.VERSIONED_FILE.ToString()));
            // For a file, SourceObjectId is the lineage URN, while SourceObjectVersionId and the
            // item Id both carry the version URN.
            state.Add(new StringProperty("SourceObjectId", lineage?.Urn?.ToString()));
            state.Add(new StringProperty("SourceObjectVersionId", version.Urn.ToString()));

            properties.Add(new StringProperty("System.Author", version.CreateUserName));
            properties.Add(new StringProperty("System.Title", version.Title));
            // Size is added only when known; an invalid item built from this one carries
            // System.Size with a null value instead.
            if(version.FileSize != null)
                properties.Add(new StringProperty("System.Size", version.FileSize.Value.ToString(CultureInfo.InvariantCulture)));

            // A version number that is missing or 0 is not shown.
            if (version.VersionNumber != null && version.VersionNumber != 0)
                properties.Add(new StringProperty("DesktopConnector.Core.VersionNumber", version.VersionNumber.Value.ToString(CultureInfo.InvariantCulture)));

            // bool.ToString with a culture writes True or False.
            state.Add(new StringProperty("IsNativeFusionFile", isNativeFusionVersion.ToString(CultureInfo.InvariantCulture)));

            // The computed modified time and the version's creation time fill the two date
            // arguments, and native Fusion files cannot be deleted.
            var item = new Item(version.Urn.ToString(),
                                displayNameAndRelativePath.DisplayName,
                                new RelativePath(displayNameAndRelativePath.RelativePath),
                                modifiedTime,
                                version.CreateTime.GetValueOrDefault().DateTime, false)
            {
                IsDownloadable = isDownloadable,
                IconFile = icon,
                State = state,
                Properties = properties,
                CanDelete = !isNativeFusionVersion,
            };

            // We want to account for invalid chars.
            if (!containsInvalidChars)
            {
                return item;
            }

            // Anything below here will return an invalid item instead.
            return GenerateInvalidItem(item, Resources.InvalidCharactersTooltip);

            #endregion
        }

        /// <summary>
        /// Picks the file or folder overload by which member of the variant is set; the file branch
        /// calls the two-argument file overload with winPath as the file's own relative path, and a
        /// variant with neither member throws InvalidOperationException.
        /// </summary>
        internal static Item CreateItem(EntityVariant entity, string winPath, bool canDeleteFolders)
        {
            Item item = null;
            if (entity.VersionedFile != null)
            {
                item = CreateItem(entity.VersionedFile, winPath);
            }
            else if (entity.Folder != null)
            {
                item = CreateItem(entity.Folder, winPath, canDeleteFolders);
            }
            else
            {
                throw new InvalidOperationException("Expected item to either be a file or folder.");
            }

            return item;
        }

        #region MELVITIA-7116 - Update Project Item attributes to be READ-ONLY
        /// <summary>
        /// Shared by the project overload and by project folders; it clears only these three flags
        /// and leaves IsDownloadable and CanCreate as they were.
        /// </summary>
        internal static void SetProjectItemAtrributes(Item item)
        {
            item.CanRename = false;
            item.CanDelete = false;
            item.CanMove = false;
        }

        #endregion

        /// <summary>
        /// Returns the Version URN of the given item
        /// </summary>
        /// <param name="item">Item from which to extract the Version URN</param>
        /// <returns>A version urn like urn:jalranix.wipprod:dm.lineage:b8Bu3GaGTRKEU2SL3lGl-Q?version=36</returns>
        internal static string GetVersionUrn(Item item) => item.Id;

        /// <summary>
        /// Returns the permanent URN of the given item, which may be a versioned file or a folder
        /// </summary>
        /// <param name="item">Item from which to extract the Version URN</param>
        /// <returns>A permanent urn either like urn:jalranix.wipprod:dm.lineage:b8Bu3GaGTRKEU2SL3lGl-Q or urn:jalranix.wipprod:fs.folder:co.oZt1OaOJRWyLz-1sh4GcMQ</returns>
        internal static string GetPermanentUrn(Item item) => item.IsFolder ? item.Id : item.GetSingleStateValue("LineageUrn");

        /// <summary>
        /// A name is valid when the removal helper leaves it unchanged, compared ignoring case, so
        /// any name that loses a character counts as invalid.
        /// </summary>
        private static Boolean IsValidFolderName(string name)
        {
            return file.RemoveInvalidFileNameCharacters(name).Equals(name, StringComparison.OrdinalIgnoreCase);
        }

        private static string FixInvalidFolderName(string name)
        {
            return FixInvalidFolderName(name, out Boolean wasValid);
        }

        /// <summary>
        /// Public form that returns the cleaned name and reports through wasValid whether nothing
        /// had to change; the private overload above discards that flag.
        /// </summary>
        public static string FixInvalidFolderName(string name, out Boolean wasValid)
        {
            var fixedName = file.RemoveInvalidFileNameCharacters(name);
            wasValid = fixedName.Equals(name, StringComparison.OrdinalIgnoreCase);
            return fixedName;
        }
        /// <summary>
        /// A parent of Proj\Docs and a version named part.dwg give Proj\Docs\part.dwg, which the
        /// file overload then uses as is or reshapes.
        /// </summary>
        internal static Item CreateItemInParentLocation(string parentFolder, VersionAndLineage vl)
        {
            var itemRelativePath = System.IO.Path.Combine(parentFolder, vl.VersionedFile.Name);
            return CreateItem(vl, itemRelativePath);
        }

        // Creates a DataSource.Item from a DD entity that cannot be deleted, moved or renamed.
        internal static Item CreateLockedItem(EntityVariant entity, string winPath, bool canDeleteFolders)
        {
            // The flags are cleared after creation, overriding canDeleteFolders and the registry
            // override; if the entity produced an invalid item, those flags were already false.
            var item = CreateItem(entity, winPath, canDeleteFolders);

            item.CanDelete = false;
            item.CanMove = false;
            item.CanRename = false;

            return item;
        }

        #region Helper Methods

        /// <summary>
        /// Fetches all URNs in one GetEntities call, tagged with the request id when a context is
        /// given. Folders are listed before files, and every file is placed under parentItem's
        /// path, whichever folder it belongs to. An empty URN collection returns an empty list
        /// without calling the connection.
        /// </summary>
        internal static IEnumerable<Item> CreateItems(ExecutionContext executionContext,
                                                      IWipConnection wipConn,
                                                      Item parentItem,
                                                      ICollection<Autodesk.Extensions.Urn> urns,
                                                      IProjectNameManager projectNameManager,
                                                      CancellationToken cancellationToken,
                                                      bool canDeleteFolders)
        {
            var itemList = new List<Item>();

            if (urns.Any())
            {
                var wipItems = wipConn.GetEntities(urns, executionContext?.GetRequestId(), cancellationToken);

                itemList.AddRange(wipItems.Folders.Select(f => CreateItem(f, projectNameManager, cancellationToken, canDeleteFolders)));
                // Every file gets the parent item's path with the file name added. The native
                // Fusion and composite branches derive their final path from it.
                itemList.AddRange(wipItems.VersionedFiles.Select(v => CreateItemInParentLocation((string)parentItem.RelativePath, v)));
            }

            return itemList;
        }

        /// <summary>
        /// Used when the files' parents are not known in advance: folders are converted directly,
        /// and the files' parent folders are fetched together so that paths can be built from them.
        /// </summary>
        internal static IEnumerable<Item> CreateItemsWithoutParentContext(ExecutionContext executionContext,
                                                     IWipConnection wipConn,
                                                     CombinedEntities wipItems,
                                                     IProjectNameManager projectNameManager,
                                                     CancellationToken cancellationToken,
                                                     bool canDeleteFolders)
        {
            var itemList = new List<Item>();

            if (wipItems?.Folders != null)
            {
                foreach (var folder in wipItems.Folders)
                {
                    var childItem = CreateItem(folder, projectNameManager, cancellationToken, canDeleteFolders);
                    itemList.Add(childItem);
                }
            }

            if (wipItems?.VersionedFiles != null && wipItems.VersionedFiles.Any())
            {
                // The set drops repeated parent URNs, so each parent folder is requested only
                // once.
                var parentUrns = new HashSet<Autodesk.Extensions.Urn>();
                wipItems.VersionedFiles.ForEach(f => parentUrns.Add(f.Lineage.ParentFolderUrn));

                // Keys are rebuilt from each folder URN's string so they can be matched against
                // the lineages' ParentFolderUrn values below; each parent becomes a full folder
                // item only to supply its relative path and is not added to the result.
                var parentFolders = wipConn.GetEntities(parentUrns.ToArray(), executionContext?.GetRequestId(), cancellationToken).Folders
                                    .ToDictionary(f => Autodesk.Extensions.Urn.FromString(f.Urn.ToString()), f => CreateItem(f, projectNameManager, cancellationToken, canDeleteFolders));

                foreach (var vl in wipItems.VersionedFiles)
                {
                    // A file whose parent folder was not returned is left out of the result
                    // without any error.
                    if (parentFolders.TryGetValue(vl.Lineage.ParentFolderUrn, out Item parentItem))
                    {
                        var newItem = CreateItemInParentLocation((string)parentItem.RelativePath, vl);
                        itemList.Add(newItem);
                    }
                }
            }

            // Folders come first, then files in input order, returned as an array copy of the
            // list.
            return itemList.ToArray();
        }

        /// <summary>
        /// Returns the Type entry's value, or an empty string when the dictionary is null or has no
        /// Type entry.
        /// </summary>
        internal static string GetEntityType(Dictionary<string, PropertyValue> propertyValues)
        {
            var entityType = string.Empty;
            if (propertyValues != null && propertyValues.TryGetValue("Type", out var type))
            {
                entityType = type.Value;
            }
            return entityType;
        }

        private static DisplayNameAndRelativePath ComputeDisplayNameAndRelativePathForVersionedFile(
            VersionedFile file,
            string currentRelativePath,
            bool isCompositeFile,
            bool isNativeFusionVersion)
        {
            // Composite is checked before native Fusion, so a file flagged as both follows the
            // composite rule.
            if (isCompositeFile)
            {
                return ComputeDisplayNameAndRelativePathForVersionedFile_Composite(file, currentRelativePath);
            }

            if (isNativeFusionVersion)
            {
                return ComputeDisplayNameAndRelativePathForVersionedFile_NativeFusion(file, currentRelativePath);
            }

            return ComputeDisplayNameAndRelativePathForVersionedFile_Default(file, currentRelativePath);
        }
      
        private static DisplayNameAndRelativePath ComputeDisplayNameAndRelativePathForVersionedFile_Default(VersionedFile file, string currentRelativePath)
        {
            // Only the name is cleaned here; the incoming path is passed through unchanged.
            return new DisplayNameAndRelativePath(Autodesk.Common.IO.File.RemoveInvalidFileNameCharacters(file.Name), currentRelativePath);
        }

        private static DisplayNameAndRelativePath ComputeDisplayNameAndRelativePathForVersionedFile_Composite(VersionedFile file, string currentRelativePath)
        {
            var displayName = Autodesk.Common.IO.File.RemoveInvalidFileNameCharacters(CompositeDesign.GetCompositeFileName(file));
            // The composite path is derived by CompositeDesign from the incoming file path, not
            // from the display name.
            var relativePath = CompositeDesign.GetCompositeRelativePath(currentRelativePath);
            return new DisplayNameAndRelativePath(displayName, relativePath);
        }

        private static DisplayNameAndRelativePath ComputeDisplayNameAndRelativePathForVersionedFile_NativeFusion(VersionedFile file, string currentRelativePath)
        {
            // A title of Bracket with no known extension for the mime type gives Bracket, and the
            // path becomes the directory of currentRelativePath joined with that name, so
            // Proj\Docs\abc turns into Proj\Docs\Bracket. The display name and the last path
            // segment are the same cleaned text.
            var extension = FusionChecker.GetExtensionForNativeFusionMimeType(file.MimeType) ?? "";
            var titleWithExtension = Autodesk.Common.IO.File.RemoveInvalidFileNameCharacters(file.Title + extension);
            var relativePath = System.IO.Path.Combine(PathUtil.GetDirectoryName(currentRelativePath), Autodesk.Common.IO.File.RemoveInvalidFileNameCharacters(titleWithExtension));
            return new DisplayNameAndRelativePath(titleWithExtension, relativePath);
        }

        #endregion

        // Generate Invalid ICONs, Source properties etc for various invalid item types, i.e Duplicates etc
        internal static string GetDuplicateHubTooltip(string name) => GetDuplicateTooltip(name, Resources.HubsString);
        /// <summary>
        /// These public and internal wrappers differ only in the type word put into the duplicate
        /// tooltip.
        /// </summary>
        public static Item GenerateInvalidDuplicateProjectItem(Item item, string name) => GenerateInvalidDuplicateItem(item, name, Resources.ProjectsString);
        /// <summary>
        /// Folder-share conflicts use their own format string, which takes only the name.
        /// </summary>
        public static Item GenerateInvalidFolderShareItem(Item item, string name)
        {
            var tooltip = string.Format(CultureInfo.CurrentCulture,
                                        Resources.DuplicateFolderShareFormatString,
                                        name);

            return GenerateInvalidItem(item, tooltip);
        }
        internal static Item GenerateInvalidDuplicateFolderItem(Item item, string name) => GenerateInvalidDuplicateItem(item, name, Resources.FoldersString);
        internal static Item GenerateInvalidDuplicateFileItem(Item item, string name) => GenerateInvalidDuplicateItem(item, name, Resources.FilesString);

        private static Item GenerateInvalidDuplicateItem(Item item, string name, string typeString)
        {
            var tooltip = GetDuplicateTooltip(name, typeString);
            return GenerateInvalidItem(item, tooltip);
        }

        /// <summary>
        /// The type word fills the first format argument and the name the second, formatted with
        /// the current culture because the text is shown to the user.
        /// </summary>
        private static string GetDuplicateTooltip(string name, string typeString)
        {
            return string.Format(CultureInfo.CurrentCulture,
                                    Resources.DuplicateTooltipFormatString,
                                    typeString,
                                    name);
        }

        // Creates an "Open file location" item (file cannot be manipulated via explorer).
        public static Item GenerateInvalidItem(Item sourceItem,
                                                        string reason)
        {
            // The warning icon path is built from the assembly directory, like the composite icon.
            var icon = System.IO.Path.Combine(Autodesk.Common.IO.Directory.AssemblyDirectory, "Resources\\Warning.ico");

            // Add the properties inherited from the source item, except some.
            // InvalidReason is will be overriden with the param value.
            // We switch ItemType so selection will trigger the "Open file location" command.
            var state = new List<StringProperty>();
            // Copies every state entry except an old InvalidReason, so wrapping an already-invalid
            // item leaves exactly one reason. SourceObjectType is rewritten to the invalid type,
            // and all other keys, such as SourceObjectId and LineageUrn, are kept.
            foreach (var item in sourceItem.State)
            {
                if (item.Name.Equals("InvalidReason", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                if (item.Name.Equals("SourceObjectType", StringComparison.OrdinalIgnoreCase))
                {
                    state.Add(new StringProperty("SourceObjectType", ItemTypes.INVALID_ITEM.ToString()));
                }
                else
                {
                    state.Add(item);
                }
            }

            // The new reason is added after the loop, so it is the only InvalidReason in the list.
            state.Add(new StringProperty("InvalidReason", reason));

            // These keys are sent with null values instead of the source's, so size, version,
            // author, date and title are not carried over.
            var properties = new List<StringProperty>();
            properties.Add(new StringProperty("DesktopConnector.Core.LocalState", null));
            properties.Add(new StringProperty("System.Size", null));
            properties.Add(new StringProperty("DesktopConnector.Core.VersionNumber", null));
            properties.Add(new StringProperty("System.Author", null));
            properties.Add(new StringProperty("System.DateModified", null));
            properties.Add(new StringProperty("System.Title", null));

            // A new GUID becomes the Id, so each call gives a different id and GetVersionUrn no
            // longer returns the source URN. Name and relative path are kept, both dates are the
            // current local time, and addressability and every edit permission are switched off.
            return new Item(Guid.NewGuid().ToString("D", CultureInfo.InvariantCulture),
                            sourceItem.Name,
                            sourceItem.RelativePath,
                            DateTime.Now,
                            DateTime.Now,
                            isFolder: false)
            {
                IsAddressable = false,
                IsDownloadable = false,
                IconFile = IconFile.FromFile(icon),
                State = state,
                Properties = properties,
                ToolTip = reason,
                CanRename = false,
                CanDelete = false,
                CanMove = false,
                CanCreate = false
            };
        }

        /// <summary>
        /// Builds only the hub state entries that hubState lacks, matched by name ignoring case;
        /// with a null hubState all three are added, and nothing is added when hubDetails or its
        /// WipId is null.
        /// </summary>
        public static List<StringProperty> GetHubItemState(IHubDetails hubDetails, IEnumerable<StringProperty> hubState = null)
        {
            var stateProperties = new List<StringProperty>();
            if (hubDetails?.WipId != null)
            {
                if (hubState == null || hubState.FirstOrDefault(p => p.Name.Equals("HubEdition", StringComparison.CurrentCultureIgnoreCase)) == null)
                {
                    // The hub edition is looked up through HubCache only when hubState does not
                    // already carry one.
                    var hubEdition = HubCache.GetHubEdition(hubDetails);
                    stateProperties.Add(new StringProperty("HubEdition", hubEdition.ToString()));
                }

                if (hubState == null || hubState.FirstOrDefault(p => p.Name.Equals("SourceObjectType", StringComparison.CurrentCultureIgnoreCase)) == null)
                {
                    stateProperties.Add(new StringProperty("SourceObjectType", ItemTypes.HUB.ToString()));
                }

                if (hubState == null || hubState.FirstOrDefault(p => p.Name.Equals("SourceObjectId", StringComparison.CurrentCultureIgnoreCase)) == null)
                {
                    stateProperties.Add(new StringProperty("SourceObjectId", hubDetails.WipId));
                }
            }

            return stateProperties;
        }

        #endregion
    }
}
