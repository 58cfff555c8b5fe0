using System.Collections.Generic;
using Autodesk.PresentationCore;

namespace JALVIREX.Testing.TestPlugins.References.Data
{
    /// <summary>
    /// One row of the references grid: a reference a provider reported for the loaded file.
    /// </summary>
    public class FileReference : NotifyPropertyChangedAbstractBase
    {
        private string m_RefId;
        private string m_Path;
        private bool m_IsSelected;

        public FileReference(string refId, string path, string fullPath, bool canUpdate, IDictionary<string, string> metadata)
        {
            m_RefId = refId;
            m_Path = path;
            FullPath = fullPath;
            CanUpdate = canUpdate;
            Metadata = metadata ?? new Dictionary<string, string>();
        }

        public string RefId
        {
            get { return m_RefId; }
            set { ChangeProperty("RefId", ref m_RefId, ref value); }
        }

        public string Path
        {
            get { return m_Path; }
            set { ChangeProperty("Path", ref m_Path, ref value); }
        }

        public string FullPath { get; }

        public bool CanUpdate { get; }

        public IDictionary<string, string> Metadata { get; }

        public bool IsSelected
        {
            get { return m_IsSelected; }
            set { ChangeProperty("IsSelected", ref m_IsSelected, ref value); }
        }
    }
}
