/*
 * Announces drive types that can be created, and the clearing of that list, through two events.
 * AddDrive packs the name, type name, version, image and a create action into
 * CreatableDriveEventArgs and raises DriveCreatable, while ClearDrives raises
 * CreatableDrivesCleared.
 */
using System;

namespace Melvitia.Server.Core.Providers
{
    class CreatableDriveNotifier : ICreatableDriveNotifier
    {
        public event EventHandler<CreatableDriveEventArgs> DriveCreatable;

        public event EventHandler<EventArgs> CreatableDrivesCleared;

        public void AddDrive(string name, string typeName, string version, System.Drawing.Image image, System.Action<IntPtr> action)
        {
            var eventArgs = new CreatableDriveEventArgs(name, typeName, version, image, action);
            FireCreatable(eventArgs);
        }

        public void ClearDrives()
        {
            // The handler is copied to a local before the null check, so an unsubscribe between
            // the check and the call cannot cause a null invocation. With no subscribers, nothing
            // happens.
            var handler = CreatableDrivesCleared;
            handler?.Invoke(this, new EventArgs());
        }

        void FireCreatable(CreatableDriveEventArgs driveEventArgs)
        {
            var handler = DriveCreatable;
            handler?.Invoke(this, driveEventArgs);
        }
    }

    public class CreatableDriveEventArgs : EventArgs
    {
        public string DriveName { get; private set; }

        public string DriveTypeName { get; private set; }

        public string DriveVersion { get; private set; }

        public Action<IntPtr> CreateDriveAction { get; private set; }

        public System.Drawing.Image Image { get; private set; }

        public CreatableDriveEventArgs(string driveName, string driveTypeName, string driveVersion, System.Drawing.Image image, Action<IntPtr> createDriveAction)
        {
            DriveName = driveName;
            DriveTypeName = driveTypeName;
            DriveVersion = driveVersion;
            CreateDriveAction = createDriveAction;
            Image = image;
        }
    }
}
