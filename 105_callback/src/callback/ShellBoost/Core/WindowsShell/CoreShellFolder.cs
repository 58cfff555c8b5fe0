using callback.ShellBoost.Core.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using ShellN;

namespace callback.ShellBoost.Core.WindowsShell
{
    /// <summary>
    /// Provides a wrapper around the IShellFolder interface.
    /// </summary>
    public sealed class CoreShellFolder : IWithIdList
    {
        /// <summary>
        /// All three values are computed lazily and thread-safely on first access, then cached for
        /// the lifetime of this wrapper.
        /// </summary>
        private readonly Lazy<ShellItemIdList> _idList;
        private readonly Lazy<CoreShellFolder> _parent;
        private readonly Lazy<Item> _item;

        #region Properties

        /// <summary>
        /// The wrapped folder is set once in the constructor and never replaced.
        /// </summary>
        internal readonly IShellFolder _folder;

        /// <summary>
        /// Gets the underlying native object.
        /// </summary>
        [Browsable(false)]
        public Object NativeObject { get { return _folder; } }

        /// <summary>
        /// Gets the full qualified path of this instance.
        /// </summary>
        [Browsable(false)]
        public ShellItemIdList IdList { get { return _idList.Value; } }

        /// <summary>
        /// Gets the class identifier.
        /// </summary>
        public Guid? ClassId
        {
            get
            {
                // Returns null instead of throwing when the folder does not implement IPersist.
                IPersist ip = _folder as IPersist;
                if (ip == null) return null;
                Guid clsid;
                // The HRESULT of GetClassID is not checked, so a failing call returns whatever
                // clsid holds.
                ip.GetClassID(out clsid);
                return clsid;
            }
        }

        /// <summary>
        /// Gets the parent folder if available.
        /// </summary>
        public CoreShellFolder Parent { get { return _parent.Value; } }

        /// <summary>
        /// Gets the SHGDN_NORMAL display name of this instance.
        /// </summary>
        public String SHGDN_NORMAL { get { return GetDisplayNameOf(null, SHGDNF.SHGDN_NORMAL, false); } }

        /// <summary>
        /// Gets the SHGDN_FORADDRESSBAR display name of this instance.
        /// </summary>
        public String SHGDN_FORADDRESSBAR { get { return GetDisplayNameOf(null, SHGDNF.SHGDN_FORADDRESSBAR, false); } }

        /// <summary>
        /// Gets the SHGDN_FOREDITING display name of this instance.
        /// </summary>
        public String SHGDN_FOREDITING { get { return GetDisplayNameOf(null, SHGDNF.SHGDN_FOREDITING, false); } }

        /// <summary>
        /// Gets the SHGDN_FORPARSING display name of this instance.
        /// </summary>
        public String SHGDN_FORPARSING { get { return GetDisplayNameOf(null, SHGDNF.SHGDN_FORPARSING, false); } }

        /// <summary>
        /// Gets the SHGDN_NORMAL display name of this instance.
        /// </summary>
        public override String ToString() { return this.SHGDN_NORMAL; }

        /// <summary>
        /// Gets the underlying base item of this folder.
        /// </summary>
        public Item Item { get { return _item.Value; } }

        #endregion Properties

        /// <summary>
        /// Internal so instances are only made from an existing IShellFolder, either directly or
        /// through FromClsid.
        /// </summary>
        internal CoreShellFolder(IShellFolder folder)
        {
            this._folder = folder;
            this._idList = new Lazy<ShellItemIdList>(GetIdList, true);
            // The cached Parent never throws; it is null when binding to the parent fails.
            this._parent = new Lazy<CoreShellFolder>(() => GetParent(false), true);
            this._item = new Lazy<Item>(() => Item.FromShellFolder(_folder, false), true);
        }

        /// <summary>
        /// Gets the parent of this folder.
        /// </summary>
        /// <param name="throwOnError"><b>true</b> the method will throw, otherwise it returns <b>null</b>.</param>
        public CoreShellFolder GetParent(Boolean throwOnError = true)
        {
            // Passes withLast false so no buffer for the last ID is allocated when the caller does
            // not need it.
            return GetParent(false, throwOnError)?.Item1;
        }

        /// <summary>
        /// Gets the parent of this folder.
        /// </summary>
        /// <param name="pidlLast">Gets the last ShellItemIdList object written.</param>
        /// <param name="throwOnError"><b>true</b> the method will throw, otherwise it returns <b>null</b>.</param>
        public CoreShellFolder GetParent(out ShellItemIdList pidlLast, Boolean throwOnError = true)
        {
            // On failure pidlLast is set to null as well, so callers can test either result.
            var result = GetParent(true, throwOnError);
            if (result != null)
            {
                pidlLast = result.Item2;
                return result.Item1;
            }
            else
            {
                pidlLast = null;
                return null;
            }
        }

        /// <summary>
        /// Returns the parent folder and, if withLast is true, the last item ID relative to it;
        /// returns null when binding fails without throwing or the result is not an IShellFolder.
        /// </summary>
        private Tuple<CoreShellFolder, ShellItemIdList> GetParent(Boolean withLast, Boolean throwOnError)
        {
            // Uses this folder's own absolute ID list, so a folder with no IdList has no parent
            // either.
            return IdList.WithPointer(p =>
            {
                if (withLast)
                {
                    // Pointer-sized buffer that SHBindToParent fills with a pointer to the last ID
                    // inside the full list; the buffer is freed when the using block ends.
                    using (var pLast = new ComMemory(IntPtr.Size))
                    {
                        Object parent;
                        ShellN.Extensions.SHBindToParent(p, typeof(IShellFolder).GUID, out parent, pLast.Pointer).ThrowOnError(throwOnError);
                        IShellFolder parentFolder = parent as IShellFolder;
                        if (parentFolder != null)
                        {
                            // The read pointer points into the full list owned by IdList, so
                            // FromPointer is called with false and the memory is left to that
                            // list.
                            IntPtr pLastPtr = Marshal.ReadIntPtr(pLast.Pointer);
                            // Int32.MaxValue lets the ID list be read to its terminator with no
                            // smaller length limit.
                            return new Tuple<CoreShellFolder, ShellItemIdList>(new CoreShellFolder(parentFolder), ShellItemIdList.FromPointer(pLastPtr, Int32.MaxValue, false));
                        }
                    }
                }
                else
                {
                    Object parent;
                    // IntPtr.Zero tells SHBindToParent that the last ID is not wanted.
                    ShellN.Extensions.SHBindToParent(p, typeof(IShellFolder).GUID, out parent, IntPtr.Zero).ThrowOnError(throwOnError);
                    IShellFolder parentFolder = parent as IShellFolder;
                    if (parentFolder != null)
                        return new Tuple<CoreShellFolder, ShellItemIdList>(new CoreShellFolder(parentFolder), null);
                }
                // Reached when the bound object is not an IShellFolder, whether or not withLast is
                // set.
                return null;
            });
        }

