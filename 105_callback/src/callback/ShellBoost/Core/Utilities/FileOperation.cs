/*
 * Wraps the Windows shell IFileOperation COM object so managed code can queue copy, move, rename,
 * delete, new-item and property-change operations and then run them as one batch. Each queueing
 * method turns paths or ItemIdLists into shell items, or into one shell item array for the plural
 * forms. It passes them to the COM object and returns the HRESULT, or throws a Win32Exception when
 * throwOnError is set. Nothing runs until PerformOperations, which the caller invokes directly or
 * Dispose invokes when PerformOperationsOnDispose is set. With events enabled, the instance
 * registers itself as the progress sink and forwards each shell callback to one of the .NET
 * events. The COM object and the sink cookie are set once in the constructor and torn down in
 * Dispose.
 */
using System.Linq;

namespace callback.ShellBoost.Core.Utilities
{
    public sealed partial class FileOperation : FileOperation.IFileOperationProgressSink, System.IDisposable
    {
        /// <summary>
        /// These events are raised only from the IFileOperationProgressSink implementations further
        /// down. The shell reaches those only through the constructor's Advise call, because every
        /// per-item sink argument passed below is null. With eventsEnabled false, subscribing
        /// therefore never produces a callback.
        /// </summary>
        public event System.EventHandler PauseTimer;
        public event System.EventHandler ResetTimer;
        public event System.EventHandler ResumeTimer;
        public event System.EventHandler StartOperations;
        /// <summary>
        /// Carries the total work and the work done so far exactly as the shell reports them. For
        /// example, 10 and 4 mean four of ten reported units are complete.
        /// </summary>
        public event System.EventHandler<FileUpdateProgressEventArgs> UpdateProgress;
        public event System.EventHandler<FileFinishOperationsEventArgs> FinishOperations;
        /// <summary>
        /// Pre events fire before the shell performs one queued item. The sink method reads the
        /// args' HResult after all handlers have run and returns that value to the shell for that
        /// item.
        /// </summary>
        public event System.EventHandler<PreFileTransferEventArgs> PreRenameItem;
        public event System.EventHandler<PreFileTransferEventArgs> PreMoveItem;
        public event System.EventHandler<PreFileTransferEventArgs> PreDeleteItem;
        public event System.EventHandler<PreFileTransferEventArgs> PreCopyItem;
        public event System.EventHandler<PreFileTransferEventArgs> PreNewItem;
        /// <summary>
        /// Post events carry the per-item HRESULT the shell reports and, where the shell supplies
        /// one, the newly created item. As with Pre events, the args' HResult after the handlers is
        /// what goes back to the shell.
        /// </summary>
        public event System.EventHandler<PostFileTransferEventArgs> PostCopyItem;
        public event System.EventHandler<PostFileTransferEventArgs> PostDeleteItem;
        public event System.EventHandler<PostFileTransferEventArgs> PostMoveItem;
        public event System.EventHandler<PostFileTransferEventArgs> PostNewItem;
        public event System.EventHandler<PostFileTransferEventArgs> PostRenameItem;
        /// <summary>
        /// Builds the COM object, then optionally advises it of this instance as progress sink,
        /// then optionally gives it a site. Both options are fixed for the instance's lifetime.
        /// </summary>
        public FileOperation(bool eventsEnabled = false, bool performOperationsOnDispose = false, object site = null)
        {
            this.EventsEnabled = eventsEnabled;
            this.PerformOperationsOnDispose = performOperationsOnDispose;
            // The as cast queries the new COM object for the privately declared IFileOperation.
            // This instance owns the resulting reference until Dispose releases it.
            this._fo = new FileOperationsClass() as IFileOperation;
            if (eventsEnabled)
            {
                try
                {
                    // Advise is declared without PreserveSig, so a failing HRESULT arrives as an
                    // exception, not a return value. The cookie it writes is the only handle for
                    // Unadvise later. Because _cookie is readonly it can only be set here, and it
                    // keeps its default 0 when events are disabled.
                    this._fo.Advise(this, out this._cookie);
                }
                catch (System.InvalidCastException ce)
                {
                    // Only InvalidCastException is translated; the original exception becomes the
                    // inner exception, and any other exception from Advise propagates unchanged.
                    throw new ShellBoostException("SHB0023: Thread must be STA to be able to execute this code.", ce);
                }
            }
            // A null site skips the step entirely.
            if (site != null)
            {
                // If the COM object does not expose IObjectWithSite, the site is ignored without
                // any error.
                var ows = this._fo as ShellN.IObjectWithSite;
                if (ows != null)
                {
                    // Passing true means a failing SetSite result should raise rather than being
                    // returned, since a constructor cannot return an HRESULT.
                    ows.SetSite(site).ThrowOnError(true);
                }
            }
        }

        /// <summary>
        /// Exposes the same runtime-callable wrapper held in _fo. After Dispose calls
        /// ReleaseComObject on it, calls through this reference fail, so callers must not keep it
        /// past the wrapper's lifetime.
        /// </summary>
        public object NativeObject { get { return this._fo; } }
        /// <summary>
        /// Set once from the constructor argument. It records whether Advise was attempted, which
        /// is also why _cookie can be nonzero.
        /// </summary>
        public bool EventsEnabled { get; }
        /// <summary>
        /// Read only by Dispose to decide whether queued work is executed before teardown.
        /// </summary>
        public bool PerformOperationsOnDispose { get; }

        // IFileOperation
        public int SetProperties(System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<WindowsPropertySystem.PropertyKey, object>> properties, bool throwOnError = true)
        {
            // A null sequence means nothing to set. It returns success without creating a change
            // array or calling _fo, so any list set by an earlier call is left as is.
            if (properties == null) return 0;
            IPropertyChangeArray pchanges;
            // Starts from an empty change array: all three input arrays are null and the count is
            // 0, so changes are added one by one below. When throwOnError is false, each failing
            // step returns its HRESULT at once and _fo is never given the partial list.
            int hr = CheckHr(PSCreatePropertyChangeArray(null, null, null, 0, typeof(IPropertyChangeArray).GUID, out pchanges), throwOnError);
            if (hr != 0) return hr;
            // add properties to PropertyChangeArray list
            foreach (var kvp in properties)
            {
                // The key is copied to a local because PSCreateSimplePropertyChange takes it by
                // ref, and a property of the pair cannot be passed by ref.
                var pkey = kvp.Key;
                IPropertyChange ppropChange;
                // The PropVariant is needed only for the creation call. The using block disposes
                // it before the change is appended.
                using (var propVar = new WindowsPropertySystem.PropVariant(kvp.Value))
                {
                    // Every entry is built with PKA_SET, so each change sets the property value
                    // rather than appending to it or deleting it.
                    hr = CheckHr(PSCreateSimplePropertyChange(PKA_FLAGS.PKA_SET, ref pkey, propVar, typeof(IPropertyChange).GUID, out ppropChange), throwOnError);
                    if (hr != 0) return hr;
                }
                // Append adds each change in enumeration order. A key that occurs twice in the
                // input therefore becomes two separate entries.
                hr = CheckHr(pchanges.Append(ppropChange), throwOnError);
                if (hr != 0) return hr;
            }
            // Only this call hands the finished list to the COM object. ApplyPropertiesToItem and
            // ApplyPropertiesToItems need to be called after it to use these changes, and
            // everything is executed later by PerformOperations.
            return CheckHr(_fo.SetProperties(pchanges), throwOnError);
        }

