using System;
using System.Linq;
using System.IO;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using Microsoft.Win32;
using callback.ShellBoost.Core.Ipc;
using callback.ShellBoost.Core.Utilities;
using callback.ShellBoost.Core.WindowsShell;

namespace callback.ShellBoost.Core
{
    /// <summary>
    /// Represents a <see cref="IEnumerable{ShellItemId}"/> where each <see cref="ShellItemId"/> is a single item
    /// within the folder hierarchy.
    /// 
    /// To be used with WindowsShell API doing PIDL magic, see https://msdn.microsoft.com/en-us/library/windows/desktop/cc144086.aspx
    /// </summary>
    public class ShellItemIdList : IReadOnlyList<ShellItemId>, IEquatable<ShellItemIdList>, IWithIdList
    {
        // Stores the list in "wire" format, we modify when adding or manipulate the list
        private readonly List<ShellItemId> _list = new List<ShellItemId>();

        public ShellItemIdList()
            : this((IEnumerable<ShellItemId>)null)
        {
        }

        /// <summary>
        /// Parses data of an itemIdList; it stops at the first Terminator encountered or the end of data.
        /// </summary>
        /// <param name="data">The itemIdList data</param>
        public ShellItemIdList(byte[] data)
            : this(data, 0)
        {
        }

        /// <summary>
        /// Parses data of an itemIdList; it stops at the first Terminator encountered or the end of data.
        /// </summary>
        /// <param name="data">The itemIdList data</param>
        /// <param name="offset">The start offset within data to parse this itemIdList</param>
        public ShellItemIdList(byte[] data, int offset)
            : this()
        {
            // Null or empty data gives a list holding only the terminator.
            if (data == null || data.Length == 0)
                return; // Desktop ?

            while (true)
            {
                // Each id starts with its own little-endian size. A zero size is the terminator
                // and ends parsing, and the terminator already added by this() is kept.
                ushort length = BitConverter.ToUInt16(data, offset);
                if (length == 0)
                    break;

                var subdata = new byte[length];
                Array.Copy(data, offset, subdata, 0, length);

                // Inserting straight into _list without ClearCache is correct only because no
                // cached value has been read yet during construction.
                ShellItemId id = new ShellItemId(subdata);

                // Add, insert before terminator
                _list.Insert(IdCount, id);

                offset += length;

                // Otherwise more to read
            }
        }

        public ShellItemIdList(params ShellItemId[] ids)
            : this((IEnumerable<ShellItemId>)ids)
        {
        }

        /// <summary>
        /// Every constructor and Add keep this rule: the last entry of _list is a terminator, and
        /// ids are inserted at IdCount, just before it. A null or empty sequence gives a list
        /// holding only the terminator.
        /// </summary>
        public ShellItemIdList(IEnumerable<ShellItemId> ids)
        {   
            // ClearCache only creates Lazy wrappers, so calling it before _list is filled is fine;
            // the values are computed on first read.
            ClearCache();

            if (ids != null)
            {
                _list.AddRange(ids);
            }

            // Non empty and doesn't contain a terminator ?
            if (_list.Count == 0 || !_list[_list.Count - 1].IsTerminator)
            {
                _list.Add(ShellItemId.Terminator);
            }
        }

        public ShellItemIdList(ShellItemIdList parent, ShellItemId id)
        {
            if (parent == null)
                throw new ArgumentNullException("parent");

            if (id == null)
                throw new ArgumentNullException("id");

            ClearCache();

            // The parent's terminator is copied too, so the new id goes in before it. The copy
            // leaves the parent unchanged.
            _list = parent._list.ToList();

            // Add, insert before terminator
            _list.Insert(IdCount, id);
        }

