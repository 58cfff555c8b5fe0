using System.IO;

namespace callback.ShellBoost.Core.Utilities
{
    /// <summary>
    /// A growable in-memory stream.
    /// </summary>
    public class ChunkedMemoryStream : MemoryStream
    {
        public ChunkedMemoryStream()
        {
        }

        public ChunkedMemoryStream(byte[] bytes)
        {
            if (bytes != null)
            {
                Write(bytes, 0, bytes.Length);
                Position = 0;
            }
        }
    }
}