        /// <summary>
        /// Path overload: converts each path to an ItemIdList, builds one shell item array from
        /// them, and queues the property application for the whole array.
        /// </summary>
        public int ApplyPropertiesToItems(System.Collections.Generic.IEnumerable<string> paths, bool throwOnError = true)
        {
            // A null sequence is treated as empty and returns success without queuing anything.
            if (paths == null) return 0;
            var idls = new System.Collections.Generic.List<ShellItemIdList>();
            foreach (var path in paths)
            {
                // GetIdList receives the same throwOnError flag. A path that yields null is
                // skipped rather than failing the call. For example, with ["a", "b", "c"] where
                // "b" yields null, the array holds two items.
                var idl = ShellUtilities.GetIdList(path, null, throwOnError);
                if (idl != null)
                {
                    idls.Add(idl);
                }
            }
            // If every path was skipped, this returns 0 with nothing queued, so a 0 result does
            // not prove that work was added.
            if (idls.Count == 0) return 0;
            // CopyToPointer produces native copies that must be released with FreeCoTaskMem.
            // ToArray enumerates once, so the count passed below always matches the array length.
            var ppidls = idls.Select(i => i.CopyToPointer()).ToArray();
            ShellN.IShellItemArray psiArray = null;
            try
            {
                // A nonzero HRESULT returns early, and the finally block still frees every
                // pointer.
                var hr = ShellUtilities.SHCreateShellItemArrayFromIDLists(ppidls.Length, ppidls, out psiArray).ThrowOnError(throwOnError);
                if (hr != 0) return hr;
            }
            finally
            {
                // Runs on success, early return and exception alike. The native pointers are
                // needed only while the array is created and never outlive this method.
                foreach (var ppidl in ppidls)
                {
                    System.Runtime.InteropServices.Marshal.FreeCoTaskMem(ppidl);
                }
            }
            // The array is passed as an IUnknown. Its HRESULT goes through CheckHr, so nonzero
            // either throws or is returned.
            return CheckHr(_fo.ApplyPropertiesToItems(psiArray), throwOnError);
        }

        /// <summary>
        /// ItemIdList overload with the same shape as the path version, minus conversion and the
        /// empty check. An empty sequence still reaches SHCreateShellItemArrayFromIDLists with a
        /// count of 0.
        /// </summary>
        public int ApplyPropertiesToItems(System.Collections.Generic.IEnumerable<ShellItemIdList> idls, bool throwOnError = true)
        {
            if (idls == null) return 0;
            // Each element's CopyToPointer result is freed in the finally block below, whatever
            // the outcome.
            var ppidls = idls.Select(i => i.CopyToPointer()).ToArray();
            ShellN.IShellItemArray psiArray = null;
            try
            {
                var hr = ShellUtilities.SHCreateShellItemArrayFromIDLists(ppidls.Length, ppidls, out psiArray).ThrowOnError(throwOnError);
                if (hr != 0) return hr;
            }
            finally
            {
                foreach (var ppidl in ppidls)
                {
                    System.Runtime.InteropServices.Marshal.FreeCoTaskMem(ppidl);
                }
            }
            // Same HRESULT handling as the path overload.
            return CheckHr(_fo.ApplyPropertiesToItems(psiArray), throwOnError);
        }

        /// <summary>
        /// Single-item variant. Unlike the plural forms, a null argument throws here instead of
        /// returning 0.
        /// </summary>
        public int ApplyPropertiesToItem(string path, bool throwOnError = true)
        {
            if(path == null) throw new System.ArgumentNullException(nameof(path));
            ShellUtilities.IShellItem psi;
            // SHCreateItemFromParsingName resolves the path directly to a shell item. No native
            // ItemIdList is allocated, so nothing needs freeing.
            var hr = ShellUtilities.SHCreateItemFromParsingName(path, null, typeof(ShellUtilities.IShellItem).GUID, out psi).ThrowOnError(throwOnError);
            if (hr != 0) return hr;
            return CheckHr(_fo.ApplyPropertiesToItem(psi), throwOnError);
        }

        public int ApplyPropertiesToItem(ShellItemIdList idList, bool throwOnError = true)
        {
            // A null list throws before any shell call is made.
            if (idList == null) throw new System.ArgumentNullException(nameof(idList));
            ShellUtilities.IShellItem psi;
            // The list's Data is handed to the shell as is, with no intermediate pointer copy,
            // unlike the plural overloads.
            var hr = ShellUtilities.SHCreateItemFromIDList(idList.Data, typeof(ShellUtilities.IShellItem).GUID, out psi).ThrowOnError(throwOnError);
            if (hr != 0) return hr;
            return CheckHr(_fo.ApplyPropertiesToItem(psi), throwOnError);
        }

        /// <summary>
        /// Queues creation of an item called name inside folderPath. Both are required;
        /// templateName may stay null and is forwarded unchanged.
        /// </summary>
        public int NewItem(string folderPath, System.IO.FileAttributes attributes, string name, string templateName = null, bool throwOnError = true)
        {
            if (folderPath == null) throw new System.ArgumentNullException(nameof(folderPath));
            if (name == null) throw new System.ArgumentNullException(nameof(name));
            ShellUtilities.IShellItem psiFolder;
            // The folder is resolved first; if that fails, nothing is queued.
            var hr = ShellUtilities.SHCreateItemFromParsingName(folderPath, null, typeof(ShellUtilities.IShellItem).GUID, out psiFolder).ThrowOnError(throwOnError);
            if (hr != 0) return hr;
            // The per-item sink argument is null, so progress for this item is reported only
            // through the sink registered in the constructor.
            return CheckHr(_fo.NewItem(psiFolder, attributes, name, templateName, null), throwOnError);
        }

        /// <summary>
        /// Same as the path version, but the destination folder comes from an ItemIdList.
        /// </summary>
        public int NewItem(ShellItemIdList folderIdl, System.IO.FileAttributes attributes, string name, string templateName = null, bool throwOnError = true)
        {
            if (folderIdl == null) throw new System.ArgumentNullException(nameof(folderIdl));
            if (name == null) throw new System.ArgumentNullException(nameof(name));
            ShellUtilities.IShellItem psiFolder;
            var hr = ShellUtilities.SHCreateItemFromIDList(folderIdl.Data, typeof(ShellUtilities.IShellItem).GUID, out psiFolder).ThrowOnError(throwOnError);
            if (hr != 0) return hr;
            return CheckHr(_fo.NewItem(psiFolder, attributes, name, templateName, null), throwOnError);
        }

