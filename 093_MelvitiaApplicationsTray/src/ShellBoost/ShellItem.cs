/*
 * Adapts a service item to the shell item interface, mostly by forwarding each property to the
 * wrapped item on every read. Only Properties and Icon are fixed at construction. The property
 * pairs are copied into a new dictionary, and the icon is built only when the source gives a
 * non-empty path.
 */
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.Shell.Interfaces;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Extensions;

namespace Melvitia.Applications.Tray.ShellBoost
{
    public class ShellItem : IShellItem
    {
        private readonly Item _sourceItem;

        public ShellItem(Item sourceItem)
        {
            Check.IsNotNull(sourceItem, nameof(sourceItem));
            // The source must carry an icon object, yet Icon below can still end up null when that
            // icon's path is empty.
            Check.IsNotNull(sourceItem.Icon, nameof(sourceItem.Icon));

            _sourceItem = sourceItem;
            // Stays null when the source has no properties. A duplicate key would make
            // ToDictionary throw.
            Properties = sourceItem.Properties?.ToDictionary(p => p.Key, p => p.Value);

            var icon = sourceItem.Icon;

            var iconPath = icon.FullPath;
            if (!string.IsNullOrEmpty(iconPath))
            {
                Icon = new ShellIcon(new FilePath(iconPath), icon.Index);
            }
        }

        public string Name => _sourceItem.Name;
        public string Id => _sourceItem.Id.Data;
        public string Tooltip => _sourceItem.Tooltip;
        public Guid DataSourceId => _sourceItem.DataSourceId;
        public bool IsFolder => _sourceItem.IsContainer;
        /// <summary>
        /// Thumbnails are offered only for addressable items that are not containers, so a folder
        /// never supports them.
        /// </summary>
        public bool SupportsThumbnails => !_sourceItem.IsContainer && _sourceItem.IsAddressable;
        public RelativePath RelativePath => new RelativePath(_sourceItem.RelativePath);
        public DateTime DateModified => _sourceItem.LastModifiedDate;
        public DateTime DateCreated => _sourceItem.CreateDate;
        public IDictionary<string, string> Properties { get; }
        public IShellIcon Icon { get; }

        public bool CanCreate => _sourceItem.CanCreate;
        public bool CanDelete => _sourceItem.CanDelete;
        public bool CanMove => _sourceItem.CanMove;
        public bool CanRename => _sourceItem.CanRename;
        public bool IsDownloadable => _sourceItem.IsDownloadable;

        public FileSystemPath FullPath
        {
            get
            {
                // A null or empty shell path gives null rather than a path object built from an
                // empty string.
                if (!string.IsNullOrEmpty(_sourceItem.ShellPath))
                {
                    return new FileSystemPath(_sourceItem.ShellPath);
                }

                return null;
            }
        }
    }
}
