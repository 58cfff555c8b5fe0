using callback.ShellBoost.Core.Utilities;
using callback.ShellBoost.Core.WindowsShell;
using ShellN;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using static callback.ShellBoost.Core.WindowsPropertySystem.PropertySystem;
using ComTypes = System.Runtime.InteropServices.ComTypes;

namespace callback.ShellBoost.Core.WindowsPropertySystem {
	/// <summary>
	/// Provides a very easy-to-use writeable set of properties for Windows UI rendering purposes. It basically is an in-memory
	/// representation of what is serialized in the Alternative Data Stream of a file.
	/// </summary>
	/// <remarks>
	/// <para>For example, it could be used to built your own reliable pdf preview control, with your own arbitrary meta-data.</para>
	/// </remarks>
	public sealed class MemoryPropertyStore : IEnumerable<KeyValuePair<PropertyKey, object>> {
		private readonly PropertySystem.IPropertyStore _store;
		private readonly INamedPropertyStore _namedStore;
		private readonly IPropertyBag _bag;

		[DllImport("propsys", CallingConvention = CallingConvention.StdCall, PreserveSig = true)]
		internal static extern HRESULT PSCreateMemoryPropertyStore([MarshalAs(UnmanagedType.LPStruct)] Guid riid, out PropertySystem.IPropertyStore store);

		[DllImport("propsys", CallingConvention = CallingConvention.StdCall, PreserveSig = true)]
		private static extern HRESULT PSCreateMemoryPropertyStore([MarshalAs(UnmanagedType.LPStruct)] Guid riid, out IPersistSerializedPropStorage storage);

		/// <summary>
		/// Initializes a new instance of the <see cref="MemoryPropertyStore"/> class.
		/// </summary>
		public MemoryPropertyStore() {
			// Creation failure always throws, so _store is never null after construction.
			PSCreateMemoryPropertyStore(typeof(PropertySystem.IPropertyStore).GUID, out _store)
				.ThrowOnError(true);

			// The named store and the bag are optional views of the same object; either can be
			// null, and the members using them then report 0 or throw NotSupportedException.
			_namedStore = _store as INamedPropertyStore;
			_bag = _store as IPropertyBag;
		}

		/// <summary>
		/// Gets the C# (COM) object.
		/// </summary>
		public object NativeObject { get { return _store; } }

		/// <summary>
		/// Gets count of indexed properties.
		/// </summary>
		public int Count {
			get { return _store.GetCount(); }
		}

		/// <summary>
		/// Gets count of named properties (if the store supports named properties).
		/// </summary>
		/// <remarks>May be <c>0</c> even if store supports named properties.</remarks>
		public int NamedCount {
			get {
				// With no named-store support this reads as an empty set rather than throwing.
				if (_namedStore == null)
					return 0;

				_namedStore.GetNameCount(out var count);
				return count;
			}
		}

		/// <summary>
		/// Gets all named properties.
		/// </summary>
		public IEnumerable<KeyValuePair<string, object>> NamedProperties {
			get {
				var enumerator = GetNamedEnumerator();
				while (enumerator.MoveNext())
					yield return enumerator.Current;
			}
		}

		/// <summary>
		/// Gets an indexed property's value.
		/// </summary>
		/// <param name="index">Zero-based index of an indexed property (ascending order).</param>
		/// <param name="defaultValue">The return value if the operation fails.</param>
		public T GetValue<T>(int index, T defaultValue) {
			return GetValue(_store.GetAt(index), defaultValue);
		}

		/// <summary>
		/// Gets a named property's value.
		/// </summary>
		/// <param name="index">Zero-based index of a named property.</param>
		/// <param name="defaultValue">The return value if the operation fails.</param>
		public T GetNamedValue<T>(int index, T defaultValue) {
			if (_namedStore == null)
				throw new NotSupportedException();

			_namedStore.GetNameAt(index, out var name);
			// A missing name at this index gives the default instead of a lookup with null, which
			// would throw.
			if (name == null)
				return defaultValue;

			return GetNamedValue(name, defaultValue);
		}

		/// <summary>
		/// Gets an indexed property's value.
		/// </summary>
		/// <param name="key">An indexed property's key.</param>
		/// <param name="defaultValue">The return value if the operation fails</param>
		/// <returns>
		/// The requested value or <paramref name="defaultValue"/> if the operation fails.
		/// </returns>
		public T GetValue<T>(PropertyKey key, T defaultValue) {
			// The default is returned both when the key is absent and when the stored value cannot
			// be converted to T.
			if (!TryGetValue(key, out var value) || !Conversions.TryChangeType(value, out T result))
				return defaultValue;
			else
				return result;
		}