        /// <summary>
        /// Resolves the destination folder first, then builds one array from the source paths and
        /// queues a single multi-item move.
        /// </summary>
        public int MoveItems(System.Collections.Generic.IEnumerable<string> paths, string folderPath, bool throwOnError = true)
        {
            if (paths == null) return 0;
            // A null source list returns 0 before this check, so a null folder goes unnoticed when
            // paths is null.
            if (folderPath == null) throw new System.ArgumentNullException(nameof(folderPath));
            ShellUtilities.IShellItem psiFolder;
            // If the destination cannot be resolved, the source paths are never converted.
            var hr = ShellUtilities.SHCreateItemFromParsingName(folderPath, null, typeof(ShellUtilities.IShellItem).GUID, out psiFolder).ThrowOnError(throwOnError);
            if (hr != 0) return hr;
            var idls = new System.Collections.Generic.List<ShellItemIdList>();
            foreach (var path in paths)
            {
                // Sources that yield null are skipped, as in ApplyPropertiesToItems; the remaining
                // items are moved to the same folder.
                var idl = ShellUtilities.GetIdList(path, null, throwOnError);
                if (idl != null)
                {
                    idls.Add(idl);
                }
            }
            // Returns success with nothing queued when no source path resolved.
            if (idls.Count == 0) return 0;
            var ppidls = idls.Select(i => i.CopyToPointer()).ToArray();
            ShellN.IShellItemArray psiArray = null;
            try
            {
                hr = ShellUtilities.SHCreateShellItemArrayFromIDLists(ppidls.Length, ppidls, out psiArray).ThrowOnError(throwOnError);
                if (hr != 0) return hr;
            }
            finally
            {
                // The source pointers are freed whether or not the array was built. The folder
                // item needs no freeing because it is a managed wrapper.
                foreach (var ppidl in ppidls)
                {
                    System.Runtime.InteropServices.Marshal.FreeCoTaskMem(ppidl);
                }
            }
            // All items keep their names. Renaming on move is available only through the
            // single-item overloads.
            return CheckHr(_fo.MoveItems(psiArray, psiFolder), throwOnError);
        }

        /// <summary>
        /// ItemIdList form of MoveItems. No empty check applies: any non-null sequence, even an
        /// empty one, reaches the array creation.
        /// </summary>
        public int MoveItems(System.Collections.Generic.IEnumerable<ShellItemIdList> idls, ShellItemIdList folderIdl, bool throwOnError = true)
        {
            if (idls == null) return 0;
            if (folderIdl == null) throw new System.ArgumentNullException(nameof(folderIdl));
            ShellUtilities.IShellItem psiFolder;
            // The destination is resolved before the source pointers are allocated, so a failure
            // here allocates nothing.
            var hr = ShellUtilities.SHCreateItemFromIDList(folderIdl.Data, typeof(ShellUtilities.IShellItem).GUID, out psiFolder).ThrowOnError(throwOnError);
            if (hr != 0) return hr;
            var ppidls = idls.Select(i => i.CopyToPointer()).ToArray();
            ShellN.IShellItemArray psiArray = null;
            try
            {
                hr = ShellUtilities.SHCreateShellItemArrayFromIDLists(ppidls.Length, ppidls, out psiArray).ThrowOnError(throwOnError);
                if (hr != 0) return hr;
            }
            finally
            {
                foreach (var ppidl in ppidls)
                {
                    System.Runtime.InteropServices.Marshal.FreeCoTaskMem(ppidl);
                }
            }
            return CheckHr(_fo.MoveItems(psiArray, psiFolder), throwOnError);
        }

        /// <summary>
        /// Splits newPath into folder and file name and delegates. For example, "C:\dest\b.txt"
        /// gives folder "C:\dest" and name "b.txt".
        /// </summary>
        public int MoveItem(string path, string newPath, bool throwOnError = true)
        {
            if (path == null) throw new System.ArgumentNullException(nameof(path));
            if (newPath == null) throw new System.ArgumentNullException(nameof(newPath));
            // For a root such as "C:\", GetDirectoryName returns null, and the next overload then
            // throws ArgumentNullException for folderPath.
            var folderPath = System.IO.Path.GetDirectoryName(newPath);
            var name = System.IO.Path.GetFileName(newPath);
            return MoveItem(path, folderPath, name, throwOnError);
        }

        /// <summary>
        /// Source and destination folder are resolved separately, in that order, and the first
        /// failure stops the call. name is not checked and is passed to the shell as given.
        /// </summary>
        public int MoveItem(string path, string folderPath, string name, bool throwOnError = true)
        {
            if (path == null) throw new System.ArgumentNullException(nameof(path));
            if (folderPath == null) throw new System.ArgumentNullException(nameof(folderPath));
            ShellUtilities.IShellItem psi;
            var hr = ShellUtilities.SHCreateItemFromParsingName(path, null, typeof(ShellUtilities.IShellItem).GUID, out psi).ThrowOnError(throwOnError);
            if (hr != 0) return hr;
            ShellUtilities.IShellItem psiFolder;
            hr = ShellUtilities.SHCreateItemFromParsingName(folderPath, null, typeof(ShellUtilities.IShellItem).GUID, out psiFolder).ThrowOnError(throwOnError);
            if (hr != 0) return hr;
            return CheckHr(_fo.MoveItem(psi, psiFolder, name, null), throwOnError);
        }

        /// <summary>
        /// ItemIdList form of the single-item move, with the same order of resolution and the same
        /// unchecked name.
        /// </summary>
        public int MoveItem(ShellItemIdList idList, ShellItemIdList folderIdList, string name, bool throwOnError = true)
        {
            if (idList == null) throw new System.ArgumentNullException(nameof(idList));
            if (folderIdList == null) throw new System.ArgumentNullException(nameof(folderIdList));
            ShellUtilities.IShellItem psi;
            var hr = ShellUtilities.SHCreateItemFromIDList(idList.Data, typeof(ShellUtilities.IShellItem).GUID, out psi).ThrowOnError(throwOnError);
            if (hr != 0) return hr;
            ShellUtilities.IShellItem psiFolder;
            hr = ShellUtilities.SHCreateItemFromIDList(folderIdList.Data, typeof(ShellUtilities.IShellItem).GUID, out psiFolder).ThrowOnError(throwOnError);
            if (hr != 0) return hr;
            return CheckHr(_fo.MoveItem(psi, psiFolder, name, null), throwOnError);
        }

        /// <summary>
        /// Copy counterpart of MoveItems(paths, folderPath), with the same folder-first resolution,
        /// skipping of unresolved paths and pointer cleanup.
        /// </summary>
        public int CopyItems(System.Collections.Generic.IEnumerable<string> paths, string folderPath, bool throwOnError = true)
        {
            if (paths == null) return 0;
            if (folderPath == null) throw new System.ArgumentNullException(nameof(folderPath));
            ShellUtilities.IShellItem psiFolder;
            var hr = ShellUtilities.SHCreateItemFromParsingName(folderPath, null, typeof(ShellUtilities.IShellItem).GUID, out psiFolder).ThrowOnError(throwOnError);
            // A failure to resolve the destination returns before any source path is converted.
            if (hr != 0) return hr;
            var idls = new System.Collections.Generic.List<ShellItemIdList>();
            foreach (var path in paths)
            {
                var idl = ShellUtilities.GetIdList(path, null, throwOnError);
                if (idl != null)
                {
                    idls.Add(idl);
                }
            }
            // Returns success with nothing queued if no source resolved.
            if (idls.Count == 0) return 0;
            var ppidls = idls.Select(i => i.CopyToPointer()).ToArray();
            ShellN.IShellItemArray psiArray = null;
            try
            {
                hr = ShellUtilities.SHCreateShellItemArrayFromIDLists(ppidls.Length, ppidls, out psiArray).ThrowOnError(throwOnError);
                if (hr != 0) return hr;
            }
            finally
            {
                foreach (var ppidl in ppidls)
                {
                    System.Runtime.InteropServices.Marshal.FreeCoTaskMem(ppidl);
                }
            }
            // Copied items keep their names; a new name is only possible through CopyItem.
            return CheckHr(_fo.CopyItems(psiArray, psiFolder), throwOnError);
        }

