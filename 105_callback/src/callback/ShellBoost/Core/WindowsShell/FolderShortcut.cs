namespace callback.ShellBoost.Core.WindowsShell
{
    using System;
    using System.IO;
    using Utilities;
    using ShellN;
    
    /// <summary>Represents a shortcut to a virtual folder.</summary>
    public class FolderShortcut : Link
    {
        /// <summary>Initializes a new instance of the <see cref="FolderShortcut"/> class.</summary>
        /// <param name="nativeObject">The native object the shortcut should use (null is allowed).</param>
        public FolderShortcut(object nativeObject = null) : base(nativeObject ?? new ShellUtilities.FolderShortcut())
        {
        }

        /// <summary>Removes a folder shortcut from the given path, if it exists there.</summary>
        /// <param name="path">The path.</param>
        /// <param name="throwOnError">
        /// <see langword="true"/> to throw an exception when errors occur, or
        /// <see langword="false"/> to return the error code.</param>
        public static int Remove(string path, bool throwOnError = true)
        {
            // Custom folder settings are removed first; on a nonzero result the method stops
            // before touching target.lnk, so a failed removal leaves the link file in place.
            var result = ShellFolderCustomSettings.Remove(path, throwOnError);
            if (result != 0)
                return result;
            // The link file is deleted only after settings removal succeeded; this call's outcome
            // is not checked, so the method reports 0 either way.
            IOUtilities.FileDelete(Path.Combine(path, "target.lnk"), true, false);
            return 0;
        }

        /// <summary>Loads a folder shortcut from the given path, or <see langword="null"/>.</summary>
        /// <param name="path">The path.</param>
        /// <param name="throwOnError">
        /// <see langword="true"/> to throw an exception when errors occur, or
        /// <see langword="false"/> to return the error code.</param>
        public static FolderShortcut Load(string path, bool throwOnError = true)
        {
            if (path == null)
                throw new ArgumentNullException(nameof(path));
            // A fresh native folder shortcut object is created for each load and is only wrapped
            // once Load succeeds.
            var persistFile = (IPersistFile)new ShellUtilities.FolderShortcut();
            // With throwOnError false a failing HRESULT comes back as the result; any nonzero
            // value then makes the method return null.
            var result = persistFile.Load(path, STGM.STGM_DIRECT).ThrowOnError(throwOnError);
            if (result != 0)
                return null;
            // The same COM object that loaded the file is cast to IShellLinkW, so the wrapper sees
            // the loaded state rather than a new instance.
            var nativeObject = (IShellLinkW)persistFile;
            return new FolderShortcut(nativeObject);
        }
    }
}
