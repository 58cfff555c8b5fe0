using callback.ShellBoost.Core.Ipc;
using callback.ShellBoost.Core.Utilities;
using callback.ShellBoost.Core.WindowsShell;
using ShellN;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace callback.ShellBoost.Core
{
    /// <summary>
    /// Represents a data object.

    /// </summary>

    public sealed class ShellDataObject : IEnumerable<ShellDataObjectFormat>
    {
        /// <summary>
        /// The OnDemandDataObject object from where this data object was created.

        /// </summary>

        internal OnDemandDataObject _onDemandDataObject;

        [DllImport("shell32")]
        internal static extern HRESULT SHCreateDataObject(IntPtr pidlFolder, int cidl, IntPtr[] apidl, IDataObject pdtInner, [MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppv);

        /// <summary>
        /// Format names are compared ignoring case, so a lookup with "filecontents" finds
        /// "FileContents".
        /// </summary>
        private readonly Dictionary<string, ShellDataObjectFormat> _formats = new Dictionary<string, ShellDataObjectFormat>(StringComparer.OrdinalIgnoreCase);

        internal ShellDataObject()
        {
        }

        /// <summary>
        /// Adding a format whose name is already present replaces the earlier one.
        /// </summary>
        internal void Add(ShellDataObjectFormat format) => _formats[format.Name] = format;

        /// <summary>
        /// Gets a shell data format from its name, or null if the format doesn't exist or is not supported.

        /// </summary>

        public ShellDataObjectFormat this[string name]
        {
            get
            {
                if (name == null) throw new ArgumentNullException(nameof(name));
                // A missing format yields null instead of an exception.
                _formats.TryGetValue(name, out var format);
                return format;
            }
        }

        /// <summary>
        /// Gets all available file descriptors.

        /// </summary>

        public IReadOnlyList<FILEDESCRIPTOR> FileDescriptors
        {
            get
            {
                var descriptorsFormat = this["FileGroupDescriptorW"];

                // When the format was built on demand, the descriptors are produced from the
                // owning OnDemandDataObject rather than from converted data.
                if (descriptorsFormat != null && _onDemandDataObject != null && descriptorsFormat.OnDemandDataFormat is OnDemandFileDescriptorsDataFormat onDemandDescFormat)
                {
                    return onDemandDescFormat.GetDescriptors(_onDemandDataObject).Select(d => d.Descriptor).ToArray();
                }

                // Converted data is used only for formats that are not on demand; any other
                // combination gives an empty list.
                if (descriptorsFormat != null && descriptorsFormat.OnDemandDataFormat == null)
                {
                    if (descriptorsFormat.ConvertedData is List<FILEDESCRIPTOR> descriptors) return descriptors;
                }

                return Array.Empty<FILEDESCRIPTOR>();
            }
        }

        /// <summary>
        /// Gets the absolute paths to item contents in a temp folder, or an empty list if the data object doesn't support them.

        /// </summary>

        public IReadOnlyList<string> FileContentsPaths
        {
            get
            {
                var contentsFormat = this["FileContents"];

                if (contentsFormat != null && contentsFormat.OnDemandDataFormat == null)
                {
                    if (contentsFormat.ConvertedData is List<string> paths) return paths;
                }

                return Array.Empty<string>();
            }
        }

        /// <summary>
        /// Gets the contents of each item, or an empty list if the data object doesn't support normal memory-based item contents.

        /// </summary>

        public IReadOnlyList<byte[]> FileContentsDatas
        {
            get
            {
                var contentsFormat = this["FileContents"];

                // Contents converted to a byte array list and contents converted to temp paths
                // share the "FileContents" name, so at most one of FileContentsDatas and
                // FileContentsPaths is non-empty.
                if (contentsFormat != null && contentsFormat.OnDemandDataFormat == null)
                {
                    if (contentsFormat.ConvertedData is IReadOnlyList<byte[]> datas) return datas;
                }

                return Array.Empty<byte[]>();
            }
        }

        /// <summary>
        /// Gets the shell id lists of all items, or an empty list if the data object doesn't support item id lists.

        /// </summary>

        public IReadOnlyList<ShellItemIdList> ItemsIdLists
        {
            get
            {
                var idlFormat = this["Shell IDList Array"];

                // With an owning OnDemandDataObject, the id lists come from its items and
                // converted data is never read.
                if (idlFormat != null && _onDemandDataObject != null)
                    return _onDemandDataObject.Items.Select(i => i.IdList).ToArray();

                if (idlFormat != null && idlFormat.OnDemandDataFormat == null)
                {
                    if (idlFormat.ConvertedData is List<ShellItemIdList> idLists) return idLists;
                }

                return Array.Empty<ShellItemIdList>();
            }
        }

        /// <summary>
        /// Gets the count of formats present in this data object.

        /// </summary>

        public int Count => _formats.Count;

        /// <summary>
        /// Returns an enumerator of all available shell data formats.
        /// </summary>
        public IEnumerator<ShellDataObjectFormat> GetEnumerator() => _formats.Values.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// Creates an empty data object.

        /// </summary>

        public static object CreateDataObject()
        {
            return IpcServer.Default.CreateIDataObject();
        }

        /// <summary>
        /// Creates an IDataObject using the SHCreateDataObject function.

        /// </summary>

        public static object CreateShellDataObject(IEnumerable<IWithIdList> idLists = null, IDataObject inner = null, bool throwOnError = true)
        {
            // Count() enumerates the sequence, and it is enumerated again for the common root and
            // the copy loop, so a lazy sequence runs several times.
            if (idLists == null || idLists.Count() == 0)
            {
                // With no items, the shell is called with no folder and no children, so only the
                // optional inner data object backs the result.
                SHCreateDataObject(IntPtr.Zero, 0, null, inner, typeof(IDataObject).GUID, out var ptr).ThrowOnError(throwOnError);
                return ptr;
            }

            // Find a common root of all id lists to get folder relative ones...
            ShellItemIdList commonRoot = idLists.GetCommonRoot();

            if (commonRoot == null)
            {
                // Items with no common folder below the desktop are passed relative to the desktop.
                commonRoot = ShellItemIdList.Desktop;
            }

            // PIDL of the root...
            var root = commonRoot.CopyToPointer();

            // Make all ids relative to root and create an array out of them...
            var idLs = new List<IntPtr>();

            try
            {
                if (idLists != null)
                {
                    foreach (var i in idLists)
                    {
                        // A null item or id list stops the loop; any pointers already copied are
                        // still freed by the finally block.
                        if (i == null || i.IdList == null) throw new ArgumentException(null, nameof(idLists));
                        // SHCreateDataObject takes child ids relative to the folder PIDL, so each
                        // absolute id list is rebased on the common root before being copied to
                        // unmanaged memory.
                        var id = i.IdList.GetAsRelativeFrom(commonRoot);
                        idLs.Add(id.CopyToPointer());
                    }
                }

                // Call SHCreateDataObject...
                SHCreateDataObject(root, idLs.Count, idLs.ToArray(), inner, typeof(IDataObject).GUID, out var dataObjectPtr).ThrowOnError(throwOnError);
                return dataObjectPtr;
            }
            finally
            {
                // Clean-up memory...
                foreach (var id in idLs)
                {
                    if (id != IntPtr.Zero)
                    {
                        Marshal.FreeCoTaskMem(id);
                    }
                }

                // The root PIDL is allocated before the try block, so it is released here on every
                // exit, including when a relative id list fails or SHCreateDataObject throws.
                if (root != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(root);
                }
            }
        }
    }
}
