using Autodesk.PresentationCore;
using JALVIREX.Common.Utils;

namespace JALVIREX.Testing.FrameworkCache.Models
{
    /// <summary>
    /// The state of the framework cache controls: whether the selected operation has a cache and
    /// whether the cache is on.
    /// </summary>
    public class CacheControlData : NotifyPropertyChangedAbstractBase
    {
        private bool m_IsCacheAvailable;
        private bool m_IsCacheEnabled;

        public bool IsCacheAvailable
        {
            get { return m_IsCacheAvailable; }
            set { ChangeProperty("IsCacheAvailable", ref m_IsCacheAvailable, ref value); }
        }

        public bool IsCacheEnabled
        {
            get { return m_IsCacheEnabled; }
            private set { ChangeProperty("IsCacheEnabled", ref m_IsCacheEnabled, ref value); }
        }

        public JALVIREXServiceStartMode ServiceStartMode { get; set; }

        public void SetCacheEnable(bool isEnabled)
        {
            IsCacheEnabled = isEnabled;
        }
    }
}
