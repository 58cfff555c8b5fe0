/*
 * Reads, parses and writes Windows clipboard and drag-and-drop payloads held in an OLE
 * IDataObject, and represents one named or numbered format of such an object whose contents are
 * parsed lazily. Public helpers accept a WinForms or WPF DataObject or a raw COM data object, and
 * GetNativeDataObject turns each into a private IDataObject view whose methods return HRESULTs,
 * either by reflecting into the framework object's inner data or by wrapping the managed COM
 * interface in NativeDataObject. Readers enumerate formats, pick the matching FORMATETC, call
 * GetData, copy the HGLOBAL or IStream medium into managed bytes or a memory stream and then
 * release the medium. The Parse methods decode those bytes into strings, GUIDs, points, item ID
 * lists or descriptor structs. Writers build a native HGLOBAL layout (HDROP, Shell IDList Array,
 * file group descriptor) and hand it to SetData with release ownership, freeing it themselves only
 * when an exception interrupts the hand-off.
 */
using callback.ShellBoost.Core.Utilities;
using callback.ShellBoost.Core.WindowsShell;
using ShellN;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Windows.Forms;

namespace callback.ShellBoost.Core
{
    /// <summary>
    /// Represents a clipboard format within a <see cref="IDataObject"/>.
    /// </summary>
    /// <remarks>
    /// https://msdn.microsoft.com/en-us/library/windows/desktop/ms649013.aspx
    /// </remarks>
    public sealed class ShellDataObjectFormat
    {
        /// <summary>
        /// Parsed form of Data, computed at most once by GetValue on the first read of
        /// ConvertedData; in the default Lazy mode an exception thrown by a parser is cached and
        /// rethrown on later reads.
        /// </summary>
        private readonly Lazy<object> _convertedData;

        /// <summary>
        /// Set elsewhere in the assembly; when non-null, ConvertedData returns this list instead of
        /// parsing Data, unless _convertedDatas is also set, which wins.
        /// </summary>
        internal List<string> _convertedFiles;

        /// <summary>
        /// Highest-priority result of ConvertedData: when non-null it is returned before
        /// _convertedFiles or any parsing.
        /// </summary>
        internal List<byte[]> _convertedDatas;

        /// <summary>
        /// Backing values for Format, Name and Data, read only when no OnDemandDataFormat was
        /// supplied.
        /// </summary>
        private int _format;

        private string _name;

        private byte[] _data;

        /// <summary>
        /// Predefined Windows clipboard format ids, usable directly as FORMATETC.cfFormat;
        /// TryParseDataUsingKnownFormats also recognises CF_TEXT, CF_UNICODETEXT and CF_HDROP by
        /// their constant names.
        /// </summary>
        public const int CF_HDROP = 15;

        public const int CF_BITMAP = 2;

        public const int CF_TEXT = 1;

        public const int CF_UNICODETEXT = 13;

        /// <summary>
        /// The string constants from here on are registered format names; the Set and Get helpers
        /// turn them into numeric ids with RegisterClipboardFormat, and the parser matches them
        /// against a format's Name.
        /// </summary>
        public const string CF_RTF = "Rich Text Format";

        public const string CFSTR_SHELLIDLIST = "Shell IDList Array";

        public const string CFSTR_FILENAMEW = "FileNameW";

        public const string CFSTR_FILEDESCRIPTORW = "FileGroupDescriptorW";

        public const string CFSTR_SHELLIDLISTOFFSET = "Shell Object Offsets";

        public const string CFSTR_PREFERREDDROPEFFECT = "Preferred DropEffect";

        public const string CFSTR_PERFORMEDDROPEFFECT = "Performed DropEffect";

        public const string CFSTR_LOGICALPERFORMEDDROPEFFECT = "Logical Performed DropEffect";

        public const string CFSTR_INDRAGLOOP = "InShellDragLoop";

        public const string CFSTR_INETURL = "UniformResourceLocatorW";

        public const string CFSTR_TARGETCLSID = "TargetCLSID";

        public const string CFSTR_DROPDESCRIPTION = "DropDescription";

        public const string CFSTR_SHELLDROPHANDLER = "DropHandlerCLSID";

        public const string CFSTR_INVOKECOMMAND_DROPPARAM = "InvokeCommand DropParam";

        public const string CFSTR_PASTESUCCEEDED = "Paste Succeeded";

        public const string CFSTR_FILECONTENTS = "FileContents";

        /// <summary>
        /// Managed mirror of the Win32 DROPFILES header at the start of a CF_HDROP block: pFiles is
        /// the byte offset from the header start to the name list, pt the drop point, fNC whether
        /// that point is in the non-client area, and fWide whether names are UTF-16. Sequential
        /// layout makes Marshal.SizeOf match the native header, so BuildCF_HDROP and
        /// ParseCF_HDROPFormatData agree on where names begin.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct DROPFILES
        {
            public int pFiles;

            public POINT pt;

            [MarshalAs(UnmanagedType.Bool)]
            public bool fNC;

            [MarshalAs(UnmanagedType.Bool)]
            public bool fWide;
        }

        /// <summary>
        /// Defines the IDataObject interface.
        /// </summary>
        /// <remarks>
        /// https://msdn.microsoft.com/en-us/library/windows/desktop/ms688421.aspx
        /// </remarks>
        [
            ComImport,
            Guid("0000010E-0000-0000-C000-000000000046"),
            InterfaceType(ComInterfaceType.InterfaceIsIUnknown)
        ]
        private interface IDataObject
        {
            /// <summary>
            /// PreserveSig keeps the raw HRESULT as the return value, so callers such as GetBytes
            /// can compare it against CLIPBRD_E_BAD_DATA instead of catching an exception.
            /// </summary>
            [PreserveSig]
            HRESULT GetData(ref FORMATETC pformatetcIn, out STGMEDIUM pmedium);

            /// <summary>
            /// GetDataHere, QueryGetData and GetCanonicalFormatEtc are declared without their real
            /// parameters only to occupy their slots in IDataObject vtable order, which keeps
            /// SetData and EnumFormatEtc mapped to the right entries; they are not meant to be
            /// called through this interface.
            /// </summary>
            void GetDataHere();

            void QueryGetData();

            void GetCanonicalFormatEtc();

            [PreserveSig]
            HRESULT SetData(ref FORMATETC pformatetc, ref STGMEDIUM pmedium, bool fRelease);