        /// <summary>
        /// Parses to list of itemIdList in an array of bytes. Items are separated by ShellItemId.Terminator.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1806:DoNotIgnoreMethodResults", Justification = "Alloc&oneFree")]
        internal static IEnumerable<ShellItemIdList> FromPointerList(byte[] bytes)
        {
            // The buffer holds records made of a 4-byte Int32 size followed by that many PIDL
            // bytes. Parsing stops at a zero size, at a size that does not fit the remaining
            // bytes, or at the exact end of the buffer.
            if (bytes == null || bytes.Length <= 4) // At least terminator + sizeof(WORD)
                yield break;

            // Since this is an iterator, the array stays pinned across yields until enumeration
            // finishes or the enumerator is disposed, which is when the finally block runs.
            var handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);

            try
            {
                var ptr = handle.AddrOfPinnedObject();

                IntPtr cur = ptr;
                while (true)
                {
                    long remaining = bytes.Length - (cur.ToInt64() - ptr.ToInt64());
                    if (remaining < sizeof(int))
                        break;

                    var size = Marshal.ReadInt32(cur);
                    if (size == 0)
                        break;

                    if (size < 0 || size > remaining - sizeof(int))
                        break;

                    cur += sizeof(int);

                    // freePidl stays false because these bytes belong to the pinned managed array,
                    // not to CoTaskMem. A record holding only a terminator gives null and is
                    // skipped.
                    var idl = ShellItemIdList.FromPointer(cur, size, false);
                    if (idl != null)
                        yield return idl;

                    cur += size;

                    long read = cur.ToInt64() - ptr.ToInt64();
                    if (read == bytes.Length)
                        break;
                }
            }
            finally
            {
                handle.Free();
            }
        }

        public static ShellItemIdList FromFileSystem(ShellItemIdList prefix, string fullPath, FileAttributes attributes)
        {
            // The prefix is cloned, then one id is added per path segment. Only the last segment
            // gets the given attributes; every earlier one is marked as a directory.
            var idl = new ShellItemIdList(prefix);

            if (fullPath != null)
            {
                var fps = new PathSegmentList(fullPath);
                for (int i = 0; i < fps.Segments.Count; i++)
                {
                    string segment = fps.Segments[i];
                    ShellItemId sid;
                    if (i == fps.Segments.Count - 1)
                    {
                        // File or folder, last one
                        sid = ShellItemId.FromFileSystem(segment, attributes);
                    }
                    else
                    {
                        // Parent
                        sid = ShellItemId.FromFileSystem(segment, FileAttributes.Directory);
                    }

                    idl.Add(sid);
                }
            }

            return idl;
        }

        /// <summary>
        /// Gets ItemIDList from a windows id.
        /// </summary>
        public static ShellItemIdList FromPointer(IntPtr pidl, int pidlSize = int.MaxValue, bool freePidl = false)
        {
            // A size of 2 or less, even for a lone terminator, returns null rather than an empty
            // list.
            if (pidl == IntPtr.Zero || pidlSize <= ShellItemId.HeaderSize)
                return null;

            var idl = new ShellItemIdList();

            // Parse PIDL id itemIdList
            // https://msdn.microsoft.com/en-us/library/windows/desktop/bb773321%28v=vs.85%29.aspx#pidl

            IntPtr pidlCur = pidl;
            int parsed = 0;
            while (true)
            {
                // With the default int.MaxValue no bound is checked, and parsing relies on the
                // PIDL ending with a terminator. With an explicit size, the terminator must end
                // exactly at that size; ids of 12 and 16 bytes need a pidlSize of 30.
                if (pidlSize != int.MaxValue && (long)parsed + ShellItemId.HeaderSize > pidlSize)
                    throw new ArgumentException(null, "pidlSize");

                // Size Of ItemID or Terminator
                ushort offset = (ushort)Marshal.ReadInt16(pidlCur);

                if (offset == 0) // Terminator
                {
                    if (pidlSize != int.MaxValue && parsed + ShellItemId.HeaderSize != pidlSize)
                        throw new ArgumentException(null, "pidlSize");

                    // The PIDL is freed only on this successful path. When an ArgumentException is
                    // thrown, the caller still owns it.
                    if (freePidl && pidl != IntPtr.Zero)
                    {
                        Marshal.FreeCoTaskMem(pidl);
                    }

                    return idl;
                }

                if (pidlSize != int.MaxValue && (long)parsed + offset > pidlSize)
                    throw new ArgumentException(null, "pidlSize");

                // Copy bytes of the item
                byte[] bytes = new byte[offset];
                Marshal.Copy(pidlCur, bytes, 0, offset);

                ShellItemId id = new ShellItemId(bytes);

                // Add, insert before terminator
                idl._list.Insert(idl.IdCount, id);

                pidlCur += offset;

                parsed += offset;

                // Otherwise more to read
            }
        }

