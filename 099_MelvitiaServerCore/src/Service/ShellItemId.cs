/*
 * Wraps one item of a shell item ID list as a view over an existing byte array, without copying
 * the array. The constructor checks that the item's own 2-byte size prefix matches the segment
 * length. Create parses a whole list and requires it to hold exactly one item. Equality, hashing
 * and ToString all work on the byte contents.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melvitia.Server.Core.Service
{
    /// <summary>
    /// Equality and GetHashCode both use the bytes themselves, so equal items taken from different
    /// arrays hash the same.
    /// </summary>
    internal sealed class ShellItemId : IEquatable<ShellItemId>
    {
        private readonly ArraySegment<byte> _bytes;

        internal ShellItemId(byte[] bytes, int offset, int count)
        {
            if (bytes == null)
            {
                throw new ArgumentNullException(nameof(bytes));
            }
            if (bytes.Length < 2)
            {
                throw new ArgumentOutOfRangeException(nameof(bytes));
            }
            _bytes = new ArraySegment<byte>(bytes, offset, count);
            // The first two bytes of the segment are read in the machine's byte order as the item
            // size; a 20-byte segment must start with bytes that decode to 20, or
            // ArgumentOutOfRangeException is thrown.
            int structSize = BitConverter.ToInt16(Bytes.ToArray(), 0);
            if (structSize != Count)
            {
                throw new ArgumentOutOfRangeException(nameof(bytes));
            }
            if (Bytes.Count != structSize)
            {
                // someone is using the item id as something other than a pidl so validate that it is the proper length
                throw new ArgumentOutOfRangeException(nameof(bytes));
            }
        }

        public static ShellItemId Create(byte[] bytes)
        {
            var idListAbsolute = new ShellItemIdListAbsolute(bytes);
            // A list that is only the terminator (Count 0), or one that holds several items, is
            // rejected, so LastId is the single item.
            if (idListAbsolute.Count != 1)
            {
                throw new ArgumentOutOfRangeException(nameof(bytes));
            }
            return idListAbsolute.LastId;
        }

        public int Count => _bytes.Count;

        public IList<byte> Bytes => _bytes;

        public void CopyTo(byte[] array, int index)
        {
            Bytes.CopyTo(array, index);
        }

        public bool Equals(ShellItemId other)
        {
            return other != null && Bytes.SequenceEqual(other.Bytes);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ShellItemId);
        }

        public static bool operator ==(ShellItemId lhs, ShellItemId rhs)
        {
            if ((object)lhs == (object)rhs)
            {
                return true;
            }
            if ((object)lhs == null || (object)rhs == null)
            {
                return false;
            }
            return rhs.Equals(lhs);
        }

        public static bool operator !=(ShellItemId lhs, ShellItemId rhs)
        {
            return !(lhs == rhs);
        }

        public override int GetHashCode()
        {
            int hash = 17;
            // The hash starts at 17 and folds in each byte as hash*31+b, with overflow allowed;
            // for bytes {2,0} it gives (17*31+2)*31+0 = 16399.
            foreach (byte b in Bytes)
            {
                hash = unchecked(hash * 31 + b);
            }
            return hash;
        }

        public override string ToString()
        {
            var strings = Bytes.Select(a => a.ToString(System.Globalization.CultureInfo.CurrentCulture));
            return "{" + string.Join(",", strings.ToArray()) + "}";
        }
    }
}
