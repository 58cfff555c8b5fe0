// Stand-in for Windows.Storage.Streams.IBuffer of the Windows Runtime.
namespace Windows.Storage.Streams;

public interface IBuffer
{
    uint Length { get; }

    byte[] ToArray();
}