        ShellItemIdList IWithIdList.IdList => this;

        /// <summary>
        /// The desktop list is resolved once, on first access, and then shared.
        /// </summary>
        private static readonly Lazy<ShellItemIdList> _desktopIdList = new Lazy<ShellItemIdList>(() => ShellUtilities.GetFolderLocation(CSIDL.CSIDL_DESKTOP));
        public static ShellItemIdList Desktop => _desktopIdList.Value;

        /// <summary>
        /// Gets the id at the given index.
        /// </summary>
        public ShellItemId this[int index] => _list[index];

        /// <summary>
        /// Gets the number of childs in this IdList, including the Terminator.
        /// </summary>
        public int Count => _list.Count;

        /// <summary>
        /// Gets the number of childs in this IdList, not including Terminator.
        /// </summary>
        public int IdCount => _list.Count - 1;

        /// <summary>
        /// Gets the number of hex bytes of the ID.
        /// </summary>
        public ushort Size => (ushort)Data.Length;

        /// <summary>
        /// Gets last item or null.
        /// </summary>
        public ShellItemId Last => _list.Count > 1 ? _list[_list.Count - 2] : null;

        /// <summary>
        /// Gets whether this IdList is the Terminator (that is a list of one ShellItemId containing "\x0\x0").
        /// </summary>
        public bool IsTerminator => _list.Count == 1 && _list[0].IsTerminator;

        /// <summary>
        /// Gets a debug friendly formatted list.
        /// </summary>
        public string DebugString => string.Join("\\", _list.Select(l => l.DebugString));

        private Lazy<ShellItemIdList> _parent;
        /// <summary>
        /// Gets the parent <see cref="ShellItemIdList"/> or null.
        /// </summary>
        public ShellItemIdList Parent => _parent.Value;
        /// <summary>
        /// The list [A, B, T] gives Take(1) = [A] plus a new terminator. A single id gives the
        /// terminator-only list, and the terminator-only list gives null.
        /// </summary>
        private ShellItemIdList GetParent()
        {
            if (_list.Count > 1)
            {
                return new ShellItemIdList(_list.Take(Count - 2));
            }
            return null;
        }

        /// <summary>
        /// Gets the data of the IdList.
        /// </summary>
        private Lazy<byte[]> _data;
        public byte[] Data => _data.Value;

        private Lazy<ShellItemIdList> _relativeFromParent;
        /// <summary>
        /// Gets this as a relative <see cref="ShellItemIdList"/> from its parent.
        /// </summary>
        public ShellItemIdList RelativeFromParent => _relativeFromParent.Value;
        /// <summary>
        /// The list [A, B, T] gives Skip(1) = [B, T], which already ends with a terminator, so none
        /// is added. The terminator-only list gives null.
        /// </summary>
        private ShellItemIdList GetRelativeFromParent()
        {
            if (_list.Count > 1)
                return new ShellItemIdList(_list.Skip(Count - 2));
            return null;
        }

        private Lazy<bool> _containsKnownId;
        public bool ContainsKnownId => _containsKnownId.Value;
        private bool GetContainsKnownId() => _list.Any(l => l.IsKnown);

        private Lazy<int> _hashCode;

        /// <summary>
        /// Any change to _list after construction must call this first, so that Parent, Data, the
        /// hash and ContainsKnownId are recomputed. A list used as a dictionary key must not be
        /// changed, since its hash would change.
        /// </summary>
        protected virtual void ClearCache()
        {
            _parent = new Lazy<ShellItemIdList>(GetParent);
            _relativeFromParent = new Lazy<ShellItemIdList>(GetRelativeFromParent);
            _containsKnownId = new Lazy<bool>(GetContainsKnownId);
            _hashCode = new Lazy<int>(ComputeHashCode);
            _data = new Lazy<byte[]>(GetData);
        }