        /// <summary>
        /// ItemIdList copy variant; like the other list overloads, it has no empty-sequence
        /// shortcut.
        /// </summary>
        public int CopyItems(System.Collections.Generic.IEnumerable<ShellItemIdList> idls, ShellItemIdList folderIdl, bool throwOnError = true)
        {
            if (idls == null) return 0;
            if (folderIdl == null) throw new System.ArgumentNullException(nameof(folderIdl));
            ShellUtilities.IShellItem psiFolder;
            var hr = ShellUtilities.SHCreateItemFromIDList(folderIdl.Data, typeof(ShellUtilities.IShellItem).GUID, out psiFolder).ThrowOnError(throwOnError);
            if (hr != 0) return hr;
            var ppidls = idls.Select(i => i.CopyToPointer()).ToArray();
            ShellN.IShellItemArray psiArray = null;
            try
            {
                hr = ShellUtilities.SHCreateShellItemArrayFromIDLists(ppidls.Length, ppidls, out psiArray).ThrowOnError(throwOnError);
                if (hr != 0) return hr;
            }
            finally
            {
                foreach (var ppidl in ppidls)
                {
                    System.Runtime.InteropServices.Marshal.FreeCoTaskMem(ppidl);
                }
            }
            return CheckHr(_fo.CopyItems(psiArray, psiFolder), throwOnError);
        }

        /// <summary>
        /// name defaults to null and is forwarded unchanged to the shell's copy name parameter.
        /// </summary>
        public int CopyItem(string path, string folderPath, string name = null, bool throwOnError = true)
        {
            if (path == null) throw new System.ArgumentNullException(nameof(path));
            if (folderPath == null) throw new System.ArgumentNullException(nameof(folderPath));
            ShellUtilities.IShellItem psi;
            // The source is resolved before the folder, so an unresolvable source is reported even
            // if the folder is also invalid.
            var hr = ShellUtilities.SHCreateItemFromParsingName(path, null, typeof(ShellUtilities.IShellItem).GUID, out psi).ThrowOnError(throwOnError);
            if (hr != 0) return hr;
            ShellUtilities.IShellItem psiFolder;
            hr = ShellUtilities.SHCreateItemFromParsingName(folderPath, null, typeof(ShellUtilities.IShellItem).GUID, out psiFolder).ThrowOnError(throwOnError);
            if (hr != 0) return hr;
            return CheckHr(_fo.CopyItem(psi, psiFolder, name, null), throwOnError);
        }

        /// <summary>
        /// ItemIdList form of CopyItem, with the same resolution order.
        /// </summary>
        public int CopyItem(ShellItemIdList idList, ShellItemIdList folderIdList, string name = null, bool throwOnError = true)
        {
            if (idList == null) throw new System.ArgumentNullException(nameof(idList));
            if (folderIdList == null) throw new System.ArgumentNullException(nameof(folderIdList));
            ShellUtilities.IShellItem psi;
            var hr = ShellUtilities.SHCreateItemFromIDList(idList.Data, typeof(ShellUtilities.IShellItem).GUID, out psi).ThrowOnError(throwOnError);
            if (hr != 0) return hr;
            ShellUtilities.IShellItem psiFolder;
            hr = ShellUtilities.SHCreateItemFromIDList(folderIdList.Data, typeof(ShellUtilities.IShellItem).GUID, out psiFolder).ThrowOnError(throwOnError);
            if (hr != 0) return hr;
            return CheckHr(_fo.CopyItem(psi, psiFolder, name, null), throwOnError);
        }

        /// <summary>
        /// Queues a rename of every resolved item to the same newName.
        /// </summary>
        public int RenameItems(System.Collections.Generic.IEnumerable<string> paths, string newName, bool throwOnError = true)
        {
            if (paths == null) return 0;
            // newName must be non-null here, so these wrappers never pass null to the COM rename
            // methods.
            if (newName == null) throw new System.ArgumentNullException(nameof(newName));
            var idls = new System.Collections.Generic.List<ShellItemIdList>();
            foreach (var path in paths)
            {
                var idl = ShellUtilities.GetIdList(path, null, throwOnError);
                if (idl != null)
                {
                    idls.Add(idl);
                }
            }
            // Returns success with nothing queued when no path resolved.
            if (idls.Count == 0) return 0;
            var ppidls = idls.Select(i => i.CopyToPointer()).ToArray();
            ShellN.IShellItemArray psiArray = null;
            try
            {
                var hr = ShellUtilities.SHCreateShellItemArrayFromIDLists(ppidls.Length, ppidls, out psiArray).ThrowOnError(throwOnError);
                if (hr != 0) return hr;
            }
            finally
            {
                foreach (var ppidl in ppidls)
                {
                    System.Runtime.InteropServices.Marshal.FreeCoTaskMem(ppidl);
                }
            }
            // The single newName string is marshalled once and applies to the whole array.
            return CheckHr(_fo.RenameItems(psiArray, newName), throwOnError);
        }

        /// <summary>
        /// ItemIdList rename variant with the same non-null newName rule and no empty-sequence
        /// shortcut.
        /// </summary>
        public int RenameItems(System.Collections.Generic.IEnumerable<ShellItemIdList> idls, string newName, bool throwOnError = true)
        {
            if (idls == null) return 0;
            if (newName == null) throw new System.ArgumentNullException(nameof(newName));
            var ppidls = idls.Select(i => i.CopyToPointer()).ToArray();
            ShellN.IShellItemArray psiArray = null;
            try
            {
                var hr = ShellUtilities.SHCreateShellItemArrayFromIDLists(ppidls.Length, ppidls, out psiArray).ThrowOnError(throwOnError);
                if (hr != 0) return hr;
            }
            finally
            {
                foreach (var ppidl in ppidls)
                {
                    System.Runtime.InteropServices.Marshal.FreeCoTaskMem(ppidl);
                }
            }
            return CheckHr(_fo.RenameItems(psiArray, newName), throwOnError);
        }

        /// <summary>
        /// Queues one rename. The shell item comes from the parsing name, and the per-item sink is
        /// null.
        /// </summary>
        public int RenameItem(string path, string newName, bool throwOnError = true)
        {
            if (path == null) throw new System.ArgumentNullException(nameof(path));
            if (newName == null) throw new System.ArgumentNullException(nameof(newName));
            ShellUtilities.IShellItem psi;
            var hr = ShellUtilities.SHCreateItemFromParsingName(path, null, typeof(ShellUtilities.IShellItem).GUID, out psi).ThrowOnError(throwOnError);
            if (hr != 0) return hr;
            return CheckHr(_fo.RenameItem(psi, newName, null), throwOnError);
        }

