/*
 * Thumbnail that saves a given icon as a .ico file under a per-user cache folder. It reports that
 * file as its icon location, always with index 0.
 */
using System;
using System.Drawing;
using System.IO;
using callback.ShellBoost.Core.WindowsShell;
using callback.ShellBoost.Core.Utilities;

namespace callback.ShellBoost.Core
{
    public class IconShellThumbnail : ShellThumbnail
    {
        private readonly string _iconLocation;

        public IconShellThumbnail(Icon icon, string cacheKey, bool refreshCache)
        {
            if (icon == null)
                throw new ArgumentNullException(nameof(icon));
            if (cacheKey == null)
                throw new ArgumentNullException(nameof(cacheKey));

            // The file name comes from Conversions.ComputeGuidHash applied to the cache key, under
            // a Cache subfolder.
            _iconLocation = Path.Combine(LocalAppPath, "Cache", Conversions.ComputeGuidHash(cacheKey) + ".ico");

            IOUtilities.FileCreateDirectory(_iconLocation, true);

            // An existing cached file is kept unless refreshCache is true. Otherwise the icon is
            // written, truncating any old file, while other readers may still open it.
            if (!IOUtilities.FileExists(IconLocation) || refreshCache)
            {
                using (var fileStream = new FileStream(IconLocation, FileMode.Create, FileAccess.Write, FileShare.Read))
                {
                    icon.Save(fileStream);
                }
            }
        }

        public override string IconLocation => _iconLocation;

        public override int IconIndex => 0;

        public static string LocalAppPath => Path.Combine(Environment.GetFolderPath(
            Environment.SpecialFolder.LocalApplicationData), "OBSARIO Shell");

    }
}
