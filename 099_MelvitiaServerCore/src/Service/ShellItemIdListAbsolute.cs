/*
 * Wraps a ShellItemIdList treated as an absolute list and forwards its operations; Append and
 * RemoveLastId return new wrappers instead of changing the wrapped list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melvitia.Server.Core.Service
{
    internal sealed class ShellItemIdListAbsolute
    {
        private readonly ShellItemIdList _idList;

        public ShellItemIdListAbsolute(ShellItemIdList idList)
        {
            if (idList == null)
            {
                throw new ArgumentNullException(nameof(idList));
            }
            _idList = idList;
        }
        /// <summary>
        /// The pidl is copied into a managed array before parsing, so the caller still owns and
        /// frees the native memory.
        /// </summary>
        internal ShellItemIdListAbsolute(IntPtr pidl) : this(new ShellItemIdList(pidl))
        {
        }

        public ShellItemIdListAbsolute(byte[] bytes) : this(new ShellItemIdList(bytes))
        {
            if (bytes == null)
            {
                throw new ArgumentNullException(nameof(bytes));
            }
        }

        public ShellItemIdListAbsolute Append(ShellItemId item)
        {
            return new ShellItemIdListAbsolute(_idList.Append(item));
        }

        /// <summary>
        /// Enumerable.Last throws InvalidOperationException when the list has no items, for example
        /// one parsed from the terminator alone.
        /// </summary>
        public ShellItemId LastId => _idList.Last();

        public ShellItemIdListAbsolute RemoveLastId()
        {
            return new ShellItemIdListAbsolute(_idList.RemoveLastId());
        }

        public IEnumerable<byte> Bytes => _idList.Bytes;

        public int Count => _idList.Count;

        public override string ToString()
        {
            return _idList.ToString();
        }
    }
}
