using callback.ShellBoost.Core.WindowsShell;
using callback.ShellBoost.Core.WindowsPropertySystem;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;

namespace callback.ShellBoost.Core.Utilities {
    /// <summary>
    /// Extension helpers for exceptions, hex formatting, PIDL pointer lifetimes, common parents and
    /// data object formats.
    /// </summary>
    public static class Extensions {

        /// <summary>
        /// Gets an exception object's message and inner exception's.
        /// </summary>
        /// <param name="exception">An exception object.</param>
        /// <returns>The message.</returns>
        public static string GetAllMessages(this Exception exception) => GetAllMessages(exception, Environment.NewLine);

        /// <summary>
        /// Gets an exception object's message and inner exception's.
        /// </summary>
        /// <param name="exception">An exception object.</param>
        /// <param name="separator">The separator.</param>
        /// <returns>The message.</returns>
        public static string GetAllMessages(this Exception exception, string separator) {
            // Null input gives null, not an empty string.
            if (exception == null)
                return null;

            var sb = new StringBuilder();
            AppendMessages(sb, exception, separator);
            // The replacement is a single left-to-right pass, so "..." inside a message becomes
            // "..", not ".".
            return sb.ToString().Replace("..", "."); // could eg happen with WebExceptions
        }

        static void AppendMessages(StringBuilder sb, Exception e, string separator) {
            if (e == null)
                return;

            if (e is AggregateException ae) {
                // the AggregateException.Message already contains (all) the inner exception
                // messages, so we need to iterate over the inner exceptions instead (which
                // also could be aggregates)
                foreach (var inner in ae.InnerExceptions) {
                    AppendMessages(sb, inner, separator);
                }
            }
            else {
                // skip that one, but append its inner exception instead
                // (could happen when an inner exception invokes something)
                if (!(e is TargetInvocationException)) {
                    // The separator goes only between messages, never before the first one. A null
                    // separator joins the messages with nothing between them.
                    if (sb.Length > 0 && separator != null)
                        sb.Append(separator);
                    sb.Append(e.Message);
                }

                // The inner chain is followed even when this level's own message was skipped. A
                // wrapped exception's message is still collected.
                AppendMessages(sb, e.InnerException, separator);
            }
        }

        /// <summary>
        /// Gets the interesting exception.
        /// </summary>
        /// <param name="exception">An exception.</param>
        /// <returns>The interesting exception.</returns>
        /// <remarks>
        /// <para>Returns <paramref name="exception"/> unless <paramref name="exception"/> is a <see cref="TargetInvocationException"/>
        /// and <see cref="TargetInvocationException.InnerException"/> is not <c>null</c> in which case it will return
        /// the interesting exception of <see cref="TargetInvocationException.InnerException"/>. This is useful to get the
        /// actual exception that was thrown by the method being invoked.</para>
        /// </remarks>
        public static Exception GetInterestingException(this Exception exception) =>
            exception is TargetInvocationException tie && tie.InnerException != null
            ? GetInterestingException(tie.InnerException)
            : exception;

        /// <summary>
        /// Gets the message of the <see cref="GetInterestingException"/>.
        /// </summary>
        /// <param name="exception">An exception.</param>
        /// <returns>The message of the <see cref="GetInterestingException"/>.</returns>
        public static string GetInterestingExceptionMessage(this Exception exception) =>
            exception.GetInterestingException()?.Message;

        /// <summary>
        /// Enumerates all exceptions (all inner exceptions, at each hierarchy level).
        /// </summary>
        public static IEnumerable<Exception> EnumerateAllExceptions(this Exception exception) {
            if (exception == null)
                yield break;

            // The order is pre-order: each exception comes before its inner ones. Aggregates and
            // TargetInvocationException are yielded themselves, unlike in AppendMessages, which
            // skips their own messages.
            yield return exception;

            if (exception is AggregateException agg) {
                // For aggregates only InnerExceptions is walked. Their InnerException is the first
                // of those, so walking it as well would yield duplicates.
                foreach (var ae in agg.InnerExceptions)
                foreach (var child in EnumerateAllExceptions(ae))
                    yield return child;
            }
            else {
                if (exception.InnerException != null)
                foreach (var child in EnumerateAllExceptions(exception.InnerException))
                    yield return child;
            }
        }