		/// <summary>
		/// Gets a named property's value.
		/// </summary>
		/// <param name="name">A named property's name.</param>
		/// <param name="defaultValue">The return value if the operation fails</param>
		/// <returns>
		/// The requested value or <paramref name="defaultValue"/> if the operation fails.
		/// </returns>
		public T GetNamedValue<T>(string name, T defaultValue) {
			if (name == null)
				throw new ArgumentNullException(nameof(name));

			if (!TryGetNamedValue(name, out var value) || !Conversions.TryChangeType(value, out T result))
				return defaultValue;
			else
				return result;
		}

		/// <summary>
		/// Gets the value from <see cref="IPropertyBag"/>.
		/// </summary>
		/// <param name="name">The property's name.</param>
		/// <param name="defaultValue">The return value if the operation fails</param>
		/// <returns>
		/// The requested value or <paramref name="defaultValue"/> if the operation fails.
		/// </returns>
		public T GetBagValue<T>(string name, T defaultValue) {
			if (name == null)
				throw new ArgumentNullException(nameof(name));

			if (!TryGetBagValue(name, out var value) || !Conversions.TryChangeType(value, out T result))
				return defaultValue;
			else
				return result;
		}

		/// <summary>
		/// Gets an indexed property's <see cref="PropertyKey"/>.
		/// </summary>
		/// <param name="index">Zero-based index of an indexed property (ascending order).</param>
		public PropertyKey GetPropertyKey(int index) {
			return _store.GetAt(index);
		}

		/// <summary>
		/// Gets a named property's name.
		/// </summary>
		/// <param name="index">Zero-based index of a named property.</param>
		public string GetPropertyName(int index) {
			if (_namedStore == null)
				throw new NotSupportedException();

			_namedStore.GetNameAt(index, out var name);
			return name;
		}

		/// <summary>
		/// Gets an indexed property's value.
		/// </summary>
		/// <param name="index">Zero-based index of an indexed property (ascending order).</param>
		/// <returns>The property's value or <c>null</c> on failure.</returns>
		public object GetValue(int index) {
			return GetValue(_store.GetAt(index));
		}

		/// <summary>
		/// Gets a named property's value.
		/// </summary>
		/// <param name="index">Zero-based index of a named property.</param>
		/// <returns>The property's value or <c>null</c> on failure.</returns>
		public object GetNamedValue(int index) {
			if (_namedStore == null)
				throw new NotSupportedException();

			_namedStore.GetNameAt(index, out var name);
			// A null name yields null here rather than reaching the ArgumentNullException check in
			// GetNamedValue(string).
			return name == null ? null : GetNamedValue(name);
		}

		/// <summary>
		/// Gets the value from <see cref="INamedPropertyStore"/>.
		/// </summary>
		/// <param name="name">The property's name.</param>
		/// <returns>The property's value or <c>null</c> on failure.</returns>
		public object GetNamedValue(string name) {
			if (name == null)
				throw new ArgumentNullException(nameof(name));

			TryGetNamedValue(name, out var value);
			return value;
		}

		/// <summary>
		/// Gets an indexed property's value.
		/// </summary>
		/// <param name="description">An indexed property's description.</param>
		/// <returns>The property's value or <c>null</c> on failure.</returns>
		public object GetValue(PropertyDescription description) {
			if (description == null)
				throw new ArgumentNullException(nameof(description));

			return GetValue(description.PropertyKey);
		}

		/// <summary>
		/// Gets an indexed property's value.
		/// </summary>
		/// <param name="key">An indexed property's key.</param>
		/// <returns>The property's value or <c>null</c> on failure.</returns>
		public object GetValue(PropertyKey key) {
			TryGetValue(key, out var value);
			return value;
		}

		/// <summary>
		/// Gets an indexed property's value.
		/// </summary>
		/// <param name="description">An indexed property's description.</param>
		/// <param name="value">The property's value if found, otherwise <c>null</c>.</param>
		/// <returns><c>true</c> indicates that the value could be read.</returns>
		public bool TryGetValue(PropertyDescription description, out object value) {
			if (description == null)
				throw new ArgumentNullException(nameof(description));

			return TryGetValue(description.PropertyKey, out value);
		}