        /// <summary>
        /// Initializes the folder object with the specified ID list.
        /// </summary>
        /// <param name="idList">The ShellItemIdList used to initialize the new folder object.</param>
        /// <param name="throwOnError"><b>true</b> the method will throw if the folder could not be initialized.</param>
        public void Initialize(IWithIdList idList, Boolean throwOnError = true)
        {
            idList.WithPointer(p =>
            {
                Initialize(p, throwOnError);
            });
        }

        /// <summary>
        /// Initializes the folder object with the specified PIDL.
        /// </summary>
        /// <param name="pidl">The ShellItemIdList used to initialize the new folder object</param>
        /// <param name="throwOnError"><b>true</b> the method will throw if the folder could not be initialized.</param>
        public void Initialize(IntPtr pidl, Boolean throwOnError = true)
        {
            // With throwOnError the cast throws InvalidCastException when IPersistFolder is
            // missing; without it, the method returns silently.
            IPersistFolder folder;
            if (throwOnError)
                folder = (IPersistFolder)_folder;
            else folder = _folder as IPersistFolder;
            if (folder == null) return;
            folder.Initialize(pidl).ThrowOnError(throwOnError);
        }

        /// <summary>
        /// Binds to a shell folder.
        /// </summary>
        /// <typeparam name="T">The COM interface to bind to.</typeparam>
        /// <param name="idList">The PIDL of the shell folder.</param>
        /// <param name="context">An IBindCtx interface on a bind context object.</param>
        /// <param name="throwOnError"><b>true</b> the method will throw if the shell folder could not be binded, otherwise <b>null</b>.</param>
        /// <returns>The bound object interface.</returns>
        public T BindToObject<T>(IWithIdList idList, IBindCtx context = null, Boolean throwOnError = true)
            where T : class
        {
            return idList.WithPointer(p =>
            {
                return BindToObject<T>(p, context, throwOnError);
            });
        }

        /// <summary>
        /// Binds to a shell folder.
        /// </summary>
        /// <typeparam name="T">The COM interface to bind to.</typeparam>
        /// <param name="pidl">The PIDL of the shell folder.</param>
        /// <param name="context">An IBindCtx interface on a bind context object.</param>
        /// <param name="throwOnError"><b>true</b> the method will throw if the shell folder could not be binded, otherwise <b>null</b>.</param>
        /// <returns>The bound object interface.</returns>
        public T BindToObject<T>(IntPtr pidl, IBindCtx context = null, Boolean throwOnError = true)
            where T : class
        {
            Object result;
            // The requested interface ID comes from the GUID of T, so T must be a COM interface
            // type with a GUID attribute.
            _folder.BindToObject(pidl, context, typeof(T).GUID, out result).ThrowOnError(throwOnError);
            // With throwOnError a result of the wrong type throws InvalidCastException; otherwise
            // it becomes null.
            if (throwOnError) return (T)result;
            else return result as T;
        }

        /// <summary>
        /// Binds to a shell folder.
        /// </summary>
        /// <param name="idList">The PIDL of the shell folder.</param>
        /// <param name="iid">The revision of the C++ IShellFolder interface to bind to.</param>
        /// <param name="context">An IBindCtx interface on a bind context object.</param>
        /// <param name="throwOnError"><b>true</b> the method will throw if the shell folder could not be binded, otherwise <b>null</b>.</param>
        /// <returns>The bound object interface.</returns>
        public object BindToObject(IWithIdList idList, Guid iid, IBindCtx context = null, Boolean throwOnError = true)
        {
            return idList.WithPointer(p =>
            {
                return BindToObject(p, iid, context, throwOnError);
            });
        }

        /// <summary>
        /// Binds to a shell folder.
        /// </summary>
        /// <param name="pidl">The PIDL of the shell folder.</param>
        /// <param name="iid">The revision of the C++ IShellFolder interface to bind to.</param>
        /// <param name="context">An IBindCtx interface on a bind context object.</param>
        /// <param name="throwOnError"><b>true</b> the method will throw if the shell folder could not be binded, otherwise <b>null</b>.</param>
        /// <returns>The bound object interface.</returns>
        public object BindToObject(IntPtr pidl, Guid iid, IBindCtx context = null, Boolean throwOnError = true)
        {
            Object result;
            // Returns the raw object with no type check; on a failure that does not throw, it is
            // whatever the folder wrote, usually null.
            _folder.BindToObject(pidl, context, iid, out result).ThrowOnError(throwOnError);
            return result;
        }

        /// <summary>
        /// Binds to the storage object.
        /// </summary>
        /// <typeparam name="T">The COM interface to bind to.</typeparam>
        /// <param name="idList">The PIDL of the shell folder.</param>
        /// <param name="context">An IBindCtx interface on a bind context object.</param>
        /// <param name="throwOnError"><b>true</b> the method will throw if the shell folder could not be binded, otherwise <b>null</b>.</param>
        /// <returns>The bound object interface.</returns>
        public T BindToStorage<T>(IWithIdList idList, IBindCtx context = null, Boolean throwOnError = true)
            where T : class
        {
            return idList.WithPointer(p =>
            {
                return BindToStorage<T>(p, context, throwOnError);
            });
        }

        /// <summary>
        /// Binds to the storage object.
        /// </summary>
        /// <typeparam name="T">The COM interface to bind to.</typeparam>
        /// <param name="pidl">The PIDL of the shell folder.</param>
        /// <param name="context">An IBindCtx interface on a bind context object.</param>
        /// <param name="throwOnError"><b>true</b> the method will throw if the shell folder could not be binded, otherwise <b>null</b>.</param>
        /// <returns>The bound object interface.</returns>
        public T BindToStorage<T>(IntPtr pidl, IBindCtx context = null, Boolean throwOnError = true)
            where T : class
        {
            Object result;
            // Same contract as BindToObject, but through the folder's storage binding.
            _folder.BindToStorage(pidl, context, typeof(T).GUID, out result).ThrowOnError(throwOnError);
            if (throwOnError) return (T)result;
            else return result as T;
        }

