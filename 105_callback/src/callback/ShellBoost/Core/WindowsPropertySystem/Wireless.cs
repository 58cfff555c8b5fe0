/*
 * Defines the Windows property key for wireless security: a fixed format GUID with property id 4,
 * rebuilt on each read.
 */
using System;
using System.Runtime.InteropServices;

namespace callback.ShellBoost.Core.WindowsPropertySystem
{
    public static partial class System
    {
        public static partial class Wireless {
            public static PropertyKey Security => new PropertyKey(new Guid("9b34bbb9-949c-488d-9a6d-eeb47c847a2f"), 4);
        }

    }
}
