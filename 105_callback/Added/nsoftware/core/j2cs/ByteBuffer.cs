using System.Text;

namespace nsoftware.core.j2cs
{
    /// <summary>
    /// A growable run of characters (java.lang.StringBuffer's calls).
    /// </summary>
    internal class ByteBuffer
    {
        private readonly StringBuilder _builder;

        public ByteBuffer()
        {
            _builder = new StringBuilder();
        }

        public ByteBuffer(int capacity)
        {
            _builder = new StringBuilder(capacity);
        }

        public ByteBuffer(string text)
        {
            _builder = new StringBuilder(text);
        }

        public int Length => _builder.Length;

        public void SetLength(int length) => _builder.Length = length;

        public ByteBuffer Append(char c)
        {
            _builder.Append(c);
            return this;
        }

        public ByteBuffer Append(string s)
        {
            _builder.Append(s);
            return this;
        }

        public ByteBuffer Insert(int index, char[] chars)
        {
            _builder.Insert(index, chars);
            return this;
        }

        public override string ToString() => _builder.ToString();
    }
}
