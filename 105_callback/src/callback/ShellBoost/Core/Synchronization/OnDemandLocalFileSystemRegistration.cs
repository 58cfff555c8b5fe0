using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Windows;
using callback.ShellBoost.Core.Ipc;
using callback.ShellBoost.Core.Synchronization;
using callback.ShellBoost.Core.Utilities;
using Microsoft.Win32;

namespace callback.ShellBoost.Core.Synchronization
{
	/// <summary>
	/// Class to store the registration configuration of the ShellBoost CloudFile API file system.
	/// </summary>
	///
	public class OnDemandLocalFileSystemRegistration
	{
		/// <summary>
		/// Creates a new instance of this options class.
		/// </summary>
		public OnDemandLocalFileSystemRegistration()
		{
			// This is only the master switch, and ComputeEnableFolderIndexing still checks the
			// drive type of each root.
			EnableFolderIndexing = true;

			AddUserSidToProviderName = true;
			// Both null-conditional steps can yield null, for example when the token has no user
			// SID, and FinalProviderName then adds no SID at all.
			UserSid = WindowsIdentity.GetCurrent()?.User?.ToString();
			// Path registration is keyed per user by default, in line with the per-user provider
			// name below.
			UseUserSidForPathRegistration = true;

			RegisterForShell = true;

			AllowItemAvailability = true;
			// The sync status, pause and refresh shell features are opted out by default, while
			// item availability and partial files are allowed.
			AllowSyncStatus = false;
			AllowSyncPause = false;
			AllowSyncRefresh = false;
			AllowPartialFile = true;
			HideShare = true;
			HardLinkPolicy = OnDemandHardLinkPolicy.Allowed;

			// The flags are combined with a bitwise OR, so this default compares the file creation
			// time, the directory creation time and the file last write time.
			InSyncPolicy = OnDemandInSyncPolicy.FileCreationTime | OnDemandInSyncPolicy.DirectoryCreationTime | OnDemandInSyncPolicy.FileLastWriteTime;
			HydrationPolicy = OnDemandHydrationPolicy.Partial;
			// The modifier starts at None so that the version check below is the only way
			// AutoDehydrationAllowed is set by default.
			HydrationPolicyModifier = OnDemandHydrationPolicyModifier.None;
			// Below this kernel version the modifier stays None, and auto-dehydration is never
			// requested.
			if (WindowsUtilities.KernelVersion >= new Version(10, 0, 17134))
			{
				HydrationPolicyModifier |= OnDemandHydrationPolicyModifier.AutoDehydrationAllowed;
			}

			// Full population by default means folder contents are always listed in full.
			PopulationPolicy = OnDemandPopulationPolicy.AlwaysFull;
		}

		/// <summary>
		/// Gets SID of the owner of this on-demand file system.
		/// </summary>
		/// <seealso cref="AddUserSidToProviderName"/>
		/// <seealso cref="UseUserSidForPathRegistration"/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Browsable(false)]
		public virtual String UserSid { get; set; }


		/// See the <see cref="OnDemandLocalFileSystemRegistration.ProviderName"/> property.
		///
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Browsable(false)]
		public virtual String ProviderName { get; set; }

