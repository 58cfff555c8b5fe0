/*
 * Wraps a file-or-folder result in a local type, built from a rename response or from the client's
 * own EntityVariant, copying its VersionedFile and Folder.
 */
namespace Melvitia.Connector.Forge.Common
{
    using Autodesk.WipDm.Client.Entities;

    public class EntityVariant
    {
        public EntityVariant(RenameEntityResponse response)
        {
            VersionedFile = response.VersionedFile;
            Folder = response.Folder;
        }

        /// <summary>
        /// The global-qualified name is needed because this class has the same simple name.
        /// </summary>
        public EntityVariant(global::Autodesk.WipDm.Client.Entities.EntityVariant source)
        {
            VersionedFile = source.VersionedFile;
            Folder = source.Folder;
        }

        public VersionAndLineage VersionedFile { get; }

        public Folder Folder { get; }
    }
}
