using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;

namespace callback.ShellBoost.Core
{
    /// <summary>
    /// A data object that provides data to Windows Explorer on demand.
    /// </summary>
    public class OnDemandDataObject : IDisposable
    {
        /// <summary>
        /// Formats added through AddFormat, kept in insertion order. GetFormat returns the first
        /// match within each pass, so earlier entries win ties.
        /// </summary>
        private readonly List<OnDemandDataFormat> _formats = new List<OnDemandDataFormat>();

        private readonly List<OnDemandDataFormat.FormatWithMedium> _formatsWithMedium = new List<OnDemandDataFormat.FormatWithMedium>();

        /// <summary>
        /// Identifies this object over IPC. It is published through the cookie format added in the
        /// constructor and removed from the registry in Dispose.
        /// </summary>
        internal readonly Ipc.IpcCookie _ipcCookie;

        private bool _disposedValue;

        /// <summary>
        /// Occurs when data of a specific format is added.
        /// </summary>
        public event EventHandler<OnDemandDataMediumSetEventArgs> MediumSet;

        /// <summary>
        /// Occurs when data of a specific format is required.
        /// </summary>
        public event EventHandler<OnDemandDataMediumGetEventArgs> MediumGet;

        /// <summary>
        /// Occurs when the data object is being enquired if it had certain format available.
        /// </summary>
        public event EventHandler<OnDemandDataQueryDataEventArgs> QueryData;

        /// <summary>
        /// Initializes a new instance of the <see cref="OnDemandDataObject"/> class.
        /// </summary>
        /// <param name="addDefaultFormats">The value of <see cref="AddDefaultFormats"/>.</param>
        public OnDemandDataObject(bool addDefaultFormats = true)
        {
            // The cookie must exist before the cookie format below is built, because that format
            // carries it.
            _ipcCookie = Ipc.IpcCookie.Create(this);

            AddDefaultFormats = addDefaultFormats;

            // Every instance starts with its cookie format. RemoveAllFormats removes it too.
            AddFormat(new OnDemandDataFormat.OnDemandCookieFormat(_ipcCookie));
        }

        /// <summary>
        /// Gets the value of <see cref="_ipcCookie"/>.
        /// </summary>
        protected long Cookie
        {
            get
            {
                return _ipcCookie.Value;
            }
        }

        /// <summary>
        /// Gets whether default formats should be added.
        /// </summary>
        public bool AddDefaultFormats { get; }

        /// <summary>
        /// Gets the folder where the data object will appear on initialization.
        /// </summary>
        public ShellFolder Folder { get; internal set; }

        /// <summary>
        /// Gets a list of items in <see cref="Folder"/> where the data object will appear on initialization.
        /// </summary>
        public IReadOnlyList<ShellItem> Items { get; internal set; }

        /// <summary>
        /// Gets the HWND of the notifying window on initialization.
        /// </summary>
        public IntPtr Hwnd { get; internal set; }

        /// <summary>
        /// Adds the specified format, replacing any format with the same identifier.
        /// </summary>
        /// <param name="format">The format to be added.</param>
        public virtual void AddFormat(OnDemandDataFormat format)
        {
            // Replacement is by clipboard format id only. A new entry therefore drops any existing
            // entry with the same id, whatever its index, aspect or medium type.
            if (format == null) throw new ArgumentNullException(nameof(format));

            RemoveFormat(format.Format);

            // The format is added before OnAdded runs. A format can then add companion formats
            // from OnAdded, as OnDemandFileDescriptorsDataFormat does with FileContents.
            _formats.Add(format);

            format.OnAdded(this);
        }

        /// <summary>
        /// Yields lazily, _formats first and then _formatsWithMedium. The shared ordering makes
        /// _formats entries win first-match lookups.
        /// </summary>
        internal IEnumerable<OnDemandDataFormat> AllFormats
        {
            get
            {
                foreach (var format in _formats)
                {
                    yield return format;
                }

                foreach (var format in _formatsWithMedium)
                {
                    yield return format;
                }
            }
        }

