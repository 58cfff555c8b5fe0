using System;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using callback.ShellBoost.Core;
using callback.ShellBoost.Core.Ipc;
using callback.ShellBoost.Core.Utilities;

namespace callback.ShellBoost.Core
{
    /// <summary>
    /// Represents a clipboard format for the on-demand data object.
    /// </summary>
    public class OnDemandDataFormat : IEquatable<OnDemandDataFormat>
    {
        /// <summary>
        /// Wraps an already produced medium. The base gets the medium's type rather than the
        /// original format's, so equality reflects what is actually held.
        /// </summary>
        internal class FormatWithMedium : OnDemandDataFormat
        {
            private readonly OnDemandDataMedium _medium;

            public FormatWithMedium(OnDemandDataFormat format, OnDemandDataMedium medium)
                : base(format.Format, medium.MediumType)
            {
                _medium = medium;
            }

            public override OnDemandDataMedium GetMedium(OnDemandDataObject dataObject)
            {
                // The same medium instance is returned for every data object.
                return _medium;
            }
        }

        internal class OnDemandCookieFormat : OnDemandDataFormat
        {
            public OnDemandCookieFormat(IpcCookie cookie)
                : base("ShellBoost.Core.Cookie", TYMED.TYMED_HGLOBAL)
            {
                Cookie = cookie;
            }

            public IpcCookie Cookie
            {
                get;
            }

            public override OnDemandDataMedium GetMedium(OnDemandDataObject dataObject)
            {
                // BitConverter writes the value in the machine's byte order.
                return new OnDemandDataMedium(BitConverter.GetBytes(Cookie.Value));
            }
        }

        private class CF_HDROPFormat : OnDemandDataFormat
        {
            /// <summary>
            /// 15 is the predefined Windows clipboard format identifier for CF_HDROP, so no
            /// registration is needed.
            /// </summary>
            public CF_HDROPFormat() : base(15, TYMED.TYMED_HGLOBAL)
            {
            }

            public override OnDemandDataMedium GetMedium(OnDemandDataObject dataObject)
            {
                if (dataObject.Items != null)
                {
                    // Null items and items without a file system path are skipped, for example
                    // virtual items.
                    var fileSystemPaths = dataObject.Items.
                        Select(i => i?.FileSystemPath).
                        Where(p => p != null);

                    var data = ShellDataObjectFormat.BuildCF_HDROPAsByteArray(fileSystemPaths);

                    // If no path is left, no medium is offered rather than an empty drop list.
                    if (data != null && data.Length != 0)
                        return new OnDemandDataMedium(data);
                }

                return null;
            }
        }

        private class CFSTR_SHELLIDLISTFormat : OnDemandDataFormat
        {
            public CFSTR_SHELLIDLISTFormat() : base("Shell IDList Array", TYMED.TYMED_HGLOBAL)
            {
            }

            public override OnDemandDataMedium GetMedium(OnDemandDataObject dataObject)
            {
                if (dataObject.Items != null)
                {
                    // Null items and items with a null IdList are skipped.
                    var idLists = dataObject.Items.
                        Select(i => i?.IdList).
                        Where(i => i != null);

                    var data = ShellDataObjectFormat.BuildCFSTR_SHELLIDLISTAsByteArray(idLists);

                    // An empty result yields null, so the format reports no data instead of an
                    // empty array.
                    if (data != null && data.Length != 0)
                        return new OnDemandDataMedium(data);
                }

                return null;
            }
        }

        /// <summary>
        /// These two instances are shared by all callers, so event handlers attached to MediumGet
        /// on them apply everywhere.
        /// </summary>
        static OnDemandDataFormat()
        {
            CF_HDROP = new CF_HDROPFormat();
            CFSTR_SHELLIDLIST = new CFSTR_SHELLIDLISTFormat();
        }

        /// <summary>
        /// Occurs on demand when data is being obtained.
        /// </summary>
        public event EventHandler<OnDemandDataMediumGetEventArgs> MediumGet;

        /// <summary>
        /// Gets an instance of the <see cref="OnDemandDataFormat">OnDemandDataFormat</see>
        /// class for the <see cref="P:CF:HDROP">CF_HDROP</see> clipboard format.
        /// </summary>
        public static OnDemandDataFormat CF_HDROP
        {
            get;
        }

        /// <summary>
        /// Gets an instance of the <see cref="OnDemandDataFormat">OnDemandDataFormat</see>
        /// class for the <see cref="P:CF:CFSTR_SHELLIDLIST">CFSTR_SHELLIDLIST</see> clipboard format.
        /// </summary>
        public static OnDemandDataFormat CFSTR_SHELLIDLIST
        {
            get;
        }

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="T:OnDemandDataFormat">OnDemandDataFormat</see>
        /// class from the specified values.
        /// </summary>
        /// <param name="format">Clipboard format name.</param>
        /// <param name="mediumType">The medium type.</param>
        public OnDemandDataFormat(string format, TYMED mediumType)
            : this(ShellDataObjectFormat.RegisterClipboardFormat(format), mediumType)
        {
        }

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="T:OnDemandDataFormat">OnDemandDataFormat</see>
        /// class from the specified values.
        /// </summary>
        /// <param name="format">Clipboard format identifier.</param>
        /// <param name="mediumType">The medium type.</param>
        public OnDemandDataFormat(int format, TYMED mediumType)
        {
            Format = format;
            // Defaults follow FORMATETC conventions. An index of -1 requests all of the data, with
            // content aspect.
            Aspect = DVASPECT.DVASPECT_CONTENT;
            Index = -1;
            MediumType = mediumType;
        }

