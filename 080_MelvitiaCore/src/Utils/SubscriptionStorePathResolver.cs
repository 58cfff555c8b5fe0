using System;
using System.IO;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.FileSystem.Common.Contracts;
using Directory = System.IO.Directory;

namespace Melvitia.Core.Utils
{
    /// <summary>
    /// Encapsulates internal knowledge of directory structure to generate a path given a store's subfolder and a unique key.
    /// </summary>
    internal static class SubscriptionStorePathResolver
    {
        /// <summary>
        /// Gets the path for a subscription store.
        /// </summary>
        public static FilePath GetStorePath(string parentFolder, string driveType, string storeKey, string extension)
        {
            // Whitespace keys are rejected, so the file name never comes from an empty key.
            Check.IsNotNullOrWhitespace(storeKey, nameof(storeKey));
            // Base64 lets arbitrary key text become a file name, though the Base64 alphabet can
            // include '/', which puts the store in a folder below the drive-type folder.
            var base64Key = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(storeKey));
            var path = Path.Combine(parentFolder, driveType);
            var storePath = Path.Combine(path, base64Key + extension);
            // Creates the folder that holds the store on every call, including one that a '/' in
            // the key adds, so stores already kept there keep their paths. It has no effect when
            // the folder already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(storePath));
            // The result is parentFolder/driveType/<base64 key><extension>, one file for each key.
            return new FilePath(storePath);
        }

        /// <summary>
        /// Gets the path for a subscription store.
        /// </summary>
        public static FilePath GetStorePath(string parentFolder, string driveType, FileSystemId subscriptionFolderId,
            string extension)
        {
            // The store name comes from the folder's unique id, so renaming the folder does not
            // move its store.
            return GetStorePath(parentFolder, driveType, subscriptionFolderId.UniqueId.Value, extension);
        }
    }
}