        /// <summary>
        /// Removes all formats.
        /// </summary>
        public virtual void RemoveAllFormats()
        {
            _formats.Clear();
            _formatsWithMedium.Clear();
        }

        /// <summary>
        /// Removes the specified format from the manually added formats.
        /// </summary>
        /// <param name="format"></param>
        public void RemoveFormat(string format)
        {
            if (format == null) throw new ArgumentNullException(nameof(format));

            // The name is mapped to its registered clipboard id, so the string and int overloads
            // remove the same entries.
            RemoveFormat(ShellDataObjectFormat.RegisterClipboardFormat(format));
        }

        /// <summary>
        /// Removes the specified format from the manually added formats.
        /// </summary>
        /// <param name="format"></param>
        public virtual void RemoveFormat(int format)
        {
            // Iterates over a snapshot because the list is modified inside the loop.
            foreach (var f in _formats.ToArray())
            {
                if (f.Format == format)
                {
                    _formats.Remove(f);
                }
            }

            foreach (var f in _formatsWithMedium.ToArray())
            {
                if (f.Format == format)
                {
                    _formatsWithMedium.Remove(f);
                }
            }
        }

        /// <summary>
        /// A derived class could override this method to apply it itself.
        /// </summary>
        protected virtual void OnMediumSet(object sender, OnDemandDataMediumSetEventArgs e)
        {
            // A derived class can override this method to add special formats on the go.

            MediumSet?.Invoke(sender, e);
        }

        /// <summary>
        /// A derived class could override this method to apply it itself.
        /// </summary>
        protected virtual void OnMediumGet(object sender, OnDemandDataMediumGetEventArgs e)
        {
            MediumGet?.Invoke(sender, e);
        }

        /// <summary>
        /// A derived class could override this method to apply it itself.
        /// </summary>
        protected virtual void OnQueryData(object sender, OnDemandDataQueryDataEventArgs e)
        {
            QueryData?.Invoke(sender, e);
        }

        /// <summary>
        /// Override to specify your own collection of formats for enumeration from scratch.
        /// </summary>
        /// <param name="direction">Whether the desired format is to get or to set data.</param>
        protected virtual IEnumerable<OnDemandDataFormat> EnumerateFormats(DATADIR direction)
        {
            // Only the GET direction lists formats. SET always enumerates nothing.
            if (direction != DATADIR.DATADIR_GET) return Enumerable.Empty<OnDemandDataFormat>();

            return AllFormats;
        }

        /// <summary>
        /// Returns the format compatible (i.e. meaning of all fields matches) with <paramref name="format"/> or <c>null</c>.
        /// </summary>
        /// <param name="format">The requested format.</param>
        protected virtual OnDemandDataFormat GetFormat(OnDemandDataFormat format)
        {
            if (format == null) throw new ArgumentNullException(nameof(format));

            // Materialized once, because an override may return a lazy or changing sequence and
            // the passes below walk it several times. Null entries are dropped.
            var enumeratedFormats = EnumerateFormats(DATADIR.DATADIR_GET).Where(f => f != null).ToList();

            if (enumeratedFormats.Count == 0) return null;

            // A format may first produce its own match, for example a FileContents request
            // answered with an index-specific format.
            foreach (var enumeratedFormat in enumeratedFormats)
            {
                var match = enumeratedFormat.GetMatchingFormat(format);
                if (match != null) return match;
            }

            // The passes go from strictest to loosest: all fields, then ignoring index, then
            // ignoring aspect, then loose equality, then clipboard id alone. The first hit ends
            // the search.
            foreach (var f in enumeratedFormats)
            {
                if (format.Equals(f))
                {
                    return f;
                }
            }

            foreach (var f in enumeratedFormats)
            {
                if (format.EqualsButIndex(f))
                {
                    return f;
                }
            }

            foreach (var f in enumeratedFormats)
            {
                if (format.EqualsButAspect(f))
                {
                    return f;
                }
            }

            foreach (var f in enumeratedFormats)
            {
                if (format.EqualsLoose(f))
                {
                    return f;
                }
            }

            foreach (var f in enumeratedFormats)
            {
                if (format.Format == f.Format)
                {
                    return f;
                }
            }

            return null;
        }

