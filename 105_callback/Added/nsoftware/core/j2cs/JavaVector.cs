using System.Collections;

namespace nsoftware.core.j2cs
{
    /// <summary>
    /// The java.util.Vector calls that converted code makes, over an ArrayList.
    /// </summary>
    internal class JavaVector : ArrayList
    {
        public void AddElement(object value) => Add(value);

        public void RemoveElementAt(int index) => RemoveAt(index);
    }
}