        /// <summary>
        /// ItemIdList form of the single rename.
        /// </summary>
        public int RenameItem(ShellItemIdList idList, string newName, bool throwOnError = true)
        {
            if (idList == null) throw new System.ArgumentNullException(nameof(idList));
            if (newName == null) throw new System.ArgumentNullException(nameof(newName));
            ShellUtilities.IShellItem psi;
            var hr = ShellUtilities.SHCreateItemFromIDList(idList.Data, typeof(ShellUtilities.IShellItem).GUID, out psi).ThrowOnError(throwOnError);
            if (hr != 0) return hr;
            return CheckHr(_fo.RenameItem(psi, newName, null), throwOnError);
        }

        /// <summary>
        /// Queues deletion of every path that resolves. Unresolvable paths are skipped, and if none
        /// resolve it returns 0 with nothing queued.
        /// </summary>
        public int DeleteItems(System.Collections.Generic.IEnumerable<string> paths, bool throwOnError = true)
        {
            if (paths == null) return 0;
            var idls = new System.Collections.Generic.List<ShellItemIdList>();
            foreach (var path in paths)
            {
                var idl = ShellUtilities.GetIdList(path, null, throwOnError);
                if (idl != null)
                {
                    idls.Add(idl);
                }
            }
            if (idls.Count == 0) return 0;
            var ppidls = idls.Select(i => i.CopyToPointer()).ToArray();
            ShellN.IShellItemArray psiArray = null;
            try
            {
                var hr = ShellUtilities.SHCreateShellItemArrayFromIDLists(ppidls.Length, ppidls, out psiArray).ThrowOnError(throwOnError);
                if (hr != 0) return hr;
            }
            finally
            {
                foreach (var ppidl in ppidls)
                {
                    System.Runtime.InteropServices.Marshal.FreeCoTaskMem(ppidl);
                }
            }
            // Deletion happens only when PerformOperations runs; until then the items are
            // untouched.
            return CheckHr(_fo.DeleteItems(psiArray), throwOnError);
        }

        /// <summary>
        /// ItemIdList deletion with no empty-sequence shortcut; pointers are freed in the finally
        /// block below.
        /// </summary>
        public int DeleteItems(System.Collections.Generic.IEnumerable<ShellItemIdList> idls, bool throwOnError = true)
        {
            if (idls == null) return 0;
            var ppidls = idls.Select(i => i.CopyToPointer()).ToArray();
            ShellN.IShellItemArray psiArray = null;
            try
            {
                var hr = ShellUtilities.SHCreateShellItemArrayFromIDLists(ppidls.Length, ppidls, out psiArray).ThrowOnError(throwOnError);
                if (hr != 0) return hr;
            }
            finally
            {
                foreach (var ppidl in ppidls)
                {
                    System.Runtime.InteropServices.Marshal.FreeCoTaskMem(ppidl);
                }
            }
            return CheckHr(_fo.DeleteItems(psiArray), throwOnError);
        }

        /// <summary>
        /// Null path throws, unlike DeleteItems, which returns 0 for a null sequence.
        /// </summary>
        public int DeleteItem(string path, bool throwOnError = true)
        {
            if (path == null) throw new System.ArgumentNullException(nameof(path));
            ShellUtilities.IShellItem psi;
            var hr = ShellUtilities.SHCreateItemFromParsingName(path, null, typeof(ShellUtilities.IShellItem).GUID, out psi).ThrowOnError(throwOnError);
            if (hr != 0) return hr;
            return CheckHr(_fo.DeleteItem(psi, null), throwOnError);
        }

        /// <summary>
        /// ItemIdList form of the single delete, passing a null per-item sink.
        /// </summary>
        public int DeleteItem(ShellItemIdList idList, bool throwOnError = true)
        {
            if (idList == null) throw new System.ArgumentNullException(nameof(idList));
            ShellUtilities.IShellItem psi;
            var hr = ShellUtilities.SHCreateItemFromIDList(idList.Data, typeof(ShellUtilities.IShellItem).GUID, out psi).ThrowOnError(throwOnError);
            if (hr != 0) return hr;
            return CheckHr(_fo.DeleteItem(psi, null), throwOnError);
        }

        /// <summary>
        /// Queries the COM object on every read, with no caching.
        /// </summary>
        public bool HasAnyOperationsAborted
        {
            get
            {
                bool fAnyOperationsAborted;
                // The HRESULT from this call is not examined. The property returns whatever the
                // out parameter holds afterwards.
                _fo.GetAnyOperationsAborted(out fAnyOperationsAborted);
                return fAnyOperationsAborted;
            }
        }

        /// <summary>
        /// Dialogs raised during PerformOperations use this window as parent, so call it before
        /// PerformOperations.
        /// </summary>
        public int SetOwnerWindow(System.IntPtr windowHandle, bool throwOnError = true)
            => CheckHr(_fo.SetOwnerWindow(windowHandle), throwOnError);

        /// <summary>
        /// Call before queueing the operations the flags should govern, since flags are read by the
        /// COM object as operations are scheduled.
        /// </summary>
        public int SetOperationFlags(WindowsShell.FOF flags, bool throwOnError = true)
            => CheckHr(_fo.SetOperationFlags(flags), throwOnError);

        /// <summary>
        /// Runs everything queued so far. When events are enabled, the sink callbacks and therefore
        /// the .NET events fire during this call.
        /// </summary>
        public int PerformOperations(bool throwOnError = true)
            => CheckHr(_fo.PerformOperations(), throwOnError);

        /// <summary>
        /// Any nonzero value counts as failure, including positive success codes. For example, hr =
        /// 1 throws when throwOnError is true, and is otherwise returned so callers stop at their
        /// hr != 0 checks.
        /// </summary>
        private static int CheckHr(int hr, bool throwOnError)
        {
            if (hr != 0)
            {
                if (throwOnError)
                    throw new System.ComponentModel.Win32Exception(hr);
            }
            return hr;
        }

        // IFileOperationProgressSink
        int IFileOperationProgressSink.PostCopyItem(WindowsShell.TRANSFER_SOURCE_FLAGS dwFlags, ShellUtilities.IShellItem psiItem, ShellUtilities.IShellItem psiDestinationFolder, string pszNewName, int hrCopy, ShellUtilities.IShellItem psiNewlyCreated)
        {
            // The args constructor takes the new name before the destination folder, which is the
            // reverse of the callback's parameter order.
            var args = new PostFileTransferEventArgs(dwFlags, psiItem, pszNewName, psiDestinationFolder, hrCopy, psiNewlyCreated);
            this.PostCopyItem?.Invoke(this, args);
            return args.HResult;
        }

        int IFileOperationProgressSink.PostDeleteItem(WindowsShell.TRANSFER_SOURCE_FLAGS dwFlags, ShellUtilities.IShellItem psiItem, int hrDelete, ShellUtilities.IShellItem psiNewlyCreated)
        {
            // Deletion has no name or destination, so the shorter constructor is used. The shell's
            // newly created item is still passed on.
            var args = new PostFileTransferEventArgs(dwFlags, psiItem, hrDelete, psiNewlyCreated);
            this.PostDeleteItem?.Invoke(this, args);
            return args.HResult;
        }

