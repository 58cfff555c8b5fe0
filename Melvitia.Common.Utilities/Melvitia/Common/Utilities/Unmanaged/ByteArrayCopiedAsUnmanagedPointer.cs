using System;
using System.Runtime.InteropServices;

namespace Melvitia.Common.Utilities.Unmanaged;

/// <summary>A copy of a byte array in unmanaged memory, freed on dispose.</summary>
public sealed class ByteArrayCopiedAsUnmanagedPointer : IDisposable
{
    public ByteArrayCopiedAsUnmanagedPointer(byte[] bytes)
    {
        if (bytes is null)
        {
            throw new ArgumentNullException(nameof(bytes));
        }

        Length = bytes.Length;
        Pointer = Marshal.AllocHGlobal(Math.Max(1, bytes.Length));
        Marshal.Copy(bytes, 0, Pointer, bytes.Length);
    }

    public IntPtr Pointer { get; private set; }

    public int Length { get; }

    public void Dispose()
    {
        if (Pointer != IntPtr.Zero)
        {
            Marshal.FreeHGlobal(Pointer);
            Pointer = IntPtr.Zero;
        }
    }
}
