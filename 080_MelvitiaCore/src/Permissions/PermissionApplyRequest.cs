using System;
using System.Collections.Generic;

namespace Melvitia.Core.Permissions
{
    /// <summary>
    /// Describes a single inbound trigger for applying permissions, naming which mode the pass
    /// should take together with the changed folder ids it applies to.
    /// </summary>
    internal sealed class PermissionApplyRequest
    {
        /// <summary>
        /// Shared instance for a full pass; its folder set is always empty because a full pass does
        /// not need one.
        /// </summary>
        static public readonly PermissionApplyRequest FullSubscription
            = new PermissionApplyRequest(PermissionApplyMode.FullSubscription, System.Array.Empty<string>());

        private PermissionApplyRequest(PermissionApplyMode mode, IReadOnlyCollection<string> changedFolderIds)
        {
            Mode = mode;
            ChangedFolderIds = changedFolderIds;
        }

        /// <summary>
        /// A pass over the subtrees of the given changed folders.
        /// </summary>
        static public PermissionApplyRequest AffectedSubtrees(IReadOnlyCollection<string> changedFolderIds)
            => new PermissionApplyRequest(PermissionApplyMode.AffectedSubtrees, new HashSet<string>(changedFolderIds, StringComparer.Ordinal));

        public PermissionApplyMode Mode { get; }

        public IReadOnlyCollection<string> ChangedFolderIds { get; }

        /// <summary>
        /// Accumulates additional changed folders observed while a pass for this trigger was still
        /// pending. Returns this request when it is already a full pass, otherwise a new request
        /// covering the union of both folder sets.
        /// </summary>
        internal PermissionApplyRequest MergeWith(IReadOnlyCollection<string> incomingFolderIds)
        {
            // A pending full pass already covers everything an incoming structural change could affect
            if (Mode == PermissionApplyMode.FullSubscription)
            {
                return this;
            }

            // A new ordinal set is built so the existing request is not changed; incoming
            // duplicates collapse, and empty input gives a copy with the same folders.
            var union = new HashSet<string>(ChangedFolderIds, StringComparer.Ordinal);
            union.UnionWith(incomingFolderIds);
            return new PermissionApplyRequest(PermissionApplyMode.AffectedSubtrees, union);
        }
    }
}
