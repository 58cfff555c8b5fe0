using System.Text;

namespace nsoftware.core
{
    /// <summary>
    /// A string built one character at a time.
    /// </summary>
    internal class DynStr
    {
        private readonly StringBuilder _builder = new StringBuilder();

        public void Putc(char c) => _builder.Append(c);

        public int Length() => _builder.Length;

        public string Deref() => _builder.ToString();

        public override string ToString() => _builder.ToString();
    }
}