            [PreserveSig]
            HRESULT EnumFormatEtc(DATADIR dwDirection, out IEnumFORMATETC ppenumFormatEtc);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ShellDataObjectFormat" /> class.
        /// </summary>
        internal ShellDataObjectFormat()
        {
            // Parsing is deferred until ConvertedData is read, so Name and Data can still be
            // assigned through their internal setters after construction.
            _convertedData = new Lazy<object>(GetValue);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ShellDataObjectFormat" /> class.
        /// </summary>
        internal ShellDataObjectFormat(OnDemandDataFormat odf)
        {
            // Format and Name then read through odf, while Data and ConvertedData throw for such
            // an instance, so this Lazy is never evaluated.
            _convertedData = new Lazy<object>(GetValue);
            OnDemandDataFormat = odf;
        }

        public OnDemandDataFormat OnDemandDataFormat { get; }

        //
        // Summary:
        //     Gets the clipboard data format.
        //
        // Returns:
        //     A value representing the clipboard data format.
        public int Format
        {
            // When an on-demand format is attached it supplies the id, and the internal setter
            // only changes a backing field that is no longer read.
            get => OnDemandDataFormat != null ? OnDemandDataFormat.Format : _format;

            internal set => _format = value;
        }

        //
        // Summary:
        //     Gets the name of the clipboard format.
        public string Name
        {
            get => OnDemandDataFormat != null ? OnDemandDataFormat.Name : _name;

            internal set => _name = value;
        }

        //
        // Summary:
        //     Gets the clipboard format data.
        public byte[] Data
        {
            // An on-demand format keeps no bytes here, so reading Data throws rather than
            // returning the unused backing field.
            get => OnDemandDataFormat != null ? throw new ShellBoostException("SHB0048: You cannot get an OnDemandDataFormat's data using this method.") : _data;

            internal set => _data = value;
        }

        /// <summary>
        /// Returns the converted data if the format is CFSTR_SHELLIDLIST<para></para>
        /// Else a string or an int according to the data length.
        /// </summary>
        public object ConvertedData
        {
            get
            {
                // The check comes first so an on-demand instance never reaches the Lazy, whose
                // GetValue would read Data and throw anyway.
                if (OnDemandDataFormat != null)
                {
                    throw new ShellBoostException("SHB0049: You cannot get an OnDemandDataFormat's converted data using this method.");
                }

                // Precomputed results take precedence: first the byte-array list, then the file
                // list, and only then the parsed Data.
                if (_convertedDatas != null)
                {
                    return _convertedDatas;
                }

                // The Lazy result is null when no known format matched, because GetValue discards
                // the success flag.
                return _convertedFiles != null ? _convertedFiles : (object)_convertedData.Value;
            }
        }

        /// <summary>
        /// Runs once through the Lazy; a structured parser that throws, such as the Shell IDList
        /// Array parser called with throwOnError true on malformed bytes, propagates out of
        /// ConvertedData.
        /// </summary>
        private object GetValue()
        {
            _ = TryParseDataUsingKnownFormats(Name, Data, out var value);
            return value;
        }

        /// <summary>
        /// Try to parse clipboard data using known formats.
        /// </summary>
        /// <see href="https://msdn.microsoft.com/en-us/library/windows/desktop/ms650910.aspx"/>
        public static T ParseDataUsingKnownFormats<T>(string name, object data, T defaultValue = default)
        {
            // Parses with the object overload, then converts with Conversions.ChangeType, passing
            // defaultValue along; when no known format matched, defaultValue is returned without
            // any conversion.
            if (!TryParseDataUsingKnownFormats(name, data, out object value))
            {
                return defaultValue;
            }

            return Conversions.ChangeType(value, defaultValue);
        }

        public static bool TryParseDataUsingKnownFormats<T>(string name, object data, out T value)
        {
            // Two stages can fail: parsing, which leaves value at its default, and
            // Conversions.TryChangeType, whose result is returned as is.
            if (!TryParseDataUsingKnownFormats(name, data, out object s))
            {
                value = default;
                return false;
            }
            return Conversions.TryChangeType(s, out value);
        }

        public static bool TryParseDataUsingKnownFormats(string name, object data, out object value)
        {
            // Byte arrays are parsed directly; a readable stream is first copied in full from its
            // current position into memory; anything else, including null and unreadable streams,
            // fails with a null value.
            if (data is byte[] b)
            {
                return TryParseDataUsingKnownFormats(name, b, out value);
            }
            if (data is Stream stream && stream.CanRead)
            {
                using var cms = new ChunkedMemoryStream();
                stream.CopyTo(cms);
                return TryParseDataUsingKnownFormats(name, cms.ToArray(), out value);
            }
            value = null;
            return false;
        }

        public static bool TryParseDataUsingKnownFormats(string name, byte[] data, out object value)
        {
            // A null array fails before any name lookup.
            if (data == null)
            {
                value = null;
                return false;
            }

            // A name made of digits is mapped to a constant name so the checks below match; for
            // example "13" becomes "CF_UNICODETEXT". Other numbers keep their digit string and can
            // only reach the 4-byte fallback at the end.
            if (name != null && int.TryParse(name, out var format))
            {
                switch (format)
                {
                    case CF_TEXT:
                        name = nameof(CF_TEXT);
                        break;
                    case CF_UNICODETEXT:
                        name = nameof(CF_UNICODETEXT);
                        break;
                }
            }

            // ANSI text forms drop exactly one trailing byte as the terminator and decode the rest
            // with Encoding.Default; the one-byte minimum keeps the length from going negative.
            // Nulls before the last byte stay in the string.
            if ((name == nameof(CF_TEXT) || name == "FileName" || name == "UniformResourceLocator" || name == CF_RTF) && data.Length >= 1)
            {
                value = Encoding.Default.GetString(data, 0, data.Length - 1);
                return true;
            }
            // UTF-16 forms drop the final two bytes; for example "hi" plus its terminator is 6
            // bytes, of which 4 are decoded, giving "hi".
            if ((name == nameof(CF_UNICODETEXT) || name == CFSTR_FILENAMEW || name == CFSTR_INETURL || name == CFSTR_INVOKECOMMAND_DROPPARAM) && data.Length >= 2)
            {
                value = Encoding.Unicode.GetString(data, 0, data.Length - 2);
                return true;
            }
            // Only an exact 16-byte payload becomes a Guid; any other length falls through, and a
            // 4-byte one would then reach the integer fallback.
            if ((name == CFSTR_TARGETCLSID || name == CFSTR_SHELLDROPHANDLER) && data.Length == 16)
            {
                value = new Guid(data);
                return true;
            }
            // HTML Format is decoded as UTF-8 after dropping the last two bytes.
            if (name == "HTML Format" && data.Length >= 2)
            {
                value = Encoding.UTF8.GetString(data, 0, data.Length - 2);
                return true;
            }
            // Drop-effect formats hold a 32-bit value cast to DragDropEffects; for example bytes
            // 02 00 00 00 give Move.
            if ((name == CFSTR_PREFERREDDROPEFFECT || name == CFSTR_LOGICALPERFORMEDDROPEFFECT || name == CFSTR_PERFORMEDDROPEFFECT || name == CFSTR_PASTESUCCEEDED) && data.Length == 4)
            {
                value = (DragDropEffects)BitConverter.ToInt32(data, 0);
                return true;
            }
            // Only the first of the four bytes is inspected: BitConverter.ToBoolean gives true
            // when it is non-zero.
            if (name == "AsyncFlag" && data.Length == 4)
            {
                value = BitConverter.ToBoolean(data, 0);
                return true;
            }
            // Read the same way as AsyncFlag: true when the first byte is non-zero.
            if (name == CFSTR_INDRAGLOOP && data.Length == 4)
            {
                value = BitConverter.ToBoolean(data, 0);
                return true;
            }
            // The structured parsers here are called with throwOnError true, so malformed data
            // throws out of this method instead of returning false.
            if (name == CFSTR_SHELLIDLIST)
            {
                value = ParseCFSTR_SHELLIDLISTFormatData(data, throwOnError: true);
                return true;
            }
            if (name == CFSTR_SHELLIDLISTOFFSET)
            {
                value = ParseCFSTR_SHELLIDLISTOFFSETFormatData(data, throwOnError: true);
                return true;
            }
            if (name == CFSTR_FILEDESCRIPTORW)
            {
                value = ParseCFSTR_FILEDESCRIPTORFormatData(data, throwOnError: true);
                return true;
            }
            if (name == CFSTR_DROPDESCRIPTION)
            {
                value = ParseCFSTR_DROPDESCRIPTIONFormatData(data, throwOnError: true);
                return true;
            }
            // File contents are not carried in a format's own bytes, so this reports failure and
            // keeps the blob from reaching the integer fallback.
            if (name == CFSTR_FILECONTENTS)
            {
                value = false;
                return false;
            }
            // Both the WinForms name "FileDrop" and the constant name select HDROP parsing.
            if (name == "FileDrop" || name == nameof(CF_HDROP))
            {
                value = ParseCF_HDROPFormatData(data, throwOnError: true);
                return true;
            }

            // Any remaining 4-byte payload is read as an int, except the two drag image formats,
            // which are left unparsed.
            if (data?.Length == 4 && name != "ComputedDragImage" && name != "DragWindow")
            {
                value = BitConverter.ToInt32(data, 0);
                return true;
            }

            // Unknown names and unmatched lengths give null and false.
            value = null;
            return false;
        }

        public static IReadOnlyList<string> ParseCF_HDROPFormatData(byte[] data, bool throwOnError = true)
        {
            // Each invalid-input branch in this method either throws or returns an empty array,
            // depending on throwOnError.
            if (data == null)
            {
                if (throwOnError)
                {
                    throw new ArgumentNullException(nameof(data));
                }
                return Array.Empty<string>();
            }

            // The header must fit before it is read; a shorter buffer cannot hold DROPFILES.
            if (data.Length < Marshal.SizeOf<DROPFILES>())
            {
                if (throwOnError)
                {
                    throw new ArgumentException(null, nameof(data));
                }
                return Array.Empty<string>();
            }

            var dropFiles = data.ToStructure<DROPFILES>(0, throwOnError);
            // pFiles must point inside the buffer; a value equal to data.Length is allowed and
            // yields an empty list because both loops end at once.
            if (dropFiles.pFiles < 0 || dropFiles.pFiles > data.Length)
            {
                if (throwOnError)
                {
                    throw new ArgumentException(null, nameof(data));
                }
                return Array.Empty<string>();
            }

            var filesList = new List<string>();
            // last marks where the current name starts; each terminator closes the span from last
            // to itself, and last then moves just past it.
            var last = dropFiles.pFiles;
            if (dropFiles.fWide)
            {
                // In UTF-16 mode the scan steps two bytes at a time from pFiles, and i + 1 <
                // data.Length stops before an odd trailing byte. Example with header size H: "ab"
                // at H..H+3, terminator at H+4, "cd" at H+6..H+9, terminator at H+10, then the
                // closing zero pair at H+12 gives the two strings "ab" and "cd".
                for (int i = dropFiles.pFiles; i + 1 < data.Length; i += 2)
                {
                    if (data[i] == 0 && data[i + 1] == 0)
                    {
                        // A zero pair right at last, such as the closing double null, is not taken
                        // as a name, so empty entries are never added.
                        if (i > last + 2)
                        {
                            var s = Encoding.Unicode.GetString(data, last, i - last);
                            filesList.Add(s);
                            last = i + 2;
                        }
                    }
                }
            }
            else
            {
                // ANSI mode does the same byte by byte and decodes each span with
                // Encoding.Default.
                for (int i = dropFiles.pFiles; i < data.Length; i++)
                {
                    if (data[i] == 0)
                    {
                        if (i > last + 1)
                        {
                            var s = Encoding.Default.GetString(data, last, i - last);
                            filesList.Add(s);
                            last = i + 1;
                        }
                    }
                }
            }
            return filesList;
        }

        public static IReadOnlyList<Point> ParseCFSTR_SHELLIDLISTOFFSETFormatData(byte[] data, bool throwOnError = true)
        {
            if (data == null)
            {
                if (throwOnError)
                {
                    throw new ArgumentNullException(nameof(data));
                }
                return Array.Empty<Point>();
            }

            var result = new List<Point>();
            // Points are stored as pairs of 32-bit x and y values, 8 bytes each, so 16 bytes yield
            // two points. A trailing chunk shorter than 8 bytes makes BitConverter throw, which
            // either propagates or turns the whole result into an empty array, discarding points
            // already read.
            for (int i = 0; i < data.Length;)
            {
                try
                {
                    int a = BitConverter.ToInt32(data, i);
                    int b = BitConverter.ToInt32(data, i + 4);
                    result.Add(new Point(a, b));
                }
                catch
                {
                    if (throwOnError)
                    {
                        throw;
                    }
                    return Array.Empty<Point>();
                }
                i += 8;
            }
            return result;
        }

        public static IReadOnlyList<ShellItemIdList> ParseCFSTR_SHELLIDLISTFormatData(byte[] data, bool throwOnError = true)
        {
            // Discards the parent folder and returns only the folder-rooted item lists.
            return ParseCFSTR_SHELLIDLISTFormatData(data, out _, throwOnError);
        }

        public static IReadOnlyList<ShellItemIdList> ParseCFSTR_SHELLIDLISTFormatData(byte[] data, out ShellItemIdList folder, bool throwOnError = true)
        {
            // folder stays null unless parsing reaches the parent entry, including on every error
            // path before that.
            folder = null;
            if (data == null)
            {
                if (throwOnError)
                {
                    throw new ArgumentNullException(nameof(data));
                }
                return Array.Empty<ShellItemIdList>();
            }

            // Every failure inside, both the explicit ArgumentExceptions and errors from
            // BitConverter or ShellItemIdList, goes to the single catch, which rethrows or returns
            // an empty array.
            try
            {
                // Layout: a count n, then n + 1 byte offsets (the parent folder first, then each
                // item), all 32-bit, followed by the ID lists they point to. The header therefore
                // needs 8 + 4n bytes, for n = 2 that is 16, checked in long so a huge count cannot
                // overflow.
                var count = BitConverter.ToInt32(data, 0);
                if (count < 0 || 8L + (long)count * 4 > data.Length)
                {
                    throw new ArgumentException(null, nameof(data));
                }

                var idLists = new List<ShellItemIdList>(count);
                // The first offset locates the parent folder's ID list, which every item list is
                // relative to.
                var offset = BitConverter.ToInt32(data, 4);
                if (offset < 0 || offset >= data.Length)
                {
                    throw new ArgumentException(null, nameof(data));
                }

                folder = new ShellItemIdList(data, offset);
                // Item i's offset sits at byte 8 + 4i, right after the folder offset; for i = 0
                // that is byte 8.
                for (int i = 0; i < count; i++)
                {
                    offset = BitConverter.ToInt32(data, 4 + (i + 1) * 4);
                    if (offset < 0 || offset >= data.Length)
                    {
                        throw new ArgumentException(null, nameof(data));
                    }

                    var idList = new ShellItemIdList(data, offset);
                    // Each result is a ShellItemIdList built from the folder with the relative
                    // item appended through AddRange, so callers get lists rooted at the folder
                    // rather than relative ones.
                    var full = new ShellItemIdList(folder);
                    full.AddRange(idList);
                    idLists.Add(full);
                }
                return idLists;
            }
            catch
            {
                if (throwOnError)
                {
                    throw;
                }
                return Array.Empty<ShellItemIdList>();
            }
        }

        public static IReadOnlyList<FILEDESCRIPTOR> ParseCFSTR_FILEDESCRIPTORFormatData(byte[] data, bool throwOnError = true)
        {
            if (data == null)
            {
                if (throwOnError)
                {
                    throw new ArgumentNullException(nameof(data));
                }
                return Array.Empty<FILEDESCRIPTOR>();
            }

            int size = Marshal.SizeOf<FILEDESCRIPTOR>();
            // A buffer under 4 bytes gets a count of -1 so it fails the same check as a negative
            // count.
            int number = data.Length >= 4 ? BitConverter.ToInt32(data, 0) : -1;
            // The block is a 32-bit count followed by that many fixed-size descriptors; with
            // descriptor size S, three files need 4 + 3S bytes, computed in long to avoid
            // overflow. Longer buffers are accepted and the extra bytes ignored.
            if (number < 0 || 4L + (long)number * size > data.Length)
            {
                if (throwOnError)
                {
                    throw new ArgumentException(null, nameof(data));
                }
                return Array.Empty<FILEDESCRIPTOR>();
            }
            int offset = 4; // Skip the leading file count
            var descriptors = new List<FILEDESCRIPTOR>();
            for (int i = 0; i < number; i++)
            {
                // Because the length check already passed, every descriptor read here lies within
                // the buffer; throwOnError is still passed on to ToStructure.
                var fd = data.ToStructure<FILEDESCRIPTOR>(offset, throwOnError);
                descriptors.Add(fd);
                offset += size;
            }
            return descriptors;
        }

        public static DROPDESCRIPTION? ParseCFSTR_DROPDESCRIPTIONFormatData(byte[] data, bool throwOnError = true)
        {
            // Missing or short data yields a zeroed DROPDESCRIPTION rather than an exception,
            // whatever throwOnError says, so the nullable result is non-null on this path.
            if (data == null || data.Length < Marshal.SizeOf<DROPDESCRIPTION>())
            {
                return new DROPDESCRIPTION();
            }

            return data.ToStructure<DROPDESCRIPTION>(0, throwOnError);
        }

        /// <summary>
        /// Gets the native COM data object for the specified data object.
        /// </summary>
        /// <param name="dataObject">if not already a native data object, will try to discover through reflexion the underlining native COM data object.</param>
        /// <returns>The native data object, or null if none could be found.</returns>
        public static object GetNativeDataObject(object dataObject)
        {
            if (dataObject == null)
            {
                return null;
            }
            // A COM object that answers for this private IDataObject interface is used as is.
            var nativeDataObject = dataObject as IDataObject;
            if (nativeDataObject == null)
            {
                // WPF and WinForms data objects keep their inner data in a private field whose
                // name differs by framework; this lookup depends on those exact field names.
                var fieldName = dataObject switch
                {
                    System.Windows.DataObject => "_innerData",
                    System.Windows.Forms.DataObject => "innerData",
                    _ => null as string
                };
                if (fieldName != null)
                {
                    var field = dataObject.GetType().GetField(fieldName, BindingFlags.NonPublic | BindingFlags.Instance);
                    if (field != null)
                    {
                        var value = field.GetValue(dataObject);
                        if (value != null)
                        {
                            // If the inner value is not itself a native data object, the same
                            // field name is tried one level deeper on it; no further levels are
                            // searched.
                            nativeDataObject = value as IDataObject;
                            if (nativeDataObject == null)
                            {
                                field = value.GetType().GetField(fieldName, BindingFlags.NonPublic | BindingFlags.Instance);
                                if (field != null)
                                {
                                    nativeDataObject = field.GetValue(value) as IDataObject;
                                }
                            }
                        }
                    }
                }
            }
            // Otherwise any object implementing the managed COM IDataObject interface, as WinForms
            // DataObject does, is wrapped so calls return HRESULTs; when nothing applies, null is
            // returned and the public callers throw ArgumentException or return empty results.
            if (nativeDataObject == null && dataObject is System.Runtime.InteropServices.ComTypes.IDataObject nonmanagedDataObject)
            {
                nativeDataObject = new NativeDataObject(dataObject as System.Windows.Forms.DataObject,
                                                        dataObject as System.Windows.DataObject,
                                                        nonmanagedDataObject);
            }
            return nativeDataObject;
        }

        /// <summary>
        /// Sets the data associated with the specified <see cref="IDataObject"/> object.
        /// </summary>
        /// <param name="format">The format in which to set the data.</param>
        /// <param name="index">An index, for exemple the index'th stream in CFSTR_FILECONTENTS.</param>
        /// <param name="aspect">The data aspect of interest.</param>
        /// <returns>The HRESULT of the operation.</returns>
        private static HRESULT SetHGlobalData(IDataObject dataObject, int format, DVASPECT aspect, byte[] data, bool throwOnError, int index = -1)
        {
            // Copies the bytes into a new HGLOBAL and passes it on through the handle overload; on
            // success the data object owns the block, so it is freed here only when an exception
            // occurs during the copy or SetData.
            var hdrop = Marshal.AllocHGlobal(data.Length);
            try
            {
                Marshal.Copy(data, 0, hdrop, data.Length);
                return SetHGlobalData(dataObject, format, aspect, hdrop, throwOnError, index);
            }
            catch (Exception ex)
            {
                Marshal.FreeHGlobal(hdrop);
                if (throwOnError)
                {
                    throw;
                }
                // With throwOnError false, the exception's HResult becomes the result.
                return (HRESULT)ex.HResult;
            }
        }

        /// <summary>
        /// Sets the data associated with the specified <see cref="IDataObject"/> object.
        /// </summary>
        /// <param name="format">The format in which to set the data.</param>
        /// <returns>The HRESULT of the operation.</returns>
        /// <param name="index">An index, for exemple the index'th stream in CFSTR_FILECONTENTS.</param>
        /// <param name="aspect">The data aspect of interest.</param>
        public static int SetHGlobalFormat(object dataObject, string format, byte[] data, int index = -1,
                                           DVASPECT aspect = DVASPECT.DVASPECT_CONTENT, bool throwOnError = true)
            => SetHGlobalFormat(dataObject, RegisterClipboardFormat(format), data, index, aspect, throwOnError);

        /// <summary>
        /// Sets the data associated with the specified <see cref="IDataObject"/> object.
        /// </summary>
        /// <param name="format">The format in which to set the data.</param>
        /// <returns>The HRESULT of the operation.</returns>
        /// <param name="index">An index, for exemple the index'th stream in CFSTR_FILECONTENTS.</param>
        /// <param name="aspect">The data aspect of interest.</param>
        public static int SetHGlobalFormat(object dataObject, int format, byte[] data, int index = -1,
                                           DVASPECT aspect = DVASPECT.DVASPECT_CONTENT, bool throwOnError = true)
        {
            if (dataObject == null)
            {
                throw new ArgumentNullException(nameof(dataObject));
            }
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            // These argument checks throw regardless of throwOnError; the flag governs only
            // failures from the copy and SetData.
            if (GetNativeDataObject(dataObject) is not IDataObject nativeDataObject)
            {
                throw new ArgumentException(null, nameof(dataObject));
            }

            return SetHGlobalData(nativeDataObject, format, aspect, data, throwOnError, index).Value;
        }


        /// <summary>
        /// Sets the data associated with the specified <see cref="IDataObject"/> object.
        /// </summary>
        /// <param name="format">The format in which to set the data.</param>
        /// <returns>The HRESULT of the operation.</returns>
        /// <param name="aspect">The data aspect of interest.</param>
        public static int SetHGlobalFormat(object dataObject, string format, string text, Encoding encoding = null,
                                           int index = -1, DVASPECT aspect = DVASPECT.DVASPECT_CONTENT, bool throwOnError = true)
            => SetHGlobalFormat(dataObject, RegisterClipboardFormat(format), text, encoding, index, aspect, throwOnError);

        /// <summary>
        /// Sets the data associated with the specified <see cref="IDataObject"/> object.
        /// </summary>
        /// <param name="format">The format in which to set the data.</param>
        /// <returns>The HRESULT of the operation.</returns>
        /// <param name="aspect">The data aspect of interest.</param>
        public static int SetHGlobalFormat(object dataObject, int format, string text, Encoding encoding = null,
                                           int index = -1, DVASPECT aspect = DVASPECT.DVASPECT_CONTENT, bool throwOnError = true)
        {
            if (dataObject == null)
            {
                throw new ArgumentNullException(nameof(dataObject));
            }
            if (text == null)
            {
                throw new ArgumentNullException(nameof(text));
            }

            if (GetNativeDataObject(dataObject) is not IDataObject nativeDataObject)
            {
                throw new ArgumentException(null, nameof(dataObject));
            }

            // UTF-16 is the default encoding.
            encoding = encoding ?? Encoding.Unicode;

            // A null character is appended before encoding so the block carries its own
            // terminator; "ab" in UTF-16 becomes 6 bytes, which TryParseDataUsingKnownFormats
            // trims back to "ab".
            return SetHGlobalData(nativeDataObject, format, aspect, encoding.GetBytes(text + "\0"), throwOnError, index).Value;
        }

        /// <summary>
        /// Sets the data associated with the specified <see cref="IDataObject"/> object.
        /// </summary>
        /// <param name="format">The format in which to set the data.</param>
        /// <returns>The HRESULT of the operation.</returns>
        /// <param name="index">An index, for exemple the index'th stream in CFSTR_FILECONTENTS.</param>
        /// <param name="aspect">The data aspect of interest.</param>
        private static HRESULT SetHGlobalData(IDataObject dataObject, int format, DVASPECT aspect, IntPtr hglobal, bool throwOnError, int index = -1)
        {
            // The medium is always advertised as TYMED_HGLOBAL. cfFormat is narrowed to short, so
            // registered ids above 32767 become negative, the same narrowing the readers use when
            // matching enumerated formats.
            FORMATETC fmt = default;
            fmt.dwAspect = aspect;
            fmt.cfFormat = (short)format;
            // lindex -1 asks for the whole data; a non-negative value selects one item, such as
            // the index'th file content.
            fmt.lindex = index;
            fmt.tymed = TYMED.TYMED_HGLOBAL;

            STGMEDIUM stg = default;
            stg.tymed = fmt.tymed;
            stg.unionmember = hglobal;

            // fRelease is true, so on success the data object owns hglobal and callers must not
            // free it; ThrowOnError uses throwOnError to decide whether a failure HRESULT throws
            // or is returned.
            return (HRESULT)dataObject.SetData(ref fmt, ref stg, true).ThrowOnError(throwOnError);
        }

        /// <summary>
        /// Sets the data associated with the specified <see cref="IDataObject"/> object.
        /// </summary>
        /// <param name="format">The format in which to set the data.</param>
        /// <returns>The HRESULT of the operation.</returns>
        /// <param name="index">An index, for exemple the index'th stream in CFSTR_FILECONTENTS.</param>
        /// <param name="aspect">The data aspect of interest.</param>
        public static int SetHGlobalFormat(object dataObject, string format, IntPtr hGlobal, int index = -1,
                                           DVASPECT aspect = DVASPECT.DVASPECT_CONTENT, bool throwOnError = true)
            => SetHGlobalFormat(dataObject, RegisterClipboardFormat(format), hGlobal, index, aspect, throwOnError);

        /// <summary>
        /// Sets the data associated with the specified <see cref="IDataObject"/> object.
        /// </summary>
        /// <param name="format">The format in which to set the data.</param>
        /// <returns>The HRESULT of the operation.</returns>
        /// <param name="index">An index, for exemple the index'th stream in CFSTR_FILECONTENTS.</param>
        /// <param name="aspect">The data aspect of interest.</param>
        public static int SetHGlobalFormat(object dataObject, int format, IntPtr hGlobal, int index = -1,
                                           DVASPECT aspect = DVASPECT.DVASPECT_CONTENT, bool throwOnError = true)
        {
            if (dataObject == null)
            {
                throw new ArgumentNullException(nameof(dataObject));
            }

            if (GetNativeDataObject(dataObject) is not IDataObject nativeDataObject)
            {
                throw new ArgumentException(null, nameof(dataObject));
            }

            // The caller's handle goes straight to SetData with release, so after a successful
            // call the caller must not free it.
            return SetHGlobalData(nativeDataObject, format, aspect, hGlobal, throwOnError, index).Value;
        }

        public static int SetCF_HDROP(object dataObject, IEnumerable<string> strings, POINT? point = null,
                                      bool pointInNonClientArea = false, bool throwOnError = true)
        {
            if (dataObject == null)
            {
                throw new ArgumentNullException(nameof(dataObject));
            }

            if (GetNativeDataObject(dataObject) is not IDataObject nativeDataObject)
            {
                throw new ArgumentException(null, nameof(dataObject));
            }

            // The header records the optional point and the non-client flag; null or whitespace
            // names are dropped while building.
            var hdrop = BuildCF_HDROP(strings, out _, point, pointInNonClientArea);
            try
            {
                // On success the data object owns the block; it is freed here only if
                // SetHGlobalData throws.
                HRESULT hr = SetHGlobalData(nativeDataObject, CF_HDROP, DVASPECT.DVASPECT_CONTENT, hdrop, throwOnError);
                return hr.Value;
            }
            catch (Exception e)
            {
                Marshal.FreeHGlobal(hdrop);
                if (throwOnError)
                {
                    throw;
                }
                return e.HResult;
            }
        }

        public static byte[] BuildCF_HDROPAsByteArray(IEnumerable<string> strings, POINT? point = null, bool pointInNonClientArea = false)
        {
            // size is the exact byte count of the block, so the copy holds the header, the UTF-16
            // names and the closing terminator; the native block is freed afterwards in every
            // case.
            var hdrop = BuildCF_HDROP(strings, out var size, point, pointInNonClientArea);
            if (hdrop == IntPtr.Zero)
            {
                return null;
            }

            try
            {
                byte[] data = new byte[size];

                Marshal.Copy(hdrop, data, 0, size);

                return data;
            }
            finally
            {
                Marshal.FreeHGlobal(hdrop);
            }
        }

        public static IntPtr BuildCF_HDROP(IEnumerable<string> strings, out int size, POINT? point = null, bool pointInNonClientArea = false)
        {
            if (strings == null)
            {
                size = 0;
                return IntPtr.Zero;
            }

            // Names start right after the header, so pFiles equals the header size.
            size = Marshal.SizeOf<DROPFILES>();

            var dropFiles = default(DROPFILES);
            // Names are always written as UTF-16, matching fWide.
            dropFiles.fWide = true;
            dropFiles.pFiles = size;
            if (point.HasValue)
            {
                dropFiles.pt = point.Value;
            }
            dropFiles.fNC = pointInNonClientArea;

            var filesList = new List<string>();
            foreach (var s in strings)
            {
                if (string.IsNullOrWhiteSpace(s))
                {
                    // Skip filenames that are null or whitespace
                    continue;
                }
                filesList.Add(s);
                // Each name takes two bytes per UTF-16 code unit plus a two-byte terminator; with
                // header size H, names "C:\a" and "D:\bc" give H + 10 + 12, and the final 2 bytes
                // for the list terminator make H + 24.
                size += ((s.Length + 1) * 2);
            }
            // With no usable names nothing is allocated and zero is returned, while size still
            // holds the header size.
            if (filesList.Count == 0)
            {
                return IntPtr.Zero;
            }
            size += 2;

            var hdrop = Marshal.AllocHGlobal(size);

            var handle = hdrop;
            // fDeleteOld is false because the freshly allocated block holds no earlier structure
            // to free.
            Marshal.StructureToPtr(dropFiles, handle, false);

            handle += Marshal.SizeOf<DROPFILES>();
            foreach (var s in filesList)
            {
                byte[] bufFilename = Encoding.Unicode.GetBytes(s);
                Marshal.Copy(bufFilename, 0, handle, bufFilename.Length);
                handle += bufFilename.Length;
                // Each name gets its own null terminator, and the extra one after the loop closes
                // the list with a double null.
                Marshal.WriteInt16(handle, 0);
                handle += 2;
            }
            Marshal.WriteInt16(handle, 0);

            return hdrop;
        }

        /// <summary>
        /// Retrieves the underlying data associated with the specified <see cref="IDataObject"/> object.
        /// </summary>
        /// <param name="format">The format in which to retrieve the data.</param>
        /// <returns>The data bytes, or null if the data is not available.</returns>
        public static byte[] GetBytes(object dataObject, string format, int? index = null, bool throwOnError = true)
            => GetBytes(dataObject, RegisterClipboardFormat(format), index, throwOnError);

        /// <summary>
        /// Retrieves the underlying data associated with the specified <see cref="IDataObject"/> object.
        /// </summary>
        /// <param name="format">The format in which to retrieve the data.</param>
        /// <returns>The data bytes, or null if the data is not available.</returns>
        public static byte[] GetBytes(object dataObject, int format, int? index = null, bool throwOnError = true)
        {
            // A null dataObject makes GetNativeDataObject return null, so this throws
            // ArgumentException regardless of throwOnError.
            if (GetNativeDataObject(dataObject) is not IDataObject nativeDataObject)
            {
                throw new ArgumentException(null, nameof(dataObject));
            }

            // The FORMATETC the source advertised is reused as the request, so its tymed and
            // aspect are exactly what was offered; with an index, the advertised lindex must match
            // as well.
            var formats = EnumerateFormats(nativeDataObject).ToList();
            var formatetc = index != null ? formats.FirstOrDefault(f => f.cfFormat == (short)format && f.lindex == index.Value)
                                          : formats.FirstOrDefault(f => f.cfFormat == (short)format);

            // FirstOrDefault yields a zeroed FORMATETC when nothing matches, and its tymed is
            // TYMED_NULL, so an absent format returns null without calling GetData.
            if (formatetc.tymed == TYMED.TYMED_NULL)
            {
                return null;
            }

            var hr = nativeDataObject.GetData(ref formatetc, out var medium);
            // Bad clipboard data is treated as absent and returns null even when throwOnError is
            // true.
            if (hr == (HRESULT)HRESULTS.CLIPBRD_E_BAD_DATA)
            {
                return null;
            }
            // Other failures go through ThrowOnError; if that does not throw, an error result
            // still returns null.
            hr.ThrowOnError(throwOnError);
            if (hr.IsError)
            {
                return null;
            }

            if (medium.unionmember == IntPtr.Zero)
            {
                return null;
            }

            byte[] ret;

            try
            {
                // An HGLOBAL is copied under GlobalLock; any other medium is handled as an IStream
                // pointer and read fully into memory.
                if (medium.tymed == TYMED.TYMED_HGLOBAL)
                {
                    ret = ReadHGlobal(medium.unionmember);
                }
                else
                {
                    ret = ReadIStream(medium.unionmember, false);
                }
            }
            finally
            {
                // https://msdn.microsoft.com/en-us/library/windows/desktop/ms683273.aspx
                ReleaseStgMedium(ref medium);
            }

            return ret;
        }

        /// <summary>
        /// Retrieves the underlying data stream associated with the specified <see cref="IDataObject"/> object.
        /// </summary>
        /// <param name="format">The format in which to retrieve the data.</param>
        /// <returns>A stream on the data, or null if the data is not available.</returns>
        public static Stream GetStream(object dataObject, string format, int? index = null,
                                       bool useChunkedMemoryStream = true, bool throwOnError = true)
            => GetStream(dataObject, RegisterClipboardFormat(format), index, useChunkedMemoryStream, throwOnError);

        /// <summary>
        /// Retrieves the underlying data stream associated with the specified <see cref="IDataObject"/> object.
        /// </summary>
        /// <param name="format">The format in which to retrieve the data.</param>
        /// <returns>A stream on the data, or null if the data is not available.</returns>
        public static Stream GetStream(object dataObject, int format, int? index = null,
                                       bool useChunkedMemoryStream = true, bool throwOnError = true)
        {
            if (GetNativeDataObject(dataObject) is not IDataObject nativeDataObject)
            {
                throw new ArgumentException(null, nameof(dataObject));
            }

            // Format lookup and GetData handling follow GetBytes step for step.
            var formats = EnumerateFormats(nativeDataObject).ToList();
            var formatetc = index != null ? formats.FirstOrDefault(f => f.cfFormat == (short)format && f.lindex == index.Value)
                                          : formats.FirstOrDefault(f => f.cfFormat == (short)format);

            if (formatetc.tymed == TYMED.TYMED_NULL)
            {
                return null;
            }

            var hr = nativeDataObject.GetData(ref formatetc, out var medium);
            if (hr == (HRESULT)HRESULTS.CLIPBRD_E_BAD_DATA)
            {
                return null;
            }
            hr.ThrowOnError(throwOnError);
            if (hr.IsError)
            {
                return null;
            }

            if (medium.unionmember == IntPtr.Zero)
            {
                return null;
            }

            Stream ret;

            try
            {
                // HGLOBAL bytes are wrapped in the requested memory stream type; an IStream is
                // copied fully into one, positioned at 0.
                if (medium.tymed == TYMED.TYMED_HGLOBAL)
                {
                    var bytes = ReadHGlobal(medium.unionmember);
                    ret = useChunkedMemoryStream ? new ChunkedMemoryStream(bytes) : new MemoryStream(bytes);
                }
                else
                {
                    ret = ReadIStreamAsStream(medium.unionmember, useChunkedMemoryStream);
                }
            }
            catch
            {
                // With throwOnError false, a read failure gives null; ReleaseStgMedium still runs
                // in finally.
                if (throwOnError)
                {
                    throw;
                }
                ret = null;
            }
            finally
            {
                // https://msdn.microsoft.com/en-us/library/windows/desktop/ms683273.aspx
                ReleaseStgMedium(ref medium);
            }

            return ret;
        }

        /// <summary>
        /// Retrieves the data associated with <see cref="CFSTR_SHELLIDLIST"/>.
        /// </summary>
        /// <param name="dataObject">if not already a native data object, will try to discover through reflexion the underlining native COM data object.</param>
        /// <returns>the data associated with <see cref="CFSTR_SHELLIDLIST"/>.</returns>
        public static IReadOnlyList<ShellItemIdList> GetCFSTR_SHELLIDLIST(object dataObject, bool throwOnError = true)
        {
            return GetCFSTR_SHELLIDLIST(dataObject, out _, throwOnError);
        }

        /// <summary>
        /// Retrieves the data associated with <see cref="CFSTR_SHELLIDLIST"/>.
        /// </summary>
        /// <param name="dataObject">if not already a native data object, will try to discover through reflexion the underlining native COM data object.</param>
        /// <returns>the data associated with <see cref="CFSTR_SHELLIDLIST"/>.</returns>
        public static IReadOnlyList<ShellItemIdList> GetCFSTR_SHELLIDLIST(object dataObject, out ShellItemIdList folder, bool throwOnError = true)
        {
            // When the format is missing GetBytes returns null, and the parser then throws
            // ArgumentNullException or returns an empty list according to throwOnError.
            var data = GetBytes(dataObject, CFSTR_SHELLIDLIST, throwOnError: throwOnError);
            return ParseCFSTR_SHELLIDLISTFormatData(data, out folder, throwOnError);
        }

        /// <summary>
        /// Retrieves the data associated with <see cref="FORMATETC.cfFormat"/> set to <see cref="CF_HDROP"/>.
        /// </summary>
        /// <param name="dataObject">if not already a native data object, will try to discover through reflexion the underlining native COM data object.</param>
        /// <returns>the data associated with <see cref="CF_HDROP"/>.</returns>
        public static IReadOnlyList<string> GetCF_HDROP(object dataObject, bool throwOnError = true)
        {
            // A missing CF_HDROP format reaches the parser as null bytes, so it throws or yields
            // an empty list according to throwOnError.
            return ParseCF_HDROPFormatData(GetBytes(dataObject, CF_HDROP, throwOnError: throwOnError), throwOnError);
        }

        /// <summary>
        /// Retrieves the data associated with <see cref="CFSTR_FILEDESCRIPTORW"/>.
        /// </summary>
        /// <param name="dataObject">if not already a native data object, will try to discover through reflexion the underlining native COM data object.</param>
        /// <returns>The file descriptors.</returns>
        public static IReadOnlyList<FILEDESCRIPTOR> GetCFSTR_FILEDESCRIPTOR(object dataObject, bool throwOnError = true)
        {
            var data = GetBytes(dataObject, CFSTR_FILEDESCRIPTORW, throwOnError: throwOnError);
            return ParseCFSTR_FILEDESCRIPTORFormatData(data, throwOnError);
        }

        /// <summary>
        /// Sets <see cref="FORMATETC.cfFormat"/> to <see cref="CFSTR_SHELLIDLIST"/>.
        /// </summary>
        /// <param name="dataObject">if not already a native data object, will try to discover through reflexion the underlining native COM data object.</param>
        /// <returns>The HRESULT of the operation.</returns>
        public static int SetCFSTR_SHELLIDLIST(object dataObject, IEnumerable<IWithIdList> idLists, bool throwOnError = true)
        {
            if (dataObject == null)
            {
                throw new ArgumentNullException(nameof(dataObject));
            }

            if (GetNativeDataObject(dataObject) is not IDataObject nativeDataObject)
            {
                throw new ArgumentException(null, nameof(dataObject));
            }

            // The built block always holds at least a parent folder, since the builder falls back
            // to the Desktop list.
            var hgData = BuildCFSTR_SHELLIDLIST(idLists, out _);
            try
            {
                // The name is registered to get its id; on success the data object owns hgData,
                // which is freed here only if an exception escapes.
                HRESULT hr = SetHGlobalData(nativeDataObject, RegisterClipboardFormat(CFSTR_SHELLIDLIST), DVASPECT.DVASPECT_CONTENT, hgData, throwOnError);
                return hr.Value;
            }
            catch (Exception e)
            {
                Marshal.FreeHGlobal(hgData);
                if (throwOnError)
                {
                    throw;
                }
                return e.HResult;
            }
        }

        public static byte[] BuildCFSTR_SHELLIDLISTAsByteArray(IEnumerable<IWithIdList> idLists)
        {
            // size covers the header, the folder and every relative list, so the copy is the
            // complete payload; the native block is freed in finally.
            var hgData = BuildCFSTR_SHELLIDLIST(idLists, out var size);
            if (hgData == IntPtr.Zero)
            {
                return null;
            }

            try
            {
                byte[] data = new byte[size];

                Marshal.Copy(hgData, data, 0, size);

                return data;
            }
            finally
            {
                Marshal.FreeHGlobal(hgData);
            }
        }

        public static IntPtr BuildCFSTR_SHELLIDLIST(IEnumerable<IWithIdList> idLists, out int size)
        {
            // Items with a null IdList are skipped, so the count written later covers only the
            // kept lists.
            var idls = new List<ShellItemIdList>();
            if (idLists != null)
            {
                foreach (var idList in idLists)
                {
                    if (idList.IdList != null)
                    {
                        idls.Add(idList.IdList);
                    }
                }
            }

            // https://docs.microsoft.com/en-us/windows/desktop/shell/cfstr-shellidlist-clipboard-format
            ShellItemIdList folder = idls.GetCommonRoot();
            // When GetCommonRoot gives null, for example with no lists at all, the Desktop list
            // serves as the parent.
            if (folder == null)
            {
                folder = ShellItemIdList.Desktop;
            }

            // The header is a 32-bit count and n + 1 offsets; for two items that is 4 + 3 * 4 = 16
            // bytes, so the folder data starts at offset 16.
            size = 4 + ((idls.Count + 1) * 4); // Count + (1 + n) * offsets
            // idLists2 collects the offsets to write: the folder's first, then one per item, each
            // equal to the running size at the moment that list is placed.
            var idLists2 = new List<int>();
            idLists2.Add(size);
            size += (int)folder.Size;

            var relativeIdLists = new List<ShellItemIdList>(idls.Count);
            foreach (var idList in idls)
            {
                idLists2.Add(size);
                // Items are stored relative to the folder, matching
                // ParseCFSTR_SHELLIDLISTFormatData, which appends each back onto it. Worked case:
                // a 20-byte folder and relative lists of 30 and 40 bytes give offsets 16, 36 and
                // 66 and a total of 106 bytes.
                var rel = idList.GetAsRelativeFrom(folder);
                relativeIdLists.Add(rel);
                size += (int)rel.Size;
            }

            var data = Marshal.AllocHGlobal(size);

            var hData = data;

            // Count, offsets, folder bytes and relative lists are written in exactly the order
            // used to compute the offsets, so each offset points at its own list.
            Marshal.WriteInt32(hData, idls.Count);
            hData += 4;
            foreach (var len in idLists2)
            {
                Marshal.WriteInt32(hData, len);
                hData += 4;
            }
            Marshal.Copy(folder.Data, 0, hData, (int)folder.Size);
            hData += (int)folder.Size;
            foreach (var l in relativeIdLists)
            {
                Marshal.Copy(l.Data, 0, hData, (int)l.Size);
                hData += (int)l.Size;
            }

            return data;
        }

        /// <summary>
        /// Builds the <see cref="CFSTR_FILEDESCRIPTORW"/> data as a byte array.
        /// </summary>
        /// <param name="files">The file stream descriptors.</param>
        /// <param name="descriptors">The list of descriptors that were written.</param>
        internal static byte[] BuildCFSTR_FILEDESCRIPTORWAsByteArray(IEnumerable<FileStreamDescriptor> files, out IReadOnlyList<FileStreamDescriptor> descriptors)
        {
            // Returns null when there are no files, in which case descriptors is null too.
            var hgData = BuildCFSTR_FILEDESCRIPTORW(files, out var size, out descriptors);
            if (hgData == IntPtr.Zero)
            {
                return null;
            }

            try
            {
                byte[] data = new byte[size];

                Marshal.Copy(hgData, data, 0, size);

                return data;
            }
            finally
            {
                Marshal.FreeHGlobal(hgData);
            }
        }

        internal static IntPtr BuildCFSTR_FILEDESCRIPTORW(IEnumerable<FileStreamDescriptor> files, out int size, out IReadOnlyList<FileStreamDescriptor> descriptors)
        {
            size = 0;
            descriptors = null;
            if (files == null)
            {
                return IntPtr.Zero;
            }

            // The sequence is materialised once so the count, the validation and the writing all
            // see the same items, and callers get them back in the order that serves as their
            // CFSTR_FILECONTENTS index.
            descriptors = files.ToList();

            if (descriptors.Count == 0)
            {
                descriptors = null;
                return IntPtr.Zero;
            }

            // Every descriptor must be able to supply its content; the check runs before any
            // allocation, so throwing here leaves no native memory behind.
            foreach (var fd in descriptors)
            {
                if (fd.Stream == null && fd.GetStreamFunc == null)
                {
                    throw new ShellBoostException($"SHB0044: The descriptor '{fd}' must provide a non nullable {nameof(fd.Stream)} or a non nullable {nameof(fd.GetStreamFunc)}.",
                                                  new ArgumentException(null, nameof(files)));
                }
            }

            // The block is a 32-bit file count followed by the descriptors back to back; with
            // descriptor size S and two files, size is 2S + 4.
            int descSize = Marshal.SizeOf<FILEDESCRIPTOR>();
            // + 4 to write the file count
            size = (descSize * descriptors.Count) + 4;
            var hFileGroupDescriptor = Marshal.AllocHGlobal(size);
            var fileGroupDescriptorPtr = hFileGroupDescriptor;

            // Write the number of files first.
            Marshal.WriteInt32(fileGroupDescriptorPtr, descriptors.Count);
            fileGroupDescriptorPtr += 4;

            foreach (var fd in descriptors)
            {
                // Each FILEDESCRIPTOR is marshalled into its slot; fDeleteOld is false because the
                // block is freshly allocated.
                Marshal.StructureToPtr(fd.Descriptor, fileGroupDescriptorPtr, false);
                fileGroupDescriptorPtr += descSize;
            }

            return hFileGroupDescriptor;
        }

        /// <summary>
        /// Sets the <see cref="CFSTR_FILEDESCRIPTORW"/> and <see cref="CFSTR_FILECONTENTS"/> formats.
        /// </summary>
        /// <param name="files">The file stream descriptors.</param>
        /// <param name="realizeStreams">true to copy the streams content into global memory; false to pass the streams.</param>
        /// <returns>The HRESULT of the operation.</returns>
        public static int SetCFSTR_FILECONTENTS(object dataObject, IEnumerable<FileStreamDescriptor> files, bool realizeStreams = false, bool throwOnError = true)
        {
            if (dataObject == null)
            {
                throw new ArgumentNullException(nameof(dataObject));
            }

            if (GetNativeDataObject(dataObject) is not IDataObject nativeDataObject)
            {
                throw new ArgumentException(null, nameof(dataObject));
            }

            // The group descriptor is built first; with no files the handle is zero.
            var hFileGroupDescriptor = BuildCFSTR_FILEDESCRIPTORW(files, out _, out var descriptors);
            try
            {
                HRESULT hr = SetHGlobalData(nativeDataObject, RegisterClipboardFormat(CFSTR_FILEDESCRIPTORW), DVASPECT.DVASPECT_CONTENT, hFileGroupDescriptor, throwOnError);
                // A failed descriptor SetData stops here, before any contents are offered.
                if (hr.IsError)
                {
                    return hr.Value;
                }

                // The data object now owns the descriptor HGLOBAL.
                hFileGroupDescriptor = IntPtr.Zero;

                //
                // CFSTR_FILECONTENTS
                //
                // https://msdn.microsoft.com/en-us/library/windows/desktop/bb773231.aspx#filecontents_clipboard_format
                //
                var fcCf = RegisterClipboardFormat(CFSTR_FILECONTENTS);

                // Each file's contents are offered under CFSTR_FILECONTENTS with lindex equal to
                // its position, which is how readers such as GetCFSTR_FILECONTENTS pair contents
                // with descriptors.
                for (int i = 0; i < descriptors.Count; i++)
                {
                    if (realizeStreams)
                    {
                        byte[] content;
                        // Realized contents come from the descriptor's Stream: a MemoryStream is
                        // used directly, any other stream is first copied into a new MemoryStream,
                        // and the bytes then go into a new HGLOBAL.
                        var ms = descriptors[i].Stream as MemoryStream;
                        if (ms == null)
                        {
                            ms = new MemoryStream();
                            descriptors[i].Stream.CopyTo(ms);
                        }
                        // ToArray returns the whole buffer whatever the position, so resetting
                        // Position only affects the stream left on the descriptor.
                        ms.Position = 0;
                        content = ms.ToArray();
                        hr = SetHGlobalData(nativeDataObject, fcCf, DVASPECT.DVASPECT_CONTENT, content, throwOnError, i);
                        if (hr.IsError)
                        {
                            return hr.Value;
                        }
                    }
                    else
                    {
                        // Otherwise the contents are offered as an IStream from GetNativeStream,
                        // with the stream object also set as pUnkForRelease.
                        var formatetc = default(FORMATETC);
                        formatetc.dwAspect = DVASPECT.DVASPECT_CONTENT;
                        formatetc.cfFormat = (short)fcCf;
                        formatetc.lindex = i;
                        formatetc.tymed = TYMED.TYMED_ISTREAM;

                        var medium = default(STGMEDIUM);
                        medium.tymed = TYMED.TYMED_ISTREAM;
                        var iStream = descriptors[i].GetNativeStream();
                        // GetComInterfaceForObject returns a counted interface pointer for the
                        // IStream view; the Release after SetData drops that reference whatever
                        // SetData returned.
                        IntPtr ptrStream = Marshal.GetComInterfaceForObject(iStream, typeof(System.Runtime.InteropServices.ComTypes.IStream));
                        medium.unionmember = ptrStream;
                        medium.pUnkForRelease = iStream;

                        // Set the data
                        hr = (HRESULT)nativeDataObject.SetData(ref formatetc, ref medium, true).ThrowOnError(throwOnError);
                        Marshal.Release(ptrStream);
                        if (hr.IsError)
                        {
                            return hr.Value;
                        }
                    }
                }
                return 0; // S_OK
            }
            catch (Exception e)
            {
                // The descriptor HGLOBAL is freed only if an exception is thrown before the data
                // object took it; afterwards the handle is zero and nothing is freed.
                Marshal.FreeHGlobal(hFileGroupDescriptor);
                // With throwOnError false, an exception becomes its HResult; contents already set
                // stay on the data object.
                if (throwOnError)
                {
                    throw;
                }
                return e.HResult;
            }
        }

        public static IEnumerable<FORMATETC> EnumerateFormats(object dataObject)
        {
            // Returns an empty sequence, rather than throwing, when no native data object is
            // found.
            if (GetNativeDataObject(dataObject) is not IDataObject nativeDataObject)
            {
                return Enumerable.Empty<FORMATETC>();
            }
            return EnumerateFormats(nativeDataObject);
        }

        private static IEnumerable<FORMATETC> EnumerateFormats(IDataObject dataObject)
        {
            // As an iterator this runs only when the sequence is enumerated, and each enumeration
            // calls EnumFormatEtc again for a fresh enumerator; only a null enumerator ends the
            // sequence early.
            dataObject.EnumFormatEtc(DATADIR.DATADIR_GET, out var en);

            if (en == null)
            {
                yield break;
            }

            var formats = new FORMATETC[1];

            while (true)
            {
                // Formats are fetched one at a time; any result other than 0 (S_OK), such as
                // S_FALSE once the list is exhausted, ends the loop.
                if (en.Next(1, formats, null) != 0)
                {
                    break;
                }
                yield return formats[0];
            }
        }

        public static IReadOnlyList<FileStreamDescriptor> GetCFSTR_FILECONTENTS(object dataObject, bool useChunkedMemoryStream = true, bool throwOnError = true)
        {
            if (GetNativeDataObject(dataObject) is not IDataObject nativeDataObject)
            {
                return Array.Empty<FileStreamDescriptor>();
            }

            var formats = EnumerateFormats(nativeDataObject).ToList();
            // The contents format must be advertised; its FORMATETC is reused as the template for
            // each per-file request further down.
            var formatetc = formats.FirstOrDefault(f => f.cfFormat == (short)RegisterClipboardFormat(CFSTR_FILECONTENTS));
            if (formatetc.tymed == TYMED.TYMED_NULL)
            {
                return Array.Empty<FileStreamDescriptor>();
            }

            // The descriptor group gives the number of files and their descriptions, so without it
            // nothing is returned.
            var formatetcDesc = formats.FirstOrDefault(f => f.cfFormat == (short)RegisterClipboardFormat(CFSTR_FILEDESCRIPTORW));
            if (formatetcDesc.tymed == TYMED.TYMED_NULL)
            {
                return Array.Empty<FileStreamDescriptor>();
            }

            // Errors are handled as in GetBytes, except that every non-throwing failure returns an
            // empty array.
            var hr = nativeDataObject.GetData(ref formatetcDesc, out var medium);
            if (hr == (HRESULT)HRESULTS.CLIPBRD_E_BAD_DATA)
            {
                return Array.Empty<FileStreamDescriptor>();
            }
            hr.ThrowOnError(throwOnError);
            if (hr.IsError)
            {
                return Array.Empty<FileStreamDescriptor>();
            }

            if (medium.unionmember == IntPtr.Zero)
            {
                return Array.Empty<FileStreamDescriptor>();
            }

            byte[] data;

            try
            {
                if (medium.tymed == TYMED.TYMED_HGLOBAL)
                {
                    data = ReadHGlobal(medium.unionmember);
                }
                else
                {
                    // An IStream medium for the descriptor group is read fully into memory before
                    // the medium is released.
                    data = ReadIStream(medium.unionmember, useChunkedMemoryStream);
                }
            }
            finally
            {
                // https://msdn.microsoft.com/en-us/library/windows/desktop/ms683273.aspx
                ReleaseStgMedium(ref medium);
            }

            var ret = new List<FileStreamDescriptor>();

            // Parsed with throwOnError true, so a malformed descriptor block throws even when the
            // caller passed false.
            var descs = ParseCFSTR_FILEDESCRIPTORFormatData(data);

            for (int i = 0; i < descs.Count; i++)
            {
                // Each file is requested with lindex set to its index and tymed cut down to
                // HGLOBAL or IStream from what the source advertised; for example an advertised
                // TYMED_ISTREAM | TYMED_FILE becomes TYMED_ISTREAM.
                var formatetc2 = formatetc;
                formatetc2.lindex = i;
                formatetc2.tymed &= TYMED.TYMED_HGLOBAL | TYMED.TYMED_ISTREAM;

                hr = nativeDataObject.GetData(ref formatetc2, out medium);
                // A failure for any single file returns an empty array, discarding files already
                // read; with throwOnError true most failures throw instead.
                if (hr == (HRESULT)HRESULTS.CLIPBRD_E_BAD_DATA)
                {
                    return Array.Empty<FileStreamDescriptor>();
                }
                hr.ThrowOnError(throwOnError);
                if (hr.IsError)
                {
                    return Array.Empty<FileStreamDescriptor>();
                }

                if (medium.unionmember == IntPtr.Zero)
                {
                    return Array.Empty<FileStreamDescriptor>();
                }

                Stream stream = null;

                try
                {
                    // A medium of any other type leaves stream null, and the descriptor is still
                    // added.
                    if (medium.tymed == TYMED.TYMED_HGLOBAL)
                    {
                        stream = ReadHGlobalAsStream(medium.unionmember);
                    }
                    else if (medium.tymed == TYMED.TYMED_ISTREAM)
                    {
                        stream = ReadIStreamAsStream(medium.unionmember, useChunkedMemoryStream);
                    }
                }
                finally
                {
                    // https://msdn.microsoft.com/en-us/library/windows/desktop/ms683273.aspx
                    ReleaseStgMedium(ref medium);
                }

                // Index is the position in the result, which equals the lindex used, since each
                // file is either added or ends the method.
                ret.Add(new FileStreamDescriptor()
                {
                    Descriptor = descs[i],
                    Stream = stream,
                    Index = ret.Count
                });
            }

            return ret.AsReadOnly();
        }

        private static byte[] ReadIStream(IntPtr streamPtr, bool useChunkedMemoryStream)
        {
            // Copies the COM stream into memory and takes its bytes; the cast below holds because
            // ReadIStreamAsStream only returns a MemoryStream or a ChunkedMemoryStream.
            var stream = ReadIStreamAsStream(streamPtr, useChunkedMemoryStream);
            if (stream == null)
            {
                return null;
            }
            var ms = stream as MemoryStream;
            if (ms != null)
            {
                return ms.ToArray();
            }
            return ((ChunkedMemoryStream)stream).ToArray();
        }

        private static Stream ReadIStreamAsStream(IntPtr streamPtr, bool useChunkedMemoryStream)
        {
            if (streamPtr == IntPtr.Zero)
            {
                return null;
            }

            // Wraps the raw pointer in a runtime callable wrapper for the managed IStream
            // interface.
            var stream = (System.Runtime.InteropServices.ComTypes.IStream)Marshal.GetTypedObjectForIUnknown(streamPtr, typeof(System.Runtime.InteropServices.ComTypes.IStream));

            if (stream == null)
            {
                return null;
            }

            // The whole COM stream is copied through StreamOnIStream into memory, so the medium
            // can be released right afterwards; the copy is rewound to position 0.
            var ret = new StreamOnIStream(stream);
            var chunkedMemoryStream = useChunkedMemoryStream ? new ChunkedMemoryStream() : new MemoryStream() as Stream;
            ret.CopyTo(chunkedMemoryStream);
            chunkedMemoryStream.Position = 0;
            return chunkedMemoryStream;
        }

        private static Stream ReadHGlobalAsStream(IntPtr handle)
        {
            var data = ReadHGlobal(handle);
            if (data == null)
            {
                return null;
            }
            // Unlike ReadIStreamAsStream, the result here is always a MemoryStream.
            return new MemoryStream(data);
        }

        private static byte[] ReadHGlobal(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
            {
                return null;
            }

            // GlobalLock returns a pointer to the block's bytes, or zero for a handle that cannot
            // be locked, which gives null.
            var data = GlobalLock(handle);
            if (data == IntPtr.Zero)
            {
                return null;
            }

            try
            {
                // GlobalSize reports the size of the whole block, which can exceed what the
                // producer wrote, so trailing bytes may appear in the result.
                var size = GlobalSize(handle);

                var bytes = new byte[(int)size];

                Marshal.Copy(data, bytes, 0, bytes.Length);

                return bytes;
            }
            finally
            {
                // Unlocked in finally so the lock is balanced even if the copy throws.
                GlobalUnlock(handle);
            }
        }

        /// <summary>
        /// Fills lpszFormatName with a registered format's name, up to cchMaxCount characters.
        /// </summary>
        [DllImport("user32", CharSet = CharSet.Unicode)]
        private static extern int GetClipboardFormatName(int format, StringBuilder lpszFormatName, int cchMaxCount);

        /// <summary>
        /// Returns the id for a registered format name, registering it on first use; the same name
        /// yields the same id within a session.
        /// </summary>
        [DllImport("user32", CharSet = CharSet.Unicode)]
        public static extern int RegisterClipboardFormat(string format);

        /// <summary>
        /// Frees the medium as its type and pUnkForRelease require; every GetData path here calls
        /// it after copying the data out.
        /// </summary>
        [DllImport("ole32")]
        private static extern void ReleaseStgMedium(ref STGMEDIUM medium);

        [DllImport("kernel32")]
        private static extern IntPtr GlobalLock(IntPtr handle);

        [DllImport("kernel32")]
        private static extern bool GlobalUnlock(IntPtr handle);

        [DllImport("kernel32")]
        private static extern IntPtr GlobalSize(IntPtr handle);

        public static string GetClipboardFormatName(int format)
        {
            // Names longer than the 256-character buffer are truncated.
            var sb = new StringBuilder(256);
            GetClipboardFormatName(format, sb, sb.Capacity);
            return sb.ToString().Nullify();
        }

        public override string ToString() => Name;

        /// <summary>
        /// Adapts the managed COM IDataObject interface, which reports failures as exceptions, to
        /// the HRESULT-returning private interface by catching each exception and returning its
        /// HResult.
        /// </summary>
        private class NativeDataObject : IDataObject
        {
            /// <summary>
            /// _winforms and _wpf hold the framework object when the wrapped instance is one, and
            /// are null otherwise; only SetData consults them.
            /// </summary>
            private readonly System.Runtime.InteropServices.ComTypes.IDataObject _dataObject;
            private readonly System.Windows.Forms.DataObject _winforms;
            private readonly System.Windows.DataObject _wpf;

            public NativeDataObject(System.Windows.Forms.DataObject winforms, System.Windows.DataObject wpf, System.Runtime.InteropServices.ComTypes.IDataObject dataObject)
            {
                _winforms = winforms;
                _wpf = wpf;
                _dataObject = dataObject;
            }

            public HRESULT EnumFormatEtc(DATADIR dwDirection, out System.Runtime.InteropServices.ComTypes.IEnumFORMATETC ppenumFormatEtc)
            {
                try
                {
                    // The managed interface returns the enumerator directly, so success is
                    // reported as 0 (S_OK).
                    ppenumFormatEtc = _dataObject.EnumFormatEtc(dwDirection);
                    return (HRESULT)0;
                }
                catch (Exception ex)
                {
                    ppenumFormatEtc = null;
                    return (HRESULT)ex.HResult;
                }
            }

            public HRESULT GetData(ref System.Runtime.InteropServices.ComTypes.FORMATETC pformatetcIn, out System.Runtime.InteropServices.ComTypes.STGMEDIUM pmedium)
            {
                try
                {
                    _dataObject.GetData(ref pformatetcIn, out pmedium);
                    return (HRESULT)0;
                }
                catch (Exception ex)
                {
                    // On failure the medium is zeroed, so callers see a zero unionmember along
                    // with the error.
                    pmedium = default(System.Runtime.InteropServices.ComTypes.STGMEDIUM);
                    return (HRESULT)ex.HResult;
                }
            }

            public HRESULT SetData(ref System.Runtime.InteropServices.ComTypes.FORMATETC pformatetc, ref System.Runtime.InteropServices.ComTypes.STGMEDIUM pmedium, bool fRelease)
            {
                try
                {
                    if (_winforms == null && _wpf == null)
                    {
                        _dataObject.SetData(ref pformatetc, ref pmedium, fRelease);
                    }
                    return (HRESULT)0;
                }
                catch (Exception ex)
                {
                    return (HRESULT)ex.HResult;
                }
            }

            /// <summary>
            /// These three members throw, in keeping with their role as vtable placeholders in the
            /// private interface.
            /// </summary>
            public void GetCanonicalFormatEtc()
            {
                throw new NotSupportedException();
            }

            public void GetDataHere()
            {
                throw new NotSupportedException();
            }

            public void QueryGetData()
            {
                throw new NotSupportedException();
            }
        }
    }
}
