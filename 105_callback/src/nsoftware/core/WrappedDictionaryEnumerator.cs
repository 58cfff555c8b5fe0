/*
 * Enumerates a dictionary while passing each value, but never the key, through the Wrap delegate;
 * null values skip the delegate. Entry and Current build a new DictionaryEntry from Key and Value
 * on each read, so they carry the wrapped value too.
 */
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Security.Permissions;
namespace nsoftware.core
{
  internal class WrappedDictionaryEnumerator : IDictionaryEnumerator
  {
    private IDictionaryEnumerator m_Enumerator = null;
    private WrapUnwrap Wrap;
    internal WrappedDictionaryEnumerator(IDictionaryEnumerator enumerator, WrapUnwrap wrap)
    {
      m_Enumerator = enumerator;
      Wrap = wrap;
    }

    protected object WrapHelper(object o)
    {
      return (o == null) ? null : Wrap(o);
    }

    #region System.Collections.IEnumerator Members
    public DictionaryEntry Entry
    {
      get { return new DictionaryEntry(Key, Value); }
    }
    public object Key
    {
      get { return m_Enumerator.Key; }
    }
    public object Value
    {
      get { return WrapHelper(m_Enumerator.Value); }
    }
    public bool MoveNext()
    {
      return m_Enumerator.MoveNext();
    }
    public void Reset()
    {
      m_Enumerator.Reset();
    }

    public object Current
    {
      get { return Entry; }
    }
    #endregion
  }
}