        /// <summary>
        /// Formats a pointer as a hexadecimal string.
        /// </summary>
        /// <param name="ptr">A pointer.</param>
        /// <returns>The formatted string.</returns>
        public static string ToHex(this IntPtr ptr) => IntPtr.Size == 8 ? ToHex(ptr.ToInt64()) : ToHex(ptr.ToInt32());

        /// <summary>
        /// Formats an <see cref="int"/> as a hexadecimal string.
        /// </summary>
        /// <param name="i">An <see cref="int"/>.</param>
        /// <returns>The formatted string.</returns>
        /// <example>0x00000000</example>
        public static string ToHex(this sbyte i) => "0x" + i.ToString("X1");
        /// <summary>
        /// X1 is only a minimum width, so byte and sbyte values are not padded: 10 gives "0xA" and
        /// 255 gives "0xFF". Every nullable overload returns null when there is no value.
        /// </summary>
        public static string ToHex(this sbyte? i) => i.HasValue ? "0x" + i.Value.ToString("X1") : null;
        public static string ToHex(this byte i) => "0x" + i.ToString("X1");
        public static string ToHex(this byte? i) => i.HasValue ? "0x" + i.Value.ToString("X1") : null;
        /// <summary>
        /// Signed values print as their two's complement bits: 10 gives "0x0000000A" and -1 gives
        /// "0xFFFFFFFF".
        /// </summary>
        public static string ToHex(this int i) => "0x" + i.ToString("X8");
        public static string ToHex(this int? i) => i.HasValue ? "0x" + i.Value.ToString("X8") : null;
        public static string ToHex(this uint i) => "0x" + i.ToString("X8");
        public static string ToHex(this uint? i) => i.HasValue ? "0x" + i.Value.ToString("X8") : null;
        /// <summary>
        /// Sixteen digits, so 1L gives "0x0000000000000001".
        /// </summary>
        public static string ToHex(this long i) => "0x" + i.ToString("X16");
        public static string ToHex(this long? i) => i.HasValue ? "0x" + i.Value.ToString("X16") : null;
        public static string ToHex(this ulong i) => "0x" + i.ToString("X16");
        public static string ToHex(this ulong? i) => i.HasValue ? "0x" + i.Value.ToString("X16") : null;
        /// <summary>
        /// Four digits, so (short)-2 gives "0xFFFE".
        /// </summary>
        public static string ToHex(this short i) => "0x" + i.ToString("X4");
        public static string ToHex(this short? i) => i.HasValue ? "0x" + i.Value.ToString("X4") : null;
        public static string ToHex(this ushort i) => "0x" + i.ToString("X4");
        public static string ToHex(this ushort? i) => i.HasValue ? "0x" + i.Value.ToString("X4") : null;

        /// <summary>
        /// Determines whether a process is the Explorer shell process.
        /// </summary>
        /// <param name="process">The process.</param>
        public static bool IsExplorer(this Process process) => RestartManager.IsExplorer(process);

        /// <summary>
        /// Creates an ShellDataObject from a list of shell items.
        /// </summary>
        public static object CreateShellDataObject(this IEnumerable<IWithIdList> idLists, IDataObject inner = null, bool throwOnError = true)
            => ShellDataObject.CreateShellDataObject(idLists, inner, throwOnError);

        /// <summary>
        /// Opens the specified item in a new Explorer window.
        /// </summary>
        /// <param name="idList">The item.</param>
        /// <param name="options">The options.</param>
        /// <param name="throwOnError">Whether to throw on error.</param>
        /// <returns>An HRESULT value.</returns>
        public static int OpenView(this IWithIdList idList, OFASI options = OFASI.OFASI_NONE, bool throwOnError = true) => View.Open(idList, options, throwOnError);

        /// <summary>
        /// Opens the specified item in a new Explorer window.
        /// </summary>
        /// <param name="pidl">The pointer to an item.</param>
        /// <param name="options">The options.</param>
        /// <param name="throwOnError">Whether to throw on error.</param>
        /// <returns>An HRESULT value.</returns>
        public static int OpenView(this IntPtr pidl, OFASI options = OFASI.OFASI_NONE, bool throwOnError = true) => View.Open(pidl, options, throwOnError);

