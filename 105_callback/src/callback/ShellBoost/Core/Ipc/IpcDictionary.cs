/*
 * Wraps a native string-keyed dictionary, reached through the IShellBoostDictionary COM interface,
 * so managed code can use it as an IDictionary<string, object> and pass it across the IPC
 * boundary. Instances are created, serialized and deserialized through native procedures held by
 * IpcServer.Default. Every value goes through CoalesceValue on its way in, turning CLR types into
 * forms the native side stores. Reads take snapshots from GetKeysAndValues, and ManagedIStream
 * adapts any .NET Stream to the COM IStream the native serializers expect. Dispose releases the
 * COM object; every later call fails in CheckDisposed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using callback.ShellBoost.Core.Utilities;
using callback.ShellBoost.Core.WindowsShell;

namespace callback.ShellBoost.Core.Ipc
{
    [ComVisible(true)]
    internal sealed class IpcDictionary : IDisposable, IDictionary<string, object>, IpcDictionary.IShellBoostDictionary
    {
        /// <summary>
        /// The static constructor runs once, before the first instance or static member of the type
        /// is used, so the native hooks on the shared server are in place before any _dictionary*
        /// procedure is called.
        /// </summary>
        static IpcDictionary()
        {
            IpcServer.Default.HookNativeProcs();
        }

        /// <summary>
        /// Wraps an existing native dictionary without copying it; the new wrapper and the caller
        /// then share one underlying object.
        /// </summary>
        internal IpcDictionary(IShellBoostDictionary dictionary)
        {
            _dictionary = dictionary;
        }

        /// <summary>
        /// Returns null when the input matches no supported shape. Order matters: an existing
        /// IpcDictionary comes back as the same instance, and a raw IShellBoostDictionary is
        /// wrapped, not copied.
        /// </summary>
        internal static IpcDictionary FromValue(object input)
        {
            var dictionary = input as IpcDictionary;
            if (dictionary != null)
                return dictionary;

            var shellBoostDictionary = input as IShellBoostDictionary;
            if (shellBoostDictionary != null)
                return new IpcDictionary(shellBoostDictionary);

            var bytes = input as byte[];
            // An empty array falls through every later check and yields null, unlike
            // Deserialize(byte[]), which turns an empty array into an empty dictionary.
            // Deserialization errors give null here as well, because throwOnError is false.
            if (bytes != null && bytes.Length != 0)
                return Deserialize(bytes, false);

            var stream = input as Stream;
            if (stream != null)
                return Deserialize(stream, false);

            var enumerable = input as IDictionary;
            if (enumerable != null)
            {
                var result = new IpcDictionary();
                foreach (DictionaryEntry entry in enumerable)
                {
                    if (entry.Key == null)
                    {
                        continue;
                    }

                    // Non-string keys are formatted with the invariant culture, so an integer key
                    // 5 becomes "5". Two keys that format to the same text are both passed to
                    // SetValue, in enumeration order.
                    var name = entry.Key as String;
                    if (name == null)
                    {
                        name = String.Format(CultureInfo.InvariantCulture, "{0}", entry.Key);
                    }
                    if (String.IsNullOrEmpty(name))
                    {
                        continue;
                    }

                    var coalescedValue = CoalesceValue(entry.Value);
                    result.SetValue(name, coalescedValue);
                }
                return result;
            }

            return null;
        }

        /// <summary>
        /// Asks the native side for a new empty dictionary; any non-zero HRESULT becomes a
        /// Win32Exception carrying that code.
        /// </summary>
        public IpcDictionary()
        {
            var hresult = IpcServer.Default._dictionaryCreate(out _dictionary);
            if (hresult != 0)
                throw new Win32Exception(hresult);
        }

        /// <summary>
        /// Serializes a single value, not a whole dictionary, by writing through the stream
        /// adapter. The value is handed over as is, without going through CoalesceValue.
        /// </summary>
        public static void SerializeValue(Stream stream, Object value)
        {
            if (stream == null) throw new ArgumentNullException("stream");

            var managedIStream = new ManagedIStream(stream);
            var hresult = IpcServer.Default._dictionarySerializeValue(managedIStream, value);
            if (hresult != 0)
                throw new Win32Exception(hresult);
        }

        public static Object DeserializeValue(Stream stream)
        {
            if (stream == null) throw new ArgumentNullException("stream");

            var managedIStream = new ManagedIStream(stream);
            object value;
            var hresult = IpcServer.Default._dictionaryDeserializeValue(managedIStream, out value);
            if (hresult != 0)
                throw new Win32Exception(hresult);

            return value;
        }

        public static IpcDictionary Deserialize(byte[] bytes, bool throwOnError)
        {
            // A null or empty buffer is treated as an empty dictionary, not as an error.
            if (bytes == null || bytes.Length == 0)
                return new IpcDictionary();

            using (var stream = new MemoryStream(bytes))
            {
                return Deserialize(stream, throwOnError);
            }
        }

        public static IpcDictionary Deserialize(Stream stream, bool throwOnError)
        {
            if (stream == null) throw new ArgumentNullException("stream");

            var managedIStream = new ManagedIStream(stream);
            IShellBoostDictionary dict;
            var hresult = IpcServer.Default._dictionaryDeserialize(managedIStream, out dict);
            // With throwOnError false, any failing HRESULT yields null, so callers must check the
            // result for null.
            if (hresult != 0)
            {
                if (throwOnError)
                    throw new Win32Exception(hresult);
                return null;
            }

            return new IpcDictionary(dict);
        }

        public int Count
        {
            get { return CheckDisposed().GetCount(); }
        }

        public string[] Keys
        {
            // Casts whatever the native side returns; the cast requires the native result to
            // marshal as a string array.
            get { return (string[])CheckDisposed().GetKeys(); }
        }

        public object[] Values
        {
            get { return (object[])CheckDisposed().GetValues(); }
        }

        public ReadOnlyDictionary<string, object> ToReadOnlyManagedDictionary()
        {
            return (ReadOnlyDictionary<string, object>)ToManagedDictionary(true);
        }

        public IDictionary<string, object> ToManagedDictionary()
        {
            return ToManagedDictionary(false);
        }

        /// <summary>
        /// Keys are compared ordinal and case-insensitive, so native keys "Name" and "name"
        /// collapse into one entry, the later one in snapshot order winning. Nested native
        /// dictionaries, whether direct values or elements of object arrays, are converted
        /// recursively with the same readOnly flag.
        /// </summary>
        private IDictionary<string, object> ToManagedDictionary(bool readOnly)
        {
            var keysAndValues = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (var kv in this)
            {
                var shellBoostDictionary = kv.Value as IShellBoostDictionary;
                if (shellBoostDictionary != null)
                {
                    keysAndValues[kv.Key] = new IpcDictionary(shellBoostDictionary).ToManagedDictionary(readOnly);
                }
                else
                {
                    var array = kv.Value as Object[];
                    if (array != null)
                    {
                        for (var i = 0; i < array.Length; i++)
                        {
                            var shellBoostDictionary2 = array[i] as IShellBoostDictionary;
                            if (shellBoostDictionary2 != null)
                            {
                                // Replaces elements in place in the array taken from the snapshot,
                                // and that same array object is then stored as the value.
                                array[i] = new IpcDictionary(shellBoostDictionary2).ToManagedDictionary(readOnly);
                            }
                        }
                    }
                    keysAndValues[kv.Key] = kv.Value;
                }
            }
            if (readOnly)
                return new ReadOnlyDictionary<string, object>(keysAndValues);
            return keysAndValues;
        }

        public object this[string key]
        {
            get
            {
                // A missing key and a key stored with null both read as null; use TryGetValue to
                // tell them apart. A null key throws ArgumentNullException.
                object value;
                TryGetValue(key, out value);
                return value;
            }
            set
            {
                SetValue(key, value);
            }
        }

        public byte[] Serialize()
        {
            using (var stream = new MemoryStream())
            {
                Serialize(stream);
                return stream.ToArray();
            }
        }

        public void Serialize(Stream stream)
        {
            if (stream == null) throw new ArgumentNullException("stream");

            var managedIStream = new ManagedIStream(stream);
            var hresult = CheckDisposed().Serialize(managedIStream);
            if (hresult != 0)
                throw new Win32Exception(hresult);
        }

        /// <summary>
        /// Because this is an iterator, ToArray runs on the first MoveNext, not when GetEnumerator
        /// is called. Changes made to the dictionary after that point do not show up in the running
        /// enumeration.
        /// </summary>
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            var pairs = ToArray();
            foreach (var pair in pairs)
            {
                yield return pair;
            }
        }

        /// <summary>
        /// Check order matters: strings and byte arrays are enumerable, and an IpcDictionary is
        /// also an IShellBoostDictionary, so each must pass through unchanged before the
        /// IDictionary and IEnumerable branches can claim it.
        /// </summary>
        private static object CoalesceValue(Object value)
        {
            if (value == null || value is string || value is IShellBoostDictionary || value is byte[])
                return value;

            // A zero pointer becomes null. Any other pointer becomes a long in a 64-bit process
            // and an int in a 32-bit one.
            if (value is IntPtr)
            {
                var ptr = (IntPtr)value;
                if (ptr == IntPtr.Zero)
                    return null;
                if (IntPtr.Size == 8)
                    return ptr.ToInt64();
                return ptr.ToInt32();
            }

            var convertible = value as IIpcDictionaryConvertible;
            // The converted result is returned as is, without being coalesced again.
            if (convertible != null)
                return convertible.Convert();

            var valueAsDictionary = value as IDictionary;
            if (valueAsDictionary != null)
                return FromValue(valueAsDictionary);

            // Guids are stored as text in the "B" format: 32 hex digits with hyphens, wrapped in
            // braces.
            if (value is Guid)
            {
                var guid = (Guid)value;
                return guid.ToString("B");
            }

            // Any other sequence becomes an object array, each element coalesced recursively. A
            // List<Guid>, for example, becomes an object array of braced strings.
            var enumerable = value as IEnumerable;
            if (enumerable != null)
            {
                var list = new List<Object>();
                foreach (var v in enumerable)
                {
                    var castedValue = CoalesceValue(v);
                    list.Add(castedValue);
                }
                return list.ToArray();
            }

            // Other values, such as numbers, booleans and dates, are passed through unchanged for
            // the native side to marshal.
            return value;
        }

        public void SetValue(string key, object value)
        {
            if (key == null) throw new ArgumentNullException("key");

            var dict = CheckDisposed();
            var coalescedValue = CoalesceValue(value);
            var hresult = dict.SetValue(key, ref coalescedValue);
            if (hresult != 0)
                throw new Win32Exception(hresult);
        }

        public bool RemoveValue(string key)
        {
            if (key == null) throw new ArgumentNullException("key");

            var hresult = CheckDisposed().RemoveValue(key);
            // An HRESULT of 1 (S_FALSE) means the key was not present, so the call reports false
            // instead of throwing.
            if (hresult == 1)
                return false;
            if (hresult != 0)
                throw new Win32Exception(hresult);

            return true;
        }

        public bool TryGetValue(string key, out object value)
        {
            if (key == null) throw new ArgumentNullException("key");

            var hresult = CheckDisposed().GetValue(key, out value);
            if (hresult == 1)
                return false;
            if (hresult != 0)
                throw new Win32Exception(hresult);

            return true;
        }

        /// <summary>
        /// Null key handling comes from TryGetValue, which throws ArgumentNullException.
        /// </summary>
        public string GetNullifiedValue(string key)
        {
            return GetNullifiedValue(key, null, null);
        }

        public string GetNullifiedValue(string key, string defaultValue)
        {
            return GetNullifiedValue(key, null, defaultValue);
        }

        public string GetNullifiedValue(string key, IFormatProvider provider, string defaultValue)
        {
            object value;
            if (!TryGetValue(key, out value))
                return defaultValue;

            // A key stored with null returns null, not defaultValue, while a stored non-string
            // value returns defaultValue.
            if (value == null)
                return null;

            if (!(value is string))
                return defaultValue;

            return Conversions.Nullify(String.Format(provider, "{0}", value));
        }

        /// <summary>
        /// Returns defaultValue both when the key is missing and when Conversions.TryChangeType
        /// cannot convert the stored value to T.
        /// </summary>
        public T GetValue<T>(string key, T defaultValue = default(T))
        {
            object value;
            if (!TryGetValue(key, out value))
                return defaultValue;

            T typedValue;
            if (!Conversions.TryChangeType(value, out typedValue))
                return defaultValue;

            return typedValue;
        }

        public bool ContainsKey(string key)
        {
            if (key == null) throw new ArgumentNullException("key");

            // Only an HRESULT of 0 counts as present; S_FALSE and any failure code both give false
            // without throwing.
            var result = CheckDisposed().Contains(key);
            return result == 0;
        }

        public void Clear()
        {
            CheckDisposed().Clear();
        }

        /// <summary>
        /// The field is read once into a local, so the null check and the returned reference always
        /// agree.
        /// </summary>
        private IShellBoostDictionary CheckDisposed()
        {
            var dictionary = _dictionary;
            if (dictionary == null)
                throw new ObjectDisposedException("IpcDictionary");
            return dictionary;
        }

        /// <summary>
        /// The field is cleared before the release, so later calls hit ObjectDisposedException in
        /// CheckDisposed. A second Dispose does nothing.
        /// </summary>
        public void Dispose()
        {
            var dictionary = _dictionary;
            if (dictionary != null)
            {
                _dictionary = null;
                Marshal.FinalReleaseComObject(dictionary);
            }
        }

        /// <summary>
        /// Builds a diagnostic string such as {`a`:42 (Int32)|`b`:&lt;null&gt;}; nested
        /// dictionaries are traced recursively with the same format.
        /// </summary>
        public string Trace()
        {
            return "{" + String.Join("|", from kv in ToArray() select ("`" + kv.Key + "`:" + Trace(kv.Value))) + "}";
        }

        private static string Trace(object value)
        {
            if (value == null)
                return "<null>";

            var valueIpcDictionary = value as IpcDictionary;
            if (valueIpcDictionary != null)
                return valueIpcDictionary.Trace();

            var valueShellBoostDictionary = value as IShellBoostDictionary;
            if (valueShellBoostDictionary != null)
            {
                valueIpcDictionary = new IpcDictionary(valueShellBoostDictionary);
                return valueIpcDictionary.Trace();
            }

            var valueBytes = value as byte[];
            if (valueBytes != null)
                return "[#" + valueBytes.Length + "# " + Conversions.ToHexa(valueBytes, 64) + "]";

            var valueArray = value as Array;
            // Arrays show their first-dimension length, then each element traced recursively,
            // separated by commas.
            if (valueArray != null)
                return "[#" + valueArray.GetLength(0) + "# " + String.Join(",", from o in valueArray.Cast<Object>() select Trace(o)) + "]";

            return String.Format("{0} ({1})", value, value.GetType().Name);
        }

        /// <summary>
        /// Add does not reject an existing key; it goes straight to SetValue, like the indexer.
        /// </summary>
        void IDictionary<string, object>.Add(string key, object value)
        {
            SetValue(key, value);
        }

        bool IDictionary<string, object>.Remove(string key)
        {
            return RemoveValue(key);
        }

        void ICollection<KeyValuePair<string, object>>.Add(KeyValuePair<string, object> item)
        {
            SetValue(item.Key, item.Value);
        }

        /// <summary>
        /// These return new list copies, so changing them does not change the dictionary.
        /// </summary>
        ICollection<string> IDictionary<string, object>.Keys
        {
            get { return new List<string>(Keys); }
        }

        ICollection<object> IDictionary<string, object>.Values
        {
            get { return new List<object>(Values); }
        }

        bool ICollection<KeyValuePair<string, object>>.IsReadOnly
        {
            get { return false; }
        }

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        bool ICollection<KeyValuePair<string, object>>.Remove(KeyValuePair<string, object> item)
        {
            object value;
            if (!TryGetValue(item.Key, out value))
                return false;

            // The pair is removed only when the stored value equals the given one, with two nulls
            // counting as equal. A matching key with a different value leaves the entry in place.
            if (value == null && item.Value == null ||
                value != null && value.Equals(item.Value))
                return RemoveValue(item.Key);

            return false;
        }

        bool ICollection<KeyValuePair<string, object>>.Contains(KeyValuePair<string, object> item)
        {
            object value;
            if (!TryGetValue(item.Key, out value))
                return false;

            return value != null ? value.Equals(item.Value) : item.Value == null;
        }

        /// <summary>
        /// The native call returns keys and values as two parallel arrays, and index i of each
        /// forms one pair. Entry count comes from the keys array.
        /// </summary>
        public KeyValuePair<string, object>[] ToArray()
        {
            Object pvKeys;
            Object pvValues;
            var hresult = CheckDisposed().GetKeysAndValues(out pvKeys, out pvValues);
            if (hresult != 0)
                throw new Win32Exception(hresult);

            var keys = (string[])pvKeys;
            var values = (Object[])pvValues;

            var keysAndValues = new KeyValuePair<string, object>[keys.Length];
            for (var i = 0; i < keys.Length; i++)
            {
                keysAndValues.SetValue(new KeyValuePair<string, object>(keys[i], values[i]), i);
            }

            return keysAndValues;
        }

        public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex)
        {
            if (array == null) throw new ArgumentNullException("array");

            var keysAndValues = ToArray();
            // Copies only as many entries as fit after arrayIndex, with no error on overflow. Five
            // entries copied into a length-4 array at index 2 copy just the first two.
            for (var i = 0; i < Math.Min(keysAndValues.Length, array.Length - arrayIndex); i++)
            {
                array.SetValue(keysAndValues[i], i + arrayIndex);
            }
        }

        /// <summary>
        /// These explicit members forward each call to the wrapped native dictionary. That lets an
        /// IpcDictionary be used wherever the COM interface is expected, for example as a nested
        /// value that CoalesceValue passes through.
        /// </summary>
        int IShellBoostDictionary.GetValue(string name, out object value)
        {
            return CheckDisposed().GetValue(name, out value);
        }

        int IShellBoostDictionary.SetValue(string name, ref object pv)
        {
            // The argument is copied into a local, so any change the native side makes through ref
            // does not reach the caller's variable.
            var value = pv;
            return CheckDisposed().SetValue(name, ref value);
        }

        int IShellBoostDictionary.GetCount()
        {
            return CheckDisposed().GetCount();
        }

        int IShellBoostDictionary.RemoveValue(string name)
        {
            return CheckDisposed().RemoveValue(name);
        }

        int IShellBoostDictionary.Clear()
        {
            return CheckDisposed().Clear();
        }

        object IShellBoostDictionary.GetKeys()
        {
            return CheckDisposed().GetKeys();
        }

        object IShellBoostDictionary.GetValues()
        {
            return CheckDisposed().GetValues();
        }

        int IShellBoostDictionary.GetKeysAndValues(out Object pvKeys, out Object pvValues)
        {
            return CheckDisposed().GetKeysAndValues(out pvKeys, out pvValues);
        }

        int IShellBoostDictionary.Contains(string name)
        {
            return CheckDisposed().Contains(name);
        }

        int IShellBoostDictionary.Serialize(IStream stream)
        {
            return CheckDisposed().Serialize(stream);
        }

        /// <summary>
        /// Exposes a .NET Stream through the COM IStream interface for the native serializers.
        /// Reads, writes and seeks go straight to the wrapped stream at its current position.
        /// </summary>
        private class ManagedIStream : IStream
        {
            private readonly Stream _stream;
            /// <summary>
            /// Optional file metadata for Stat; every construction in this file leaves it null.
            /// </summary>
            private readonly FILEDESCRIPTOR? _descriptor;

            public ManagedIStream(Stream stream, FILEDESCRIPTOR? descriptor = null)
            {
                _stream = stream;
                _descriptor = descriptor;
            }

            public void Read(byte[] pv, int cb, IntPtr pcbRead)
            {
                var read = _stream.Read(pv, 0, cb);
                if (pcbRead != IntPtr.Zero)
                {
                    Marshal.WriteInt32(pcbRead, read);
                }
            }

            public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
            {
                // The integer origin is cast directly, which relies on the IStream seek origins 0,
                // 1 and 2 lining up with SeekOrigin Begin, Current and End.
                var seek = _stream.Seek(dlibMove, (SeekOrigin)dwOrigin);
                if (plibNewPosition != IntPtr.Zero)
                {
                    Marshal.WriteInt64(plibNewPosition, seek);
                }
            }

            public void SetSize(long libNewSize)
            {
                _stream.SetLength(libNewSize);
            }

            public void Stat(out System.Runtime.InteropServices.ComTypes.STATSTG pstatstg, int grfStatFlag)
            {
                var flag = (STATFLAG)grfStatFlag;

                pstatstg = new System.Runtime.InteropServices.ComTypes.STATSTG();

                // Type 2 is the stream storage type, and the size is the wrapped stream's current
                // length.
                pstatstg.type = 2; // IStream
                pstatstg.cbSize = _stream.Length;
                pstatstg.grfMode = 0;

                if (_descriptor != null)
                {
                    // The file name is filled in only when the caller did not pass
                    // STATFLAG_NONAME.
                    if (!flag.HasFlag(STATFLAG.STATFLAG_NONAME))
                    {
                        pstatstg.pwcsName = _descriptor.Value.cFileName;
                    }
                    pstatstg.atime = Conversions.ToFileTime(_descriptor.Value.ftLastAccessTime);
                    pstatstg.ctime = Conversions.ToFileTime(_descriptor.Value.ftCreationTime);
                    pstatstg.mtime = Conversions.ToFileTime(_descriptor.Value.ftLastWriteTime);
                    pstatstg.clsid = _descriptor.Value.clsid;
                }

                // The access mode follows the wrapped stream's capabilities; a stream that can
                // neither read nor write makes Stat throw IOException.
                if (_stream.CanRead && _stream.CanWrite)
                {
                    pstatstg.grfMode |= 2; // STGM_READWRITE
                }
                else if (_stream.CanRead)
                {
                    pstatstg.grfMode |= 0; // STGM_READ
                }
                else if (_stream.CanWrite)
                {
                    pstatstg.grfMode |= 1; // STGM_WRITE
                }
                else throw new IOException();
            }

            public void Write(byte[] pv, int cb, IntPtr pcbWritten)
            {
                _stream.Write(pv, 0, cb);
                if (pcbWritten != IntPtr.Zero)
                {
                    // The full requested count is reported as written, since Stream.Write returns
                    // no count of its own.
                    Marshal.WriteInt32(pcbWritten, cb);
                }
            }

            public void Commit(int grfCommitFlags)
            {
                _stream.Flush();
            }

            public void CopyTo(IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten)
            {
                if (pstm == null) throw new ArgumentNullException("pstm");

                long written;

                const int bufferSize = 81920;
                // Copies up to cb bytes from the current position in 81920-byte chunks into the
                // target, wrapped as a .NET stream. The same count is reported back as both read
                // and written.
                using (var unmanagedStream = new StreamOnIStream(pstm))
                    written = IOUtilities.CopyTo(_stream, unmanagedStream, cb, bufferSize);

                if (pcbRead != IntPtr.Zero)
                {
                    Marshal.WriteInt64(pcbRead, written);
                }
                if (pcbWritten != IntPtr.Zero)
                {
                    Marshal.WriteInt64(pcbWritten, written);
                }
            }

            public void Clone(out IStream ppstm)
            {
                throw new NotSupportedException();
            }

            public void LockRegion(long libOffset, long cb, int dwLockType)
            {
                new NotSupportedException();
            }

            public void Revert()
            {
                new NotSupportedException();
            }

            public void UnlockRegion(long libOffset, long cb, int dwLockType)
            {
                new NotSupportedException();
            }
        }

        /// <summary>
        /// Methods marked PreserveSig return raw HRESULTs that the wrapper checks itself, where 0
        /// means success and 1 means a key was not found. GetCount, GetKeys and GetValues lack
        /// PreserveSig, so interop turns their failures into exceptions and their declared return
        /// is the actual result.
        /// </summary>
        [ComImport, Guid("F93AC2A3-6F3C-4A8F-B792-98FD9521D8A1"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        internal interface IShellBoostDictionary
        {
            [return: MarshalAs(UnmanagedType.I4)]
            [PreserveSig]
            int GetValue([MarshalAs(UnmanagedType.LPWStr)] string name, [Out] out object value);

            [return: MarshalAs(UnmanagedType.I4)]
            [PreserveSig]
            int SetValue([MarshalAs(UnmanagedType.LPWStr)] string name, ref Object pv);

            [return: MarshalAs(UnmanagedType.I4)]
            int GetCount();

            [return: MarshalAs(UnmanagedType.I4)]
            [PreserveSig]
            int RemoveValue([MarshalAs(UnmanagedType.LPWStr)] string name);

            [return: MarshalAs(UnmanagedType.I4)]
            [PreserveSig]
            int Clear();

            Object GetKeys();

            Object GetValues();

            [return: MarshalAs(UnmanagedType.I4)]
            [PreserveSig]
            int GetKeysAndValues(out Object pvKeys, out Object pvValues);

            [return: MarshalAs(UnmanagedType.I4)]
            [PreserveSig]
            int Contains([MarshalAs(UnmanagedType.LPWStr)] string name);

            [return: MarshalAs(UnmanagedType.I4)]
            [PreserveSig]
            int Serialize(IStream stream);
        }

        /// <summary>
        /// Holds the wrapped native dictionary; it becomes null after Dispose, which is what
        /// CheckDisposed tests.
        /// </summary>
        private IShellBoostDictionary _dictionary;
    }
}
