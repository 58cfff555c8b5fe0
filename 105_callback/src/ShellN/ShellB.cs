/*
 * ComMemory owns one block of COM task memory. It is allocated from a byte array, a
 * one-dimensional array of structures, a string or a single structure, or it adopts an existing
 * pointer. Dispose and the finalizer both release the block through Interlocked.Exchange, so it is
 * freed with FreeCoTaskMem once. ComMemory<T> adds a typed read-back, and ComObject<T> gives typed
 * access to a base ComObject.
 */
using callback.ShellBoost.Core;
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;

namespace ShellN
{
    internal class ComMemory : IDisposable
    {
        /// <summary>
        /// Zero means nothing was allocated, or the block has been freed.
        /// </summary>
        IntPtr _pointer;

        public ComMemory(object structure)
        {
            // A null argument leaves the pointer zero and Size 0.
            if (structure != null)
            {
                if (structure is byte[] b)
                {
                    Size = b.Length;
                    _pointer = Marshal.AllocCoTaskMem(Size);
                    Marshal.Copy(b, 0, _pointer, Size);
                }
                else if (structure is Array a)
                {
                    if (a.Rank != 1)
                        throw new ArgumentException(null, nameof(structure));
                    var t = a.GetType().GetElementType();
                    // Size is the element size times the count. For int[3] that is 4 * 3 = 12
                    // bytes, with elements written at offsets 0, 4 and 8.
                    var ul = Marshal.SizeOf(t);
                    var l = a.GetLength(0);
                    Size = ul * l;
                    _pointer = Marshal.AllocCoTaskMem(Size);
                    for (var i = 0; i < l; i++)
                    {
                        Marshal.StructureToPtr(a.GetValue(i), _pointer + i * ul, false);
                    }
                }
                else if (structure is string s)
                {
                    // UTF-16 uses two bytes per character plus a terminator, so "abc" counts as 8
                    // bytes.
                    Size = (s.Length + 1) * 2;
                    _pointer = Marshal.StringToCoTaskMemUni(s);
                }
                else
                {
                    Size = Marshal.SizeOf(structure);
                    _pointer = Marshal.AllocCoTaskMem(Size);
                    Marshal.StructureToPtr(structure, _pointer, false);
                }
            }
        }
        public ComMemory(uint size) : this((int)size)
        {
        }
        /// <summary>
        /// A size of zero or less allocates nothing and leaves the pointer zero.
        /// </summary>
        public ComMemory(int size)
        {
            Size = size;
            if (size > 0)
            {
                _pointer = Marshal.AllocCoTaskMem(size);
            }
        }
        /// <summary>
        /// Takes ownership of the pointer, which is freed with FreeCoTaskMem on dispose.
        /// </summary>
        public ComMemory(IntPtr pointer, int size = 0)
        {
            Replace(pointer, size);
        }

        public int Size { get; protected set; }

        /// <summary>
        /// Throws only when the pointer is zero but Size is not, as after disposing a sized block.
        /// A zero-size instance returns IntPtr.Zero without throwing.
        /// </summary>
        public IntPtr Pointer
        {
            get
            {
                var p = _pointer;
                if (p == IntPtr.Zero && Size != 0)
                    throw new ObjectDisposedException(nameof(Pointer));
                return p;
            }
        }

        public T ToStructure<T>() => Marshal.PtrToStructure<T>(Pointer);

        public byte[] ToArray()
        {
            var array = new byte[Size];
            Marshal.Copy(Pointer, array, 0, array.Length);
            return array;
        }

        /// <summary>
        /// Writes the structure into the existing block in place, with no new allocation and no
        /// change to Size.
        /// </summary>
        public virtual void Replace(object structure)
        {
            Marshal.StructureToPtr(structure, _pointer, false);
        }
        public void Replace(IntPtr pointer, uint size) => Replace(pointer, (int)size);
        /// <summary>
        /// The previous pointer is dropped without being freed, so whoever owned it must release
        /// it.
        /// </summary>
        public virtual void Replace(IntPtr pointer, int size)
        {
            _pointer = pointer;
            Size = size;
        }

        /// <summary>
        /// Swaps the caller's variable to zero before freeing, so repeated or concurrent calls free
        /// the block once.
        /// </summary>
        public static void Free(ref IntPtr ptr)
        {
            var localPtr = Interlocked.Exchange(ref ptr, IntPtr.Zero);
            if (localPtr == IntPtr.Zero)
                return;
            Marshal.FreeCoTaskMem(localPtr);
        }
        /// <summary>
        /// The caller owns the returned pointer and can release it with Free.
        /// </summary>
        public static IntPtr AllocAndCopy(object structure)
        {
            var size = Marshal.SizeOf(structure);
            var pointer = Marshal.AllocCoTaskMem(size);
            Marshal.StructureToPtr(structure, pointer, false);
            return pointer;
        }

        #region Dispose

        /// <summary>
        /// The block is freed whether or not disposing is true, because it is unmanaged memory.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            var ptr = Interlocked.Exchange(ref _pointer, IntPtr.Zero);
            if (ptr != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(ptr);
            }
        }

        ~ComMemory()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }

    internal class ComMemory<T> : ComMemory
    {
        public ComMemory(T structure) : base(structure)
        {
        }
        /// <summary>
        /// Reads the block back as T.
        /// </summary>
        public T ToStructure() => Marshal.PtrToStructure<T>(Pointer);
    }

    internal class ComObject<T> : ComObject
    {
        public ComObject(T comObject) : base(comObject)
        {
        }

        /// <summary>
        /// Hides the base Object property with a typed version that casts to T.
        /// </summary>
        public new T Object => (T)base.Object;
    }
}
