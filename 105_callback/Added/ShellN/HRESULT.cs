using System;
using System.Runtime.InteropServices;

namespace ShellN
{
    /// <summary>
    /// A COM result code. Negative values are failures.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct HRESULT : IEquatable<HRESULT>
    {
        public const int S_OK = 0;
        public const int S_FALSE = 1;
        public const int E_NOTIMPL = unchecked((int)0x80004001);
        public const int E_NOINTERFACE = unchecked((int)0x80004002);
        public const int E_FAIL = unchecked((int)0x80004005);
        public const int E_ACCESSDENIED = unchecked((int)0x80070005);
        public const int E_INVALIDARG = unchecked((int)0x80070057);

        private readonly int _value;

        public HRESULT(int value) { _value = value; }

        public int Value => _value;
        public bool IsError => _value < 0;
        public bool IsSuccess => _value >= 0;
        public bool IsOk => _value == S_OK;
        public bool IsFalse => _value == S_FALSE;

        public int ThrowOnError(bool throwOnError = true)
        {
            if (throwOnError && IsError)
                Marshal.ThrowExceptionForHR(_value);

            return _value;
        }

        public static implicit operator int(HRESULT hr) => hr._value;
        public static implicit operator HRESULT(int value) => new HRESULT(value);
        public static explicit operator HRESULT(uint value) => new HRESULT(unchecked((int)value));
        public static implicit operator HRESULT(HRESULTS value) => new HRESULT((int)value);
        public static bool operator ==(HRESULT left, HRESULT right) => left._value == right._value;
        public static bool operator !=(HRESULT left, HRESULT right) => left._value != right._value;

        public bool Equals(HRESULT other) => _value == other._value;
        public override bool Equals(object obj) => obj is HRESULT hr && Equals(hr);
        public override int GetHashCode() => _value;
        public override string ToString() => "0x" + _value.ToString("X8");
    }
}
