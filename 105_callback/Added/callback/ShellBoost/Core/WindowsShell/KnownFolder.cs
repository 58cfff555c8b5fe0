using System;
using System.Runtime.InteropServices;
using ShellN;
using callback.ShellBoost.Core.Utilities;

namespace callback.ShellBoost.Core.WindowsShell
{
    /// <summary>
    /// A Windows known folder (Desktop, Send To, Computer, ...), read through the shell's known
    /// folder manager.
    /// </summary>
    public sealed class KnownFolder
    {
        private readonly IKnownFolder _folder;

        private KnownFolder(Guid id, IKnownFolder folder)
        {
            Id = id;
            _folder = folder;
            var definition = new KNOWNFOLDER_DEFINITION();
            if (folder.GetFolderDefinition(ref definition) == 0)
            {
                Name = Marshal.PtrToStringUni(definition.pszName);
                ParsingName = Marshal.PtrToStringUni(definition.pszParsingName);
                FreeKnownFolderDefinitionFields(definition);
            }
        }

        public static KnownFolder Desktop => Get(FOLDERID.FOLDERID_Desktop) ?? throw new InvalidOperationException("The desktop known folder is not available.");

        public Guid Id { get; }
        public string Name { get; }
        public string ParsingName { get; }

        public string DisplayName
        {
            get
            {
                var idList = GetIdList(KNOWN_FOLDER_FLAG.KF_FLAG_DEFAULT, false);
                return idList == null ? Name : ShellUtilities.GetName(idList, SIGDN.SIGDN_NORMALDISPLAY);
            }
        }

        /// <summary>The known folder of an id; null when the system has none (or has no known folder manager).</summary>
        public static KnownFolder Get(Guid id)
        {
            if (id == Guid.Empty)
                return null;

            try
            {
                var manager = (IKnownFolderManager)new KnownFolderManager();
                if (manager.GetFolder(id, out var folder) != 0 || folder == null)
                    return null;

                return new KnownFolder(id, folder);
            }
            catch (Exception e) when (e is COMException || e is InvalidCastException || e is PlatformNotSupportedException || e is TypeLoadException)
            {
                return null;
            }
        }

        public ShellItemIdList GetIdList(KNOWN_FOLDER_FLAG flags = KNOWN_FOLDER_FLAG.KF_FLAG_DEFAULT, bool throwOnError = true)
        {
            var hr = _folder.GetIDList(flags, out var pidl);
            if (hr.IsError)
            {
                hr.ThrowOnError(throwOnError);
                return null;
            }

            return ShellItemIdList.FromPointer(pidl, freePidl: true);
        }

        public Folder ToFolder(KNOWN_FOLDER_FLAG flags = KNOWN_FOLDER_FLAG.KF_FLAG_DEFAULT, bool throwOnError = true)
        {
            var idList = GetIdList(flags, throwOnError);
            return idList == null ? null : Item.FromIDList(idList, throwOnError) as Folder;
        }

        public override string ToString() => Name ?? Id.ToString("B");

        private static void FreeKnownFolderDefinitionFields(KNOWNFOLDER_DEFINITION definition)
        {
            foreach (var p in new[] { definition.pszName, definition.pszDescription, definition.pszRelativePath, definition.pszParsingName,
                definition.pszTooltip, definition.pszLocalizedName, definition.pszIcon, definition.pszSecurity })
            {
                Marshal.FreeCoTaskMem(p);
            }
        }

        [ComImport, Guid("4df0c730-df9d-4ae3-9153-aa6b82e9795a")]
        private class KnownFolderManager
        {
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct KNOWNFOLDER_DEFINITION
        {
            public int category;
            public IntPtr pszName;
            public IntPtr pszDescription;
            public Guid fidParent;
            public IntPtr pszRelativePath;
            public IntPtr pszParsingName;
            public IntPtr pszTooltip;
            public IntPtr pszLocalizedName;
            public IntPtr pszIcon;
            public IntPtr pszSecurity;
            public int dwAttributes;
            public int kfdFlags;
            public Guid ftidType;
        }

        [ComImport, Guid("8BE2D872-86AA-4d47-B776-32CCA40C7018"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IKnownFolderManager
        {
            [PreserveSig] HRESULT FolderIdFromCsidl(int nCsidl, out Guid pfid);
            [PreserveSig] HRESULT FolderIdToCsidl([MarshalAs(UnmanagedType.LPStruct)] Guid rfid, out int pnCsidl);
            [PreserveSig] HRESULT GetFolderIds(out IntPtr ppKFId, out int pCount);
            [PreserveSig] HRESULT GetFolder([MarshalAs(UnmanagedType.LPStruct)] Guid rfid, out IKnownFolder ppkf);
        }

        [ComImport, Guid("3AA7AF7E-9B36-420c-A8E3-F77D4674A488"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IKnownFolder
        {
            [PreserveSig] HRESULT GetId(out Guid pkfid);
            [PreserveSig] HRESULT GetCategory(out int pCategory);
            [PreserveSig] HRESULT GetShellItem(int dwFlags, [MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppv);
            [PreserveSig] HRESULT GetPath(int dwFlags, out IntPtr ppszPath);
            [PreserveSig] HRESULT SetPath(int dwFlags, [MarshalAs(UnmanagedType.LPWStr)] string pszPath);
            [PreserveSig] HRESULT GetIDList(KNOWN_FOLDER_FLAG dwFlags, out IntPtr ppidl);
            [PreserveSig] HRESULT GetFolderType(out Guid pftid);
            [PreserveSig] HRESULT GetRedirectionCapabilities(out int pCapabilities);
            [PreserveSig] HRESULT GetFolderDefinition(ref KNOWNFOLDER_DEFINITION pKFD);
        }
    }
}
