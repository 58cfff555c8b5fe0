/*
 * Parses a shell item ID list into ShellItemId objects and rebuilds bytes or unmanaged memory from
 * them. The list is a run of items, each starting with a 2-byte size, and it ends with a zero
 * size. Append, Combine and RemoveLastId never modify this list. Each one builds new bytes and
 * reparses them into a new list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;

namespace Melvitia.Server.Core.Service
{
    internal sealed class ShellItemIdList : IEnumerable<ShellItemId>
    {
        private readonly List<ShellItemId> _list = new List<ShellItemId>();

        public ShellItemIdList(byte[] pidlBytes)
        {
            if (pidlBytes == null)
            {
                throw new ArgumentNullException(nameof(pidlBytes));                
            }
            // Two bytes (the terminator alone) is the smallest accepted input; smaller arrays are
            // rejected before any item is read.
            if (pidlBytes.Length < 2)
            {
                throw new ArgumentOutOfRangeException(nameof(pidlBytes));
            }
            int offset = 0;
            int length;
            do
            {
                // Each pass reads a size at offset and advances by it; for bytes {4,0,7,9,0,0} the
                // first item is the 4 bytes at 0, and the size read at 4 is 0, which ends the
                // loop.
                length = BitConverter.ToInt16(pidlBytes, offset);
                if (length != 0)
                {
                    Add(new ShellItemId(pidlBytes, offset, length));
                }
                offset += length;
            } while (length != 0);
        }

        public ShellItemIdList(IntPtr pidl) : this(ToArray(pidl))
        {
        }

        public ShellItemIdList(ShellItemIdList other) : this(other.Bytes.ToArray())
        {
        }

        private ShellItemIdList(IEnumerable<ShellItemId> itemIdList) : this(ToBytes(itemIdList).ToArray())
        {
        }

        private ShellItemIdList(ShellItemId item) : this(new[] { item })
        {
            // Reparsing the single item's bytes must yield exactly one item.
            if (Count != 1)
            {
                throw new InvalidOperationException();
            }
        }

        public static byte[] ToArray(IntPtr pidl)
        {
            if (pidl == IntPtr.Zero)
            {
                throw new ArgumentNullException(nameof(pidl));
            }
            // The sizes are summed up to and including the zero size, then 2 bytes are added for
            // the terminator; items of 10 and 6 bytes give 18 bytes to copy. pidl must point at a
            // well-formed list, because reading stops only at a zero size.
            int length = 0;
            int cb;
            do
            {
                cb = Marshal.ReadInt16(pidl, length);
                length += cb;
            } while (cb != 0);
            length += 2;
            byte[] bytes = new byte[length];
            Marshal.Copy(pidl, bytes, 0, bytes.Length);
            return bytes;
        }

        public void Add(ShellItemId item)
        {
            _list.Add(item);
        }

        public ShellItemIdList Append(ShellItemId item)
        {
            return Combine(new ShellItemIdList(item));
        }

        public ShellItemIdList Combine(ShellItemIdList other)
        {
            return new ShellItemIdList(this.Concat(other));
        }

        public ShellItemIdList RemoveLastId()
        {
            // On an empty list, Take(-1) yields nothing, so the result is again an empty list.
            return new ShellItemIdList(this.Take(Count - 1));
        }

        public IEnumerator<ShellItemId> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        public int Count => _list.Count;

        private static IEnumerable<byte> ToBytes(IEnumerable<ShellItemId> itemIdList)
        {
            // The last 2 bytes of a pidl are always 0
            return itemIdList.SelectMany(a => a.Bytes).Concat(new byte[2]);
        }

        public IEnumerable<byte> Bytes => ToBytes(this);

        public IntPtr Pidl
        {
            get
            {
                var pidlBytes = Bytes.ToArray();
                // The memory comes from the COM task allocator and passes to the caller, who must
                // free it with Marshal.FreeCoTaskMem; each read of this property allocates new
                // memory.
                var pidl = Marshal.AllocCoTaskMem(pidlBytes.Length);
                try
                {
                    Marshal.Copy(pidlBytes, 0, pidl, pidlBytes.Length);
                }
                catch
                {
                    Marshal.FreeCoTaskMem(pidl);
                    throw;
                }
                return pidl;
            }
        }

        public override string ToString()
        {
            // Shows only each item's size, for example {20,14}.
            var strings = this.Select(a => a.Count.ToString(CultureInfo.CurrentCulture));
            return "{" + string.Join(",", strings.ToArray()) + "}";
        }
    }
}