        /// <summary>
        /// Binds to the storage object.
        /// </summary>
        /// <param name="idList">The PIDL of the shell folder.</param>
        /// <param name="iid">The revision of the C++ IShellFolder interface to bind to.</param>
        /// <param name="context">An IBindCtx interface on a bind context object.</param>
        /// <param name="throwOnError"><b>true</b> the method will throw if the shell folder could not be binded, otherwise <b>null</b>.</param>
        /// <returns>The bound object interface.</returns>
        public object BindToStorage(IWithIdList idList, Guid iid, IBindCtx context = null, Boolean throwOnError = true)
        {
            return idList.WithPointer(p =>
            {
                return BindToStorage(p, iid, context, throwOnError);
            });
        }

        /// <summary>
        /// Binds to the storage object.
        /// </summary>
        /// <param name="pidl">The PIDL of the shell folder.</param>
        /// <param name="iid">The revision of the C++ IShellFolder interface to bind to.</param>
        /// <param name="context">An IBindCtx interface on a bind context object.</param>
        /// <param name="throwOnError"><b>true</b> the method will throw if the shell folder could not be binded, otherwise <b>null</b>.</param>
        /// <returns>The bound object interface.</returns>
        public object BindToStorage(IntPtr pidl, Guid iid, IBindCtx context = null, Boolean throwOnError = true)
        {
            Object result;
            _folder.BindToStorage(pidl, context, iid, out result).ThrowOnError(throwOnError);
            return result;
        }

        /// <summary>
        /// Gets an activation object that can be used to create UI objects associated with an item.
        /// </summary>
        /// <typeparam name="T">The COM interface to bind to.</typeparam>
        /// <param name="throwOnError"><b>true</b> the method will throw if the object could not be created, otherwise <b>null</b>.</param> 
        /// <returns>The object determined by the folder type.</returns>
        public T CreateViewObject<T>(Boolean throwOnError = true) where T : class
        {
            // IntPtr.Zero means no owner window is given for any UI the object may show.
            return CreateViewObject<T>(IntPtr.Zero, throwOnError);
        }

        /// <summary>
        /// Gets an activation object that can be used to create UI objects associated with an item.
        /// </summary>
        /// <typeparam name="T">The COM interface to bind to.</typeparam>
        /// <param name="hwnd">The parent window.</param> 
        /// <param name="throwOnError"><b>true</b> the method will throw if the object could not be created, otherwise <b>null</b>.</param> 
        /// <returns>The object determined by the folder type.</returns>
        public T CreateViewObject<T>(IntPtr hwnd, Boolean throwOnError = true) where T : class
        {
            Object result;
            _folder.CreateViewObject(hwnd, typeof(T).GUID, out result).ThrowOnError(throwOnError);
            if (throwOnError) return (T)result;
            else return result as T;
        }

        /// <summary>
        /// Gets an activation object that can be used to create UI objects associated with an item.
        /// </summary>
        /// <param name="iid">The reference IID for the requested object.</param>
        /// <param name="throwOnError"><b>true</b> the method will throw if the object could not be created, otherwise <b>null</b>.</param> 
        /// <returns>The object determined by the folder type.</returns>
        public Object CreateViewObject(Guid iid, Boolean throwOnError = true)
        {
            return CreateViewObject(IntPtr.Zero, iid, throwOnError);
        }

        /// <summary>
        /// Gets an activation object that can be used to create UI objects associated with an item.
        /// </summary>
        /// <param name="hwnd">The parent window.</param> 
        /// <param name="iid">The reference IID for the requested object.</param>
        /// <param name="throwOnError"><b>true</b> the method will throw if the object could not be created, otherwise <b>null</b>.</param> 
        /// <returns>The object determined by the folder type.</returns>
        public Object CreateViewObject(IntPtr hwnd, Guid iid, Boolean throwOnError = true)
        {
            Object result;
            _folder.CreateViewObject(hwnd, iid, out result).ThrowOnError(throwOnError);
            return result;
        }

        /// <summary>
        /// Gets an interface that can be used to perform actions on the item or items specified in the apidl parameter.
        /// </summary>
        /// <param name="idLists">The shell item array.</param> 
        /// <typeparam name="T">The COM interface to bind to.</typeparam>
        /// <param name="throwOnError"><b>true</b> the method will throw if the object could not be created, otherwise <b>null</b>.</param> 
        /// <returns>The object determined by the folder type.</returns>
        public T GetUIObjectOf<T>(IEnumerable<IWithIdList> idLists, Boolean throwOnError = true) where T : class
        {
            return GetUIObjectOf<T>(IntPtr.Zero, idLists, throwOnError);
        }

        /// <summary>
        /// Gets an interface that can be used to perform actions on the item or items specified in the apidl parameter.
        /// </summary>
        /// <param name="hwnd">The parent window.</param> 
        /// <param name="idLists">The shell item array.</param> 
        /// <typeparam name="T">The COM interface to bind to.</typeparam>
        /// <param name="throwOnError"><b>true</b> the method will throw if the object could not be created, otherwise <b>null</b>.</param> 
        /// <returns>The object determined by the folder type.</returns>
        public T GetUIObjectOf<T>(IntPtr hwnd, IEnumerable<IWithIdList> idLists, Boolean throwOnError = true) where T : class
        {
            // The pointers are only valid inside the callback, so the native call must finish
            // before WithPointers returns.
            return idLists.WithPointers(ptrs =>
            {
                return GetUIObjectOf<T>(hwnd, ptrs, throwOnError);
            });
        }

        /// <summary>
        /// Gets an interface that can be used to perform actions on the item or items specified in the pidls parameter.
        /// </summary>
        /// <param name="pidls">An array of PIDLs, each of which is relative to this IShellFolder instance.</param>
        /// <typeparam name="T">The COM interface to bind to.</typeparam> 
        /// <param name="throwOnError"><b>true</b> the method will throw if the object could not be created, otherwise <b>null</b>.</param> 
        /// <returns>The object determined by the folder type.</returns>
        public T GetUIObjectOf<T>(IEnumerable<IntPtr> pidls, Boolean throwOnError = true) where T : class
        {
            return GetUIObjectOf<T>(IntPtr.Zero, pidls, throwOnError);
        }

        /// <summary>
        /// Gets an interface that can be used to perform actions on the item or items specified in the pidls parameter.
        /// </summary>
        /// <param name="hwnd">The parent window.</param> 
        /// <param name="pidls">An array of PIDLs, each of which is relative to this IShellFolder instance.</param>
        /// <typeparam name="T">The COM interface to bind to.</typeparam> 
        /// <param name="throwOnError"><b>true</b> the method will throw if the object could not be created, otherwise <b>null</b>.</param> 
        /// <returns>The object determined by the folder type.</returns>
        public T GetUIObjectOf<T>(IntPtr hwnd, IEnumerable<IntPtr> pidls, Boolean throwOnError = true) where T : class
        {
            // A null sequence is sent as a count of zero with a null array; the pointers are
            // relative to this folder.
            var arrayPtrs = pidls != null ? pidls.ToArray() : null;
            Object result;
            // The reserved argument is always IntPtr.Zero.
            _folder.GetUIObjectOf(hwnd, arrayPtrs == null ? 0 : arrayPtrs.Length, arrayPtrs, typeof(T).GUID, IntPtr.Zero, out result).ThrowOnError(throwOnError);
            if (throwOnError) return (T)result;
            else return result as T;
        }