        int IFileOperationProgressSink.PostMoveItem(WindowsShell.TRANSFER_SOURCE_FLAGS dwFlags, ShellUtilities.IShellItem psiItem, ShellUtilities.IShellItem psiDestinationFolder, string pszNewName, int hrMove, ShellUtilities.IShellItem psiNewlyCreated)
        {
            // Same argument mapping as PostCopyItem, with the move result in place of the copy
            // result.
            var args = new PostFileTransferEventArgs(dwFlags, psiItem, pszNewName, psiDestinationFolder, hrMove, psiNewlyCreated);
            this.PostMoveItem?.Invoke(this, args);
            return args.HResult;
        }

        int IFileOperationProgressSink.PostNewItem(WindowsShell.TRANSFER_SOURCE_FLAGS dwFlags, ShellUtilities.IShellItem psiDestinationFolder, string pszNewName, string pszTemplateName, System.IO.FileAttributes dwFileAttributes, int hrNew, ShellUtilities.IShellItem psiNewItem)
        {
            // A new item has no source item, so null is passed for it. The attributes are set
            // after construction, and pszTemplateName is not forwarded to handlers.
            var args = new PostFileTransferEventArgs(dwFlags, null, pszNewName, psiDestinationFolder, hrNew, psiNewItem);
            args.FileAttributes = dwFileAttributes;
            this.PostNewItem?.Invoke(this, args);
            return args.HResult;
        }

        int IFileOperationProgressSink.PostRenameItem(WindowsShell.TRANSFER_SOURCE_FLAGS dwFlags, ShellUtilities.IShellItem psiItem, string pszNewName, int hrRename, ShellUtilities.IShellItem psiNewlyCreated)
        {
            // Rename has no destination folder, so only the item, new name, result and resulting
            // item are passed.
            var args = new PostFileTransferEventArgs(dwFlags, psiItem, pszNewName, hrRename, psiNewlyCreated);
            this.PostRenameItem?.Invoke(this, args);
            return args.HResult;
        }

        int IFileOperationProgressSink.PreCopyItem(WindowsShell.TRANSFER_SOURCE_FLAGS dwFlags, ShellUtilities.IShellItem psiItem, ShellUtilities.IShellItem psiDestinationFolder, string pszNewName)
        {
            // Copy has a source item, new name and destination. The returned HResult reaches the
            // shell before the copy happens.
            var args = new PreFileTransferEventArgs(dwFlags, psiItem, pszNewName, psiDestinationFolder);
            this.PreCopyItem?.Invoke(this, args);
            return args.HResult;
        }

        int IFileOperationProgressSink.PreDeleteItem(WindowsShell.TRANSFER_SOURCE_FLAGS dwFlags, ShellUtilities.IShellItem psiItem)
        {
            // Only flags and the item are known before a delete.
            var args = new PreFileTransferEventArgs(dwFlags, psiItem);
            this.PreDeleteItem?.Invoke(this, args);
            return args.HResult;
        }

        int IFileOperationProgressSink.PreMoveItem(WindowsShell.TRANSFER_SOURCE_FLAGS dwFlags, ShellUtilities.IShellItem psiItem, ShellUtilities.IShellItem psiDestinationFolder, string pszNewName)
        {
            // Same mapping as PreCopyItem for a move.
            var args = new PreFileTransferEventArgs(dwFlags, psiItem, pszNewName, psiDestinationFolder);
            this.PreMoveItem?.Invoke(this, args);
            return args.HResult;
        }

        int IFileOperationProgressSink.PreNewItem(WindowsShell.TRANSFER_SOURCE_FLAGS dwFlags, ShellUtilities.IShellItem psiDestinationFolder, string pszNewName)
        {
            // Null stands in for the source item because none exists before creation.
            var args = new PreFileTransferEventArgs(dwFlags, null, pszNewName, psiDestinationFolder);
            this.PreNewItem?.Invoke(this, args);
            return args.HResult;
        }

        int IFileOperationProgressSink.PreRenameItem(WindowsShell.TRANSFER_SOURCE_FLAGS dwFlags, ShellUtilities.IShellItem psiItem, string pszNewName)
        {
            // Rename has no destination folder, so the three-argument constructor is used.
            var args = new PreFileTransferEventArgs(dwFlags, psiItem, pszNewName);
            this.PreRenameItem?.Invoke(this, args);
            return args.HResult;
        }

        int IFileOperationProgressSink.FinishOperations(int hrResult)
        {
            // The shell's overall result is passed to handlers, and the sink always returns 0
            // whatever they do.
            this.FinishOperations?.Invoke(this, new FileFinishOperationsEventArgs(hrResult));
            return 0;
        }

        int IFileOperationProgressSink.UpdateProgress(int iWorkTotal, int iWorkSoFar)
        {
            // Always returns 0; handlers cannot influence the shell through this callback.
            this.UpdateProgress?.Invoke(this, new FileUpdateProgressEventArgs(iWorkTotal, iWorkSoFar));
            return 0;
        }

        int IFileOperationProgressSink.StartOperations()
        {
            // Fires once the shell begins PerformOperations work and always returns 0.
            this.StartOperations?.Invoke(this, System.EventArgs.Empty);
            return 0;
        }

        int IFileOperationProgressSink.PauseTimer()
        {
            // The three timer callbacks only forward the notification and always return 0.
            this.PauseTimer?.Invoke(this, System.EventArgs.Empty);
            return 0;
        }

        int IFileOperationProgressSink.ResetTimer()
        {
            this.ResetTimer?.Invoke(this, System.EventArgs.Empty);
            return 0;
        }

        int IFileOperationProgressSink.ResumeTimer()
        {
            this.ResumeTimer?.Invoke(this, System.EventArgs.Empty);
            return 0;
        }

        // Dispose
        public void Dispose()
        {
            // Executes queued work first, with throwOnError false so a failing HRESULT does not
            // make Dispose throw. This runs before Unadvise so the sink events still fire for that
            // work.
            if (this.PerformOperationsOnDispose)
            {
                this.PerformOperations(false);
            }
            // A cookie of 0 means Advise never ran, so there is nothing to unregister.
            if (this._cookie != 0)
            {
                this._fo.Unadvise(this._cookie);
            }
            // Clearing the site releases the reference the COM object may hold to the object
            // passed to the constructor.
            var ows = this._fo as ShellN.IObjectWithSite;
            if (ows != null)
            {
                ows.SetSite(null);
            }
            // After this the runtime-callable wrapper in _fo, and so NativeObject, can no longer
            // be used.
            System.Runtime.InteropServices.Marshal.ReleaseComObject(this._fo);
        }

        // internal

