/*
 * Event data that lets a handler narrow which file dialog event properties are wanted. _changed
 * becomes true only when Properties is set to a value different from the current one.
 */
using System;

namespace callback.ShellBoost.Core
{
    public sealed class GetFileDialogPropertiesEventArgs : EventArgs
    {
        internal bool _changed;

        private FileDialogEventProperties _properties;

        internal GetFileDialogPropertiesEventArgs(ShellFolder folder, FileDialogEventType type)
        {
            Folder = folder;
            Type = type;
            // Starts with every property selected, so a handler only clears what it does not want.
            _properties = FileDialogEventProperties.All;
        }

        public ShellFolder Folder { get; }

        public FileDialogEventType Type { get; }

        public FileDialogEventProperties Properties
        {
            get => _properties;
            set
            {
                if (_properties == value)
                    return;

                _properties = value;
                _changed = true;
            }
        }
    }
}