        /// <summary>
        /// Creates a clone of this <see cref="ShellItemIdList"/>.
        /// </summary>
        public ShellItemIdList Clone() => new ShellItemIdList(this);

        /// <summary>
        /// Gets the file system path <see cref="SIGDN.SIGDN_FILESYSPATH"/>.
        /// </summary>
        public string GetFileSystemPath() => ShellUtilities.GetFileSystemPath(this);
        internal string GetFileSystemPathDangerous() => ShellUtilities.GetFileSystemPathDangerous(this);

        /// <summary>
        /// Gets a friendly path <see cref="SIGDN.SIGDN_DESKTOPABSOLUTEPARSING"/>.
        /// </summary>
        public string GetPath() => ShellUtilities.GetPath(this);
        internal string GetPathDangerous() => ShellUtilities.GetPathDangerous(this);

        /// <summary>
        /// Gets the name <see cref="SIGDN.SIGDN_DESKTOPABSOLUTEPARSING"/>.
        /// </summary>
        public string GetName(SIGDN designName) => ShellUtilities.GetName(this, designName);
        internal string GetNameDangerous(SIGDN designName) => ShellUtilities.GetNameDangerous(this, designName);

        /// <summary>
        /// Checks whether this <see cref="ShellItemIdList"/> is a child of the other.
        /// </summary>
        public bool IsChildOf(ShellItemIdList parent)
        {
            if (parent == null)
                throw new ArgumentNullException("parent");

            // Both counts include terminators, so a longer parent can never match. A list counts
            // as a child of itself.
            if (parent.Count > Count) // Parent includes Terminator
                return false;

            for (int i = 0; i < parent.IdCount; i++)
            {
                if (!parent[i].Equals(this[i]))
                    return false;
            }

            return true;
        }

        public int ComparesAsAbsolute(ShellItemIdList idList, SHCIDS comparison = SHCIDS.SHCIDS_NONE, bool throwOnError = true)
        {
            if (idList == null)
                return 1;

            // Use .NET Folder wrapper that consider (or should) absolute parsing and comparison
            return WindowsShell.Folder.CompareAbsoluteIdLists(this, idList, comparison, throwOnError);
        }

        /// <summary>
        /// Gets this <see cref="ShellItemIdList"/> as a relative list from the specified parent.
        /// </summary>
        /// <param name="parent">The parent to remove from <see cref="ShellItemIdList"/></param>
        /// <returns>A new <see cref="ShellItemIdList"/> which is relative to the the parent, or null if this <see cref="ShellItemIdList"/> is not a child of the parent.</returns>
        public ShellItemIdList GetAsRelativeFrom(ShellItemIdList parent)
        {
            if (parent == null)
                throw new ArgumentNullException("parent");

            if (parent.Count > Count)
                return null;

            // The loop stops at the parent's terminator with i left there. The remaining ids of
            // this list are then added, terminator included, and Add skips the terminator. An
            // equal list gives the terminator-only list.
            int i = 0;
            for (; i < parent.Count; i++)
            {
                if (parent[i].IsTerminator)
                    break;

                if (!parent[i].Equals(this[i]))
                    return null;
            }

            // This is a child, build a new relative list
            var relativeIdl = new ShellItemIdList();
            for (; i < Count; i++)
            {
                relativeIdl.Add(this[i]);
            }

            return relativeIdl;
        }

        /// <summary>
        /// Adds the specified ids at the end of this list. If terminator ids are found, they are skipped.
        /// </summary>
        public void AddRange(IEnumerable<ShellItemId> child)
        {
            if (child == null)
                throw new ArgumentNullException("child");

            foreach (var id in child)
            {
                if (id.IsTerminator)
                    continue;

                Add(id);
            }
        }