        [System.Runtime.InteropServices.DllImport("propsys")]
        private static extern int PSCreateSimplePropertyChange(
            PKA_FLAGS flags,
            ref WindowsPropertySystem.PropertyKey key,
            WindowsPropertySystem.PropVariant propvar,
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStruct)]
            System.Guid iid,
            out IPropertyChange ppv);

        /// <summary>
        /// The LPStruct marshalling on iid passes the Guid by pointer, as a REFIID parameter
        /// expects. Called with null arrays and a count of 0, it yields an empty change array.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("propsys")]
        private static extern int PSCreatePropertyChangeArray(
            WindowsPropertySystem.PropertyKey[] rgpropkey,
            PKA_FLAGS[] rgflags,
            WindowsPropertySystem.PropVariant[] rgpropvar,
            int cChanges,
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStruct)]
            System.Guid iid,
            out IPropertyChangeArray ppv);

        /// <summary>
        /// Flags members combine with bitwise OR; OPPROGDLG_DEFAULT is the empty set.
        /// </summary>
        [System.Flags]
        private enum OPPROGDLGF
        {
            OPPROGDLG_DEFAULT = 0x0,
            OPPROGDLG_ENABLEPAUSE = 0x00000080,
            OPPROGDLG_ALLOWUNDO = 0x00000100,
            OPPROGDLG_DONTDISPLAYSOURCEPATH = 0x00000200,
            OPPROGDLG_DONTDISPLAYDESTPATH = 0x00000400,
            OPPROGDLG_NOMULTIDAYESTIMATES = 0x00000800,
            OPPROGDLG_DONTDISPLAYLOCATIONS = 0x00001000,
        }

        /// <summary>
        /// Also a flags set; PDM_DEFAULT means no mode bit is set.
        /// </summary>
        [System.Flags]
        private enum PDMODE
        {
            PDM_DEFAULT = 0,
            PDM_RUN = 0x00000001,
            PDM_PREFLIGHT = 0x00000002,
            PDM_UNDOING = 0x00000004,
            PDM_ERRORSBLOCKING = 0x00000008,
            PDM_INDETERMINATE = 0x00000010
        }

        /// <summary>
        /// Not a flags set. Numbering starts at 1 and each following member is one higher, so
        /// PDOPS_ERRORS is 5.
        /// </summary>
        private enum PDOPSTATUS
        {
            PDOPS_RUNNING = 1,
            PDOPS_PAUSED,
            PDOPS_CANCELLED,
            PDOPS_STOPPED,
            PDOPS_ERRORS
        }

        /// <summary>
        /// Implicitly numbered 0, 1 and 2. SetProperties uses only PKA_SET, which is 0.
        /// </summary>
        private enum PKA_FLAGS
        {
            PKA_SET,
            PKA_APPEND,
            PKA_DELETE
        }

        /// <summary>
        /// After SPACTION_MOVING = 1, each member is one higher than the previous, so
        /// SPACTION_COPY_MOVING is 13.
        /// </summary>
        private enum SPACTION
        {
            SPACTION_NONE = 0,
            SPACTION_MOVING = 1,
            SPACTION_COPYING,
            SPACTION_RECYCLING,
            SPACTION_APPLYINGATTRIBS,
            SPACTION_DOWNLOADING,
            SPACTION_SEARCHING_INTERNET,
            SPACTION_CALCULATING,
            SPACTION_UPLOADING,
            SPACTION_SEARCHING_FILES,
            SPACTION_DELETING,
            SPACTION_RENAMING,
            SPACTION_FORMATTING,
            SPACTION_COPY_MOVING
        }

        /// <summary>
        /// ComImport interface derived from IUnknown. The declaration order of its methods defines
        /// their vtable slots, so members must not be reordered.
        /// </summary>
        [System.Runtime.InteropServices.ComImport, System.Runtime.InteropServices.Guid("fc0ca0a7-c316-4fd2-9031-3e628e6d4f23"), System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
        private interface IObjectWithPropertyKey
        {
            /// <summary>
            /// PreserveSig makes the HRESULT the int return value instead of turning failures into
            /// exceptions.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int SetPropertyKey(ref WindowsPropertySystem.PropertyKey key);

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int GetPropertyKey(ref WindowsPropertySystem.PropertyKey pkey);
        }

        /// <summary>
        /// COM interop interfaces do not inherit vtable slots from a base declaration, so the two
        /// base methods are redeclared with new, in the same order, ahead of ApplyToPropVariant.
        /// </summary>
        [System.Runtime.InteropServices.ComImport, System.Runtime.InteropServices.Guid("f917bc8a-1bba-4478-a245-1bde03eb9431"), System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
        private interface IPropertyChange : IObjectWithPropertyKey
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new int SetPropertyKey(ref WindowsPropertySystem.PropertyKey key);

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            new int GetPropertyKey(ref WindowsPropertySystem.PropertyKey pkey);

            /// <summary>
            /// The output PropVariant is marshalled in both directions, so the callee can fill the
            /// caller's instance.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int ApplyToPropVariant(
                WindowsPropertySystem.PropVariant propvarIn,
                [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] WindowsPropertySystem.PropVariant ppropvarOut);
        }

        /// <summary>
        /// Slot order matters here as well. SetProperties calls Append, which relies on this exact
        /// layout.
        /// </summary>
        [System.Runtime.InteropServices.ComImport, System.Runtime.InteropServices.Guid("380f5cad-1b5e-42f2-805d-637fd392d31e"), System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
        private interface IPropertyChangeArray
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int GetCount(out int pcOperations);

            /// <summary>
            /// The element comes back as a raw IUnknown typed as object, to be cast by the caller
            /// to the interface named by riid.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int GetAt(int iIndex, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStruct)] System.Guid riid, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)] out object ppv);

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int InsertAt(int iIndex, IPropertyChange ppropChange);

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int Append(IPropertyChange ppropChange);

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int AppendOrReplace(IPropertyChange ppropChange);

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int RemoveAt(int iIndex);

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int IsKeyInArray(ref WindowsPropertySystem.PropertyKey key);

        }

        /// <summary>
        /// Appears in this class only as the parameter type of IFileOperation.SetProgressDialog;
        /// its methods follow the same PreserveSig and slot-order rules.
        /// </summary>
        [System.Runtime.InteropServices.ComImport, System.Runtime.InteropServices.Guid("0C9FB851-E5C9-43EB-A370-F0677B13874C"), System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
        private interface IOperationsProgressDialog
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int StartProgressDialog(System.IntPtr hwndOwner, OPPROGDLGF flags);

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int StopProgressDialog();

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int SetOperation(SPACTION action);

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int SetMode(PDMODE mode);

            /// <summary>
            /// Progress is reported as three current/total pairs, for points, size and item count.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int UpdateProgress(ulong ullPointsCurrent, ulong ullPointsTotal, ulong ullSizeCurrent, ulong ullSizeTotal, ulong ullItemsCurrent, ulong ullItemsTotal);

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int UpdateLocations(ShellUtilities.IShellItem psiSource, ShellUtilities.IShellItem psiTarget, ShellUtilities.IShellItem psiItem);

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int ResetTimer();

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int PauseTimer();

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int ResumeTimer();

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int GetMilliseconds(out ulong pullElapsed, out ulong pullRemaining);

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int GetOperationStatus(out PDOPSTATUS popstatus);
        }

        // http://msdn.microsoft.com/en-us/library/bb775799(v=vs.85).aspx
        [System.Runtime.InteropServices.ComImport, System.Runtime.InteropServices.Guid("947aab5f-0a5c-4c13-b4d6-4bf7836fc9f8"), System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
        private interface IFileOperation
        {
            // Advise() : Registers a progress sink to be notified of progress for all operations until Unadvised.
            void Advise(IFileOperationProgressSink pfops, out int pdwCookie);

            // Unadvise() : Unregisters the sink associated with the cookie.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int Unadvise(int dwCookie);

            // SetOperationFlags() : Sets the operation flags for all operations scheduled by at this point. Can be set to apply to just the next schuel operation.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int SetOperationFlags(WindowsShell.FOF dwOperationFlags);

            // SetProgressMessage() : Sets the string to be used as the title for the window title when showing the progress dialog. THIS CALL IS NO LONGER IMPLEMENTED BY SHELL.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int SetProgressMessage([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pszMessage);

            // SetProgressDialog() : Supplies a progress dialog the operation can uses for notifying the user.THIS CALL IS NO LONGER IMPLEMENTED BY SHELL.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int SetProgressDialog(IOperationsProgressDialog popd);

            // SetProperties() : Optionally supplies the factory with pointers to IFileOperation objects to set properties on an item moved or copied.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int SetProperties(IPropertyChangeArray pproparray);

            // SetOwnerWindow() : Specifies the HWND to parent any dialogs or message boxes. If this method is not called, then there is no parent window
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int SetOwnerWindow(System.IntPtr hwndOwner);

            // ApplyPropertiesToItem() : Applies the previously specified list of property changes to a shell item.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int ApplyPropertiesToItem(ShellUtilities.IShellItem psiItem);

            // ApplyPropertiesToItems() : Applies the previously specified list of property changes to a list of shell items.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int ApplyPropertiesToItems([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object punkItems);

            // RenameItem() : Queues a rename operation when a value is supplied to pszNewName, and a delete operation when NULL is passed to pszNewName.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int RenameItem(ShellUtilities.IShellItem psiItem, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pszNewName, IFileOperationProgressSink pfopsItem);

            // RenameItems() : Queues rename operations when the supplied newName parameter is not NULL, and a series of delete operations when the supplied newName parameter is NULL.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int RenameItems([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pUnkItems, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pszNewName);

            // MoveItem() : Queues a move operation for a single item.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int MoveItem(ShellUtilities.IShellItem psiItem, ShellUtilities.IShellItem psiDestinationFolder,
                [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pszNewName,
                IFileOperationProgressSink pfopsItem);

            // MoveItems() : Queues a move operation for multiple items.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int MoveItems([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object punkItems, ShellUtilities.IShellItem psiDestinationFolder);

            // CopyItem() : Queues a copy operation on a single item.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int CopyItem(ShellUtilities.IShellItem psiItem, ShellUtilities.IShellItem psiDestinationFolder, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pszCopyName,
                IFileOperationProgressSink pfopsItem);

            // CopyItems() : Adds multiple copy operations to the queue.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int CopyItems([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object punkItems, ShellUtilities.IShellItem psiDestinationFolder);

            // DeleteItem() : Adds a delete operation of a single item to the queue.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int DeleteItem(ShellUtilities.IShellItem psiItem, IFileOperationProgressSink pfopsItem);

            // DeleteItems() : Adds a delete operation of multiple items to the queue.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int DeleteItems([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object punkItems);

            // NewItem() : Adds to the queue a new file using the resource specified by pszTemplateName.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int NewItem(ShellUtilities.IShellItem psiDestinationFolder, System.IO.FileAttributes dwFileAttributes, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pszName,
                [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pszTemplateName, IFileOperationProgressSink pfopsItem);

            // PerformOperations() : Starts the execution of all operations.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int PerformOperations();

            // GetAnyOperationsAborted() : Returns whether any operations were aborted.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int GetAnyOperationsAborted(out bool pfAnyOperationsAborted);
        }

        // http://msdn.microsoft.com/en-us/library/bb775719(v=vs.85).aspx
        [System.Runtime.InteropServices.ComImport, System.Runtime.InteropServices.Guid("04b0f1a7-9490-44bc-96e1-4296a31252e2"), System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
        private interface IFileOperationProgressSink
        {
            /// <summary>
            /// Implemented explicitly by this class above. Since every member is PreserveSig, the
            /// int each implementation returns goes straight back to the shell as its HRESULT.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int StartOperations();

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int FinishOperations(int hrResult);

            /// <summary>
            /// Pre methods receive no result parameter; the return value is their only way to
            /// answer the shell.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int PreRenameItem(WindowsShell.TRANSFER_SOURCE_FLAGS dwFlags, ShellUtilities.IShellItem psiItem, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pszNewName);

            /// <summary>
            /// Post methods receive the shell's per-item HRESULT (hrRename here) alongside the
            /// resulting item.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int PostRenameItem(WindowsShell.TRANSFER_SOURCE_FLAGS dwFlags, ShellUtilities.IShellItem psiItem, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pszNewName, int hrRename, ShellUtilities.IShellItem psiNewlyCreated);

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int PreMoveItem(WindowsShell.TRANSFER_SOURCE_FLAGS dwFlags, ShellUtilities.IShellItem psiItem, ShellUtilities.IShellItem psiDestinationFolder, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pszNewName);

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int PostMoveItem(WindowsShell.TRANSFER_SOURCE_FLAGS dwFlags, ShellUtilities.IShellItem psiItem, ShellUtilities.IShellItem psiDestinationFolder, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pszNewName, int hrMove, ShellUtilities.IShellItem psiNewlyCreated);

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int PreCopyItem(WindowsShell.TRANSFER_SOURCE_FLAGS dwFlags, ShellUtilities.IShellItem psiItem, ShellUtilities.IShellItem psiDestinationFolder, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pszNewName);

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int PostCopyItem(WindowsShell.TRANSFER_SOURCE_FLAGS dwFlags, ShellUtilities.IShellItem psiItem, ShellUtilities.IShellItem psiDestinationFolder, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pszNewName, int hrCopy, ShellUtilities.IShellItem psiNewlyCreated);

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int PreDeleteItem(WindowsShell.TRANSFER_SOURCE_FLAGS dwFlags, ShellUtilities.IShellItem psiItem);

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int PostDeleteItem(WindowsShell.TRANSFER_SOURCE_FLAGS dwFlags, ShellUtilities.IShellItem psiItem, int hrDelete, ShellUtilities.IShellItem psiNewlyCreated);

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int PreNewItem(WindowsShell.TRANSFER_SOURCE_FLAGS dwFlags, ShellUtilities.IShellItem psiDestinationFolder, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pszNewName);

            /// <summary>
            /// The only callback that carries a template name and file attributes, matching the
            /// parameters of NewItem.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int PostNewItem(WindowsShell.TRANSFER_SOURCE_FLAGS dwFlags, ShellUtilities.IShellItem psiDestinationFolder, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pszNewName, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pszTemplateName,
                System.IO.FileAttributes dwFileAttributes, int hrNew, ShellUtilities.IShellItem psiNewItem);

            /// <summary>
            /// Both values are plain ints, passed unchanged into FileUpdateProgressEventArgs.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int UpdateProgress(int iWorkTotal, int iWorkSoFar);

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int ResetTimer();

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int PauseTimer();

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int ResumeTimer();
        }

        /// <summary>
        /// The single COM object every public method calls. It is owned by this instance and
        /// released only in Dispose.
        /// </summary>
        private readonly IFileOperation _fo;
        /// <summary>
        /// Stays 0 unless Advise succeeded in the constructor. Dispose uses that 0 to skip
        /// Unadvise.
        /// </summary>
        private readonly int _cookie;
    }
}
