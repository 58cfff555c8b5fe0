using System;

namespace Melvitia.Server.Core.Providers
{
	/// <summary>
	/// Interface for the object that advertises the ability to create drive.
	/// </summary>
	public interface ICreatableDriveNotifier
	{
		/// <summary>
		/// Fires when a particular Drive is new or has the ability to create new drives.
		/// </summary>
		event EventHandler<CreatableDriveEventArgs> DriveCreatable;

		/// <summary>
		/// Fires when the list of creatable drives has been cleared.
		/// </summary>
		event EventHandler<EventArgs> CreatableDrivesCleared;
	}
}
