/*
 * Links a remote file to a reference id and records whether the reference needs fixing. A null
 * referenceId throws ArgumentNullException, while item is stored without a check.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime;

using System;
namespace Melvitia.RemoteFileSystem.Common
{
    public sealed class ReferencedRemoteFile : Contracts.IReferencedRemoteFile
    {
        public ReferencedRemoteFile(Contracts.IRemoteFile item, string referenceId, bool needsFixing)
        {
            Item = item;
            ReferenceId = referenceId ?? throw new ArgumentNullException(nameof(referenceId));
            NeedsFixing = needsFixing;
        }

        public Contracts.IRemoteFile Item { get; }
        public string ReferenceId { get; }
        public bool NeedsFixing { get; }
    }
}
