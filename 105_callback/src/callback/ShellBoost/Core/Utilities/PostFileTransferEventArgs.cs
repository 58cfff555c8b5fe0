namespace callback.ShellBoost.Core.Utilities
{
	using static ShellUtilities;
	using WindowsShell;
	using System.IO;

	/// <summary>
	/// Posts events arguments for file transfer operations. For operation completed or not executed only.
	/// </summary>
	public class PostFileTransferEventArgs : FileTransferEventArgs
	{
		/// <summary>
		/// This is null when there is no new item, and NewIdList and NewPath then return null.
		/// </summary>
		IShellItem _new;

		internal PostFileTransferEventArgs(TRANSFER_SOURCE_FLAGS flags, IShellItem item, int hr, IShellItem newItem)
			: this(flags, item, null, null, hr, newItem)
		{
		}

		internal PostFileTransferEventArgs(TRANSFER_SOURCE_FLAGS flags, IShellItem item, string newName, int hr, IShellItem newItem)
			: this(flags, item, newName, null, hr, newItem)
		{
		}

		/// <summary>
		/// All overloads end here, passing null when there is no new name or destination folder.
		/// </summary>
		internal PostFileTransferEventArgs(TRANSFER_SOURCE_FLAGS flags, IShellItem item, string newName, IShellItem folder, int hr, IShellItem newItem)
			: base(flags, item, newName, folder)
		{
			_new = newItem;
			// hr is the result code reported for this item's transfer step.
			HResult = hr;
		}

		/// <summary>
		/// New item in destination folder.
		/// </summary>
		public object New => _new;

		/// <summary>
		/// File attributes retrieved before preparation of event data.
		/// </summary>
		public FileAttributes FileAttributes { get; internal set; }

		/// <summary>
		/// Get a copy of the id list of the new item.
		/// </summary>
		public ShellItemIdList NewIdList => _new != null ? ShellUtilities.GetIdList(_new) : null;

		/// <summary>
		/// Get path of the new item.
		/// </summary>
		public string NewPath => _new != null ? ShellUtilities.GetDisplayName(_new, SIGDN.SIGDN_DESKTOPABSOLUTEPARSING) : null;
	}
}
