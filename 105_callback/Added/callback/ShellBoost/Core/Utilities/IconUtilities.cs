using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

namespace callback.ShellBoost.Core.Utilities
{
    public static class IconUtilities
    {
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern int ExtractIconEx(string lpszFile, int nIconIndex, IntPtr[] phiconLarge, IntPtr[] phiconSmall, int nIcons);

        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        /// <summary>The large and small icons at <paramref name="index"/> of a module or icon file, as bitmaps.</summary>
        public static IReadOnlyList<Bitmap> LoadIcons(string path, int index)
        {
            if (path == null)
                throw new ArgumentNullException(nameof(path));

            var large = new IntPtr[1];
            var small = new IntPtr[1];
            var list = new List<Bitmap>();
            if (ExtractIconEx(path, index, large, small, 1) <= 0)
                return list;

            foreach (var handle in new[] { large[0], small[0] })
            {
                if (handle == IntPtr.Zero)
                    continue;

                using (var icon = Icon.FromHandle(handle))
                {
                    list.Add(icon.ToBitmap());
                }
                DestroyIcon(handle);
            }
            return list;
        }
    }
}