        /// <summary>
        /// Gets an interface that can be used to perform actions on the item or items specified in the apidl parameter.
        /// </summary>
        /// <param name="idLists">The shell item array.</param> 
        /// <param name="iid">The COM interface to bind to.</param>
        /// <param name="throwOnError"><b>true</b> the method will throw if the object could not be created, otherwise <b>null</b>.</param> 
        /// <returns>The object determined by the folder type.</returns>
        public Object GetUIObjectOf(IEnumerable<IWithIdList> idLists, Guid iid, Boolean throwOnError = true)
        {
            return GetUIObjectOf(IntPtr.Zero, idLists, iid, throwOnError);
        }

        /// <summary>
        /// Gets an interface that can be used to perform actions on the item or items specified in the apidl parameter.
        /// </summary>
        /// <param name="hwnd">The parent window.</param> 
        /// <param name="idLists">The shell item array.</param> 
        /// <param name="iid">The COM interface to bind to.</param>
        /// <param name="throwOnError"><b>true</b> the method will throw if the object could not be created, otherwise <b>null</b>.</param> 
        /// <returns>The object determined by the folder type.</returns>
        public Object GetUIObjectOf(IntPtr hwnd, IEnumerable<IWithIdList> idLists, Guid iid, Boolean throwOnError = true)
        {
            return idLists.WithPointers(ptrs =>
            {
                return GetUIObjectOf(hwnd, ptrs, iid, throwOnError);
            });
        }

        /// <summary>
        /// Gets an interface that can be used to perform actions on the item or items specified in the pidls parameter.
        /// </summary>
        /// <param name="pidls">An array of PIDLs, each of which is relative to this IShellFolder instance.</param>
        /// <param name="iid">The COM interface to bind to.</param>
        /// <param name="throwOnError"><b>true</b> the method will throw if the object could not be created, otherwise <b>null</b>.</param> 
        /// <returns>The object determined by the folder type.</returns>
        public Object GetUIObjectOf(IEnumerable<IntPtr> pidls, Guid iid, Boolean throwOnError = true)
        {
            return GetUIObjectOf(IntPtr.Zero, pidls, iid, throwOnError);
        }

        /// <summary>
        /// Gets an interface that can be used to perform actions on the item or items specified in the pidls parameter.
        /// </summary>
        /// <param name="hwnd">The parent window.</param> 
        /// <param name="pidls">An array of PIDLs, each of which is relative to this IShellFolder instance.</param>
        /// <param name="iid">The COM interface to bind to.</param>
        /// <param name="throwOnError"><b>true</b> the method will throw if the object could not be created, otherwise <b>null</b>.</param> 
        /// <returns>The object determined by the folder type.</returns>
        public Object GetUIObjectOf(IntPtr hwnd, IEnumerable<IntPtr> pidls, Guid iid, Boolean throwOnError = true)
        {
            // Same handling as the generic overload, but the interface ID is given directly and
            // the result is not cast.
            var arrayPtrs = pidls != null ? pidls.ToArray() : null;
            Object result;
            _folder.GetUIObjectOf(hwnd, arrayPtrs == null ? 0 : arrayPtrs.Length, arrayPtrs, iid, IntPtr.Zero, out result).ThrowOnError(throwOnError);
            return result;
        }

        /// <summary>
        /// Translates the display name of a file object or a folder into an item identifier list.
        /// </summary>
        /// <param name="displayName">The display name. (Ex.: www.google.com)</param>
        /// <param name="context">An optional bind context that controls the parsing operation.</param>
        /// <param name="attributesMask">The attribute values to look for.</param>
        /// <param name="throwOnError"><b>true</b> the method will throw if the object could not be parsed, otherwise <b>null</b>.</param>
        /// <returns>The number of characters of the display name that was parsed, the attributes and the ShellItemIdList; <b>null</b> if failed.</returns>
        public Tuple<Int32, ShellItemIdList, SFGAO> ParseDisplayName(String displayName, IBindCtx context = null, SFGAO attributesMask = SFGAO.SFGAO_NONE, Boolean throwOnError = true)
        {
            return ParseDisplayName(IntPtr.Zero, displayName, context, attributesMask, throwOnError);
        }

        /// <summary>
        /// Translates the display name of a file object or a folder into an item identifier list.
        /// </summary>
        /// <param name="hwnd">The parent window.</param> 
        /// <param name="displayName">The display name. (Ex.: www.google.com)</param>
        /// <param name="context">An optional bind context that controls the parsing operation.</param>
        /// <param name="attributesMask">The attribute values to look for.</param>
        /// <param name="throwOnError"><b>true</b> the method will throw if the object could not be parsed, otherwise <b>null</b>.</param>
        /// <returns>The number of characters of the display name that was parsed, the attributes and the ShellItemIdList; <b>null</b> if failed.</returns>
        public Tuple<Int32, ShellItemIdList, SFGAO> ParseDisplayName(IntPtr hwnd, String displayName, IBindCtx context = null, SFGAO attributesMask = SFGAO.SFGAO_NONE, Boolean throwOnError = true)
        {
            // A null name throws even when throwOnError is false.
            if (displayName == null) throw new ArgumentNullException("displayName");
            Int32 cchEaten;
            IntPtr pidl;
            SFGAO attributes;
            HRESULT hr;
            // With no mask no attribute buffer is passed, so the returned attributes are
            // SFGAO_NONE and nothing is queried.
            if (attributesMask == SFGAO.SFGAO_NONE)
            {
                hr = _folder.ParseDisplayName(hwnd, context, displayName, out cchEaten, out pidl, IntPtr.Zero);
                hr.ThrowOnError(throwOnError);
                attributes = SFGAO.SFGAO_NONE;
            }
            else
            {
                // Four bytes hold the 32-bit SFGAO mask; the same buffer carries the requested
                // bits in and the supported bits out.
                using (ComMemory pAttributes = new ComMemory(4))
                {
                    Marshal.WriteInt32(pAttributes.Pointer, (Int32)attributesMask);
                    hr = _folder.ParseDisplayName(hwnd, context, displayName, out cchEaten, out pidl, pAttributes.Pointer);
                    hr.ThrowOnError(throwOnError);
                    attributes = (SFGAO)Marshal.ReadInt32(pAttributes.Pointer);
                }
            }
            // Only reached on failure when throwOnError is false, so pidl is not used after a
            // failed parse.
            if (hr.IsError) return null;
            // The new ID list was allocated by the folder, so FromPointer is given true and the
            // result takes ownership of it.
            return new Tuple<Int32, ShellItemIdList, SFGAO>(cchEaten, ShellItemIdList.FromPointer(pidl, Int32.MaxValue, true), attributes);
        }