        /// <summary>
        /// Adds the specified id at the end of this list. If it's a terminator, it's skipped.
        /// </summary>
        public void Add(ShellItemId id)
        {
            if (id == null)
                throw new ArgumentNullException("id");

            if (id.IsTerminator)
                return;

            // Cached values are dropped before the insert, so later reads see the new id.
            ClearCache();
            _list.Insert(IdCount, id);
        }

        /// <summary>
        /// Allocates and copies this IdList (<see cref="ShellItemIdList"/>)to an 
        /// <see cref="IntPtr"/> using the task memory allocator.
        /// </summary>
        public IntPtr CopyToPointer()
        {
            int size;
            return CopyToPointer(out size);
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "Is freed by caller")]
        public virtual IntPtr CopyToPointer(out int size)
        {
            // The returned memory comes from AllocCoTaskMem, and the caller frees it with
            // Marshal.FreeCoTaskMem.
            size = 0;

            if (Size == 0)
                return IntPtr.Zero;

            size = this.Size;

            IntPtr ptr = Marshal.AllocCoTaskMem(this.Size);
            Marshal.Copy(Data, 0, ptr, Size);

            return ptr;
        }

        public IEnumerator<ShellItemId> GetEnumerator() => _list.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        public override string ToString()
        {
            return IdCount.ToString();
        }

        public override bool Equals(object obj) => Equals(obj as ShellItemIdList);

        /// <summary>
        /// Terminators add a Size of 0 to the sum, and the extra HeaderSize bytes stay zero to form
        /// the trailing terminator. Ids of 12 and 16 bytes give 30 bytes.
        /// </summary>
        protected virtual byte[] GetData()
        {
            // Get Data
            byte[] data = new byte[_list.Sum(i => i.Size) + ShellItemId.HeaderSize];

            for (int index = 0, j = 0; j < IdCount; j++)
            {
                ShellItemId item = _list[j];
                Array.Copy(item.Data, 0, data, index, item.Size);
                index += item.Size;
            }

            return data;
        }

        protected virtual int ComputeHashCode()
        {
            int hash = 17;

            // The terminator is hashed too, matching Equals, which compares every entry including
            // it.
            foreach (var id in _list)
            {
                hash = hash * 31 + id.GetHashCode();
            }
            return hash;
        }

        public override int GetHashCode() => _hashCode.Value;

        public virtual bool Equals(ShellItemIdList other)
        {
            if (other == null)
                return false;

            int count = this._list.Count;

            if (count != other._list.Count)
                return false;

            var otherList = other._list;

            for (int i = 0; i < count; i++)
            {
                // Item compare
                if (!_list[i].Equals(otherList[i]))
                    return false;
            }

            return true;
        }

        public static bool operator ==(ShellItemIdList item1, ShellItemIdList item2)
        {
            if ((object)item1 == null)
                return (object)item2 == null;

            return item1.Equals(item2);
        }

        public static bool operator !=(ShellItemIdList item1, ShellItemIdList item2)
        {
            if ((object)item1 == null)
                return (object)item2 != null;

            return !item1.Equals(item2);
        }

        public string ToHexa() => ToHexa(null);
        public string ToHexa(string debugInfo)
        {
            string text = Data.ToHexa();
            if (debugInfo != null)
            {
                text = debugInfo + ": " + text;
            }
            return text;
        }

        public string ToHexaDump() => ToHexaDump(null);
        public virtual string ToHexaDump(string debugInfo)
        {
            string text = Data.ToHexaDump();
            if (debugInfo != null)
            {
                text = debugInfo + ": " + text;
            }
            return text;
        }

        public void RefreshShellViews() => RefreshShellViews(RefreshViewsOptions.None);
        /// <summary>
        /// The full serialized list, terminator included, is passed to the IPC server.
        /// </summary>
        public virtual void RefreshShellViews(RefreshViewsOptions options) => IpcServer.Default.RefreshShellViews(Data, options);

        public virtual void ResetShellThumbnail() => IpcServer.Default.ResetShellThumbnail(true, Data);
    }
}
