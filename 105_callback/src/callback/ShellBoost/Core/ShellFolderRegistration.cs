/*
 * Adds or removes a subkey named by a folder's class id under an Explorer NameSpace location to
 * show or hide that folder, using the current user or local machine hive by mode. It also reads
 * and writes the System.IsPinnedToNameSpaceTree value on the folder's CLSID key. Show, Hide and
 * the public Toggle all call the private Toggle with a nullable target state.
 */
using System;
using System.IO;
using System.Linq;
using callback.ShellBoost.Core.Client;
using callback.ShellBoost.Core.Utilities;
using Microsoft.Win32;

namespace callback.ShellBoost.Core {
	public class ShellFolderRegistration {
		const string _systemIsPinnedToNameSpaceTree = "System.IsPinnedToNameSpaceTree";
		public virtual ServerStart ServerStart {
			get; set;
		}
		public static void Show(Guid folderClassId, string location, RegistrationMode mode = RegistrationMode.User) => Toggle(folderClassId, location, true, mode);
		public static void Hide(Guid folderClassId, string location, RegistrationMode mode = RegistrationMode.User) => Toggle(folderClassId, location, false, mode);
		public static bool Toggle(Guid folderClassId, string location, RegistrationMode mode = RegistrationMode.User) => Toggle(folderClassId, location, null, mode);
		/// <summary>
		/// A null showOrHide flips the current state, true only adds and false only removes. The
		/// result is whether the subkey exists afterwards, and it is false when the NameSpace key
		/// is missing.
		/// </summary>
		static bool Toggle(Guid folderClassId, string location, bool? showOrHide, RegistrationMode mode) {
			if( location == null ) {
				throw new ArgumentNullException("location");
			}
			var key = mode == RegistrationMode.Machine ? Registry.LocalMachine : Registry.CurrentUser;
			// For example, "Desktop" opens
			// Software\Microsoft\Windows\CurrentVersion\Explorer\Desktop\NameSpace, and nothing is
			// created if that key is absent.
			using( var k = key.OpenSubKey(Path.Combine(@"Software\Microsoft\Windows\CurrentVersion\Explorer", location, "NameSpace"), true) ) {
				if( k == null ) {
					return false;
				}
				// The braced upper-case GUID is the subkey name, and existing names are matched
				// ignoring case.
				var name = folderClassId.ToString("B").ToUpperInvariant();
				if( k.GetSubKeyNames().Any(kk => kk.EqualsIgnoreCase(name)) ) {
					if( showOrHide == true ) {
						return true;
					}
					k.DeleteSubKey(folderClassId.ToString("B").ToUpperInvariant(), false);
					return false;
				}
				if( showOrHide == false ) {
					return false;
				}
				k.CreateSubKey(name, false);
				return true;
			}
		}
		public static bool IsShown(Guid folderClassId, string location, RegistrationMode mode = RegistrationMode.User) {
			if( location == null ) {
				throw new ArgumentNullException("location");
			}
			var key = mode == RegistrationMode.Machine ? Registry.LocalMachine : Registry.CurrentUser;
			// The key is opened read-only since it is only read here.
			using( var k = key.OpenSubKey(Path.Combine(@"Software\Microsoft\Windows\CurrentVersion\Explorer", location, "NameSpace"), false) ) {
				if( k == null ) {
					return false;
				}
				var name = folderClassId.ToString("B").ToUpperInvariant();
				return k.GetSubKeyNames().Any(kk => kk.EqualsIgnoreCase(name));
			}
		}
		/// <summary>
		/// Machine mode reads HKEY_CLASSES_ROOT\CLSID and user mode reads
		/// HKEY_CURRENT_USER\Software\Classes\CLSID. Null means the class key or the value is
		/// missing, and otherwise ChangeType converts the value with false as its default.
		/// </summary>
		public static bool? GetIsPinnedToNameSpaceTree(Guid folderClassId, RegistrationMode mode = RegistrationMode.User) {
			string subKey;
			RegistryKey key;
			if( mode == RegistrationMode.Machine ) {
				key = Registry.ClassesRoot;
				subKey = "CLSID";
			} else {
				key = Registry.CurrentUser;
				subKey = @"Software\Classes\CLSID";
			}
			using( var k = key.OpenSubKey(Path.Combine(subKey, folderClassId.ToString("B").ToUpperInvariant())) ) {
				if( k == null ) {
					return null;
				}
				var value = k.GetValue(_systemIsPinnedToNameSpaceTree);
				if( value == null ) {
					return null;
				}
				return value.ChangeType<bool>(false);
			}
		}
		/// <summary>
		/// Returns the old value, read as in GetIsPinnedToNameSpaceTree, then writes 1 for true,
		/// writes 0 for false, or deletes the value for null. Nothing is written when the class key
		/// cannot be opened.
		/// </summary>
		public static bool? SetIsPinnedToNameSpaceTree(Guid folderClassId, bool? value, RegistrationMode mode = RegistrationMode.User) {
			string subKey;
			RegistryKey key;
			if( mode == RegistrationMode.Machine ) {
				key = Registry.ClassesRoot;
				subKey = "CLSID";
			} else {
				key = Registry.CurrentUser;
				subKey = @"Software\Classes\CLSID";
			}
			using( var k = key.OpenSubKey(Path.Combine(subKey, folderClassId.ToString("B").ToUpperInvariant()), true) ) {
				if( k == null ) {
					return null;
				}
				var oldValue = k.GetValue(_systemIsPinnedToNameSpaceTree);
				bool? fixedOldValue;
				if( oldValue == null ) {
					fixedOldValue = null;
				} else {
					fixedOldValue = oldValue.ChangeType<bool>(false);
				}
				if( value != null ) {
					k.SetValue(_systemIsPinnedToNameSpaceTree, value.Value ? 1 : 0);
				} else {
					// Passing false keeps an already missing value from raising an error.
					k.DeleteValue(_systemIsPinnedToNameSpaceTree, false);
				}
				return fixedOldValue;
			}
		}
	}
}