        /// <summary>
        /// Opens the common parent of the specified items in a new Explorer window and selects them.
        /// </summary>
        /// <param name="children">The items.</param>
        /// <param name="options">The options.</param>
        /// <param name="throwOnError">Whether to throw on error.</param>
        /// <returns>An HRESULT value.</returns>
        public static int OpenViewAndSelect(this IEnumerable<IntPtr> children, OFASI options = OFASI.OFASI_NONE, bool throwOnError = true) => View.OpenAndSelect(children, options, throwOnError);

        /// <summary>
        /// Opens the specified items in a new Explorer window by using their common parent and selects them.
        /// </summary>
        /// <param name="children">The items.</param>
        /// <param name="options">The options.</param>
        /// <param name="throwOnError">Whether to throw on error.</param>
        /// <returns>An HRESULT value.</returns>
        public static int OpenViewAndSelect(this IEnumerable<IWithIdList> children, OFASI options = OFASI.OFASI_NONE, bool throwOnError = true) => View.OpenAndSelect(children, options, throwOnError);

        /// <summary>
        /// Performs an action with an item's PIDL pointer.
        /// </summary>
        /// <param name="idList">The item.</param>
        /// <param name="action">The action.</param>
        public static void WithPointer(this IWithIdList idList, Action<IntPtr> action) {
            if (action == null)
                throw new ArgumentNullException(nameof(action));

            // A missing item or IdList is passed as IntPtr.Zero, so the action must accept a null
            // pointer. In that case nothing is allocated or freed.
            if (idList == null || idList.IdList == null) {
                action(IntPtr.Zero);
                return;
            }

            // The copy is freed with FreeCoTaskMem as soon as the action returns or throws. The
            // pointer is valid only during the call, and the action must neither keep it nor free
            // it.
            var pointer = idList.IdList.CopyToPointer();
            try {
                action(pointer);
            }
            finally {
                Marshal.FreeCoTaskMem(pointer);
            }
        }

        /// <summary>
        /// Performs a function with an item's PIDL pointer.
        /// </summary>
        /// <param name="idList">The item.</param>
        /// <param name="func">The function.</param>
        /// <returns>The return value of the function.</returns>
        public static T WithPointer<T>(this IWithIdList idList, Func<IntPtr, T> func) {
            if (func == null)
                throw new ArgumentNullException(nameof(func));

            // Same rule as the action overload: IntPtr.Zero is passed and nothing is freed.
            if (idList == null || idList.IdList == null)
                return func(IntPtr.Zero);

            // The result of func is computed before the finally block frees the copy. A returned
            // value must not be the pointer itself.
            var pointer = idList.IdList.CopyToPointer();
            try {
                return func(pointer);
            }
            finally {
                Marshal.FreeCoTaskMem(pointer);
            }
        }

        /// <summary>
        /// Gets the common root of several items.
        /// </summary>
        /// <param name="idLists">The items.</param>
        /// <returns>The common root or <c>null</c>.</returns>
        /// <remarks>Cannot handle the Desktop at the moment.</remarks>
        public static ShellItemIdList GetCommonRoot(this IEnumerable<IWithIdList> idLists) {
            if (idLists == null)
                throw new ArgumentNullException(nameof(idLists));

            ShellItemIdList root = null;
            var isdesktop = false;
            foreach (var idList in idLists) {
                // A null item throws here, whereas WithPointers substitutes IntPtr.Zero for one.
                if (idList == null || idList.IdList == null)
                    throw new ArgumentException(null, nameof(idLists));

                if (root == null) {
                    // Only the first element of each item's IdList is used for the comparison.
                    var id = new ShellItemIdList(new[] { idList.IdList.First() });
                    if (id != null) {
                        root = id.Clone();
                    } else {
                        // id == null -> is desktop
                        root = ShellItemIdList.Desktop;
                        isdesktop = true;
                    }
                }
                else {
                    var id = new ShellItemIdList(new[] { idList.IdList.First() });
                    if (id != null) {
                        // The first mismatch returns null at once, and the remaining items are not
                        // enumerated.
                        if (id != root)
                            return null;
                    } else {
                        // id == null -> is desktop
                        if (isdesktop == false)
                            return null;
                    }
                }
            }

            // An empty sequence never sets root, so it returns null.
            return root;
        }