		/// <summary>
		/// Gets an indexed property's value.
		/// </summary>
		/// <param name="key">An indexed property's key.</param>
		/// <param name="value">The property's value if found, otherwise <c>null</c>.</param>
		/// <returns><c>true</c> indicates that the value could be read.</returns>
		public bool TryGetValue(PropertyKey key, out object value) {
			// The variant is disposed on both paths; Value is read before disposal so the result
			// does not depend on native memory that is freed afterward.
			PropVariant pvar = new PropVariant();
			using (pvar) {
				var hr = _store.GetValue(ref key, pvar);
				// Any non-zero HRESULT, success codes included, is treated as not found.
				if (hr != 0) {
					value = null;
					return false;
				}
				value = pvar.Value;
			}
			return true;
		}

		/// <summary>
		/// Gets a named property's value.
		/// </summary>
		/// <param name="name">A named property's name.</param>
		/// <param name="value">The property's value if found, otherwise <c>null</c>.</param>
		/// <returns><c>true</c> indicates that the value could be read.</returns>
		public bool TryGetNamedValue(string name, out object value) {
			if (name == null)
				throw new ArgumentNullException(nameof(name));

			if (_namedStore == null)
				throw new NotSupportedException();

			/// https://msdn.microsoft.com/fr-fr/library/windows/desktop/ff384205(v=vs.85).aspx
			using (PropVariant pvar = new PropVariant()) {
				HRESULT hr = _namedStore.GetNamedValue(name, pvar);
				// Only exact S_OK counts as success; other success codes also return false.
				if (hr != HRESULT.S_OK) {
					value = null;
					return false;
				}

				value = pvar.Value;
			}

			return true;
		}

		/// <summary>
		/// Gets a named property's value.
		/// </summary>
		/// <param name="name">A named property's name.</param>
		/// <param name="value">The property's value if found, otherwise <c>null</c>.</param>
		/// <returns><c>true</c> indicates that the value could be read.</returns>
		public bool TryGetBagValue(string name, out object value) {
			if (name == null)
				throw new ArgumentNullException(nameof(name));

			if (_bag == null)
				throw new NotSupportedException();

			// A failed read clears value explicitly so callers never see a partial result.
			if (_bag.Read(name, out value, IntPtr.Zero).IsError) {
				value = null;
				return false;
			}

			return true;
		}

		/// <summary>
		/// Sets an indexed property's value.
		/// </summary>
		/// <param name="description">An indexed property's description.</param>
		/// <param name="value">The value to set.</param>
		public void SetValue(PropertyDescription description, object value) {
			if (description == null)
				throw new ArgumentNullException(nameof(description));

			SetValue(description.PropertyKey, value);
		}

		/// <summary>Sets an indexed property's value.</summary>
		/// <param name="key">An indexed property's key.</param>
		/// <param name="value">The value to set.</param>
		public void SetValue(PropertyKey key, object value) {
			/// https://msdn.microsoft.com/en-us/library/windows/desktop/ff540410(v=vs.85).aspx
			/// https://msdn.microsoft.com/en-us/library/windows/desktop/ee719879(v=vs.85).aspx
			using (PropVariant pvar = new PropVariant(value)) {
				int hr = _store.SetValue(ref key, pvar);
				// Failures surface as Win32Exception carrying the HRESULT as its error code.
				if (hr != 0)
					throw new Win32Exception(hr);
			}
		}

		/// <summary>
		/// Sets a named property's value.
		/// </summary>
		/// <param name="name">A named property's name.</param>
		/// <param name="value">The value to set.</param>
		public void SetNamedValue(string name, object value) {
			if (name == null)
				throw new ArgumentNullException(nameof(name));

			if (_namedStore == null)
				throw new NotSupportedException();

			using (PropVariant pvar = new PropVariant(value)) {
				_namedStore.SetNamedValue(name, pvar).ThrowOnError(true);
			}
		}

		/// <summary>
		/// Sets a value using <see cref="IPropertyBag"/>.
		/// </summary>
		/// <param name="name">The property's name.</param>
		/// <param name="value">The value to set.</param>
		public void SetBagValue(string name, object value) {
			if (name == null)
				throw new ArgumentNullException(nameof(name));

			if (_bag == null)
				throw new NotSupportedException();

			_bag.Write(name, ref value).ThrowOnError(true);
		}

		/// <summary>
		/// Commits store changes.
		/// </summary>
		public void Commit() {
			_store.Commit();
		}

