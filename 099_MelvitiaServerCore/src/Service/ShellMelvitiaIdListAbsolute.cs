/*
 * Reads an absolute shell item ID list whose last item is one of this program's items, and keeps
 * the parsed last item, its MelvitiaId and that id's normalized path. Create returns null when
 * ShellMelvitiaItemId rejects the last item, while the public constructor throws. RelativePath and
 * NamespaceRootIdList walk up the list by stripping the last item and retrying Create. Every
 * ancestor that still parses counts toward the path, and the first one that does not parse marks
 * the namespace root.
 */
using System;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Server.Core.Service.ShellIntegration;

namespace Melvitia.Server.Core.Service
{
    /// <summary>
    /// Wraps an absolute pidl whose last item is one of these items and caches its MelvitiaId and
    /// relative path.
    /// </summary>
    internal sealed class ShellMelvitiaIdListAbsolute
    {
        private readonly ShellItemIdListAbsolute _itemIdList;
        private readonly ShellMelvitiaItemId _lastId;
        private readonly MelvitiaId _melvitiaId;
        private readonly RelativePath _relativePath;

        private ShellMelvitiaIdListAbsolute(ShellItemIdListAbsolute itemIdList, ShellMelvitiaItemId lastId)
        {
            if (itemIdList == null) 
            {
                throw new ArgumentNullException(nameof(itemIdList));
            }

            if (lastId == null)
            {
                throw new ArgumentNullException(nameof(itemIdList));
            }

            _itemIdList = itemIdList;
            _lastId = lastId;
            // The MelvitiaId comes from the last item, which decoded it from its id string;
            // _relativePath keeps that id's path so RelativePath can check the path built from
            // names against it.
            _melvitiaId = LastId.MelvitiaId;
            if (_melvitiaId == null)
            {
                throw new ArgumentOutOfRangeException(nameof(lastId));
            }
            _relativePath = new RelativePath(MelvitiaId.RelativePath);
        }

        /// <summary>
        /// The chained call runs before this body, so a last item that ShellMelvitiaItemId.Create
        /// rejects arrives at the private constructor as null and throws ArgumentNullException
        /// there.
        /// </summary>
        public ShellMelvitiaIdListAbsolute(ShellItemIdListAbsolute itemIdList) : this(itemIdList, ShellMelvitiaItemId.Create(itemIdList.LastId))
        {
            Check.IsNotNull(itemIdList, nameof(itemIdList));

        }

        public static ShellMelvitiaIdListAbsolute Create(ShellItemIdListAbsolute itemIdList)
        {
            return CreateAllowingEmptyGuid(itemIdList);
        }

        internal static ShellMelvitiaIdListAbsolute CreateAllowingEmptyGuid(ShellItemIdListAbsolute itemIdList, bool allowEmptyGuid = false)
        {
            if (itemIdList == null)
            {
                throw new ArgumentNullException(nameof(itemIdList));
            }

            // Taking LastId throws on an empty list; otherwise a rejected last item gives null
            // instead of an exception.
            var lastId = ShellMelvitiaItemId.CreateAllowingEmptyGuid(itemIdList.LastId, allowEmptyGuid);
            return lastId != null ? new ShellMelvitiaIdListAbsolute(itemIdList, lastId) : null;
        }

        public static bool IsValid(ShellItemIdListAbsolute itemIdList)
        {
            if (itemIdList == null)
            {
                throw new ArgumentNullException(nameof(itemIdList));
            }
            // Any exception thrown while parsing a malformed item propagates instead of producing
            // false.
            return Create(itemIdList) != null;
        }

        public ShellMelvitiaItemId LastId => _lastId;

        public MelvitiaId MelvitiaId => _melvitiaId;

        private static RelativePath BuildRelativePath(ShellMelvitiaIdListAbsolute melvitiaPidl, string relativePath)
        {
            // Names are prepended from the last item upward: for [X, A, B], where A and B are such
            // items, the path grows from "" to "B" to A joined with B, and stops at X because
            // Create returns null for it.
            relativePath = System.IO.Path.Combine(melvitiaPidl.LastId.Name, relativePath);
            var melvitiaIdListParent = Create(melvitiaPidl._itemIdList.RemoveLastId());
            return melvitiaIdListParent != null ? BuildRelativePath(melvitiaIdListParent, relativePath) : new RelativePath(relativePath);
        }

        public RelativePath RelativePath
        {
            get
            {
                var builtRelativePath = BuildRelativePath(this, string.Empty);
                // The path built from the shell item names must agree with the path stored in the
                // MelvitiaId; a mismatch throws instead of returning either path.
                if (!_relativePath.Equals(builtRelativePath))
                {
                    throw new InvalidOperationException($"_relativePath does not match builtRelativePath\n_relativePath: '{_relativePath.Value}'\nbuiltRelativePath: '{builtRelativePath.Value}'");
                }
                return _relativePath;
            }
        }

        public ShellItemIdListAbsolute NamespaceRootIdList => FindNamespaceRoot(this);

        private static ShellItemIdListAbsolute FindNamespaceRoot(ShellMelvitiaIdListAbsolute pidl)
        {
            // Strips items while the shortened list still ends in such an item; for [X, A, B] the
            // result is [X].
            var parent = pidl._itemIdList.RemoveLastId();
            var melvitiaParent = Create(parent);
            return melvitiaParent != null ? FindNamespaceRoot(melvitiaParent) : parent;
        }
    }
}
