using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using callback.ShellBoost.Core.WindowsShell;

namespace callback.ShellBoost.Core.Utilities {
    /// <summary>Implements the IComparer interface for icon image bitmaps.</summary>
    public class IconComparer : IComparer<Bitmap> {

        /// <summary>Gets or sets the <see cref="ListSortDirection"/> value.</summary>
        /// <value>Ascending by default.</value>
        public virtual ListSortDirection Direction { get; set; }

        /// <summary>Compares two icons and returns a value indicating 
        /// whether one is less than, equal to, or greater than the other.</summary>
        public virtual int Compare(Bitmap x, Bitmap y) {
            if (x == null) throw new ArgumentNullException(nameof(x));
            if (y == null) throw new ArgumentNullException(nameof(y));

            // The same instance compares equal without examining its pixels.
            if (ReferenceEquals(x, y)) return 0;

            var result = PrivateCompare(x, y);
            // Descending just negates the result, so equal items remain equal.
            return Direction == ListSortDirection.Ascending ? result : -result;
        }

        private static uint GetColorCount(Bitmap bmp) {
            // A palette, when present, takes priority over the pixel format.
            if (bmp.Palette.Entries.Length != 0) return (uint)bmp.Palette.Entries.Length;
            if (bmp.PixelFormat == PixelFormat.Format16bppArgb1555) return 65536;
            if (bmp.PixelFormat == PixelFormat.Format16bppGrayScale) return 65536;
            if (bmp.PixelFormat == PixelFormat.Format16bppRgb555) return 32768;
            if (bmp.PixelFormat == PixelFormat.Format16bppRgb565) return 65536;
            if (bmp.PixelFormat == PixelFormat.Format1bppIndexed) return 2;
            if (bmp.PixelFormat == PixelFormat.Format24bppRgb) return 16777216;
            // 2^32 does not fit in uint, so the largest value is used to rank alpha formats above
            // others.
            if (bmp.PixelFormat == PixelFormat.Format32bppArgb) return 4294967295;
            if (bmp.PixelFormat == PixelFormat.Format32bppPArgb) return 4294967295;
            if (bmp.PixelFormat == PixelFormat.Format32bppRgb) return 16777216;
            if (bmp.PixelFormat == PixelFormat.Format48bppRgb) return 16777216;
            if (bmp.PixelFormat == PixelFormat.Format4bppIndexed) return 8;
            if (bmp.PixelFormat == PixelFormat.Format64bppArgb) return 16777216;
            if (bmp.PixelFormat == PixelFormat.Format64bppPArgb) return 4294967295;
            if (bmp.PixelFormat == PixelFormat.Format8bppIndexed) return 256;
            // Unknown formats count as 0 and therefore sort before every known one in ascending
            // order.
            return 0;
        }

        /// <summary>
        /// Order of keys: icon metadata color count, then bitmap color count, then area, then the
        /// reversed index.
        /// </summary>
        private static int PrivateCompare(Bitmap x, Bitmap y) {
            var xInfo = x.Tag as IconInformation;
            var yInfo = y.Tag as IconInformation;
            if (xInfo != null && yInfo != null) {
                // Both bitmaps need IconInformation tags; the sortable count makes 0 (meaning many
                // colors) sort highest.
                if (xInfo.ColorCount != yInfo.ColorCount) return xInfo.SortableColorCount.CompareTo(yInfo.SortableColorCount);
            }
            var cc1 = GetColorCount(x);
            var cc2 = GetColorCount(y);
            if (cc1 != cc2) return cc1.CompareTo(cc2);

            var size1 = x.Width * x.Height;
            var size2 = y.Width * y.Height;
            if (size1 != size2) return size1.CompareTo(size2);

            if (xInfo == null || yInfo == null) return 0;
            // Negated, so for ties a lower index sorts later in ascending order.
            return -xInfo.Index.CompareTo(yInfo.Index);
        }
    }

    /// <summary>Stores information about an image in an icon image group.</summary>
    public sealed class IconInformation {
        internal IconInformation() { 
        }

        /// <summary>Gets a string that identifies the icon image.</summary>
        public string Id { get; internal set; }

        /// <summary>Gets the index of the icon image in the icon image group.</summary>
        public int Index { get; internal set; }

        /// <summary>Gets a string that identifies the icon image group.</summary>
        public string GroupId { get; internal set; }

        /// <summary>Gets the resource ID of the icon image group.</summary>
        public int GroupIndex { get; internal set; }

        /// <summary>Gets the number of colors.</summary>
        public int ColorCount { get; internal set; }

        /// <summary>
        /// Zero is mapped to the maximum so it ranks above any explicit count, e.g. 0 beats 256.
        /// </summary>
        internal int SortableColorCount => ColorCount == 0 ? int.MaxValue : ColorCount;
    }
}
