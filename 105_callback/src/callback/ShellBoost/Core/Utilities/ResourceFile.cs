using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;

namespace callback.ShellBoost.Core.Utilities
{
    /// <summary>
    /// Utility class for resource file manipulation.
    /// </summary>
    internal sealed class ResourceFile : IDisposable
    {
        #region Constants

        /// <summary>
        /// Maps the file for reading resources only; no code in it runs, and the handle is kept
        /// open until Dispose.
        /// </summary>
        const int LOAD_LIBRARY_AS_DATAFILE = 0x00000002;

        #endregion

        #region Native

        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern IntPtr LoadLibraryEx(string lpFileName, IntPtr hFile, int dwFlags);

        [DllImport("kernel32")]
        static extern bool FreeLibrary(IntPtr hModule);

        [DllImport("user32", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern IntPtr CreateIconFromResourceEx(IntPtr presbits, int dwResSize, bool fIcon, int dwVer, int cxDesired, int cyDesired, LR Flags);

        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern bool UpdateResource(IntPtr hUpdate, IntPtr lpType, IntPtr lpName, ushort wLanguage, byte[] lpData, int cbData);

        [DllImport("kernel32", SetLastError = true)]
        static extern IntPtr LoadResource(IntPtr hModule, IntPtr hResInfo);

        [DllImport("kernel32", SetLastError = true)]
        static extern IntPtr LockResource(IntPtr hResData);

        [DllImport("kernel32", SetLastError = true)]
        static extern int SizeofResource(IntPtr hModule, IntPtr hResInfo);

        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern IntPtr FindResourceEx(IntPtr hModule, string lpType, string lpName, ushort wLanguage);

        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern bool EnumResourceLanguagesEx(IntPtr hModule, IntPtr lpType, IntPtr lpName, EnumResLangsProc lpEnumFunc, IntPtr lParam, RESOURCE_ENUM dwFlags, int LangId);

        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern bool EnumResourceNamesEx(IntPtr hModule, IntPtr lpType, EnumResNamesProc lpEnumFunc, IntPtr lParam, RESOURCE_ENUM dwFlags, int LangId);

        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern bool EnumResourceTypesEx(IntPtr hModule, EnumResTypesProc lpEnumFunc, IntPtr lParam, RESOURCE_ENUM dwFlags, int LangId);

        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern IntPtr BeginUpdateResource(string pFileName, bool bDeleteExistingResources);

        [DllImport("kernel32", SetLastError = true)]
        static extern bool EndUpdateResource(IntPtr hUpdate, bool fDiscard);

        [Flags]
        enum RESOURCE_ENUM
        {
            RESOURCE_ENUM_DEFAULT = 0,
            RESOURCE_ENUM_LN = 0x00000001,
            RESOURCE_ENUM_MUI = 0x00000002,
            RESOURCE_ENUM_MUI_SYSTEM = 0x00000004,
            RESOURCE_ENUM_VALIDATE = 0x00000008,
            RESOURCE_ENUM_MODULE_EXACT = 0x00000016
        }

        [Flags]
        internal enum LR
        {
            LR_DEFAULTCOLOR = 0x00000000,
            LR_MONOCHROME = 0x00000001,
            LR_COLOR = 0x00000002,
            LR_COPYRETURNORG = 0x00000004,
            LR_COPYDELETEORG = 0x00000008,
            LR_LOADFROMFILE = 0x00000010,
            LR_LOADTRANSPARENT = 0x00000020,
            LR_DEFAULTSIZE = 0x00000040,
            LR_VGACOLOR = 0x00000080,
            LR_LOADMAP3DCOLORS = 0x00001000,
            LR_CREATEDIBSECTION = 0x00002000,
            LR_COPYFROMRESOURCE = 0x00004000,
            LR_SHARED = 0x00008000
        }

        delegate bool EnumResLangsProc(IntPtr hModule, IntPtr lpType, IntPtr lpName, ushort wIDLanguage, IntPtr lParam);

        delegate bool EnumResNamesProc(IntPtr hModule, IntPtr lpType, IntPtr lpName, IntPtr lParam);

        delegate bool EnumResTypesProc(IntPtr hModule, IntPtr lpType, IntPtr lParam);

        IntPtr _handle;

        #endregion

        #region Public data

        public ResourceFile(string filePath, bool throwIfNoResources = false)
        {
            if (filePath == null)
                throw new ArgumentNullException(nameof(filePath));

            FilePath = filePath;

            _handle = LoadLibraryEx(filePath, IntPtr.Zero, LOAD_LIBRARY_AS_DATAFILE);
            if (_handle == IntPtr.Zero)
                throw new ShellBoostException($"SHB0038: Native proxy '{filePath}' is invalid.", new Win32Exception(Marshal.GetLastWin32Error()));

            // Enumeration fills _resources through the nested callbacks; a file with no resources
            // only fails here when throwIfNoResources is set.
            if (!EnumResourceTypesEx(_handle, EnumResTypes, IntPtr.Zero, RESOURCE_ENUM.RESOURCE_ENUM_DEFAULT, 0))
            {
                if (throwIfNoResources)
                    throw new ShellBoostException($"SHB0039: Native proxy '{filePath}' has no available resources.", new Win32Exception(Marshal.GetLastWin32Error()));
            }
        }

        public string FilePath { get; }

        public IReadOnlyList<Resource> Resources => _resources;
        public bool Commit()
        {
            // Snapshot the changed set before updating, since FreePtrs is called on each entry as
            // the loop goes.
            var changedResources = _resources.Where(r => r._dataChanged).ToArray();

            if (_removed.Count == 0 && changedResources.Length == 0)
                return false;

            // The file must be writable before BeginUpdateResource can open it; false keeps every
            // resource not named in the updates.
            IOUtilities.FileUnprotect(FilePath, true);

            IntPtr hUpdate = BeginUpdateResource(FilePath, false);
            if (hUpdate == IntPtr.Zero)
                throw new Win32Exception(Marshal.GetLastWin32Error());

            try
            {
                // Removals go first; passing null data with size 0 deletes that type, name and
                // language entry.
                foreach (var resource in _removed)
                {
                    bool succeeded = UpdateResource(hUpdate, resource.TypePtr, resource.NamePtr, resource.LangId, null, 0);
                    // The name and type pointers are only needed for this call, so they are freed
                    // whether or not it succeeded.
                    resource.FreePtrs();
                    if (!succeeded)
                        throw new Win32Exception(Marshal.GetLastWin32Error());
                }

                foreach (var resource in changedResources)
                {
                    bool succeeded = UpdateResource(hUpdate, resource.TypePtr, resource.NamePtr, resource.LangId, resource.Data, resource.Data.Length);
                    resource.FreePtrs();
                    if (!succeeded)
                        throw new Win32Exception(Marshal.GetLastWin32Error());
                }

                // Nothing is written to disk until EndUpdateResource(false); any failure before
                // this throws away every pending update.
                if (!EndUpdateResource(hUpdate, false))
                    throw new Win32Exception(Marshal.GetLastWin32Error());

                return true;
            }
            catch
            {
                // Passing true discards all queued changes, so a failure partway leaves the file
                // as it was.
                if (!EndUpdateResource(hUpdate, true))
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                throw;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Freeing the module releases the memory that LockData pointers refer to, so data not
        /// loaded yet can no longer be read afterwards.
        /// </summary>
        public void Dispose()
        {
            if (_handle != IntPtr.Zero)
            {
                FreeLibrary(_handle);
                _handle = IntPtr.Zero;
            }

            foreach (var res in _removed)
            {
                res.Dispose();
            }
            foreach (var res in _resources)
            {
                res.Dispose();
            }
        }

        IntPtr CheckDisposed()
        {
            var value = _handle;

            return value;
        }

        /// <summary>
        /// The returned pointer points into the mapped module and is only valid while the handle is
        /// open.
        /// </summary>
        internal IntPtr LockData(Resource resource, out int size)
        {
            IntPtr hResInfo = FindResourceEx(CheckDisposed(), resource.Type, resource.Name, resource.LangId);
            if (hResInfo == IntPtr.Zero)
                throw new Win32Exception(Marshal.GetLastWin32Error());

            size = SizeofResource(CheckDisposed(), hResInfo);
            // A size of 0 is treated as a failure, so an empty resource can never be loaded.
            if (size == 0)
                throw new Win32Exception(Marshal.GetLastWin32Error());

            var hResLoad = LoadResource(CheckDisposed(), hResInfo);
            if (hResLoad == IntPtr.Zero)
                throw new Win32Exception(Marshal.GetLastWin32Error());

            var ptr = LockResource(hResLoad);

            if (ptr == IntPtr.Zero)
                throw new Win32Exception(Marshal.GetLastWin32Error());

            return ptr;
        }



        internal byte[] LoadData(Resource resource)
        {
            IntPtr ptr = LockData(resource, out int size);
            var data = new byte[size];
            Marshal.Copy(ptr, data, 0, data.Length);
            return data;
        }

        /// <summary>
        /// Only RT_STRING entries get string-table parsing; every other type keeps raw bytes.
        /// </summary>
        Resource CreateResource(string type, string name, ushort langId)
        {
            switch (Resource.GetResourceType(type))
            {
                case ResourceType.RT_STRING:
                    return new StringResource(this, type, name, langId);
                default:
                    return new Resource(this, type, name, langId);
            }
        }

        readonly List<Resource> _resources = new List<Resource>();

        readonly List<Resource> _removed = new List<Resource>();

        public Resource AddResource(string type, string name, ushort langId)
        {
            if (type == null)
                throw new ArgumentNullException(nameof(type));
            if (name == null)
                throw new ArgumentNullException(nameof(name));

            var res = CreateResource(type, name, langId);

            _resources.Add(res);

            return res;
        }

        public bool RemoveResource(Resource resource)
        {
            if (resource == null)
                throw new ArgumentNullException(nameof(resource));

            // Only resources in the current list can be removed; one that is already removed
            // returns false and is not queued twice.
            if (!_resources.Remove(resource))
                return false;

            _removed.Add(resource);
            return true;
        }

        bool EnumResTypes(IntPtr hModule, IntPtr lpType, IntPtr lParam)
        {
            // Any failure while enumerating names throws out of the native callback and stops the
            // whole enumeration.
            if (!EnumResourceNamesEx(hModule, lpType, EnumResNames, IntPtr.Zero, RESOURCE_ENUM.RESOURCE_ENUM_DEFAULT, 0))
                throw new Win32Exception(Marshal.GetLastWin32Error());
            return true;
        }

        bool EnumResNames(IntPtr hModule, IntPtr lpType, IntPtr lpName, IntPtr lParam)
        {
            if (!EnumResourceLanguagesEx(hModule, lpType, lpName, EnumResLangs, IntPtr.Zero, RESOURCE_ENUM.RESOURCE_ENUM_DEFAULT, 0))
                throw new Win32Exception(Marshal.GetLastWin32Error());
            return true;
        }

        bool EnumResLangs(System.IntPtr hModule, IntPtr lpType, IntPtr lpName, ushort wIDLanguage, IntPtr lParam)
        {
            // Type and name pointers are only valid during the callback, so they are turned into
            // strings right away.
            var res = CreateResource(NameToString(lpType), NameToString(lpName), wIDLanguage);

            _resources.Add(res);

            return true;
        }

        static string NameToString(IntPtr name)
        {
            // A value whose high bits are zero is an integer id and not a string pointer, so id 6
            // becomes "#6".
            if ((name.ToInt64() >> 16) == 0)
            {
                return "#" + name.ToString();
            }

            return Marshal.PtrToStringAuto(name);

        }

        #endregion
    }
}
