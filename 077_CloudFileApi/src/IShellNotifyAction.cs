/*
 * Wraps Windows shell change notifications as small command objects, one nested class per event
 * kind, each holding a path. Each sends SHChangeNotify when Execute is called with extra SHCNF
 * flags to OR in. Changed, Renamed, Created, Deleted and ChildrenChanged swallow every exception
 * so a failed notification never reaches the caller; AttributesChanged and AssociationChanged let
 * exceptions through.
 */
using System;
using Autodesk.Extensions;
using Vanara.PInvoke;
using static Vanara.PInvoke.Shell32;

namespace CloudFileApi
{
	public interface IShellNotifyAction
	{
		/// <summary>
		/// addFlags is ORed with the variant's item-format flag, so callers pass extra options such
		/// as SHCNF_FLUSH, or zero for none.
		/// </summary>
		void Execute(SHCNF addFlags);

		string Path { get; }

		public class Changed : IShellNotifyAction
		{
			public Changed(ShellItemType itemType, string path)
			{
				Path = path;
				ItemType = itemType;
			}

			public ShellItemType ItemType { get; }
			public string Path { get; }

			public void Execute(SHCNF addFlags)
			{
				try
				{
					// Converts the path into an item ID list and passes it as both items of the
					// update event.
					var path = ILCreateFromPath(Path);

					SHChangeNotify(
						SHCNE.SHCNE_UPDATEITEM,
						SHCNF.SHCNF_IDLIST | addFlags,
						path,
						path);
				}
				catch (Exception)
				{
					//Ignored
				}
			}
		}

		public class Renamed : IShellNotifyAction
		{
			public Renamed(ShellItemType itemType, string newPath, PIDL? newPidl, PIDL? oldPidl)
			{
				ItemType = itemType;
				Path = newPath;
				NewPidl = newPidl;
				OldPidl = oldPidl;
			}

			public PIDL? NewPidl { get; }
			public PIDL? OldPidl { get; }
			public ShellItemType ItemType { get; }

			public string Path { get; }

			public void Execute(SHCNF addFlags)
			{
				try
				{
					// Any ItemType other than File selects the folder rename event; the old PIDL
					// goes first and the new one second, both used as given.
					SHChangeNotify(
						ItemType == ShellItemType.File
							? SHCNE.SHCNE_RENAMEITEM
							: SHCNE.SHCNE_RENAMEFOLDER,
						SHCNF.SHCNF_IDLIST | addFlags, OldPidl, NewPidl);
				}
				catch (Exception)
				{
					//Ignored
				}
			}
		}

		public class Created : IShellNotifyAction
		{
			public Created(ShellItemType itemType, string path)
			{
				ItemType = itemType;
				Path = path;
			}

			public ShellItemType ItemType { get; }

			public string Path { get; }

			public void Execute(SHCNF addFlags)
			{
				try
				{
					var path = ILCreateFromPath(Path);

					SHChangeNotify(
						ItemType == ShellItemType.File
							? SHCNE.SHCNE_CREATE
							: SHCNE.SHCNE_MKDIR,
						SHCNF.SHCNF_IDLIST | addFlags,
						path,
						path);
				}
				catch (Exception)
				{
					//Ignored
				}
			}
		}

		public class Deleted : IShellNotifyAction
		{
			public Deleted(ShellItemType itemType, string path, PIDL pidl)
			{
				ItemType = itemType;
				Path = path;
				Pidl = pidl;
			}

			public ShellItemType ItemType { get; }
			public string Path { get; }
			public PIDL Pidl { get; }

			public void Execute(SHCNF addFlags)
			{
				try
				{
					// Uses the PIDL supplied at construction instead of resolving Path, and passes
					// it as both items.
					SHChangeNotify(
						ItemType == ShellItemType.File
							? SHCNE.SHCNE_DELETE
							: SHCNE.SHCNE_RMDIR,
						SHCNF.SHCNF_IDLIST | addFlags,
						Pidl, Pidl);
				}
				catch (Exception)
				{
					//Ignored
				}
			}
		}

		public class ChildrenChanged : IShellNotifyAction
		{
			public ChildrenChanged(string path)
			{
				Path = path;
			}

			public string Path { get; }

			public void Execute(SHCNF addFlags)
			{
				try
				{
					// Sends the directory-updated event by path string (SHCNF_PATHW), with no
					// second item.
					SHChangeNotify(
						SHCNE.SHCNE_UPDATEDIR,
						SHCNF.SHCNF_PATHW | addFlags,
						Path,
						null);
				}
				catch (Exception)
				{
					//Ignored
				}
			}
		}

		public sealed class AttributesChanged : IShellNotifyAction
		{
			public AttributesChanged(string path)
			{
				// Rejects a null or whitespace path up front through Check.
				Check.IsNotNullOrWhitespace(path, nameof(path));

				Path = path;
			}

			public string Path { get; }

			public void Execute(SHCNF addFlags)
			{
				// There is no try block here, so any exception from SHChangeNotify reaches the
				// caller.
				SHChangeNotify(
					SHCNE.SHCNE_ATTRIBUTES,
					SHCNF.SHCNF_PATHW | addFlags,
					Path,
					null);
			}
		}

		public sealed class AssociationChanged : IShellNotifyAction
		{
			public AssociationChanged(string path = null)
			{
				// A null path becomes the empty string.
				Path = path ?? string.Empty;
			}

			public string Path { get; }

			public void Execute(SHCNF addFlags)
			{
				// Path is not used: the association-changed event is sent with both item pointers
				// zero.
				SHChangeNotify(
					SHCNE.SHCNE_ASSOCCHANGED,
					SHCNF.SHCNF_IDLIST | addFlags,
					IntPtr.Zero,
					IntPtr.Zero);
			}
		}
	}
}
