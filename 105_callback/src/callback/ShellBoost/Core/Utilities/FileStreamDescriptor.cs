using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using callback.ShellBoost.Core.WindowsShell;

namespace callback.ShellBoost.Core.Utilities
{
    /// <summary>
    /// Use an instance of <see cref="FILEDESCRIPTOR"/> structure that 
    /// can be used as an easy input of a <see cref="FileStreamGroupDescriptor"/>.
    /// Note you can use the <see cref="FromIdList"/> or <see cref="FromFileInfo"/>.
    /// </summary>
    public class FileStreamDescriptor
    {
        /// <summary>
        /// Read-only IStream over a descriptor's content, created by GetIStream. The underlying
        /// Stream is resolved on first use, so nothing is opened until the shell actually reads,
        /// seeks, stats or copies.
        /// </summary>
        private class ReadStream : IStream
        {
            private readonly FileStreamDescriptor _descriptor;
            private Stream _stream;

            public ReadStream(FileStreamDescriptor descriptor)
            {
                _descriptor = descriptor;
            }

            private Stream Stream
            {
                get
                {
                    // Resolved once and cached; later calls reuse the same instance.
                    // Descriptor.Stream wins over GetStreamFunc, the same precedence
                    // GetStream(bool) uses.
                    if (_stream == null)
                    {
                        _stream = _descriptor.Stream;

                        if (_stream is null && _descriptor.GetStreamFunc != null)
                        {
                            _stream = _descriptor.GetStreamFunc(this._descriptor);
                        }

                        if (_stream is null)
                        {
                            // A null stream from both sources fails on first access rather than at
                            // construction, so the error surfaces inside whichever IStream call
                            // came first.
                            throw new ShellBoostException($"SHB0042: The descriptor '{this}' must provide a non nullable Stream instance.");
                        }
                    }

                    return _stream;
                }

            }

            void IStream.Read(byte[] pv, int cb, IntPtr pcbRead)
            {
                // Bytes read may be fewer than cb; only the actual count is reported through
                // pcbRead.
                var read = Stream.Read(pv, 0, cb);
                if (pcbRead != IntPtr.Zero)
                {
                    // pcbRead: [out, optional]
                    Marshal.WriteInt32(pcbRead, read);
                }
            }
            void IStream.Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
            {
                // The cast relies on the STREAM_SEEK values matching System.IO.SeekOrigin: 0 =
                // Begin, 1 = Current, 2 = End.
                var newPosition = Stream.Seek(dlibMove, (System.IO.SeekOrigin)dwOrigin);
                if (plibNewPosition != IntPtr.Zero)
                {
                    //plibNewPosition [out]
                    Marshal.WriteInt64(plibNewPosition, newPosition);
                }
            }
            public void Stat(out System.Runtime.InteropServices.ComTypes.STATSTG pstatstg, int grfStatFlag)
            {
                // Touching Stream here means Stat opens the content too, because cbSize needs
                // stream.Length. Streams that cannot report Length will throw.
                var stream = Stream;

                var df = (STATFLAG)grfStatFlag;

                // grfMode starts as STGM_READ and is then widened by the capability checks below,
                // so a read/write stream reports both flags.
                pstatstg = new System.Runtime.InteropServices.ComTypes.STATSTG();
                pstatstg.type = (int)STGTY.STGTY_STREAM; // Type of object
                pstatstg.cbSize = stream.Length;
                pstatstg.grfMode = (int)STGM.STGM_READ;

                // The name is copied only when the caller has not asked to omit it with
                // STATFLAG_NONAME.
                if (!df.HasFlag(STATFLAG.STATFLAG_NONAME))
                    pstatstg.pwcsName = _descriptor.Descriptor.cFileName;

                pstatstg.atime = Conversions.ToFileTime(_descriptor.Descriptor.ftLastAccessTime);
                pstatstg.ctime = Conversions.ToFileTime(_descriptor.Descriptor.ftCreationTime);
                pstatstg.mtime = Conversions.ToFileTime(_descriptor.Descriptor.ftLastWriteTime);
                pstatstg.clsid = _descriptor.Descriptor.clsid;

                if (stream.CanRead && stream.CanWrite)
                {
                    pstatstg.grfMode |= (int)STGM.STGM_READWRITE;
                }
                else if (stream.CanRead)
                {
                    pstatstg.grfMode |= (int)STGM.STGM_READ;
                }
                else if (stream.CanWrite)
                {
                    pstatstg.grfMode |= (int)STGM.STGM_WRITE;
                }
                else throw new System.IO.IOException();
            }

