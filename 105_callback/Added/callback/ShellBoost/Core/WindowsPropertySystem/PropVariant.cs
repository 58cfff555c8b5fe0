using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace callback.ShellBoost.Core.WindowsPropertySystem
{
    /// <summary>
    /// A PROPVARIANT laid out as the native structure (type, three reserved words, 16 bytes of
    /// data), so it can be passed by reference to property store methods. Memory it allocates
    /// (strings, GUIDs, string vectors) is CoTaskMem memory, freed by Dispose.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public sealed class PropVariant : IDisposable
    {
        private ushort _vt;
        private ushort _reserved1;
        private ushort _reserved2;
        private ushort _reserved3;
        private IntPtr _data;
        private IntPtr _data2;

        public static PropVariant Empty => new PropVariant();

        public PropVariant()
        {
        }

        public PropVariant(object value)
        {
            Set(value);
        }

        public PropertyType VarType => (PropertyType)_vt;

        public object Value
        {
            get
            {
                switch ((PropertyType)_vt)
                {
                    case PropertyType.VT_EMPTY:
                    case PropertyType.VT_NULL:
                        return null;
                    case PropertyType.VT_I1: return (sbyte)Int64Data;
                    case PropertyType.VT_UI1: return (byte)Int64Data;
                    case PropertyType.VT_I2: return (short)Int64Data;
                    case PropertyType.VT_UI2: return (ushort)Int64Data;
                    case PropertyType.VT_I4:
                    case PropertyType.VT_INT:
                    case PropertyType.VT_ERROR:
                        return (int)Int64Data;
                    case PropertyType.VT_UI4:
                    case PropertyType.VT_UINT:
                        return (uint)Int64Data;
                    case PropertyType.VT_I8: return Int64Data;
                    case PropertyType.VT_UI8: return unchecked((ulong)Int64Data);
                    case PropertyType.VT_R4: return BitConverter.ToSingle(BitConverter.GetBytes((int)Int64Data), 0);
                    case PropertyType.VT_R8: return BitConverter.Int64BitsToDouble(Int64Data);
                    case PropertyType.VT_DATE: return DateTime.FromOADate(BitConverter.Int64BitsToDouble(Int64Data));
                    case PropertyType.VT_BOOL: return (short)Int64Data != 0;
                    case PropertyType.VT_FILETIME: return DateTime.FromFileTimeUtc(Int64Data);
                    case PropertyType.VT_LPWSTR: return Marshal.PtrToStringUni(_data);
                    case PropertyType.VT_BSTR: return Marshal.PtrToStringBSTR(_data);
                    case PropertyType.VT_LPSTR: return Marshal.PtrToStringAnsi(_data);
                    case PropertyType.VT_CLSID: return Marshal.PtrToStructure<Guid>(_data);
                    case PropertyType.VT_UNKNOWN:
                    case PropertyType.VT_DISPATCH:
                        return _data == IntPtr.Zero ? null : Marshal.GetObjectForIUnknown(_data);
                    case PropertyType.VT_VECTOR | PropertyType.VT_LPWSTR:
                        var count = (int)Int64Data;
                        var strings = new string[count];
                        for (var i = 0; i < count; i++)
                        {
                            strings[i] = Marshal.PtrToStringUni(Marshal.ReadIntPtr(_data2, i * IntPtr.Size));
                        }
                        return strings;
                    default:
                        throw new NotSupportedException("Property type " + (PropertyType)_vt + " is not supported.");
                }
            }
        }

        // The low 8 bytes of the data part (the value of every scalar type).
        private long Int64Data
        {
            get => IntPtr.Size == 8 ? _data.ToInt64() : (uint)_data.ToInt32() | ((long)_data2.ToInt32() << 32);
            set
            {
                if (IntPtr.Size == 8)
                {
                    _data = new IntPtr(value);
                }
                else
                {
                    _data = new IntPtr(unchecked((int)value));
                    _data2 = new IntPtr((int)(value >> 32));
                }
            }
        }

        private void Set(object value)
        {
            switch (value)
            {
                case null:
                    break;
                case string s:
                    _vt = (ushort)PropertyType.VT_LPWSTR;
                    _data = Marshal.StringToCoTaskMemUni(s);
                    break;
                case bool b:
                    _vt = (ushort)PropertyType.VT_BOOL;
                    Int64Data = b ? unchecked((ushort)-1) : 0;
                    break;
                case sbyte sb: SetScalar(PropertyType.VT_I1, (byte)sb); break;
                case byte by: SetScalar(PropertyType.VT_UI1, by); break;
                case short i2: SetScalar(PropertyType.VT_I2, (ushort)i2); break;
                case ushort ui2: SetScalar(PropertyType.VT_UI2, ui2); break;
                case int i4: SetScalar(PropertyType.VT_I4, (uint)i4); break;
                case uint ui4: SetScalar(PropertyType.VT_UI4, ui4); break;
                case long i8: SetScalar(PropertyType.VT_I8, i8); break;
                case ulong ui8: SetScalar(PropertyType.VT_UI8, unchecked((long)ui8)); break;
                case float r4: SetScalar(PropertyType.VT_R4, (uint)BitConverter.ToInt32(BitConverter.GetBytes(r4), 0)); break;
                case double r8: SetScalar(PropertyType.VT_R8, BitConverter.DoubleToInt64Bits(r8)); break;
                case DateTime dt: SetScalar(PropertyType.VT_FILETIME, dt.ToFileTimeUtc()); break;
                case Enum e: Set(Convert.ChangeType(e, Enum.GetUnderlyingType(e.GetType()))); break;
                case Guid g:
                    _vt = (ushort)PropertyType.VT_CLSID;
                    _data = Marshal.AllocCoTaskMem(16);
                    Marshal.StructureToPtr(g, _data, false);
                    break;
                case IEnumerable<string> list:
                    var items = list.ToArray();
                    _vt = (ushort)(PropertyType.VT_VECTOR | PropertyType.VT_LPWSTR);
                    Int64Data = items.Length;
                    _data2 = Marshal.AllocCoTaskMem(Math.Max(1, items.Length) * IntPtr.Size);
                    for (var i = 0; i < items.Length; i++)
                    {
                        Marshal.WriteIntPtr(_data2, i * IntPtr.Size, Marshal.StringToCoTaskMemUni(items[i]));
                    }
                    break;
                default:
                    throw new ArgumentException("Values of type " + value.GetType().FullName + " cannot be stored in a PropVariant.", nameof(value));
            }
        }

        private void SetScalar(PropertyType type, long value)
        {
            _vt = (ushort)type;
            Int64Data = value;
        }

        public void Dispose()
        {
            switch ((PropertyType)_vt)
            {
                case PropertyType.VT_LPWSTR:
                case PropertyType.VT_LPSTR:
                case PropertyType.VT_CLSID:
                    Marshal.FreeCoTaskMem(_data);
                    break;
                case PropertyType.VT_BSTR:
                    Marshal.FreeBSTR(_data);
                    break;
                case PropertyType.VT_UNKNOWN:
                case PropertyType.VT_DISPATCH:
                    if (_data != IntPtr.Zero)
                    {
                        Marshal.Release(_data);
                    }
                    break;
                case PropertyType.VT_VECTOR | PropertyType.VT_LPWSTR:
                    var count = (int)Int64Data;
                    for (var i = 0; i < count; i++)
                    {
                        Marshal.FreeCoTaskMem(Marshal.ReadIntPtr(_data2, i * IntPtr.Size));
                    }
                    Marshal.FreeCoTaskMem(_data2);
                    break;
            }

            _vt = 0;
            _data = IntPtr.Zero;
            _data2 = IntPtr.Zero;
        }

        public override string ToString() => VarType + ": " + Value;
    }
}