        /// <summary>
        /// Gets the clipboard format identifier.
        /// </summary>
        public int Format
        {
            get;
        }

        /// <summary>
        /// Gets the medium type
        /// <para>
        /// The medium type describes how to access the data that is passed in an
        /// <see cref="T:IDataObject">IDataObject</see> implementation. Certain data
        /// transfer mechanisms, like moniker-based rendering, transfer data differently.
        /// For example, memory objects are transferred by using pointers,
        /// while IStorage objects are transferred by using the
        /// <see cref="M:IStorage.AddRef">AddRef</see> method.
        /// </para>
        /// </summary>
        public TYMED MediumType
        {
            get;
        }

        /// <summary>
        /// Gets the clipboard format name.
        /// </summary>
        public string Name
        {
            get
            {
                var name = ShellDataObjectFormat.GetClipboardFormatName(Format).Nullify();
                // When no name is obtained, the decimal identifier is shown, for example "15".
                return name ?? Format.ToString();
            }
        }

        /// <summary>
        /// Gets or sets an index to be allocated when transferring data.
        /// </summary>
        public virtual int Index { get; set; }

        /// <summary>
        /// Gets or sets an DVASPECT value that describes how much detail should be in the rendered
        /// image. This allows additional formatting information to be transferred with the data.
        /// </summary>
        public virtual DVASPECT Aspect { get; set; }

        /// <inheritdoc/>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Called when the format was added to <paramref name="dataObject"/>.
        /// </summary>
        /// <param name="dataObject">The <see cref="OnDemandDataObject"/>.</param>
        protected internal virtual void OnAdded(OnDemandDataObject dataObject)
        {
            if (dataObject == null)
                throw new ArgumentNullException("dataObject");
        }

        /// <summary>
        /// Called whenover the data is requested.
        /// </summary>
        /// <param name="sender">An object that represents the caller.</param>
        /// <param name="e">A <see cref="T:OnDemandDataMediumGetEventArgs">OnDemandDataMediumGetEventArgs</see>
        /// that contains the event data.</param>
        protected virtual void OnMediumGet(object sender, OnDemandDataMediumGetEventArgs e)
        {
            // With no handler attached, nothing runs and the medium stays null.
            MediumGet?.Invoke(sender, e);
        }

        /// <summary>
        /// When overriden in the derived class, gets another format that matches the specified format.
        /// </summary>
        /// <param name="format">Format to compare.</param>
        /// <returns>A new format that matches the specified format, or null if there is no
        /// matching format.</returns>
        protected internal virtual OnDemandDataFormat GetMatchingFormat(OnDemandDataFormat format)
        {
            return null;
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            return Equals(obj as OnDemandDataFormat);
        }

        /// <inheritdoc/>
        public virtual bool Equals(OnDemandDataFormat other)
        {
            if (other == null)
                return false;

            // All four fields must match. The looser comparisons below drop index, aspect, or
            // both.
            return Format == other.Format &&
                Index == other.Index &&
                Aspect == other.Aspect &&
                MediumType == other.MediumType;
        }

        internal bool EqualsButIndex(OnDemandDataFormat other)
        {
            if (other == null)
                return false;

            return Format == other.Format &&
                Aspect == other.Aspect &&
                MediumType == other.MediumType;
        }

        internal bool EqualsButAspect(OnDemandDataFormat other)
        {
            if (other == null)
                return false;

            return Format == other.Format &&
                Index == other.Index &&
                MediumType == other.MediumType;
        }

        internal bool EqualsLoose(OnDemandDataFormat other)
        {
            if (other == null)
                return false;

            return Format == other.Format &&
                MediumType == other.MediumType;
        }

        internal static OnDemandDataFormat FromDictionary(IpcDictionary dictionary)
        {
            var format = dictionary.GetValue("Format", 0);
            // A missing or zero format means there is no usable entry, and null is returned
            // instead of a format.
            if (format == 0)
                return null;

            var tymed = dictionary.GetValue("Tymed", TYMED.TYMED_HGLOBAL);

            var result = new OnDemandDataFormat(format, tymed);
            // Absent keys fall back to the same defaults the constructor uses.
            result.Index = dictionary.GetValue("Index", -1);
            result.Aspect = dictionary.GetValue("Aspect", DVASPECT.DVASPECT_CONTENT);

            return result;
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // Only Format is hashed, because every comparison here, even the loosest, requires
            // equal Format. This keeps hashing consistent with all of them.
            return Format;
        }

        /// <summary>
        /// Gets the <see cref="OnDemandDataMedium"/> object that stores the data for the 
        /// specified <see cref="OnDemandDataObject"/>.
        /// </summary>
        /// <param name="dataObject"></param>
        /// <returns>A <see cref="OnDemandDataMedium"/> object.</returns>
        public virtual OnDemandDataMedium GetMedium(OnDemandDataObject dataObject)
        {
            if (dataObject == null)
                throw new ArgumentNullException("dataObject");

            var e = new OnDemandDataMediumGetEventArgs(dataObject, this);
            OnMediumGet(this, e);
            // The result is whatever the last handler set. It is null if no handler supplied a
            // medium.
            return e.Medium;
        }
    }
}