        /// <summary>
        /// Gets the common parent of several items.
        /// </summary>
        /// <param name="idLists">The items.</param>
        /// <returns>The common parent or <c>null</c>.</returns>
        public static ShellItemIdList GetCommonParent(this IEnumerable<IWithIdList> idLists) {
            // Null items throw instead of being skipped, so a null result always means there was
            // no match or no item.
            if (idLists == null)
                throw new ArgumentNullException(nameof(idLists));
            
            ShellItemIdList parent = null;
            var isdesktop = false;
            foreach (var idList in idLists) {
                if (idList == null || idList.IdList == null)
                    throw new ArgumentException(null, nameof(idLists));

                if (parent == null) {
                    var id = idList.IdList.Parent;
                    if (id != null) {
                        // The first item's parent becomes the reference that every later parent is
                        // compared with.
                        parent = id.Clone();
                    } else {
                        // id == null -> is desktop
                        parent = ShellItemIdList.Desktop;
                        // This records that the first item lies directly under the desktop. A
                        // later item with a null Parent then matches only in that case.
                        isdesktop = true;
                    }
                }
                else {
                    var id = idList.IdList.Parent;
                    if (id != null) {
                        // Any item whose parent differs from the first item's parent ends the
                        // search with null.
                        if (id != parent)
                            return null;
                    }
                    else {
                        // id == null -> is desktop
                        if (isdesktop == false)
                            return null;
                    }
                }
            }

            // An empty sequence returns null, never the desktop.
            return parent;
        }

        /// <summary>
        /// Performs an action with the pointers of items PIDL's.
        /// </summary>
        /// <param name="idLists">The items.</param>
        /// <param name="action">The action.</param>
        public static void WithPointers(this IEnumerable<IWithIdList> idLists, Action<IReadOnlyList<IntPtr>> action) {
            if (action == null)
                throw new ArgumentNullException(nameof(action));

            // The list is created outside the try block, so the finally block can free the
            // pointers already copied if enumeration or a later copy throws part way through.
            var pointers = new List<IntPtr>();
            try {
                // A null sequence still invokes the action, with an empty list.
                if (idLists != null) {
                    foreach (var idList in idLists) {
                        if (idList == null || idList.IdList == null) {
                            // IntPtr.Zero keeps the list index-aligned with the input items, and
                            // the cleanup skips it.
                            pointers.Add(IntPtr.Zero);
                            continue;
                        }

                        pointers.Add(idList.IdList.CopyToPointer());
                    }
                }

                // All pointers are freed right after the action returns, so neither the list nor
                // its pointers may be kept.
                action(pointers.AsReadOnly());
            }
            finally {
                foreach (var pointer in pointers) {
                    if (pointer != IntPtr.Zero) {
                        Marshal.FreeCoTaskMem(pointer);
                    }
                }
            }
        }

