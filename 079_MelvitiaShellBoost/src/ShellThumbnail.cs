/*
 * Supplies the shell with an icon location or a thumbnail image file for one host item. Icons come
 * from the item's icon path and index. Images are fetched from the host as bytes at the requested
 * size, written to disk through the context's thumbnail cache, and returned as a file path.
 */
using System;

using Autodesk.Common.IO;
using Autodesk.Extensions;

using Melvitia.Common.Contracts.Shell;
using Melvitia.Common.Contracts.Shell.Interfaces;

using callback.ShellBoost.Core;
using callback.ShellBoost.Core.WindowsShell;

namespace Melvitia.ShellBoost
{
    internal class ShellThumbnail : global::callback.ShellBoost.Core.ShellThumbnail
    {
        private readonly ShellServerApplicationContext _serverContext;
        private readonly IShellItem _item;
        
        internal ShellThumbnail(ShellServerApplicationContext serverContext, IShellItem item)
        {
            Check.IsNotNull(serverContext, "serverContext");
            Check.IsNotNull(item, "item");
            
            _serverContext = serverContext;
            _item = item;
        }

        /// <summary>
        /// Returns null when the item has no icon or the icon's path is null or empty. Otherwise it
        /// returns that path together with the icon's index.
        /// </summary>
        public override ShellThumbnailAsIcon GetAsIcon(GILIN inOptions)
        {
            IShellIcon icon = _item.Icon;
            if (icon == null)
            {
                return null;
            }

            string pathValue = icon.FullPath?.Value;
            if (string.IsNullOrEmpty(pathValue))
            {
                return null;
            }
            
            var result = new ShellThumbnailAsIcon(pathValue);
            result.Index = icon.Index;

            return result;
        }

        /// <summary>
        /// Always returns null, so this item offers no image-as-icon form.
        /// </summary>
        public override ShellThumbnailAsIcon GetImageAsIcon(GILIN inOptions)
        {
            return null;
        }

        /// <summary>
        /// Returns null for items without thumbnail support and when the host returns no data. A
        /// 256 by 96 request asks the host for 256, the larger side.
        /// </summary>
        public override ShellThumbnailAsImage GetAsImage(int width, int height)
        {
            if (!_item.SupportsThumbnails)
            {
                return null;
            }

            int maxDimension = Math.Max(width, height);
            
            // Optimization: bitmap returned by the call to the shell will not occupy more size than this limit. 
            // However, it can save one call to the shell to get the dimensions of the bitmap to compare to the 
            // side limit.
            
            byte[] data = _serverContext.HostApplication.GetThumbnail(ShellItemCommon.CreateExecutionContext(_serverContext),_item, maxDimension);
            if (data == null)
            {
                return null;
            }

            // The bytes are written to a new cache file, and the shell is given its path.
            var path = _serverContext.ThumbnailCache.CacheThumbnail(_item, data, maxDimension);

            return new ShellThumbnailAsImage(path.Value);
        }
    }
}