        /// <summary>
        /// Allows a client to determine the contents of a folder by creating an item identifier enumeration object and returning its IEnumIDList interface.
        /// </summary>
        /// <param name="flags">The flags the determine which items to include in the enumeration.</param>
        /// <param name="throwOnError"><b>true</b> the method will throw if the objects could not be enumerated, otherwise an empty collection.</param>
        public IEnumerable<ShellItemIdList> EnumObjects(SHCONTF flags = SHCONTF.SHCONTF_FOLDERS | SHCONTF.SHCONTF_NONFOLDERS, Boolean throwOnError = true)
        {
            return EnumObjects(IntPtr.Zero, flags, throwOnError);
        }

        /// <summary>
        /// Allows a client to determine the contents of a folder by creating an item identifier enumeration object and returning its IEnumIDList interface.
        /// </summary>
        /// <param name="hwnd">The parent window.</param> 
        /// <param name="flags">The flags the determine which items to include in the enumeration.</param>
        /// <param name="throwOnError"><b>true</b> the method will throw if the objects could not be enumerated, otherwise an empty collection.</param>
        public IEnumerable<ShellItemIdList> EnumObjects(IntPtr hwnd, SHCONTF flags = SHCONTF.SHCONTF_FOLDERS | SHCONTF.SHCONTF_NONFOLDERS, Boolean throwOnError = true)
        {
            // Items are converted lazily as enumeration proceeds, so errors appear while
            // iterating, not when this method is called.
            return EnumObjectsPidls(hwnd, flags, throwOnError).Select(p => ShellItemIdList.FromPointer(p, Int32.MaxValue, true));
        }

        /// <summary>
        /// Allows a client to determine the contents of a folder by creating an item identifier enumeration object and returning its IEnumIDList interface.
        /// </summary>
        /// <param name="flags">The flags the determine which items to include in the enumeration.</param>
        /// <param name="throwOnError"><b>true</b> the method will throw if the objects could not be enumerated, otherwise an empty collection.</param>
        public IEnumerable<IntPtr> EnumObjectsPidls(SHCONTF flags = SHCONTF.SHCONTF_FOLDERS | SHCONTF.SHCONTF_NONFOLDERS, Boolean throwOnError = true)
        {
            return EnumObjectsPidls(IntPtr.Zero, flags, throwOnError);
        }

        /// <summary>
        /// Allows a client to determine the contents of a folder by creating an item identifier enumeration object and returning its IEnumIDList interface.
        /// </summary>
        /// <param name="hwnd">The parent window.</param> 
        /// <param name="flags">The flags the determine which items to include in the enumeration.</param>
        /// <param name="throwOnError"><b>true</b> the method will throw if the objects could not be enumerated, otherwise an empty collection.</param>
        public IEnumerable<IntPtr> EnumObjectsPidls(IntPtr hwnd, SHCONTF flags = SHCONTF.SHCONTF_FOLDERS | SHCONTF.SHCONTF_NONFOLDERS, Boolean throwOnError = true)
        {
            // Iterator method: nothing, not even EnumObjects, runs until the first MoveNext.
            IEnumIDList enumerator;
            _folder.EnumObjects(hwnd, flags, out enumerator).ThrowOnError(throwOnError);
            // A folder may succeed with no enumerator, for example when there is nothing to list;
            // that yields an empty sequence.
            if (enumerator == null) yield break;
            while (true)
            {
                // One ID is fetched per Next call, so each yielded pointer is the single item that
                // call returned.
                IntPtr[] ptrs = new IntPtr[1];
                HRESULT hr = enumerator.Next(1, ptrs, IntPtr.Zero);
                hr.ThrowOnError(throwOnError);
                // S_FALSE marks the end of the list; a failure that does not throw also ends
                // the enumeration.
                if (hr.IsFalse || hr.IsError)
                    break;
                // Each yielded pointer is allocated by the enumerator and not freed here; the
                // caller owns it.
                yield return ptrs[0];
            }
        }

        /// <summary>
        /// Retrieves the display name for the specified file object or subfolder.
        /// </summary>
        /// <param name="idList">A ShellItemIdList interface that identifies the file object or subfolder. If <b>null</b>, the display name of this folder is returned.</param> 
        /// <param name="flags">The type of display name to return.</param> 
        /// <param name="throwOnError"><b>true</b> the method will throw if the name could not be retrieved, otherwise, returns <b>null</b>.</param> 
        public String GetDisplayNameOf(IWithIdList idList = null, SHGDNF flags = SHGDNF.SHGDN_NORMAL, Boolean throwOnError = true)
        {
            // A null idList ends in the IntPtr overload with IntPtr.Zero, which names this folder
            // itself.
            return idList.WithPointer(p => GetDisplayNameOf(p, flags, throwOnError));
        }

        /// <summary>
        /// Retrieves the display name for the specified file object or subfolder.
        /// </summary>
        /// <param name="pidl">A ShellItemIdList structure that identifies the file object or subfolder. If <b>IntPtr.Zero</b>, the display name of this folder is returned.</param> 
        /// <param name="flags">The type of display name to return.</param> 
        /// <param name="throwOnError"><b>true</b> the method will throw if the name could not be retrieved, otherwise, returns <b>null</b>.</param> 
        public String GetDisplayNameOf(IntPtr pidl, SHGDNF flags = SHGDNF.SHGDN_NORMAL, Boolean throwOnError = true)
        {
            // A folder cannot name itself, so its name is asked from its parent using its own last
            // ID; returns null if there is no parent or last ID.
            if (pidl == IntPtr.Zero)
            {
                ShellItemIdList pidlLast;
                CoreShellFolder parent = GetParent(out pidlLast, throwOnError);
                if (parent == null || pidlLast == null) return null;
                return parent.GetDisplayNameOf(pidlLast, flags, throwOnError);
            }
            else if (IntPtr.Size == 8)
            {
                using (ComMemory pName = new ComMemory(new STRRET_64()))
                {
                    _folder.GetDisplayNameOf(pidl, flags, pName.Pointer).ThrowOnError(throwOnError);
                    String result;
                    // StrRetToBSTR turns whichever STRRET form the folder used into a managed
                    // string.
                    ShellN.Extensions.StrRetToBSTR(pName.Pointer, IntPtr.Zero, out result).ThrowOnError(throwOnError);
                    return result;
                }
            }
            else
            {
                using (ComMemory pName = new ComMemory(new STRRET_32()))
                {
                    _folder.GetDisplayNameOf(pidl, flags, pName.Pointer).ThrowOnError(throwOnError);
                    String result;
                    ShellN.Extensions.StrRetToBSTR(pName.Pointer, IntPtr.Zero, out result).ThrowOnError(throwOnError);
                    return result;
                }
            }
        }

