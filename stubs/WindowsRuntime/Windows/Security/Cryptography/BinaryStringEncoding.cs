// Stand-in for Windows.Security.Cryptography.BinaryStringEncoding of the Windows Runtime.
namespace Windows.Security.Cryptography;

public enum BinaryStringEncoding
{
    Utf8,
    Utf16LE,
    Utf16BE
}
