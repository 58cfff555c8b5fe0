/*
 * Reads, writes and removes a folder's shell customization through shell32's
 * SHGetSetFolderCustomSettings. Get prepares a native structure with 1024-character string buffers
 * and a CoTaskMem block for the CLSID, then calls it in read mode. It copies the fields whose mask
 * bits are set into a new instance. Property setters record each changed field in a private mask.
 * Set then sends only the masked fields in write or force-write mode. Both Get and Set free the
 * CLSID block in a finally. Remove clears the directory's system-folder marking and deletes its
 * desktop.ini.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using ShellN;

namespace callback.ShellBoost.Core.Utilities
{
    public sealed class ShellFolderCustomSettings
    {
        #region Native methods

        [DllImport("shell32", CharSet = CharSet.Unicode)]
        private static extern HRESULT SHGetSetFolderCustomSettings(ref SHFOLDERCUSTOMSETTINGS pfcs, string pszPath, FCS dwReadWrite);

        #endregion
        #region Utility methods

        /// <summary>
        /// A path that is not a directory returns 0 and nothing is changed. A nonzero result from
        /// PathUnmakeSystemFolder is returned before desktop.ini is touched, so the file is deleted
        /// only after that step reports 0.
        /// </summary>
        public static int Remove(string path, bool throwOnError = true)
        {
            if (path == null) throw new ArgumentNullException("path");

            if (!IOUtilities.PathIsDirectory(path))
                return 0;

            int value = IOUtilities.PathUnmakeSystemFolder(path, throwOnError);
            if(value != 0)
                return value;

            IOUtilities.FileDelete(Path.Combine(path, "desktop.ini"), throwOnError, true);

            return 0;
        }
        #endregion

        public static ShellFolderCustomSettings Get(string path, bool throwOnError = true)
        {
            if (path == null) throw new ArgumentNullException("path");

            var value = new SHFOLDERCUSTOMSETTINGS();
            // dwSize is taken from the marshaled layout of the struct below, so it follows any
            // change to that struct's fields.
            value.dwSize = Marshal.SizeOf<SHFOLDERCUSTOMSETTINGS>();
            // The shell writes the CLSID into caller-owned memory. The finally below frees it
            // whether the call succeeds, throws or returns a nonzero result.
            value.pclsid = Marshal.AllocCoTaskMem(Marshal.SizeOf<Guid>());

            // Each string is preset to 1024 NUL characters, and its count is set to that length,
            // so the call is told a capacity of 1024 characters.
            value.pszIconFile = new string('\0', 1024);
            value.cchIconFile = value.pszIconFile.Length;

            value.pszInfoTip = new string('\0', 1024);
            value.cchInfoTip = value.pszInfoTip.Length;
            
            value.pszLogo = new string('\0', 1024);
            value.cchLogo = value.pszLogo.Length;

            // View id, web view template and flags are requested too, but the private constructor
            // copies only the CLSID, icon, info tip and logo.
            value.dwMask = FCSM.FCSM_VIEWID | FCSM.FCSM_WEBVIEWTEMPLATE | FCSM.FCSM_INFOTIP | FCSM.FCSM_CLSID | FCSM.FCSM_ICONFILE | FCSM.FCSM_LOGO | FCSM.FCSM_FLAGS;

            try
            {
                HRESULT hr;

                hr = SHGetSetFolderCustomSettings(ref value, path, FCS.FCS_READ);
                // With throwOnError false, a failing HRESULT gives a nonzero result, and Get
                // returns null instead of an instance.
                int result = hr.ThrowOnError(throwOnError);
                if (result != 0)
                    return null;

                return new ShellFolderCustomSettings(ref value);
            }
            finally
            {
                if(value.pclsid != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(value.pclsid);
                }
            }
        }

        private string _infoTip;
        private string _iconFile;
        private int _iconIndex;
        private string _logo;
        private Guid _clsid;
        /// <summary>
        /// Marks the fields Set will send. It starts empty for a new instance or holds the read
        /// mask after Get, and the setters add bits.
        /// </summary>
        private FCSM _mask;

        public ShellFolderCustomSettings()
        {
        }

        private ShellFolderCustomSettings(ref SHFOLDERCUSTOMSETTINGS settings)
        {
            // Keeping the read mask means a Set on an instance from Get sends the same mask bits
            // again, plus any added by setters.
            this._mask = settings.dwMask;
            if (settings.dwMask.HasFlag(FCSM.FCSM_CLSID))
            {
                if (settings.pclsid != IntPtr.Zero)
                {
                    // The 16 bytes the shell wrote are turned into a Guid. If pclsid is zero,
                    // _clsid stays Guid.Empty.
                    byte[] buffer = new byte[16];
                    Marshal.Copy(settings.pclsid, buffer, 0, 16);
                    this._clsid = new Guid(buffer);
                }
            }

            if(settings.dwMask.HasFlag(FCSM.FCSM_ICONFILE))
            {
                this._iconFile = settings.pszIconFile;
                this._iconIndex = settings.iIconIndex;
            }

            if (settings.dwMask.HasFlag(FCSM.FCSM_INFOTIP))
            {
                this._infoTip = settings.pszInfoTip;
            }

            if(settings.dwMask.HasFlag(FCSM.FCSM_LOGO))
            {
                this._logo = settings.pszLogo;
            }
        }


        public string InfoTip
        {
            get
            {
                return _infoTip;
            }
            set
            {
                // Assigning an equal value leaves the mask alone, so only real changes mark a
                // field to be written.
                if(this._infoTip == value)
                    return;
                this._infoTip = value;
                this._mask |= FCSM.FCSM_INFOTIP;
            }
        }

        public Guid Clsid
        {
            get
            {
                return _clsid;
            }
            set
            {
                if (this._clsid == value)
                    return;
                this._clsid = value;
                this._mask |= FCSM.FCSM_CLSID;
            }
        }

        public string IconFile
        {
            get
            {
                return _iconFile;
            }
            set
            {
                if (this._iconFile == value)
                    return;
                this._iconFile = value;
                this._mask |= FCSM.FCSM_ICONFILE;
            }
        }

        public int IconIndex
        {
            get
            {
                return _iconIndex;
            }
            set
            {
                if (this._iconIndex == value)
                    return;
                this._iconIndex = value;
                // IconIndex shares FCSM_ICONFILE with IconFile, so changing only the index also
                // sends IconFile, even when it is null.
                this._mask |= FCSM.FCSM_ICONFILE;
            }
        }

        public string Logo
        {
            get
            {
                return _logo;
            }
            set
            {
                if (this._logo == value)
                    return;
                this._logo = value;
                this._mask |= FCSM.FCSM_LOGO;
            }
        }

        public int Set(string path, bool forceWrite = false, bool throwOnError = true)
        {
            if (path == null) throw new ArgumentNullException("path");

            var settings = new SHFOLDERCUSTOMSETTINGS();
            settings.dwSize = Marshal.SizeOf<SHFOLDERCUSTOMSETTINGS>();
            // Fields whose bit is not in the mask stay at their defaults in the structure.
            settings.dwMask = this._mask;

            if (this._mask.HasFlag(FCSM.FCSM_CLSID))
            {
                settings.pclsid = Marshal.AllocCoTaskMem(16);
                // ToByteArray gives the same 16-byte order that the Guid(byte[]) constructor reads
                // back in the private constructor.
                Marshal.Copy(this._clsid.ToByteArray(), 0, settings.pclsid, 16);
            }

            if (this._mask.HasFlag(FCSM.FCSM_ICONFILE))
            {
                settings.pszIconFile = this._iconFile;
                // A null string passes a count of 0. Otherwise the count is the string length; for
                // example, "icons.dll" gives 9.
                settings.cchIconFile = this._iconFile?.Length ?? 0;
                settings.iIconIndex = this._iconIndex;
            }

            if (this._mask.HasFlag(FCSM.FCSM_INFOTIP))
            {
                settings.pszInfoTip = this._infoTip;
                settings.cchInfoTip = this._infoTip?.Length ?? 0;
            }

            if (this._mask.HasFlag(FCSM.FCSM_LOGO))
            {
                settings.pszLogo = this._logo;
                settings.cchLogo = this._logo?.Length ?? 0;
            }

            // FCS_WRITE is READ | FORCEWRITE, which is 3, while force-write alone is 2.
            FCS mode = (forceWrite ? FCS.FCS_FORCEWRITE : FCS.FCS_WRITE);

            try
            {
                HRESULT hr = SHGetSetFolderCustomSettings(ref settings, path, mode);
                // With throwOnError false, the caller must check this return value itself.
                return hr.ThrowOnError(throwOnError);
            }
            finally
            {
                if (settings.pclsid != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(settings.pclsid);
                }
            }
        }

        [Flags]
        private enum FCS
        {
            FCS_READ = 1,
            FCS_FORCEWRITE = 2,
            FCS_WRITE = FCS_READ | FCS_FORCEWRITE,
        }

        [Flags]
        private enum FCSF
        {
            FCS_FLAG_DRAGDROP = 2,
        }

        private enum FCSM
        {
            FCSM_VIEWID = 1,
            FCSM_WEBVIEWTEMPLATE = 2,
            FCSM_INFOTIP = 4,
            FCSM_CLSID = 8,
            FCSM_ICONFILE = 16,
            FCSM_LOGO = 32,
            FCSM_FLAGS = 64,
            FCSM_UNKNOWN = 128
        }

        /// <summary>
        /// Sequential layout with Unicode strings fixes the field order the native call sees.
        /// Reordering fields changes both the layout and dwSize.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SHFOLDERCUSTOMSETTINGS
        {
            public int dwSize;
            public FCSM dwMask;
            public IntPtr pvid;
            public string pszWebViewTemplate;
            public int cchWebViewTemplate;
            public string pszWebViewTemplateVersion;
            public string pszInfoTip;
            public int cchInfoTip;
            public IntPtr pclsid;
            public FCSF dwFlags;
            public string pszIconFile;
            public int cchIconFile;
            public int iIconIndex;
            public string pszLogo;
            public int cchLogo;
        }
    }
}
