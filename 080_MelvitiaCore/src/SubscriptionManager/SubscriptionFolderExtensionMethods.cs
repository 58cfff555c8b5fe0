/*
 * Produces a renamed copy of a subscription folder that keeps every other value.
 */
namespace Melvitia.Core.SubscriptionManager
{
    using Autodesk.Common.IO;
    using Melvitia.Common.Contracts.FileSystem.Common;

    internal static class SubscriptionFolderExtensionMethods
    {
        public static ISubscriptionFolder ChangeName(this ISubscriptionFolder folder, FileSystemName newName)
        {
            // DisplayName is rebuilt from the new name by casting it to RelativePath and then to
            // string.
            return new SubscriptionFolder(
                folder.DriveType, folder.Id, newName, (string)(RelativePath)newName, folder.IsSubscriptionFolder, folder.ParentId, folder.Properties);
        }
    }
}