        /// <summary>
        /// Retreieves and returns a medium for the specified format or <c>null</c>.
        /// </summary>
        /// <param name="format">The requested format among the list provided by <see cref="EnumerateFormats"/>.</param>
        protected virtual OnDemandDataMedium GetMedium(OnDemandDataFormat format)
        {
            if (format == null) throw new ArgumentNullException(nameof(format));

            // The format must be supported before MediumGet is raised. Unsupported requests return
            // null without raising the event.
            var any = GetFormat(format);
            if (any == null) return null;

            // Handlers receive the requested format, not the matched one. A medium they supply
            // overrides the matched format's own medium.
            var e = new OnDemandDataMediumGetEventArgs(this, format);

            OnMediumGet(this, e);

            if (e.Medium != null) return e.Medium;

            return any.GetMedium(this);
        }

        /// <summary>
        /// Sets a medium for the specified format.
        /// </summary>
        /// <param name="format">The requested format among the list provided by <see cref="EnumerateFormats"/>.</param>
        /// <param name="medium">The medium, for example, <c>HGLOBAL</c> or an <see cref="IStream"/>.</param>
        protected virtual void SetMedium(OnDemandDataFormat format, OnDemandDataMedium medium)
        {
            if (format == null) throw new ArgumentNullException(nameof(format));
            if (medium == null) throw new ArgumentNullException(nameof(medium));

            // Handlers can cancel. Otherwise the medium is stored through AddFormat and replaces
            // any format with the same clipboard id, including default ones.
            var e = new OnDemandDataMediumSetEventArgs(format, medium);

            OnMediumSet(this, e);

            if (!e.Cancel) AddFormat(new OnDemandDataFormat.FormatWithMedium(format, medium));
        }

        /// <summary>
        /// Enumerates the list of supported formats.
        /// </summary>
        internal void OnDataObjectEnumFormatEtc(Ipc.IpcServerDictionaryCommandEventArgs e)
        {
            // A request without Direction is treated as GET.
            var direction = e.Input.GetValue<DATADIR>("Direction", DATADIR.DATADIR_GET);

            var outputFormats = new List<object>();

            foreach (var format in EnumerateFormats(direction))
            {
                var ipcDictionary = new Ipc.IpcDictionary();

                ipcDictionary.SetValue("Format", format.Format);
                ipcDictionary.SetValue("Tymed", (int)format.MediumType);
                ipcDictionary.SetValue("Index", format.Index);
                ipcDictionary.SetValue("Aspect", (int)format.Aspect);

                outputFormats.Add(ipcDictionary);
            }

            // HResult becomes 0 only when at least one format was listed. Otherwise it keeps its
            // incoming value.
            if (outputFormats.Count > 0)
            {
                e.Output.SetValue("Formats", outputFormats);

                e.HResult = 0;
            }
        }

        /// <summary>
        /// Returns an adapted medium in case the original medium does not match the medium types
        /// supported by the requested data format.
        /// </summary>
        /// <param name="format">The requested format</param>
        /// <param name="originalMedium">The original medium</param>
        protected virtual OnDemandDataMedium GetCompatibleMedium(OnDemandDataFormat format, OnDemandDataMedium originalMedium)
        {
            if (format == null) throw new ArgumentNullException(nameof(format));

            if (originalMedium == null) throw new ArgumentNullException(nameof(originalMedium));

            // HasFlag is true when the format's TYMED mask contains the medium's type. For
            // example, a mask of HGLOBAL|ISTREAM accepts an ISTREAM medium as is.
            if (format.MediumType.HasFlag(originalMedium.MediumType)) return originalMedium;

            OnDemandDataMedium newMedium = null;

            switch (originalMedium.MediumType)
            {
                case TYMED.TYMED_HGLOBAL:
                    if (format.MediumType.HasFlag(TYMED.TYMED_ISTREAM) && originalMedium.Data != null)
                    {
                        newMedium = new OnDemandDataMedium(new System.IO.MemoryStream(originalMedium.Data), true);
                    }
                    break;

                case TYMED.TYMED_ISTREAM:
                    if (format.MediumType.HasFlag(TYMED.TYMED_HGLOBAL) && originalMedium.Stream != null)
                    {
                        // Reads the stream from its current position to the end and buffers all of
                        // it in memory.
                        using (var memory = new System.IO.MemoryStream())
                        {
                            originalMedium.Stream.CopyTo(memory);
                            newMedium = new OnDemandDataMedium(memory.ToArray());
                        }
                    }
                    break;
            }

            // Null means no conversion exists between the two medium types.
            return newMedium;
        }

