/*
 * Holds the data of one file or folder event: the user, the path, the kinds of object, event and
 * stage, the time, whether the item is hidden, a set of settings of the process involved and a
 * string map of extra properties. Every value is set once by the internal constructor, so only
 * this assembly builds these objects and other code can only read them.
 */
namespace FileSystemMonitor.Core
{
    using System;
    using System.Collections.Generic;
    using static ProcessConfig;

    public class ObjectEventArgs : EventArgs
    {
        #region ConstructorMethods

        /// <summary>
        /// Keeps the props dictionary as passed, without copying it, so later changes made by the
        /// caller show through Properties.
        /// </summary>
        internal ObjectEventArgs(string user, string path, ObjectType objType, EventType evntType, StageType stageType, DateTime dateTime, bool isHidden, ProcessArgs processInfo, IDictionary<string, string> props)
        {
            User = user;
            Path = path;
            Object = objType;
            Event = evntType;
            Stage = stageType;
            EventDateTime = dateTime;
            ProcessArgsData = processInfo;
            IsHidden = isHidden;
            Properties = props;
        }

        #endregion ConstructorMethods

        #region PropertyMethods

        public string User { get; private set; }

        public string Path { get; private set; }

        public ObjectType Object { get; private set; }

        public EventType Event { get; private set; }

        public StageType Stage { get; private set; }

        public DateTime EventDateTime { get; private set; }

        public bool IsHidden { get; private set; }

        public ProcessArgs ProcessArgsData { get; private set; }

        public IDictionary<string, string> Properties { get; private set; }

        #endregion PropertyMethods

        #region ChildClasses

        /// <summary>
        /// All values are get-only and set in the constructor, so an instance can't change after it
        /// is built.
        /// </summary>
        public sealed class ProcessArgs
        {
            public ProcessArgs(int id,
                string name,
                bool keepsFilesOpen,
                bool allowFileDownloadWhileOpen,
                int autoSyncInterval,
                bool suppressLockNotifications,
                bool silentSync
            )
            {
                Id = id;
                Name = name;
                KeepsFilesOpen = keepsFilesOpen;
                AllowFileDownloadWhileOpen = allowFileDownloadWhileOpen;
                AutoSyncInterval = autoSyncInterval;
                SuppressLockNotifications = suppressLockNotifications;
                SilentSync = silentSync;
            }

            public int Id { get; }

            public string Name { get; }

            public bool KeepsFilesOpen { get; }

            public bool AllowFileDownloadWhileOpen { get; }

            public int AutoSyncInterval { get; }

            public bool SuppressLockNotifications { get; }

            public bool SilentSync { get; }
        }

        #endregion ChildClasses

        /// <summary>
        /// The numbers are given explicitly, so reordering the members keeps each value's number.
        /// </summary>
        public enum EventType
        {
            Open = 0,
            Create = 1,
            Edit = 2,
            Delete = 3,
            Rename = 4
        }

        public enum ObjectType
        {
            File = 0,
            Folder = 1
        }

        public enum PropertyName
        {
            RenamedTo = 0
        }

        public enum StageType
        {
            Pre = 0,
            Post = 1
        }
    }
}
