using System;
using System.IO;
using callback.ShellBoost.Core.WindowsShell;

namespace callback.ShellBoost.Core
{
    /// <summary>
    /// Represents the thumbnail of an item.
    /// </summary>
    /// <remarks>
    /// Extending this class allows you to provide custom thumbnails to your virtual shell items.
    /// </remarks>
    /// <seealso cref="ShellItem.Thumbnail"/>
    public class ShellThumbnail
    {
        /// <summary>
        /// Provides the icon of closed folders.
        /// </summary>
        public static readonly ShellThumbnail Folder = new ShellThumbnail { IconLocation = "shell32.dll", IconIndex = 4 };

        /// <summary>
        /// UseImageAsIcon defaults to true, so GetImageAsIcon uses ImageLocation unless it is
        /// turned off.
        /// </summary>
        public ShellThumbnail()
        {
            UseImageAsIcon = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ShellThumbnail"/> class using a specified image.
        /// </summary>
        /// <param name="imageLocation">
        /// The location of the image.
        /// The location can be set to any path or resource recognized by <see cref="SHCreateItemFromParsingName"/>.
        /// </param>
        public ShellThumbnail(string imageLocation) : this()
        {
            if (imageLocation == null)
                throw new ArgumentNullException(nameof(imageLocation));

            ImageLocation = NormalizePath(imageLocation);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ShellThumbnail"/> class using a specified image and icon.
        /// </summary>
        /// <param name="imageLocation"> 
        /// The location of the image.
        /// The location can be set to any path or resource recognized by <see cref="SHCreateItemFromParsingName"/>.
        /// </param>
        /// <param name="iconLocation">
        /// The icon location.
        /// </param>
        /// <param name="iconIndex">
        /// The icon index.
        /// </param>
        public ShellThumbnail(string imageLocation, string iconLocation, int iconIndex)
            : this(iconLocation, iconIndex)
        {
            // The chained constructor runs first, so iconLocation is validated and set before
            // imageLocation is checked.
            if (imageLocation == null)
                throw new ArgumentNullException(nameof(imageLocation));

            ImageLocation = NormalizePath(imageLocation);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ShellThumbnail"/> class using a specified icon.
        /// </summary>
        /// <param name="iconLocation">
        /// The icon location.
        /// </param>
        /// <param name="iconIndex">
        /// The icon index.
        /// </param>
        public ShellThumbnail(string iconLocation, int iconIndex)
            : this()
        {
            if (iconLocation == null)
                throw new ArgumentNullException(nameof(iconLocation));

            IconLocation = NormalizePath(iconLocation);
            IconIndex = iconIndex;
        }

        /// <summary>
        /// Blank, rooted and %-containing paths come back unchanged, and variables are not expanded
        /// here. Other relative paths are resolved against the host process's executable folder:
        /// "icons\a.ico" with the exe in C:\App gives C:\App\icons\a.ico.
        /// </summary>
        private static string NormalizePath(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
                return path;

            if (Path.IsPathRooted(path))
                return path;

            if (path.IndexOf("%") >= 0) // Contains a variable path
                return path;

            // This is the main module of the current process, not the folder of this assembly.
            var shellBoostPath = Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);
            return Path.Combine(shellBoostPath, path);
        }

        /// <summary>
        /// Gets or sets the full path of the image located used as a thumbnail.
        /// </summary>
        /// <remarks>
        /// This path can be set to any path or resource recognized by <see cref="SHCreateItemFromParsingName"/>.
        /// </remarks>
        /// <seealso cref="ShellItem.Thumbnail"/>
        public virtual string ImageLocation { get; set; }

        /// <summary>
        /// Gets or sets the flags from the IEIFLAGS enumeration that controls the, extraction, 
        /// scaling and gradient of the thumbnail.
        /// </summary>
        public virtual IEIFLAG ImageOptions { get; set; }

        /// <summary>
        /// Gets or sets the full path of the file containing the icon at <see cref="IconIndex"/>.
        /// </summary>
        /// <remarks>
        /// You can set the IconLocation property to any path recognized by <see cref="ExtractIconEx"/>.
        /// The icon index may be any value recognized by that function.
        /// </remarks>
        public virtual string IconLocation { get; set; }

        /// <summary>
        /// Gets or sets the index of the icon in the file located at <see cref="IconLocation"/>.
        /// </summary>
        public virtual int IconIndex { get; set; }

        /// <summary>
        /// Gets or sets a value indicated whether <see cref="ImageLocation"/> is used to set the icon.
        /// </summary>
        public virtual bool UseImageAsIcon { get; set; }

        /// <summary>
        /// Gets or sets the GILOUT flags to use when the icon is extracted.
        /// </summary>
        public virtual GILOUT IconOptions { get; set; }

        /// <summary>
        /// Returns null when IconLocation is null. inOptions is not used here, but overrides
        /// receive it.
        /// </summary>
        public virtual ShellThumbnailAsIcon GetAsIcon(GILIN inOptions)
        {
            if (IconLocation == null)
                return null;

            return new ShellThumbnailAsIcon(IconLocation) { Index = IconIndex, Options = IconOptions };
        }

        public virtual ShellThumbnailAsIcon GetImageAsIcon(GILIN inOptions)
        {
            if (!UseImageAsIcon)
                return null;

            // Always asks for 32x32. Only the image location is carried over, not the icon index
            // or options.
            var image = GetAsImage(32, 32);
            if (image == null)
                return null;

            return new ShellThumbnailAsIcon(image.Location);
        }

        public virtual ShellThumbnailAsImage GetAsImage(int width, int height)
        {
            if (ImageLocation == null)
                return null;

            // width and height are not used here, but overrides receive them.
            return new ShellThumbnailAsImage(ImageLocation) { Options = ImageOptions };
        }
    }

    /// <summary>
    /// Location is required and cannot be null.
    /// </summary>
    public class ShellThumbnailAsIcon : IconLocation
    {
        public ShellThumbnailAsIcon(string location)
        {
            if (location == null)
                throw new ArgumentNullException(nameof(location));

            Location = location;
        }

        public override string ToString()
        {
            return Location;
        }
    }

    public class ShellThumbnailAsImage
    {
        /// <summary>
        /// Location is required and cannot be null. It is fixed once constructed, while Options
        /// stays settable.
        /// </summary>
        public ShellThumbnailAsImage(string location)
        {
            if (location == null)
                throw new ArgumentNullException(nameof(location));

            Location = location;
        }

        public virtual string Location { get; }
        public virtual IEIFLAG Options { get; set; }

        public override string ToString()
        {
            return Location;
        }
    }
}
