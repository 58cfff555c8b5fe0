/*
 * Models one shell context-menu entry: its text, verb, state and type flags, optional image,
 * placement hints, child entries and an Invoke event. An item built with a ShellMenu takes its Id
 * and Index from that menu's counters, while one built without a menu keeps both at 0. The image
 * is held either as a managed Bitmap or as a raw handle, never both, and BitmapPath lazily writes
 * the Bitmap to a temp PNG named by its pixel checksum. ImportToMenu deep-copies an item tree into
 * another menu, and the Is* properties each toggle one bit of State or Type.
 */
using System;
using System.Collections.Generic;
using callback.ShellBoost.Core.WindowsShell;
using System.Drawing;
using System.Linq;
using System.IO;
using callback.ShellBoost.Core.Utilities;

namespace callback.ShellBoost.Core
{
    public class ShellMenuItem : IDisposable
    {
        private const int FCIDM_SHVIEWLAST = 0x7FFF;

        private IntPtr _bitmapHandle;
        private Bitmap _bitmap;
        private readonly Lazy<string> _savedBitmapPath;
        private string _bitmapPath;

        /// <summary>
        /// Clamps into 0..0x7FFF: -5 becomes 0, 40000 becomes 32767 and 100 stays 100.
        /// </summary>
        internal static int NormalizeId(int id)
        {
            if (id < 0)
                return 0;
            else if (id > FCIDM_SHVIEWLAST)
                return FCIDM_SHVIEWLAST;
            return id;
        }

        bool _disposedValue = false;

        public ShellMenuItem(ShellMenu menu, string text)
            : this(menu)
        {
            this.Text = text;
        }

        public ShellMenuItem(ShellMenu menu)
        {
            if (menu == null)
            {
                // Without a menu the child list is created without an owner, and Id and Index are
                // left at 0.
                this.Items = new ShellMenuItemList();
            }
            else
            {
                this.Items = new ShellMenuItemList(menu);
            }
            this.Menu = menu;

            if (menu != null)
            {
                this.Id = menu.GetId();
                this.Index = menu.GetIndex();
            }
            this.InsertBeforeItem = -1;
            // Thread-safe lazy value: SaveBitmap runs at most once, so BitmapPath keeps the first
            // result even if Bitmap changes later, and a null result from a missing Bitmap is
            // cached too, unless a path is set explicitly.
            this._savedBitmapPath = new Lazy<string>(SaveBitmap, true);
        }

        public ShellMenu Menu { get; }
        public virtual ShellMenuItemList Items { get; }

        public event EventHandler<ShellMenuInvokeEventArgs> Invoke;

        /// <summary>
        /// Same depth-first, parent-first order as ShellMenu.AllItems, starting from this item's
        /// children and excluding the item itself.
        /// </summary>
        public IEnumerable<ShellMenuItem> AllItems
        {
            get
            {
                foreach (var item in this.Items)
                {
                    yield return item;

                    foreach (var i in item.AllItems)
                        yield return i;
                }
            }
        }

        public int Id { get; internal set; }
        public int MenuId { get; internal set; }
        public int Index { get; internal set; }

        public virtual int InsertBeforeItem { get; set; }
        public virtual bool InsertBeforeByPosition { get; set; }

        public string NewMenuPlaceholderPath { get; set; }

        public string TopNewMenuPlaceholderPath { get; set; }

        /// <summary>
        /// Not a separate flag: it reads and writes the inverse of InsertBeforeByPosition, so
        /// setting either one changes both.
        /// </summary>
        public bool InsertBeforeById
        {
            get { return !this.InsertBeforeByPosition; }
            set { this.InsertBeforeByPosition = !value; }
        }

        public virtual string Text { get; set; }
        public virtual string Verb { get; set; }
        public virtual string Help { get; set; }
        public virtual MFS State { get; set; }
        public virtual MFT Type { get; set; }
        public virtual IntPtr NativeTag { get; set; }
        public virtual object Tag { get; set; }

        /// <summary>
        /// Strips every ampersand instead of decoding escapes: &amp;Open gives Open, and A
        /// &amp;&amp; B gives A and B with two spaces between them.
        /// </summary>
        public string DisplayText
        {
            get
            {
                var text = this.Text;
                if (text == null)
                    return null;

                return text.Replace("&", string.Empty);
            }
        }