            public void Commit(int grfCommitFlags) => Stream.Flush();
            public void CopyTo(IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten)
            {
                if (pstm == null) throw new ArgumentNullException(nameof(pstm));

                var stream = Stream;

                long totalCopied;
                using (var output = new StreamOnIStream(pstm))
                {
                    // Copies at most cb bytes in 81920-byte chunks. The same total is reported for
                    // both bytes read and bytes written, since every byte read is written.
                    totalCopied = IOUtilities.CopyTo(stream, output, cb, 81920);
                }

                if (pcbRead != IntPtr.Zero)
                {
                    // pcbRead - [out] A pointer to the actual number of source bytes that were read.
                    // The implementation is not required to notify the caller of cbRead until the all data has been written to the destination stream, at copying completion.
                    Marshal.WriteInt64(pcbRead, totalCopied);
                }

                if (pcbWritten != IntPtr.Zero)
                {
                    // pcbWritten - [out] A pointer to the actual number of bytes that were written to the destination stream.
                    // The implementation is not required to notify the caller of cbWritten until the all data has been written to the destination stream, at copying completion.
                    Marshal.WriteInt64(pcbWritten, totalCopied);
                }

                // Commits and then fully releases the caller's destination stream. After this,
                // pstm must not be used again from managed code.
                pstm.Commit(0);
                Marshal.FinalReleaseComObject(pstm);
            }

            void IStream.Write(byte[] pv, int cb, IntPtr pcbWritten) => throw new NotImplementedException();
            void IStream.SetSize(long libNewSize) => throw new NotImplementedException();
            void IStream.Revert() => throw new NotImplementedException();
            void IStream.LockRegion(long libOffset, long cb, int dwLockType) => throw new NotImplementedException();
            void IStream.UnlockRegion(long libOffset, long cb, int dwLockType) => throw new NotImplementedException();
            void IStream.Clone(out IStream ppstm) => throw new NotImplementedException();
        }

        /// <summary>
        /// Gets or sets the native <see cref="FILEDESCRIPTOR"/> descriptor of this item.
        /// </summary>
        public virtual FILEDESCRIPTOR Descriptor { get; set; }
        /// <summary>
        /// Gets or sets the actual <see cref="System.IO.Stream"/> content of this item.
        /// </summary>
        public virtual System.IO.Stream Stream { get; set; }

        /// <summary>
        /// Gets the index of this item in it's parent <see cref="FileStreamGroupDescriptor"/> group.
        /// </summary>
        public virtual int Index { get; protected internal set; }

        /// <summary>
        /// Gets or sets an extension point to get or set the stream lazily.
        /// </summary>
        public virtual Func<FileStreamDescriptor, Stream> GetStreamFunc { get; set; }

        /// <summary>
        /// Used in the SHB error messages to identify the descriptor.
        /// </summary>
        public override string ToString() => Descriptor.ToString();