        /// <summary>
        /// Performs a function with the pointers of items PIDL's.
        /// </summary>
        /// <param name="idLists">The items.</param>
        /// <param name="func">The function.</param>
        /// <returns>The return value of the function.</returns>
        public static T WithPointers<T>(this IEnumerable<IWithIdList> idLists, Func<IReadOnlyList<IntPtr>, T> func) {
            if (func == null)
                throw new ArgumentNullException(nameof(func));

            // The list is created before the try block for the same cleanup reason as in the
            // action overload.
            var pointers = new List<IntPtr>();
            try {
                if (idLists != null) {
                    foreach (var idList in idLists) {
                        if (idList == null || idList.IdList == null) {
                            pointers.Add(IntPtr.Zero);
                            continue;
                        }

                        pointers.Add(idList.IdList.CopyToPointer());
                    }
                }

                // The result is produced before the finally block frees the copies, so it must not
                // hold any of those pointers.
                return func(pointers.AsReadOnly());
            }
            finally {
                foreach (var pointer in pointers) {
                    if (pointer != IntPtr.Zero) {
                        Marshal.FreeCoTaskMem(pointer);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a new format to the <c>IDataObject</c> interface.
        /// </summary>
        /// <param name="formats">The formats.</param>
        /// <param name="format">The format.</param>
        /// <param name="data">The data.</param>
        /// <remarks>
        /// <para>Adds a new format to the <c>IDataObject</c> interface.
        /// The <code>IEnumFormatEtc</code> interface returned by the
        /// <code>IDataObject.GetFormats</code> method (see <see cref="IDataObjectFormats.NativeFormats"/>) is immutable, and once it has been created (via
        /// the first call to <code>IDataObject.GetFormats</code>), it is not possible to add a new format.
        /// This method enables that possibility.</para>
        /// </remarks>
        public static void AddFormat(this IDataObjectFormats formats, string format, byte[] data) {
            if (formats == null) throw new ArgumentNullException(nameof(formats));
            if (format == null) throw new ArgumentNullException(nameof(format));

            // A name that parses as an integer is used as a numeric format id, so "15" means
            // format 15. Parsing allows surrounding spaces and a sign. Any other name is
            // registered to obtain its id.
            if (!int.TryParse(format, out var id))
                id = ShellDataObjectFormat.RegisterClipboardFormat(format);

            AddFormat(formats, id, data);
        }

        /// <summary>
        /// Adds a new format to the <c>IDataObject</c> interface.
        /// </summary>
        /// <param name="formats">The formats.</param>
        /// <param name="format">The format.</param>
        /// <param name="data">The data.</param>
        /// <remarks>
        /// <para>Adds a new format to the <c>IDataObject</c> interface.
        /// The <code>IEnumFormatEtc</code> interface returned by the
        /// <code>IDataObject.GetFormats</code> method (see <see cref="IDataObjectFormats.NativeFormats"/>) is immutable, and once it has been created (via
        /// the first call to <code>IDataObject.GetFormats</code>), it is not possible to add a new format.
        /// This method enables that possibility.</para>
        /// </remarks>
        public static void AddFormat(this IDataObjectFormats formats, int format, byte[] data) {
            if (formats == null) throw new ArgumentNullException(nameof(formats));

            formats.SetFormat(format, data);
        }

        /// <summary>
        /// Adds a new format to the <c>IDataObject</c> interface.
        /// </summary>
        /// <param name="formats">The formats.</param>
        /// <param name="format">The format.</param>
        /// <param name="text">The text.</param>
        /// <param name="encoding">The encoding.</param>
        /// <remarks>
        /// <para>Adds a new format to the <c>IDataObject</c> interface.
        /// The <code>IEnumFormatEtc</code> interface returned by the
        /// <code>IDataObject.GetFormats</code> method (see <see cref="IDataObjectFormats.NativeFormats"/>) is immutable, and once it has been created (via
        /// the first call to <code>IDataObject.GetFormats</code>), it is not possible to add a new format.
        /// This method enables that possibility.</para>
        /// </remarks>
        public static void AddFormat(this IDataObjectFormats formats, string format, string text, Encoding encoding = null) {
            if (formats == null) throw new ArgumentNullException(nameof(formats));
            if (format == null) throw new ArgumentNullException(nameof(format));
            if (text == null) throw new ArgumentNullException(nameof(text));

            // Same name-or-number rule as the byte overload.
            if (!int.TryParse(format, out var id))
                id = ShellDataObjectFormat.RegisterClipboardFormat(format);

            AddFormat(formats, id, text, encoding);
        }

        /// <summary>
        /// Adds a new format to the <c>IDataObject</c> interface.
        /// </summary>
        /// <param name="formats">The formats.</param>
        /// <param name="format">The format.</param>
        /// <param name="text">The text.</param>
        /// <param name="encoding">The encoding.</param>
        /// <remarks>
        /// <para>Adds a new format to the <c>IDataObject</c> interface.
        /// The <code>IEnumFormatEtc</code> interface returned by the
        /// <code>IDataObject.GetFormats</code> method (see <see cref="IDataObjectFormats.NativeFormats"/>) is immutable, and once it has been created (via
        /// the first call to <code>IDataObject.GetFormats</code>), it is not possible to add a new format.
        /// This method enables that possibility.</para>
        /// </remarks>
        public static void AddFormat(this IDataObjectFormats formats, int format, string text, Encoding encoding = null) {
            if (formats == null) throw new ArgumentNullException(nameof(formats));
            if (text == null) throw new ArgumentNullException(nameof(text));

            // The default is UTF-16LE. GetBytes writes no byte order mark and no terminating null,
            // so "ab" becomes exactly 4 bytes.
            encoding = encoding ?? Encoding.Unicode;
            var bytes = encoding.GetBytes(text);
            AddFormat(formats, format, bytes);
        }

        /// <summary>
        /// Adds a new CF_HDROP format to the <c>IDataObject</c> interface.
        /// </summary>
        /// <param name="formats">The formats.</param>
        /// <param name="strings">The strings.</param>
        /// <param name="point">The point.</param>
        /// <param name="pointInNonClientArea">Whether the point is to be interpreted in the non-client area of a window.</param>
        /// <remarks>
        /// <para>Adds a new format to the <c>IDataObject</c> interface.
        /// The <code>IEnumFormatEtc</code> interface returned by the
        /// <code>IDataObject.GetFormats</code> method (see <see cref="IDataObjectFormats.NativeFormats"/>) is immutable, and once it has been created (via
        /// the first call to <code>IDataObject.GetFormats</code>), it is not possible to add a new format.
        /// This method enables that possibility.</para>
        /// </remarks>
        public static void AddCF_HDROP(this IDataObjectFormats formats, IEnumerable<string> strings, POINT? point = null, bool pointInNonClientArea = false) {
            if (formats == null) throw new ArgumentNullException(nameof(formats));

            var bytes = ShellDataObjectFormat.BuildCF_HDROPAsByteArray(strings, point, pointInNonClientArea);
            // When the builder returns null, no format is added and nothing signals it.
            if (bytes == null) return;

            AddFormat(formats, (int)ClipboardFormat.CF_HDROP, bytes);
        }

        /// <summary>
        /// Adds a new CFSTR_SHELLIDLIST format to the <c>IDataObject</c> interface.
        /// </summary>
        /// <param name="formats">The formats.</param>
        /// <param name="idLists">The id lists.</param>
        /// <remarks>
        /// <para>Adds a new format to the <c>IDataObject</c> interface.
        /// The <code>IEnumFormatEtc</code> interface returned by the
        /// <code>IDataObject.GetFormats</code> method (see <see cref="IDataObjectFormats.NativeFormats"/>) is immutable, and once it has been created (via
        /// the first call to <code>IDataObject.GetFormats</code>), it is not possible to add a new format.
        /// This method enables that possibility.</para>
        /// </remarks>
        public static void AddCFSTR_SHELLIDLIST(this IDataObjectFormats formats, IEnumerable<IWithIdList> idLists) {
            if (formats == null) throw new ArgumentNullException(nameof(formats));

            var bytes = ShellDataObjectFormat.BuildCFSTR_SHELLIDLISTAsByteArray(idLists);
            // A null result from the builder adds nothing, as with CF_HDROP.
            if (bytes == null) return;

            // This format has no numeric id, so it goes through the string overload and is
            // registered by name.
            AddFormat(formats, "Shell IDList Array", bytes);
        }

        /// <summary>
        /// Gets a value from a dictionary.
        /// </summary>
        /// <typeparam name="T">The expected type of the value.</typeparam>
        /// <param name="dictionary">The dictionary.</param>
        /// <param name="key">The key.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <remarks>The dictionary may be <c>null</c>; the value of the key may be <c>null</c>;
        /// if the key is not found, returns <paramref name="defaultValue"/>.</remarks>
        public static T GetValue<T>(this IDictionary<PropertyKey, object> dictionary, PropertyKey key, T defaultValue = default) {
            // A missing dictionary or key returns defaultValue without conversion. A stored null
            // is still passed to ChangeType.
            if (dictionary == null) return defaultValue;
            if (!dictionary.TryGetValue(key, out var o)) return defaultValue;
            return Conversions.ChangeType(o, defaultValue);
        }

        /// <summary>
        /// Gets a value from a dictionary.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        /// <param name="key">The key.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <remarks>The dictionary may be <c>null</c>; the value of the key may be <c>null</c>;
        /// if the key is not found, returns <paramref name="defaultValue"/>.</remarks>
        public static object GetValue(this IDictionary<PropertyKey, object> dictionary, PropertyKey key, object defaultValue = null) {
            if (dictionary == null) return defaultValue;
            // Unlike the generic overload, the stored value is returned as is, and a stored null
            // stays null instead of becoming defaultValue.
            if (dictionary.TryGetValue(key, out var o)) return o;
            return defaultValue;
        }
    }
}