        /// <summary>
        /// Gets the attributes of one or more file objects or subfolders.
        /// </summary>
        /// <param name="idList">A ShellItemIdList interface that identifies the file object or sub-subfolder.</param> 
        /// <param name="attributes">A caller-allocated array of attributes.
        /// The values in the rgfInOut array are used in two ways: On entry, they list the attributes which are being requested. On exit, they show the attributes that are common to the objects or subfolders specified in apidl.
        /// If you want a single attribute, pass that value in rgfInOut.
        /// If you want multiple attributes from the IShellFolder.GetAttributesOf function, you can set any combination of bits. If you want to determine whether an object is a file system ancestor or is within the file system namespace, for example, pass SFGAO_FILESYSANCESTOR | SFGAO_FILESYSTEM.
        /// <b>IShellFolder.GetAttributesOf</b> Although <b>IShellFolder.GetAttributesOf</b> retrieves the attribute masks you specify, it always returns a 0-valued bit if the associated folder object does not support that attribute mask.
        /// For example, you can request the SFGAO_CANCOPY and SFGAO_CANMOVE values; If the folder supports moving objects but doesn't support copying objects, the bit is returned as 0. This means that all attributes which can effect the transfer must be requested in one IShellFolder.GetAttributesOf call.
        /// </param> 
        /// <param name="throwOnError"><b>true</b> the method will throw if the attributes could not be retrieved, otherwise, <b>SFGAO_NONE</b>.</param> 
        public SFGAO GetAttributesOf(IWithIdList idList, SFGAO attributes = SFGAO.SFGAO_NONE, Boolean throwOnError = true)
        {
            return idList.WithPointer(p =>
            {
                return GetAttributesOf(p, attributes, throwOnError);
            });
        }

        /// <summary>
        /// Gets the attributes of one or more file objects or subfolders.
        /// </summary>
        /// <param name="pidl">A ShellItemIdList interface that identifies the file object or sub-subfolder.</param> 
        /// <param name="attributes">A caller-allocated array of attributes.
        /// The values in the rgfInOut array are used in two ways: On entry, they list the attributes which are being requested. On exit, they show the attributes that are common to the objects or subfolders specified in apidl.
        /// If you want a single attribute, pass that value in rgfInOut.
        /// If you want multiple attributes from the IShellFolder.GetAttributesOf function, you can set any combination of bits. If you want to determine whether an object is a file system ancestor or is within the file system namespace, for example, pass SFGAO_FILESYSANCESTOR | SFGAO_FILESYSTEM.
        /// <b>IShellFolder.GetAttributesOf</b> Although <b>IShellFolder.GetAttributesOf</b> retrieves the attribute masks you specify, it always returns a 0-valued bit if the associated folder object does not support that attribute mask.
        /// For example, you can request the SFGAO_CANCOPY and SFGAO_CANMOVE values; If the folder supports moving objects but doesn't support copying objects, the bit is returned as 0. This means that all attributes which can effect the transfer must be requested in one IShellFolder.GetAttributesOf call.
        /// </param> 
        /// <param name="throwOnError"><b>true</b> the method will throw if the attributes could not be retrieved, otherwise, <b>SFGAO_NONE</b>.</param> 
        public SFGAO GetAttributesOf(IntPtr pidl, SFGAO attributes = SFGAO.SFGAO_NONE, Boolean throwOnError = true)
        {
            return GetAttributesOf(new IntPtr[] { pidl }, attributes, throwOnError);
        }

        /// <summary>
        /// Gets the attributes of one or more file objects or subfolders.
        /// </summary>
        /// <param name="idLists">The ID lists, each of which is relative to this IShellFolder instance.</param> 
        /// <param name="attributes">A caller-allocated array of attributes.
        /// The values in the rgfInOut array are used in two ways: On entry, they list the attributes which are being requested. On exit, they show the attributes that are common to the objects or subfolders specified in apidl.
        /// If you want a single attribute, pass that value in rgfInOut.
        /// If you want multiple attributes from the IShellFolder.GetAttributesOf function, you can set any combination of bits. If you want to determine whether an object is a file system ancestor or is within the file system namespace, for example, pass SFGAO_FILESYSANCESTOR | SFGAO_FILESYSTEM.
        /// <b>IShellFolder.GetAttributesOf</b> Although <b>IShellFolder.GetAttributesOf</b> retrieves the attribute masks you specify, it always returns a 0-valued bit if the associated folder object does not support that attribute mask.
        /// For example, you can request the SFGAO_CANCOPY and SFGAO_CANMOVE values; If the folder supports moving objects but doesn't support copying objects, the bit is returned as 0. This means that all attributes which can effect the transfer must be requested in one IShellFolder.GetAttributesOf call.
        /// </param> 
        /// <param name="throwOnError"><b>true</b> the method will throw if the attributes could not be retrieved, otherwise, <b>SFGAO_NONE</b>.</param> 
        public SFGAO GetAttributesOf(IEnumerable<IWithIdList> idLists, SFGAO attributes = SFGAO.SFGAO_NONE, Boolean throwOnError = true)
        {
            return idLists.WithPointers(ptrs =>
            {
                return GetAttributesOf(ptrs, attributes, throwOnError);
            });
        }