        /// <summary>
        /// Serves the request of drop target for the data for the specified format.
        /// </summary>
        internal void OnDataObjectGetData(Ipc.IpcServerDictionaryCommandEventArgs e)
        {
            var format = OnDemandDataFormat.FromDictionary(e.Input);
            if (format == null) return;

            var medium = GetMedium(format);
            if (medium != null)
            {
                // Only ISTREAM and HGLOBAL media can be passed back over IPC. Any other type
                // throws.
                if (medium.MediumType != TYMED.TYMED_ISTREAM && medium.MediumType != TYMED.TYMED_HGLOBAL)
                    throw new ShellBoostException("SHB0046: The medium type '" + medium.MediumType + "' for format '" + format.Name + "' does not match the supported type(s): TYMED_ISTREAM, TYMED_HGLOBAL.");

                if (!format.MediumType.HasFlag(medium.MediumType))
                {
                    var compatibleMedium = GetCompatibleMedium(format, medium);
                    // No usable medium leaves HResult unchanged, so the request fails.
                    if (compatibleMedium == null) return;

                    medium = compatibleMedium;
                }

                // Bytes travel inline. A stream is instead referenced by its IPC cookie so the
                // other side can read it on demand.
                if (medium.Data != null)
                {
                    e.Output.SetValue("Data", medium.Data);
                }
                else if (medium._ipcStream != null)
                {
                    e.Output.SetValue("IpcCookie", medium._ipcStream._ipcCookie);
                }

                e.HResult = 0;
            }
        }

        /// <summary>
        /// Serves the query to the shell as to whether the specified format is supported or not.
        /// </summary>
        internal void OnDataObjectQueryData(Ipc.IpcServerDictionaryCommandEventArgs e)
        {
            var format = OnDemandDataFormat.FromDictionary(e.Input);
            if (format == null) return;

            var ex = new OnDemandDataQueryDataEventArgs(format);

            OnQueryData(this, ex);

            // The answer depends only on whether GetFormat finds a match.
            if (GetFormat(format) != null)
            {
                e.HResult = 0;
            }
        }

        /// <summary>
        /// Copies the specified format into our format holding object.
        /// </summary>
        internal void OnDataObjectSetData(Ipc.IpcServerDictionaryCommandEventArgs e)
        {
            var format = OnDemandDataFormat.FromDictionary(e.Input);
            if (format == null) return;

            var medium = OnDemandDataMedium.FromDictionary(e.Input);
            // An unreadable medium leaves HResult unchanged.
            if (medium == null) return;

            SetMedium(format, medium);

            e.HResult = 0;
        }

        /// <summary>
        /// Disposes the data formats.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls harmless.
            if (!_disposedValue)
            {
                if (disposing)
                {
                    // The cookie registry is touched only on explicit disposal, never from the
                    // finalizer thread.
                    Ipc.IpcCookie.Remove(_ipcCookie);
                }

                _disposedValue = true;
            }
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="OnDemandDataObject" /> class.
        /// </summary>
        ~OnDemandDataObject()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: false);
        }

        /// <summary>
        /// Disposes the object.
        /// </summary>
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            // Cleanup already ran, so the finalizer is not needed.
            GC.SuppressFinalize(this);
        }
    }
}