        /// <summary>
        /// Construct a <see cref="FileStreamDescriptor"/> from the provided <see cref="IWithIdList"/> instance.
        /// </summary>
        /// <param name="idList">Source <see cref="IWithIdList"/> from which to create a <see cref="FileStreamDescriptor"/>.</param>
        /// <param name="getStreamFunc">Optional custom function to get the stream lazily.</param>
        /// <returns>Returns the constructed <see cref="FileStreamDescriptor"/> from the provided <paramref name="idList"/>.</returns>
        public static FileStreamDescriptor FromIdList(IWithIdList idList, Func<FileStreamDescriptor, Stream> getStreamFunc = null)
        {
            if (idList == null) throw new ArgumentNullException(nameof(idList));
            // A null IdList is rejected up front, before FILEDESCRIPTOR.FromIdList reads it.
            if (idList.IdList == null) throw new ArgumentException(null, nameof(idList));

            var result = new FileStreamDescriptor();
            result.Descriptor = FILEDESCRIPTOR.FromIdList(idList);

            result.GetStreamFunc = getStreamFunc;
            // Without a caller function, the default depends on the source. A ShellItem supplies
            // its own content, and any other id list is resolved to an Item and opened for shared
            // read.
            if (result.GetStreamFunc == null)
            {
                if (idList is ShellItem si)
                {
                    result.GetStreamFunc = (d) =>
                    {
                        var item = si;
                        var content = item.GetContent();
                        if (content == null)
                        {
                            // Returning null here makes ReadStream throw SHB0042 on first access.
                            return null;
                        }

                        return content.GetContentStream();
                    };
                }
                else
                {
                    result.GetStreamFunc = (d) =>
                    {
                        var itm = ShellBoost.Core.WindowsShell.Item.FromIDList(idList, true);
                        return itm?.OpenRead(System.IO.FileShare.Read, true);
                    };
                }
            }
            return result;
        }

        /// <summary>
        /// Construct a <see cref="FileStreamDescriptor"/> from the provided file path.
        /// </summary>
        /// <param name="filePath">Source file path for which to create a <see cref="FileStreamDescriptor"/>.</param>
        /// <returns>Returns the constructed <see cref="FileStreamDescriptor"/> from the provided <paramref name="filePath"/>.</returns>
        public static FileStreamDescriptor FromFilePath(string filePath)
        {
            if (filePath == null) throw new ArgumentNullException(nameof(filePath));
            return FromFileInfo(new System.IO.FileInfo(filePath));
        }

        /// <summary>
        /// Construct a <see cref="FileStreamDescriptor"/> from the provided <see cref="System.IO.FileInfo"/> instance.
        /// </summary>
        /// <param name="info">Source <see cref="System.IO.FileInfo"/> from which to create a <see cref="FileStreamDescriptor"/>.</param>
        /// <param name="getStreamFunc">Optional custom function to get the stream lazily.</param>
        /// <returns>Returns the constructed <see cref="FileStreamDescriptor"/> from the provided <paramref name="info"/>.</returns>
        public static FileStreamDescriptor FromFileInfo(System.IO.FileInfo info, Func<FileStreamDescriptor, Stream> getStreamFunc = null)
        {
            if (info == null) throw new ArgumentNullException(nameof(info));

            var result = new FileStreamDescriptor();
            result.Descriptor = FILEDESCRIPTOR.FromFileInfo(info);

            result.GetStreamFunc = getStreamFunc;
            if (result.GetStreamFunc == null)
            {
                // The file is opened only when content is first requested. FileShare.ReadWrite
                // lets other processes keep writing it while the copy runs.
                result.GetStreamFunc = (d) => new System.IO.FileStream(info.FullName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
            }

            return result;
        }

        /// <summary>
        /// Returns the current <see cref="Stream"/> instance associated with this descriptor or falls back to <see cref="GetStreamFunc"/>.
        /// </summary>
        /// <param name="throwIfNull">Set to true to throw an exception if the Stream is <c>null</c>.</param>
        /// <returns>Returns the current stream.</returns>
        internal Stream GetStream(bool throwIfNull)
        {
            // Same precedence as ReadStream: an assigned Stream is used before GetStreamFunc.
            // Unlike ReadStream, the result is not cached, so each call may invoke the function
            // again.
            var stream = Stream;

            if (stream != null)
                return stream;

            var func = GetStreamFunc;
            if (func != null)
            {
                stream = func(this);
            }

            // With throwIfNull false, callers must handle a null return.
            if (stream is null && throwIfNull)
            {
                throw new ShellBoostException($"SHB0047: The descriptor '{this}' must provide a non nullable Stream instance.");
            }

            return stream;
        }

        //////////////////////////////
        // Private APIs

        internal IStream GetNativeStream()
        {
            var stream = GetIStream();
            if (stream is null)
            {
                throw new ShellBoostException($"SHB0043: The descriptor '{this}' must provide a non nullable IStream instance.");
            }

            return stream;
        }

        /// <summary>
        /// Extension point to allow lazy loading of the stream.
        /// </summary>
        protected virtual IStream GetIStream() => new ReadStream(this);
    }
}