        /// <summary>
        /// Gets the attributes of one or more file objects or subfolders.
        /// </summary>
        /// <param name="pidls">A collection of PIDLs, each of which is relative to this IShellFolder instance.
        /// </param> 
        /// <param name="attributes">A caller-allocated array of attributes.
        /// The values in the rgfInOut array are used in two ways: On entry, they list the attributes which are being requested. On exit, they show the attributes that are common to the objects or subfolders specified in apidl.
        /// If you want a single attribute, pass that value in rgfInOut.
        /// If you want multiple attributes from the IShellFolder.GetAttributesOf function, you can set any combination of bits. If you want to determine whether an object is a file system ancestor or is within the file system namespace, for example, pass SFGAO_FILESYSANCESTOR | SFGAO_FILESYSTEM.
        /// <b>IShellFolder.GetAttributesOf</b> Although <b>IShellFolder.GetAttributesOf</b> retrieves the attribute masks you specify, it always returns a 0-valued bit if the associated folder object does not support that attribute mask.
        /// For example, you can request the SFGAO_CANCOPY and SFGAO_CANMOVE values; If the folder supports moving objects but doesn't support copying objects, the bit is returned as 0. This means that all attributes which can effect the transfer must be requested in one IShellFolder.GetAttributesOf call.
        /// </param> 
        /// <param name="throwOnError"><b>true</b> the method will throw if the attributes could not be retrieved, otherwise, <b>SFGAO_NONE</b>.</param> 
        /// <returns>The attributes common to the specified items.</returns>
        public SFGAO GetAttributesOf(IEnumerable<IntPtr> pidls, SFGAO attributes = SFGAO.SFGAO_NONE, Boolean throwOnError = true)
        {
            // A null or empty set returns SFGAO_NONE without calling the folder.
            if (pidls == null) return SFGAO.SFGAO_NONE;
            IntPtr[] arrayPtrs = pidls.ToArray();
            if (arrayPtrs.Length == 0) return SFGAO.SFGAO_NONE;
            // The requested bits go in and only the bits common to every item come back; for
            // example asking for SFGAO_CANCOPY and SFGAO_CANMOVE where only moving is supported
            // returns just SFGAO_CANMOVE.
            _folder.GetAttributesOf(arrayPtrs.Length, arrayPtrs, ref attributes).ThrowOnError(throwOnError);
            return attributes;
        }

        /// <summary>
        /// Determines the relative order of two file objects or folders, given their item identifier lists.
        /// Return value: If this method is successful, the CODE field of the HRESULT contains one of the following values (the code can be retrieved using the helper function GetHResultCode): Negative A negative return value indicates that the first item should precede the second (pidl1 &lt; pidl2). 
        /// </summary>
        /// <param name="lParam">Determines how to perform the comparison. Typically, this parameter indicates a sorting mechanism, such as by name, type, or modified date.</param>
        /// <param name="pidl1">The id of the first file object or folder to be compared.</param>
        /// <param name="pidl2">The id of the second file object or folders to be compared.</param>
        /// <param name="throwOnError"><b>true</b> the method will throw if the file objects or folders could not be compared, otherwise <b>0</b>.</param> 
        public int CompareIds(Int64 lParam, IntPtr pidl1, IntPtr pidl2, Boolean throwOnError = true)
        {
            // The value returned is the HRESULT passed through ThrowOnError; its code holds the
            // ordering, negative when pidl1 comes first.
            return _folder.CompareIDs(lParam, pidl1, pidl2).ThrowOnError(throwOnError);
        }

        /// <summary>
        /// Determines the relative order of two file objects or folders, given their item identifier lists.
        /// </summary>
        /// <param name="lParam">Determines how to perform the comparison. Typically, this parameter indicates a sorting mechanism, such as by name, type, or modified date.</param>
        /// <param name="idList1">The id of the first file object or folder to be compared.</param>
        /// <param name="idList2">The id of the second file object or folders to be compared.</param>
        /// <param name="throwOnError"><b>true</b> the method will throw if the file objects or folders could not be compared, otherwise <b>0</b>.</param> 
        public int CompareIds(Int64 lParam, IWithIdList idList1, IWithIdList idList2, Boolean throwOnError = true)
        {
            // Both pointers are valid only inside the nested callbacks, so the comparison runs in
            // the innermost one.
            return idList1.WithPointer(p1 => idList2.WithPointer(p2 => _folder.CompareIDs(lParam, p1, p2).ThrowOnError(throwOnError)));
        }

        /// <summary>
        /// Sets the display name of a file object or subfolder, changing the item identifier in the process.
        /// </summary>
        /// <param name="pidl">The PIDL relative to the parent folder, of the file object or subfolder whose name is being set.</param> 
        /// <param name="name">A pointer to the new display name. Depending on the underlying system and the content of the pszName string, this parameter may point to an ANSI, Unicode, or multibyte character set (MBCS) string.</param> 
        /// <param name="flags">The type of name. This member can be one of the following values.</param> 
        /// <param name="throwOnError"><b>true</b> the method will throw if the name could not be set, otherwise <b>null</b>.</param> 
        public ShellItemIdList SetNameOf(IntPtr pidl, String name, SHGDNF flags = SHGDNF.SHGDN_NORMAL, Boolean throwOnError = true)
        {
            return SetNameOf(IntPtr.Zero, pidl, name, flags, throwOnError);
        }

        /// <summary>
        /// Sets the display name of a file object or subfolder, changing the item identifier in the process.
        /// </summary>
        /// <param name="hwnd">A window used to display any message boxes that might be needed during the method processing.</param> 
        /// <param name="pidl">The PIDL relative to the parent folder, of the file object or subfolder whose name is being set.</param> 
        /// <param name="name">A pointer to the new display name. Depending on the underlying system and the content of the pszName string, this parameter may point to an ANSI, Unicode, or multibyte character set (MBCS) string.</param> 
        /// <param name="flags">The type of name. This member can be one of the following values.</param> 
        /// <param name="throwOnError"><b>true</b> the method will throw if the name could not be set, otherwise <b>null</b>.</param> 
        public ShellItemIdList SetNameOf(IntPtr hwnd, IntPtr pidl, String name, SHGDNF flags = SHGDNF.SHGDN_NORMAL, Boolean throwOnError = true)
        {
            IntPtr newPidl;
            _folder.SetNameOf(hwnd, pidl, name, flags, out newPidl).ThrowOnError(throwOnError);
            // The renamed item gets a new ID list allocated by the folder and owned by the result.
            return ShellItemIdList.FromPointer(newPidl, Int32.MaxValue, true);
        }

        /// <summary>
        /// Sets the display name of a file object or subfolder, changing the item identifier in the process.
        /// </summary>
        /// <param name="idList">The PIDL relative to the parent folder, of the file object or subfolder whose name is being set.</param> 
        /// <param name="name">A pointer to the new display name. Depending on the underlying system and the content of the pszName string, this parameter may point to an ANSI, Unicode, or multibyte character set (MBCS) string.</param> 
        /// <param name="flags">The type of name. This member can be one of the following values.</param> 
        /// <param name="throwOnError"><b>true</b> the method will throw if the name could not be set, otherwise <b>null</b>.</param> 
        public ShellItemIdList SetNameOf(IWithIdList idList, String name, SHGDNF flags = SHGDNF.SHGDN_NORMAL, Boolean throwOnError = true)
        {
            return SetNameOf(IntPtr.Zero, idList, name, flags, throwOnError);
        }