		/// Gets the final provider name computed from the <see
		/// cref="OnDemandLocalFileSystemRegistration.ProviderName"/>, <see
		/// cref="OnDemandLocalFileSystemRegistration.AddUserSidToProviderName"/> and <see
		/// cref="OnDemandLocalFileSystemRegistration.UserSid"/> properties.
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Browsable(false)]
		public virtual String FinalProviderName
		{
			get
			{
				// A null or whitespace-only ProviderName falls back to the IPC server display
				// name.
				var providerName = ProviderName;
				if (String.IsNullOrWhiteSpace(providerName))
				{
					providerName = IpcServer.Default.DisplayName;
				}

				// Backslashes become dots, so a name such as "Corp\Drive" becomes "Corp.Drive"
				// before the SID is added.
				providerName = providerName.Replace("\\", ".");

				// A null UserSid skips the SID step even when AddUserSidToProviderName is true, so
				// the name is then shared by every user.
				if (AddUserSidToProviderName && UserSid != null)
				{
					// The placeholder is matched without regard to case, so "{USERSID}" is also
					// replaced.
					if (providerName.IndexOf("{userSid}", StringComparison.OrdinalIgnoreCase) >= 0)
					{
						// Every occurrence of the placeholder is replaced, and no "!" suffix is
						// added in this branch.
						providerName = Conversions.Replace(providerName, "{userSid}", UserSid, StringComparison.OrdinalIgnoreCase);
					}
					else
					{
						// makes the use of a specific user SID for every provider, so that each one is unique
						providerName += "!" + UserSid;
					}
				}

				// The name is recomputed on every read and never cached, so changes to
				// ProviderName or UserSid show up at once. For example, "Acme" with SID
				// "S-1-5-21-1-2-3-1001" gives "Acme!S-1-5-21-1-2-3-1001".
				return providerName;
			}
		}

		/// See the <see cref="OnDemandLocalFileSystemRegistration.ProviderVersion"/> property.
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Browsable(false)]
		public virtual String ProviderVersion { get; set; }

		/// See the <see cref="OnDemandLocalFileSystemRegistration.ProviderDisplayName"/>
		/// property.
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Browsable(false)]
		public virtual String ProviderDisplayName { get; set; }

		/// See the <see cref="OnDemandLocalFileSystemRegistration.ProviderIconResource"/>
		/// property.
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Browsable(false)]
		public virtual String ProviderIconResource { get; set; }


		/// See the <see
		/// cref="OnDemandLocalFileSystemRegistration.RegisterForShell"/> property.
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Browsable(false)]
		public virtual Boolean RegisterForShell { get; set; }

		/// See the <see
		/// cref="OnDemandLocalFileSystemRegistration.AddUserSidToProviderName"/>
		/// property.
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Browsable(false)]
		public virtual Boolean AddUserSidToProviderName { get; set; }

		/// See the <see
		/// cref="OnDemandLocalFileSystemRegistration.UseUserSidForPathRegistration"/>
		/// property.
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Browsable(false)]
		public virtual Boolean UseUserSidForPathRegistration { get; set; }

		/// See the <see cref="OnDemandLocalFileSystemRegistration.RegisterFunc"/> property.
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Browsable(false)]
		public virtual Action<String, OnDemandLocalFileSystemRegistration, RegistryKey> RegisterFunc { get; set; }



		/// See the <see cref="OnDemandLocalFileSystemRegistration.AllowItemAvailability"/>
		/// property.
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Browsable(false)]
		public virtual Boolean AllowItemAvailability { get; set; }

		/// See the <see cref="OnDemandLocalFileSystemRegistration.AllowSyncStatus"/>
		/// property.
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Browsable(false)]
		public virtual Boolean AllowSyncStatus { get; set; }

		/// See the <see cref="OnDemandLocalFileSystemRegistration.AllowSyncPause"/>
		/// property.
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Browsable(false)]
		public virtual Boolean AllowSyncPause { get; set; }

		/// See the <see cref="OnDemandLocalFileSystemRegistration.AllowSyncRefresh"/>
		/// property.
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Browsable(false)]
		public virtual Boolean AllowSyncRefresh { get; set; }

		/// See the <see cref="OnDemandLocalFileSystemRegistration.AllowPartialFile"/>
		/// property.
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Browsable(false)]
		public virtual Boolean AllowPartialFile { get; set; }

		/// See the <see cref="OnDemandLocalFileSystemRegistration.HideContextMenu"/>
		/// property.
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Browsable(false)]
		public virtual Boolean HideContextMenu { get; set; }

		/// See the <see cref="OnDemandLocalFileSystemRegistration.HideShare"/> property.
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Browsable(false)]
		public virtual Boolean HideShare { get; set; }

		/// See the <see cref="OnDemandLocalFileSystemRegistration.ShowAsGroup"/> property.
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Browsable(false)]
		public virtual Boolean ShowAsGroup { get; set; }

		/// See the <see cref="OnDemandLocalFileSystemRegistration.EnableFolderIndexing"/>
		/// property.
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Browsable(false)]
		public virtual Boolean EnableFolderIndexing { get; set; }

		/// <summary>
		/// This function can be overriden to provide a more custom and advanced way to compute which folders should be
		/// indexed or not.
		/// </summary>
		protected internal virtual Boolean ComputeEnableFolderIndexing(String rootPath)
		{
			// A null path is rejected before the master switch is checked, so even a disabled
			// configuration throws on null.
			if (rootPath == null) throw new ArgumentNullException(nameof(rootPath));
			// Only rooted paths are accepted because the drive is found from Path.GetPathRoot, and
			// a relative path has no root to match.
			if (!Path.IsPathRooted(rootPath)) throw new ArgumentException(null, nameof(rootPath));

			// When indexing is switched off, the drive is never looked up and the result is always
			// false.
			if (!EnableFolderIndexing)
			{
				return false;
			}

			// For "C:\Data\Sync" the root is "C:\", which is then compared without regard to case
			// against each drive's RootDirectory.FullName.
			var root = Path.GetPathRoot(rootPath);
			try
			{
				// DriveInfo.GetDrives can throw, for example on access errors, and any exception
				// falls to the catch block.
				var drive =
					DriveInfo.GetDrives()
						.FirstOrDefault(d => Conversions.EqualsIgnoreCase(d.RootDirectory.FullName, root, false));

				// Only fixed drives are indexed, so removable, network and optical roots return
				// false. If no drive matches the root, FirstOrDefault yields null, the member
				// access throws, and the catch block returns true.
				return drive.DriveType == DriveType.Fixed;
			}
			catch
			{
				// Any failure resolves to true, which keeps indexing on whenever the drive type
				// cannot be determined.
				return true;
			}
		}

		/// See the <see cref="OnDemandLocalFileSystemRegistration.Force"/> property.
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Browsable(false)]
		public virtual Boolean Force { get; set; }

		/// See the <see
		/// cref="OnDemandLocalFileSystemRegistration.ThumbnailProviderClsid"/> property.
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Browsable(false)]
		public virtual Guid ThumbnailProviderClsid { get; set; }

		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Browsable(false)]
		public virtual OnDemandProtectionMode ProtectionMode { get; set; }

		/// <summary>
		/// The constructor sets this to Allowed by default.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Browsable(false)]
		public virtual OnDemandHardLinkPolicy HardLinkPolicy { get; set; }
		/// <seealso cref="OnDemandLocalFileSystemOptions.ForceFullHydration"/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Browsable(false)]
		public virtual OnDemandHydrationPolicy HydrationPolicy { get; set; }
		/// <summary>
		/// Flags-style value: the constructor may OR in AutoDehydrationAllowed depending on the
		/// kernel version.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Browsable(false)]
		public virtual OnDemandHydrationPolicyModifier HydrationPolicyModifier { get; set; }
		/// <summary>
		/// Flags-style value, built from creation and last write time flags by default.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Browsable(false)]
		public virtual OnDemandInSyncPolicy InSyncPolicy { get; set; }
		/// <seealso cref="OnDemandLocalFileSystemOptions.ForceFullHydration"/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Browsable(false)]
		public virtual OnDemandPopulationPolicy PopulationPolicy { get; set; }
	}
}
