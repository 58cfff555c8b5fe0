using System;
using System.Collections.Generic;
using Melvitia.Applications.Tray.Dialogs.UploadWizard.UploadNodes;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    /// <summary>
    /// Custom comparer needed to order the binding collection in the upload wizard. Nodes are compared by their
    /// key value.
    /// </summary>
    internal sealed class ReviewNodeComparer : IEqualityComparer<IUploadNode>
    {
        /// <summary>
        /// Nodes are equal when they are the same reference or their keys match exactly, compared
        /// with the invariant culture.
        /// </summary>
        public bool Equals(IUploadNode? x, IUploadNode? y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            // After the reference check, x and y are assumed non-null; a node with a null key
            // equals only itself.
            if (x!.KeyValue is null || y!.KeyValue is null)
            {
                return false;
            }

            return x.KeyValue.Equals(y.KeyValue, StringComparison.InvariantCulture);
        }

        public int GetHashCode(IUploadNode obj)
        {
            // Hashes the key with the string's default hash, so keys must be non-null here.
            return obj.KeyValue.GetHashCode();
        }
    }
}