        // use one, not both

        public Bitmap Bitmap
        {
            get { return this._bitmap; }
            // Replacing the Bitmap disposes the old one and clears any handle, which keeps the two
            // image forms exclusive.
            internal set
            {
                if (this._bitmap != null)
                    this._bitmap.Dispose();
                this._bitmap = value;
                this._bitmapHandle = IntPtr.Zero;
            }
        }

        public IntPtr BitmapHandle
        {
            get { return this._bitmapHandle; }
            // Setting a handle disposes and drops any managed Bitmap; the handle itself is never
            // released by this class.
            internal set
            {
                if (this._bitmap != null)
                    this._bitmap.Dispose();

                this._bitmap = null;
                this._bitmapHandle = value;
            }
        }

        /// <summary>
        /// The same storage read as an HBMMENU code; setting a code goes through BitmapHandle and
        /// so disposes any Bitmap.
        /// </summary>
        public HBMMENU BitmapCode
        {
            get { return (HBMMENU)this.BitmapHandle.ToInt32(); }
            internal set { this.BitmapHandle = new IntPtr((int)value); }
        }

        public string BitmapPath
        {
            // An explicit path wins; otherwise the first read triggers SaveBitmap through the lazy
            // value.
            get { return _bitmapPath ?? _savedBitmapPath.Value; }
            set { _bitmapPath = value; }
        }

        public bool IsRadioCheck
        {
            // Each Is* property below tests one bit and sets or clears only that bit; for example,
            // IsChecked = false on MFS_CHECKED | MFS_DEFAULT leaves MFS_DEFAULT.
            get { return (this.Type & MFT.MFT_RADIOCHECK) == MFT.MFT_RADIOCHECK; }
            set
            {
                if (value)
                {
                    this.Type = this.Type | MFT.MFT_RADIOCHECK;
                }
                else
                {
                    this.Type = this.Type & (~MFT.MFT_RADIOCHECK);
                }
            }
        }
        public bool IsChecked
        {
            get { return (this.State & MFS.MFS_CHECKED) == MFS.MFS_CHECKED; }
            set
            {
                if (value)
                {
                    this.State = this.State | MFS.MFS_CHECKED;
                }
                else
                {
                    this.State = this.State & (~MFS.MFS_CHECKED);
                }
            }
        }
        public bool IsGrayed
        {
            get { return (this.State & MFS.MFS_GRAYED) == MFS.MFS_GRAYED; }
            set
            {
                if (value)
                {
                    this.State = this.State | MFS.MFS_GRAYED;
                }
                else
                {
                    this.State = this.State & (~MFS.MFS_GRAYED);
                }
            }
        }
        public bool IsHilite
        {
            get { return (this.State & MFS.MFS_HILITE) == MFS.MFS_HILITE; }
            set
            {
                if (value)
                {
                    this.State = this.State | MFS.MFS_HILITE;
                }
                else
                {
                    this.State = this.State & (~MFS.MFS_HILITE);
                }
            }
        }
        public bool IsDefault
        {
            get { return (this.State & MFS.MFS_DEFAULT) == MFS.MFS_DEFAULT; }
            set
            {
                if (value)
                {
                    this.State = this.State | MFS.MFS_DEFAULT;
                }
                else
                {
                    this.State = this.State & (~MFS.MFS_DEFAULT);
                }
            }
        }
        public bool IsSeparator
        {
            get { return (this.Type & MFT.MFT_SEPARATOR) == MFT.MFT_SEPARATOR; }
            set
            {
                if (value)
                {
                    this.Type = this.Type | MFT.MFT_SEPARATOR;
                }
                else
                {
                    this.Type = this.Type & (~MFT.MFT_SEPARATOR);
                }
            }
        }

        /// <summary>
        /// Locks the whole bitmap read-only in its own pixel format, copies Stride × Height bytes
        /// including row padding, and hashes them with CRC-64; UnlockBits runs in finally even if
        /// the copy or the hash throws.
        /// </summary>
        static ulong ComputeChecksum(Bitmap bmp)
        {
            var data = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, bmp.PixelFormat);
            try
            {
                byte[] bytes = new byte[data.Stride * data.Height];
                System.Runtime.InteropServices.Marshal.Copy(data.Scan0, bytes, 0, bytes.Length);
                return Crc64Iso.Compute(bytes);
            }
            finally
            {
                bmp.UnlockBits(data);
            }
        }

