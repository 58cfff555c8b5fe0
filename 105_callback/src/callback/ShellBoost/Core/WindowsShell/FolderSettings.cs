namespace callback.ShellBoost.Core.WindowsShell
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.Win32;
    using Utilities;

    /// <summary>Represents settings for a virtual folder within the shell.</summary>
    /// <remarks>See https://msdn.microsoft.com/en-us/library/bb776896.aspx</remarks>
    public class FolderSettings : ComServer
    {
        /// <summary>Initializes a new instance of the <see cref="FolderSettings"/> class.</summary>
        /// <param name="clsid">The class identifier.</param>
        public FolderSettings(Guid clsid) : base(clsid)
        {
        }

        /// <summary>Gets a list of all of the COM servers on the local system.</summary>
        public static new IEnumerable<FolderSettings> All => ComServer.All.OfType<FolderSettings>();

        /// <summary>Gets a value indicating whether the namespace in question relies on IDataObject instead of HDROP.</summary>
        /// <remarks>From https://msdn.microsoft.com/en-us/library/windows/desktop/bb776896.aspx ---
        /// This value causes a data object to be used instead of HDROP when copying from the namespace is performed.
        /// The data object is guaranteed to be in the form of CFSTR_SHELLIDLIST, which is also the cut-and-paste
        /// format for an item identifier list. The data object supplied in this format has the same restrictions
        /// as that of Shell item identifier lists. For example, the target namespace must support IShellFolder
        /// and be able to parse the pidl values.</remarks>
        public bool WantsFORPARSING => ShellFolderValueExists("WantsFORPARSING");

        /// <summary>Gets a value indicating whether the folder object supplies a parseable display name. For example,
        /// control panel "Printers" destination folders return false, while other special folders return true.</summary>
        public bool WantsParseDisplayName => ShellFolderValueExists("WantsParseDisplayName");

        /// <summary>Gets a value indicating whether the name space extension should be pinned to the navigation
        /// pane of Windows Explorer.</summary>
        public bool IsPinnedToNameSpaceTree
        {
            get
            {
                // Any value named PinToNameSpaceTree under ShellFolder counts as pinned, whatever
                // its data or type, and the class key is then never opened.
                if (ShellFolderValueExists("PinToNameSpaceTree"))
                    return true;
                // Fallback for settings stored as a property on the class identifier key itself; a
                // missing value reads as 0, so the folder is reported as unpinned.
                using (var key = OpenClassIdKey(null, false))
                    return GetValue<int>(key, "System.IsPinnedToNameSpaceTree", 0) != 0;
            }
        }

        /// <summary>Gets a value indicating whether a drop handler should be used with the namespace in
        /// question.</summary>
        public bool UseDropHandler => ShellFolderValueExists("UseDropHandler");

        /// <summary>Gets a value indicating whether thumbnails should be enabled with the namespace in question.</summary>
        public bool EnableThumbnails => ShellFolderValueExists("EnableThumbnails");

        /// <summary>Gets a value indicating whether the folder object supplies info tip text.
        /// If it does not exist, then default info tip support is assumed.</summary>
        public bool QueryForInfoTip => ShellFolderValueExists("QueryForInfoTip");

        /// <summary>Gets a value indicating whether the folder object supplies icon overlay information.
        /// If it does not exist, then default icon overlay support is assumed.</summary>
        public bool QueryForOverlay => ShellFolderValueExists("QueryForOverlay");

        /// <summary>Gets a value indicating whether the folder supports file system directory enumeration using
        /// IEnumShellItems from the folder. Virtual folders that participate in Navigation and folders in other threads
        /// must specify this value or the application might hang when attempting to traverse the folder.</summary>
        public bool HasNavigationEnum => ShellFolderValueExists("HasNavigationEnum");

        /// <summary>Gets a value indicating whether the WantsUniversalDelegate value is set.</summary>
        public bool WantsUniversalDelegate => ShellFolderValueExists("WantsUniversalDelegate");

        /// <summary>Gets a value indicating whether the verbs for the folder-level context menu should be
        /// suppressed in the user interface.</summary>
        public bool HideFolderVerbs => ShellFolderValueExists("HideFolderVerbs");

        /// <summary>Gets a value indicating whether the folder with the default delete action should be suppressed
        /// in the user interface.</summary>
        public bool HideAsDelete => ShellFolderValueExists("HideAsDelete");

        /// <summary>Gets a value indicating whether the folder with the default delete action should be suppressed
        /// in the user interface on a per-user basis.</summary>
        public bool HideAsDeletePerUser => ShellFolderValueExists("HideAsDeletePerUser");

        /// <summary>Gets a value indicating whether the folder should be suppressed in the user interface on
        /// the desktop. If this value and HideOnDesktopPerUser are both missing, then the folder cannot be
        /// suppressed. If this value is present as REG_DWORD and set to 1, then the folder always appears
        /// anyway. If the value is present and set to 0, the shell hides the folder. If the value is present as
        /// REG_SZ, the data will be the name of a numerical value that should be stored in either
        /// HKEY_CURRENT_USER or HKEY_LOCAL_MACHINE beneath the folder CLSID. If either Desktop or Policy are
        /// set on the numerical value, it determines the visibility of the folder.</summary>
        public bool HideOnDesktop => ShellFolderValueExists("HideOnDesktop");

        /// <summary>Gets a value indicating whether the folder should be suppressed in the user interface on the
        /// desktop on a per-user basis.</summary>
        public bool HideOnDesktopPerUser => ShellFolderValueExists("HideOnDesktopPerUser");

        /// <summary>Gets the fast attribute calculation flags.</summary>
        public int FolderValueFlags => GetShellFolderInt32("FolderValueFlags");

        /// <summary>Gets the folder attributes the shell should request from the folder, or 0 if the value is missing.</summary>
        public int CallForAttributes => GetShellFolderInt32("CallForAttributes");

        /// <summary>Gets the folder attributes that should always be passed in on the dwAttribMask parameter
        /// for IShellFolder::GetAttributesOf, even if the application does not request it, or 0 if the value
        /// is missing.</summary>
        public int RestrictedAttributes => GetShellFolderInt32("RestrictedAttributes");

        /// <summary>Gets a GUID specifying the type of folder. This information can be used to implement
        /// folder specific UI, such as persisting per-folder view state.</summary>
        public string FolderType => GetShellFolderString("FolderType");

        /// <summary>Gets the known folder for which this instance was created.</summary>
        public KnownFolder TargetKnownFolder
        {
            get
            {
                // Only a string that parses as a GUID is accepted; a missing entry, a value of any
                // other type, or unparseable text all give null rather than an exception.
                if (InstanceInitPropertyBagValues.TryGetValue("TargetKnownFolder", out var value) &&
                    value is string text && Guid.TryParse(text, out var folderId))
                    return KnownFolder.Get(folderId);
                // Null here means no known folder is set, not that lookup failed; KnownFolder.Get
                // is only reached with a parsed identifier.
                return null;
            }
        }

        /// <summary>Gets the resolved display name, taking care of <see cref="WindowsShell.FolderSettings.TargetKnownFolder"/>.</summary>
        public override string ResolvedDisplayName
        {
            get
            {
                // The base name is kept as is unless it is itself a GUID string, which is taken as
                // a sign that no friendly name was registered.
                var baseResult = base.ResolvedDisplayName;
                // The parse result is discarded; only whether the text has GUID form matters.
                if (!Guid.TryParse(baseResult, out var _))
                    return baseResult;
                var targetKnownFolder = this.TargetKnownFolder;
                // When the base name is a bare GUID but no target known folder resolves, the GUID
                // text is returned unchanged rather than null or empty.
                if (targetKnownFolder != null)
                    return targetKnownFolder.Name;
                return baseResult;
            }
        }

        /// <summary>Opens the ShellFolder sub-key for this settings instance, or <see langword="null"/>.</summary>
        private RegistryKey OpenShellFolderKey() => OpenClassIdKey("ShellFolder", false);

        /// <summary>Determines whether the given ShellFolder value exists.</summary>
        /// <param name="name">The name.</param>
        private bool ShellFolderValueExists(string name)
        {
            // The key is opened and disposed on every call, so each property read sees the
            // registry as it is now; nothing is cached between reads.
            using (var shellFolderKey = OpenShellFolderKey())
            {
                // A folder with no ShellFolder sub-key reads as having every flag cleared.
                if (shellFolderKey == null)
                    return false;
                // Presence alone is tested, so a value set to 0 or an empty string still counts as
                // existing.
                return shellFolderKey.GetValue(name) != null;
            }
        }

        /// <summary>Gets the given 32-bit integer from the ShellFolder keys.</summary>
        /// <param name="name">The name.</param>
        private int GetShellFolderInt32(string name)
        {
            // Missing key, missing value and a value of any non-DWORD type all collapse to 0, so
            // callers cannot tell "absent" from an explicit zero.
            using (var shellFolderKey = OpenShellFolderKey())
            {
                if (shellFolderKey == null)
                    return 0;
                var value = shellFolderKey.GetValue(name);
                // Only boxed int values match; a REG_QWORD comes back as long and a REG_SZ holding
                // digits as string, and both yield 0.
                if (value is int intValue)
                    return intValue;
                return 0;
            }
        }

        /// <summary>Gets the given string from the ShellFolder keys.</summary>
        /// <param name="name">The name.</param>
        private string GetShellFolderString(string name)
        {
            using (var shellFolderKey = OpenShellFolderKey())
            {
                // Null covers both a missing key and a missing value, so callers see no difference
                // between the two.
                if (shellFolderKey == null)
                    return null;
                var value = shellFolderKey.GetValue(name);
                // REG_EXPAND_SZ is read through RegistryKey.GetValue as a string too, with
                // environment variables expanded by default; other types give null.
                if (value is string textValue)
                    return textValue;
                return null;
            }
        }
    }
}