		/// <summary>
		/// Serializes the store to a stream.
		/// </summary>
		/// <param name="stream">Must be seekable and writeable.</param>
		public void Serialize(Stream stream) {
			if (stream == null)
				throw new ArgumentNullException(nameof(stream));

			// The memory store object is expected to expose IPersistStream; the cast throws if it
			// does not.
			IPersistStream store = (IPersistStream)_store;
			NativeStream ns = new NativeStream(stream);
			// Passing true clears the store's dirty flag after saving.
			store.Save(ns, true);
		}

		/// <summary>
		/// Serializes the store to an in-memory array.
		/// </summary>
		public byte[] Serialize() {
			/// https://msdn.microsoft.com/fr-fr/library/windows/desktop/ee719879(v=vs.85).aspx

			using (MemoryStream ms = new MemoryStream()) {
				Serialize(ms);
				return ms.ToArray();
			}
		}

		/// <summary>
		/// Loads the store from an in-memory array.
		/// </summary>
		/// <param name="bytes">The bytes array.</param>
		/// <returns>A <see cref="MemoryPropertyStore"/> object or <see langword="null"/> on error.</returns>
		public static MemoryPropertyStore Deserialize(byte[] bytes) {
			return Deserialize(bytes, true);
		}

		/// <summary>
		/// Loads the store from an in-memory array.
		/// </summary>
		/// <param name="bytes">The bytes array.</param>
		/// <param name="throwOnError">Indicates whether an exception should be thrown on error.</param>
		/// <returns>A <see cref="MemoryPropertyStore"/> object or <see langword="null"/> on error if <paramref name="throwOnError"/> is <c>false</c>.</returns>
		public static MemoryPropertyStore Deserialize(byte[] bytes, bool throwOnError = true) {
			// Inputs shorter than 4 bytes give null even when throwOnError is true.
			if (bytes == null || bytes.Length < 4)
				return null;

			MemoryStream ms;
			/// Data carrying a '1SPS' signature at offset 4 gets a length prefix first...
			if (bytes.Length > 8 && BitConverter.ToInt32(bytes, 4) == 0x53505331) {
				ms = new MemoryStream(bytes.Length + 4);
				BinaryWriter bw = new BinaryWriter(ms);
				bw.Write(bytes.Length);
				bw.Write(bytes);
				// Rewind so Load reads from the prefix that was just written.
				ms.Position = 0;
			} else {
				ms = new MemoryStream(bytes);
			}
			using (ms) {
				return Deserialize(ms, throwOnError);
			}
		}

		/// <summary>
		/// Loads the store from a stream.
		/// </summary>
		/// <param name="stream">Must be seekable and readable.</param>
		/// <returns>A <see cref="MemoryPropertyStore"/> object or <see langword="null"/> on error.</returns>
		public static MemoryPropertyStore Deserialize(Stream stream) {
			return Deserialize(stream, true);
		}

		/// <summary>
		/// Loads the store from a stream.
		/// </summary>
		/// <param name="stream">Must be seekable and readable.</param>
		/// <param name="throwOnError">Indicates whether an exception should be thrown on error.</param>
		/// <returns>A <see cref="MemoryPropertyStore"/> object or <see langword="null"/> on error if <paramref name="throwOnError"/> is <c>false</c>.</returns>
		public static MemoryPropertyStore Deserialize(Stream stream, bool throwOnError = true) {
			// A null stream gives null regardless of throwOnError.
			if (stream == null)
				return null;

			MemoryPropertyStore mps = new MemoryPropertyStore();
			IPersistStream store = (IPersistStream)mps._store;
			NativeStream ns = new NativeStream(stream);

			// Without throwing, a failed load returns null.
			if (throwOnError)
				store.Load(ns);
			else {
				try {
					store.Load(ns);
				} catch {
					return null;
				}
			}

			return mps;
		}

		/// <summary>
		/// A debugging helper function.
		/// </summary>
		public string Trace() {
			return string.Join(", ", this.Select(k => {
				string t = k.Key.ToString() + "=" + new Property(k.Key) { Value = k.Value }.TextValue + " ("
					+ k.Value?.GetType() + ")";
				return t;
			}));
		}

		public IEnumerator<KeyValuePair<PropertyKey, object>> GetEnumerator() {
			// Count is read once; changes to the store during enumeration are not reflected in the
			// loop bound.
			for (int i = 0, count = Count; i < count; i++) {
				PropertyKey key = GetPropertyKey(i);
				// Values that fail to read appear as null rather than ending the enumeration.
				object value = GetValue(key);

				yield return new KeyValuePair<PropertyKey, object>(key, value);
			}
		}