        /// <summary>
        /// Sets the display name of a file object or subfolder, changing the item identifier in the process.
        /// </summary>
        /// <param name="hwnd">A window used to display any message boxes that might be needed during the method processing.</param> 
        /// <param name="idList">The PIDL relative to the parent folder, of the file object or subfolder whose name is being set.</param> 
        /// <param name="name">A pointer to the new display name. Depending on the underlying system and the content of the pszName string, this parameter may point to an ANSI, Unicode, or multibyte character set (MBCS) string.</param> 
        /// <param name="flags">The type of name. This member can be one of the following values.</param> 
        /// <param name="throwOnError"><b>true</b> the method will throw if the name could not be set, otherwise <b>null</b>.</param> 
        public ShellItemIdList SetNameOf(IntPtr hwnd, IWithIdList idList, String name, SHGDNF flags = SHGDNF.SHGDN_NORMAL, Boolean throwOnError = true)
        {
            return idList.WithPointer(p =>
            {
                IntPtr newPidl;
                _folder.SetNameOf(hwnd, p, name, flags, out newPidl).ThrowOnError(throwOnError);
                return ShellItemIdList.FromPointer(newPidl, Int32.MaxValue, true);
            });
        }

        /// <summary>
        /// Executes the specified OLE command.
        /// </summary>
        /// <param name="idList">The Shell item folder.</param>
        /// <param name="commandGroup">A pointer to a command group identifier (GUID). If NULL, the IOleCommandTarget object uses its default command group.</param>
        /// <param name="commandId">The command identifier to execute. </param>
        /// <param name="input">
        /// Value containing input arguments for the command, which can be NULL.
        /// If a user interface is required for a choice listed in the nCmdid, use this value to set whether such user interface should appear.
        /// For example, to indicate whether a dialog box should be displayed. nCmdId
        /// </param>
        /// <param name="options">Specifies whether the object should display any user interface (UI) it requires to perform the command.</param>
        /// <param name="bindContext">An optional bindcontext.</param>
        /// <param name="throwOnError"><b>true</b> the method will throw if the command could not be executed, otherwise <b>null</b>.</param>
        /// <returns>An optional result or value.</returns>
        public object ExecCommand(IWithIdList idList, Guid commandGroup, Int32 commandId, Object input = null, OLECMDEXECOPT options = OLECMDEXECOPT.OLECMDEXECOPT_DODEFAULT, IBindCtx bindContext = null, Boolean throwOnError = true)
        {
            return idList.WithPointer(p =>
            {
                return ExecCommand(p, commandGroup, commandId, input, options, bindContext, throwOnError);
            });
        }

        /// <summary>
        /// Executes the specified OLE command.
        /// </summary>
        /// <param name="pidl">The PIDL of the Shell folder.</param>
        /// <param name="commandGroup">A pointer to a command group identifier (GUID). If NULL, the IOleCommandTarget object uses its default command group.</param>
        /// <param name="commandId">The command identifier to execute. </param>
        /// <param name="input">
        /// Value containing input arguments for the command, which can be NULL.
        /// If a user interface is required for a choice listed in the nCmdid, use this value to set whether such user interface should appear.
        /// For example, to indicate whether a dialog box should be displayed. nCmdId
        /// </param>
        /// <param name="options">Specifies whether the object should display any user interface (UI) it requires to perform the command.</param>
        /// <param name="bindContext">An optional bindcontext.</param>
        /// <param name="throwOnError"><b>true</b> the method will throw if the command could not be executed, otherwise <b>null</b>.</param>
        /// <returns>An optional result or value.</returns>
        public object ExecCommand(IntPtr pidl, Guid commandGroup, Int32 commandId, Object input = null, OLECMDEXECOPT options = OLECMDEXECOPT.OLECMDEXECOPT_DODEFAULT, IBindCtx bindContext = null, Boolean throwOnError = true)
        {
            IOleCommandTarget oct;
            // Without input the command is run through the pointer form of IOleCommandTarget,
            // passing IntPtr.Zero as the input argument.
            if (input == null)
            {
                var octPtr = this.BindToObject<IOleCommandTargetPtr>(pidl, bindContext, throwOnError);
                // Null here only happens when throwOnError is false and binding failed.
                if (octPtr == null) return null;
                // Starts as a non-null object so a value can be written back through ref.
                object pvarargOut = new object();
                HRESULT hr = octPtr.Exec(commandGroup, commandId, options, IntPtr.Zero, ref pvarargOut);
                hr.ThrowOnError(throwOnError);
                if (hr.IsError) return null;
                return Item.ExecRet(pvarargOut);
            }
            else
            {
                oct = this.BindToObject<IOleCommandTarget>(pidl, bindContext, throwOnError);
                return Item.ExecCommand(oct, commandGroup, commandId, input, options, throwOnError);
            }
        }

        /// <summary>
        /// Creates a new CoreShellFolder from a given GUID.
        /// </summary>
        /// <param name="clsid">The folder GUID.</param>
        /// <param name="context">The context in which the object is to run. For Shell extensions, use CLSCTX_INPROC only.</param>
        /// <param name="throwOnError"><b>true</b> the method will throw an execption if the creation failed, otherwise <b>null</b>.</param>
        /// <returns>The newly created project item, or <b>null</b> in case of errors.</returns>
        public static CoreShellFolder FromClsid(Guid clsid, CLSCTX context = CLSCTX.CLSCTX_ALL, Boolean throwOnError = true)
        {
            // Asks only for IShellFolder, returning null on failure when throwOnError is false.
            object obj = ShellUtilities.CreateInstance(clsid, typeof(IShellFolder).GUID, context, throwOnError);
            if (obj == null) return null;
            IShellFolder folder;
            if (throwOnError) folder = (IShellFolder)obj;
            else folder = obj as IShellFolder;
            if (folder == null) return null;
            return new CoreShellFolder(folder);
        }

        private ShellItemIdList GetIdList()
        {
            // The ID list is available only when the folder implements IPersistFolder2 and has
            // been initialized; otherwise null.
            IPersistFolder2 pf2 = _folder as IPersistFolder2;
            if (pf2 == null) return null;
            IntPtr ptr;
            if (pf2.GetCurFolder(out ptr).IsError || ptr == IntPtr.Zero) return null;
            // GetCurFolder gives a copy the caller must free, so ownership passes to the returned
            // ID list.
            return ShellItemIdList.FromPointer(ptr, Int32.MaxValue, true);
        }
    }
}
