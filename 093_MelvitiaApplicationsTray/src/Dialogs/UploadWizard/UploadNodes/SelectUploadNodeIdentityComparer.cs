using System.Collections.Generic;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard.UploadNodes
{
    internal sealed class SelectUploadNodeIdentityComparer : IEqualityComparer<ISelectUploadNode>
    {
        /// <summary>
        /// Two nodes match only if path, checked state and reference status all agree, so a change
        /// in check state or status makes them differ.
        /// </summary>
        public bool Equals(ISelectUploadNode x, ISelectUploadNode y) =>
            x.OriginPath.Equals(y.OriginPath) &&
            x.IsChecked == y.IsChecked &&
            x.Status == y.Status;

        /// <summary>
        /// Hashes the origin path, checked state and status that Equals compares.
        /// </summary>
        public int GetHashCode(ISelectUploadNode obj) => (obj.OriginPath, obj.IsChecked, obj.Status).GetHashCode();
    }
}
