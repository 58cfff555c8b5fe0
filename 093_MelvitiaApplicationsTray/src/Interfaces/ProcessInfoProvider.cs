using Autodesk.Common.Windows.Security;

namespace Melvitia.Applications.Tray.Interfaces
{
    /// <summary>
    /// This class provides the official implementation of the <see cref="IProcessInfoProvider"/> interface.
    /// </summary>
    internal sealed class ProcessInfoProvider : IProcessInfoProvider
    {
        #region IProcessInfoProvider Implementation

        /// <summary>
        /// True when the current process runs elevated under UAC; the check is made on every read,
        /// not cached.
        /// </summary>
        public bool IsExecutingProcessElevated => Uac.IsProcessElevated();

        #endregion
    }
}
