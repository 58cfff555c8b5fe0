/*
 * Defines Windows property keys for zip folder entries; all five share one format GUID and differ
 * only by property id, from 2 to 6.
 */
using System;
using System.Runtime.InteropServices;

namespace callback.ShellBoost.Core.WindowsPropertySystem
{
    public static partial class System
    {
        public static class ZipFolder {
            /// <summary>
            /// Each getter builds a new PropertyKey on every access instead of reading a stored
            /// field.
            /// </summary>
            public static PropertyKey CRC32 => new PropertyKey(new Guid("e88dcce0-b7b3-11d1-a9f0-00aa0060fa31"), 5);

            public static PropertyKey CompressedSize => new PropertyKey(new Guid("e88dcce0-b7b3-11d1-a9f0-00aa0060fa31"), 6);

            public static PropertyKey Encrypted => new PropertyKey(new Guid("e88dcce0-b7b3-11d1-a9f0-00aa0060fa31"), 2);

            public static PropertyKey Method => new PropertyKey(new Guid("e88dcce0-b7b3-11d1-a9f0-00aa0060fa31"), 3);

            public static PropertyKey Ratio => new PropertyKey(new Guid("e88dcce0-b7b3-11d1-a9f0-00aa0060fa31"), 4);

        }

    }
}