        /// <summary>
        /// Returns null when there is no Bitmap. Identical pixel data gives the same checksum and
        /// therefore the same temp file name, and a file that already exists is reused without
        /// being rewritten.
        /// </summary>
        protected virtual string SaveBitmap()
        {
            var bmp = this.Bitmap;
            if (bmp == null)
                return null;

            ulong checksum = ComputeChecksum(bmp);
            var path = Path.Combine(Path.GetTempPath(), checksum + ".png");

            if (!File.Exists(path))
            {
                IOUtilities.WrapSharingViolations(() =>
                {
                    bmp.Save(path);
                }, null, 10, 100);
            }

            return path;
        }

        /// <summary>
        /// Returns this unchanged when it already belongs to menu. Otherwise builds a plain
        /// ShellMenuItem, even for derived types, with a new Id and Index from menu, copies the
        /// properties below and imports children recursively; Help, NativeTag, Bitmap, BitmapHandle
        /// and Invoke handlers are not carried over.
        /// </summary>
        public virtual ShellMenuItem ImportToMenu(ShellMenu menu)
        {
            if (menu == null)
                throw new ArgumentNullException("menu");

            if (this.Menu == menu)
                return this;

            // Reading this.BitmapPath for the copy can save this item's Bitmap to a temp file, so
            // the copy refers to the image only by that path.
            var result = new ShellMenuItem(menu, this.Text);

            // Copy from 'this'

            result.BitmapPath = this.BitmapPath;
            result.InsertBeforeItem = this.InsertBeforeItem;
            result.InsertBeforeByPosition = this.InsertBeforeByPosition;
            result.NewMenuPlaceholderPath = this.NewMenuPlaceholderPath;
            result.TopNewMenuPlaceholderPath = this.TopNewMenuPlaceholderPath;
            result.InsertBeforeById = this.InsertBeforeById;
            result.Text = this.Text;
            result.Verb = this.Verb;
            result.State = this.State;
            result.Type = this.Type;
            result.Tag = this.Tag;
            // MenuId is copied as is, while Id came from the target menu's counter in the
            // constructor.
            result.MenuId = this.MenuId;
            foreach (var item in this.Items)
            {
                var itemConv = item.ImportToMenu(menu);
                result.Items.Add(itemConv);
            }

            return result;
        }

        /// <summary>
        /// Zero and any value equal to an HBMMENU member are treated as non-bitmaps, because
        /// BitmapCode uses those values as codes.
        /// </summary>
        public static bool IsBitmap(IntPtr bitmapHandle)
        {
            if (bitmapHandle == IntPtr.Zero)
                return false;

            foreach (int v in Enum.GetValues(typeof(HBMMENU)))
            {
                if (bitmapHandle == new IntPtr(v))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Returns null for zero or an HBMMENU code; any other handle is converted through
        /// ImageUtilities.GetBitmap.
        /// </summary>
        public static Bitmap GetBitmap(IntPtr bitmapHandle)
        {
            if (!IsBitmap(bitmapHandle))
                return null;

            return ImageUtilities.GetBitmap(bitmapHandle, true);
        }

        /// <summary>
        /// ShellMenu.Invoke calls this as its fallback; the item itself is passed as sender, and
        /// the virtual overload lets subclasses change how the event is raised.
        /// </summary>
        internal void OnInvoke(ShellMenuInvokeEventArgs e)
        {
            OnInvoke(this, e);
        }

        protected virtual void OnInvoke(object sender, ShellMenuInvokeEventArgs e)
        {
            var i = this.Invoke;
            if (i != null)
                i(sender, e);
        }

        public override string ToString()
        {
            return this.Text;
        }


        /// <summary>
        /// Only the managed Bitmap is released, and only on the explicit Dispose path; the
        /// finalizer path just marks the item disposed. The flag makes repeated calls harmless.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    if (_bitmap != null)
                        _bitmap.Dispose();
                }

                _disposedValue = true;
            }
        }

        ~ShellMenuItem()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
