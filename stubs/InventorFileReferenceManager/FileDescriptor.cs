// Stand-in for the Inventor file reference manager's descriptor of one referenced file.
namespace InventorFileReferenceManager
{
    public sealed class FileDescriptor
    {
        public bool m_IsForeignReference;
        public string m_FullFileName;
        public string m_ResolvedFullFileName;
        public string m_LibraryName;
        public string m_LastSavedLocation;
        public int m_FileID;
        public bool m_IsCloudFile;
        public string m_PermanentDriveId;
    }
}
