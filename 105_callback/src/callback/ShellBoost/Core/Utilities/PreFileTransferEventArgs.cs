/*
 * Passes the transfer flags, the source shell item, and an optional new name and destination
 * folder to FileTransferEventArgs for notifications raised before a transfer; the shorter
 * constructors pass null for what they omit.
 */
namespace callback.ShellBoost.Core.Utilities
{
	using static ShellUtilities;
	using WindowsShell;

	/// <summary>
	/// Pre events arguments for file transfer operations.
	/// </summary>
	public class PreFileTransferEventArgs : FileTransferEventArgs
	{
		internal PreFileTransferEventArgs(TRANSFER_SOURCE_FLAGS flags, IShellItem item)
			: this(flags, item, null, null)
		{
		}

		internal PreFileTransferEventArgs(TRANSFER_SOURCE_FLAGS flags, IShellItem item, string newName)
			: this(flags, item, newName, null)
		{
		}

		internal PreFileTransferEventArgs(TRANSFER_SOURCE_FLAGS flags, IShellItem item, string newName, IShellItem folder)
			: base(flags, item, newName, folder)
		{
		}
	}
}
