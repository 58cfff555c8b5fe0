using System;
using System.Dynamic;
using System.Linq;
using System.Reflection;

namespace callback.ShellBoost.Core.Utilities {

    /// <summary>
    /// Encapsulates an <see cref="Object">instance</see> of a <see cref="Type">type</see> which has been
    /// obtained from OLE automation using runtime interoperability.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This class can be used with the C# <c>dynamic</c> keyword to simplify
    /// working with COM automation objects in C#.  It can also be used from other
    /// CLR languages which do not have built-in support for dynamic, such as Visual Basic.
    /// </para>
    /// <para>
    /// A value of this type can be constructed using <see cref="DynamicComObject.Create" />.
    /// </para>
    /// </remarks>
    public class DynamicComObject : DynamicObject {
        /// <summary>
        /// Wraps a native object.
        /// </summary>
        /// <param name="nativeObject">The native object to wrap.</param>
        /// <exception cref="ArgumentNullException"><paramref name="nativeObject"/> is <c>null</c>.</exception>
        public DynamicComObject(object nativeObject) {
            // Rejecting null here means every later member call can rely on NativeObject.GetType()
            // being valid.
            if (nativeObject == null)
                throw new ArgumentNullException("nativeObject");

            NativeObject = nativeObject;
        }

        /// <summary>
        /// Gets the native object.
        /// </summary>
        public object NativeObject { get; }

        /// <summary>
        /// Only runtime callable wrappers get wrapped, so chained member access on a returned COM
        /// object stays late-bound. Null and plain values such as strings and numbers are returned
        /// unchanged.
        /// </summary>
        static object WrapIfRequired(object obj) {
            if (obj == null)
                return obj;

            if (!obj.GetType().IsCOMObject)
                return obj;

            return new DynamicComObject(obj);
        }

        /// <summary>
        /// Creates a new instance of <see cref="DynamicComObject" /> given a program progID.
        /// </summary>
        /// <param name="progID">The program progID, eg. "InternetExplorer.Application"</param>
        /// <param name="throwOnError">If true, raise an exception if an error occurred.  Otherwise, return null.</param>
        /// <returns>The new instance of <see cref="DynamicComObject"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="progID"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException">An error occurred while creating the instance.</exception>
        public static object Create(string progID, bool throwOnError = true) {
            // When throwOnError is false, an unknown progID yields a null type, and the method
            // returns null instead of throwing. Activator.CreateInstance can still throw whatever
            // throwOnError is.
            var type = Type.GetTypeFromProgID(progID, throwOnError);
            if (type == null)
                return null;

            return new DynamicComObject(Activator.CreateInstance(type));
        }

        /// <summary>
        /// Creates a new instance of <see cref="DynamicComObject" /> given a program CLSID.
        /// </summary>
        /// <param name="clsid">The program CLSID.</param>
        /// <param name="throwOnError">If true, raise an exception if an error occurred.  Otherwise, return null.</param>
        /// <returns>The new instance of <see cref="DynamicComObject"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="clsid"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException">An error occurred while creating the instance.</exception>
        public static object Create(Guid clsid, bool throwOnError = true) {
            // As with the progID overload, a null type is only possible when throwOnError is
            // false.
            var type = Type.GetTypeFromCLSID(clsid, throwOnError);
            if (type == null)
                return null;

            return new DynamicComObject(Activator.CreateInstance(type));
        }

        /// <inheritdoc />
        public override bool TryGetMember(GetMemberBinder binder, out object result) {
            // This always returns true, so a missing member surfaces as the exception thrown by
            // InvokeMember, not as a binder failure.
            result = WrapIfRequired(NativeObject.GetType().InvokeMember(
                binder.Name,
                BindingFlags.GetProperty,
                Type.DefaultBinder,
                NativeObject,
                new object[0]));
            return true;
        }

        /// <inheritdoc />
        public override bool TryGetIndex(GetIndexBinder binder, object[] indexes, out object result) {
            // Indexer access is mapped to the "Item" property, the default member name of
            // automation collections. All index values are passed as its arguments.
            result = WrapIfRequired(NativeObject.GetType().InvokeMember(
                "Item",
                BindingFlags.GetProperty,
                Type.DefaultBinder,
                NativeObject,
                indexes));
            return true;
        }

        /// <inheritdoc />
        public override bool TrySetMember(SetMemberBinder binder, object value) {
            // A wrapped value is unwrapped first, so the native side receives the raw COM object
            // and not this wrapper.
            NativeObject.GetType().InvokeMember(
                binder.Name,
                BindingFlags.PutDispProperty,
                Type.DefaultBinder,
                NativeObject,
                new object[] { value is DynamicComObject o ? o.NativeObject : value });
            return true;
        }

        /// <inheritdoc />
        public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result) {
            // Wrapped arguments are replaced inside the caller's array itself, not in a copy. The
            // binder's array therefore holds native objects after the call.
            if (args != null) {
                for (var i = 0; i < args.Length; i++) {
                    if (args[i] is DynamicComObject o) {
                        args[i] = o.NativeObject;
                    }
                }
            }

            result = WrapIfRequired(NativeObject.GetType().InvokeMember(
                binder.Name,
                BindingFlags.InvokeMethod,
                Type.DefaultBinder,
                NativeObject,
                args));
            return true;
        }
    }
}
