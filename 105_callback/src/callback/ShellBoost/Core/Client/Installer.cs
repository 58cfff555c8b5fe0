using System;
using System.Globalization;
using callback.ShellBoost.Core.Utilities;

namespace callback.ShellBoost.Core.Client
{
	/// <summary>
	/// The core class to install Windows Shell Folder instances
	/// </summary>
	public partial class Installer
	{
		/// <summary>
		/// Provide an optional logger
		/// </summary>
		public ILogger Logger { get; set; }

		/// <summary>
		/// The configuration of the Shell Folder to install
		/// </summary>
		public ShellFolderConfiguration Configuration { get; set; }

		/// <summary>
		/// The value is computed once, in a thread-safe way, and cached; it rests on whether
		/// RegionInfo for "en-US" reports the name "US".
		/// </summary>
		private static readonly Lazy<bool> _isNetCore =
		new Lazy<bool>(() => !new RegionInfo("en-US").Name.EqualsIgnoreCase("US"), true);
	}

}