		global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}

		public IEnumerator<KeyValuePair<string, object>> GetNamedEnumerator() {
			// GetPropertyName and GetNamedValue throw when named properties are unsupported, but
			// NamedCount is then 0, so the loop body never runs.
			for (int i = 0, count = NamedCount; i < count; i++) {
				string name = GetPropertyName(i);
				object value = GetNamedValue(i);

				yield return new KeyValuePair<string, object>(name, value);
			}
		}

		class NativeStream : ComTypes.IStream {
			private const int STGM_READ = 0;
			private const int STGM_WRITE = 1;
			private const int STGM_READWRITE = 2;

			private readonly Stream _stream;

			public NativeStream(Stream stream) {
				_stream = stream;
			}

			public void Read(byte[] pv, int cb, IntPtr pcbRead) {
				// pcbRead reports the bytes actually read, which may be fewer than cb near the end
				// of the stream.
				int read = _stream.Read(pv, 0, cb);
				if (pcbRead != IntPtr.Zero) {
					Marshal.WriteInt32(pcbRead, read);
				}
			}

			public void Write(byte[] pv, int cb, IntPtr pcbWritten) {
				_stream.Write(pv, 0, cb);
				if (pcbWritten != IntPtr.Zero) {
					// Stream.Write either writes everything or throws, so cb is reported as the
					// count written.
					Marshal.WriteInt32(pcbWritten, cb);
				}
			}

			public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition) {
				// The cast relies on STREAM_SEEK_SET, CUR and END having the same values 0, 1 and
				// 2 as SeekOrigin.Begin, Current and End.
				long ret = _stream.Seek(dlibMove, (SeekOrigin)dwOrigin);
				if (plibNewPosition != IntPtr.Zero) {
					Marshal.WriteInt64(plibNewPosition, ret);
				}
			}

			public void SetSize(long libNewSize) {
				_stream.SetLength(libNewSize);
			}

			public void Commit(int grfCommitFlags) {
				_stream.Flush();
			}

			public void Stat(out ComTypes.STATSTG pstatstg, int grfStatFlag) {
				pstatstg = new ComTypes.STATSTG();
				// 2 is STGTY_STREAM.
				pstatstg.type = 2;
				pstatstg.cbSize = _stream.Length;
				// STGM_READ is 0, so the OR below only adds write access bits.
				pstatstg.grfMode = STGM_READ;
				if (_stream.CanRead && _stream.CanWrite) {
					pstatstg.grfMode |= STGM_READWRITE;
				} else if (_stream.CanRead) {
					pstatstg.grfMode |= STGM_READ;
				} else if (_stream.CanWrite) {
					pstatstg.grfMode |= STGM_WRITE;
				} else {
					// A stream that can neither read nor write cannot be described, so it is
					// reported as an I/O error.
					throw new IOException();
				}
			}

			public void CopyTo(ComTypes.IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten) {
				if (pstm == null)
					throw new ArgumentNullException(nameof(pstm));

				long result;

				using (StreamOnIStream stream = new StreamOnIStream(pstm))
					result = IOUtilities.CopyTo(_stream, stream, cb);

				if (pcbRead != IntPtr.Zero) {
					Marshal.WriteInt64(pcbRead, result);
				}
				if (pcbWritten != IntPtr.Zero) {
					Marshal.WriteInt64(pcbWritten, result);
				}
			}

			public void Revert() {
				throw new NotSupportedException();
			}

			public void LockRegion(long libOffset, long cb, int dwLockType) {
				throw new NotSupportedException();
			}

			public void UnlockRegion(long libOffset, long cb, int dwLockType) {
				throw new NotSupportedException();
			}

			public void Clone(out ComTypes.IStream ppstm) {
				throw new NotSupportedException();
			}
		}

		[ComImport, Guid("0000010C-0000-0000-C000-000000000046")]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		interface IPersist {
			Guid GetClassID();
		}

		[ComImport, Guid("00000109-0000-0000-C000-000000000046")]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		interface IPersistStream {
			Guid GetClassID();

			[PreserveSig]
			int IsDirty();

			void Load(ComTypes.IStream pstm);

			void Save(ComTypes.IStream pstm, bool fClearDirty);

			long GetSizeMax();
		}
	}
}
