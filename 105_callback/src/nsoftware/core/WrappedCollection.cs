/*
 * Adapts non-generic collections so that values read from them pass through a WrapUnwrap delegate.
 * WrappedCollection forwards Count, IsSynchronized and SyncRoot to the inner collection and hands
 * out a WrappedEnumerator, which applies Wrap to each Current. KeysList is a separate ArrayList
 * copy with a read-only guard, enumerated through KeysEnumerator without wrapping.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Security.Permissions;
namespace nsoftware.core
{
  internal class WrappedCollection : ICollection
  {
    private ICollection m_Collection = null;
    internal WrapUnwrap Wrap;
    internal WrapUnwrap Unwrap;
    protected bool readOnly = false;

    internal WrappedCollection(System.Collections.ICollection collection, WrapUnwrap wrap, WrapUnwrap unwrap, bool readOnly)
    {
      m_Collection = collection;
      Wrap = wrap;
      Unwrap = unwrap;
      this.readOnly = readOnly;
    }
    /// <summary>
    /// Null elements skip the delegate and stay null, so Wrap is not called for them.
    /// </summary>
    protected object WrapHelper(object o)
    {
      return (o == null) ? null : Wrap(o);
    }
    protected object UnwrapHelper(object o)
    {
      return (o == null) ? null : Unwrap(o);
    }
    #region System.Collections.ICollection Members
    public void CopyTo(Array array, int index)
    {
      IEnumerator i = m_Collection.GetEnumerator();
      // Copying stops at the end of the array, so elements beyond it are dropped without an error;
      // index is the first slot written.
      while (i.MoveNext() && index < array.Length)
        array.SetValue(WrapHelper(i.Current), index++);
    }
    public int Count
    {
      get { return m_Collection.Count; }
    }
    public bool IsSynchronized
    {
      get { return m_Collection.IsSynchronized; }
    }
    public object SyncRoot
    {
      get { return m_Collection.SyncRoot; }
    }
    #endregion
    #region System.Collections.IEnumerable Members
    public IEnumerator GetEnumerator()
    {
      return new WrappedEnumerator(m_Collection.GetEnumerator(), Wrap);
    }
    #endregion
  }
  internal class WrappedEnumerator : IEnumerator
  {
    private IEnumerator m_Enumerator = null;
    private WrapUnwrap Wrap;
    internal WrappedEnumerator(IEnumerator enumerator, WrapUnwrap wrap)
    {
      m_Enumerator = enumerator;
      Wrap = wrap;
    }
    protected object WrapHelper(object o)
    {
      return (o == null) ? null : Wrap(o);
    }

    #region System.Collections.IEnumerator Members
    public object Current
    {
      // Wrap runs on every read of Current, so reading it twice calls the delegate again.
      get { return WrapHelper(m_Enumerator.Current); }
    }
    public bool MoveNext()
    {
      return m_Enumerator.MoveNext();
    }
    public void Reset()
    {
      m_Enumerator.Reset();
    }
    #endregion
  }

  internal class KeysList : ICollection<object>
  {
    private IList m_List = null;
    private bool readOnly = false;
    internal KeysList(System.Collections.ICollection coll, bool readOnly)
    {
      // The ArrayList copies the source when it is constructed, so later changes to either side
      // are not shared.
      m_List = new ArrayList(coll);
      this.readOnly = readOnly;
    }
    public void Add(object value)
    {
      if (readOnly)
        throw new NotSupportedException("Operation prohibited: list is read-only.");
      m_List.Add(value);
    }
    public bool Contains(object value)
    {
      return m_List.Contains(value);
    }
    public bool Remove(object value)
    {
      if (readOnly)
        throw new NotSupportedException("Operation prohibited: list is read-only.");
      // Returns whether the value was present; only its first occurrence is removed.
      bool present = m_List.Contains(value);
      m_List.Remove(value);
      return present;
    }
    public void CopyTo(object[] array, int index)
    {
      System.Collections.IEnumerator i = GetEnumerator();
      // Copying stops at the end of the array; extra keys are dropped without an error.
      while (i.MoveNext() & index < array.Length)
        array.SetValue(i.Current, index++);
    }
    public int Count
    {
      get { return m_List.Count; }
    }
    public bool IsReadOnly
    {
      get { return readOnly; }
    }
    public void Clear()
    {
      if (readOnly)
        throw new NotSupportedException("Operation prohibited: list is read-only.");
      m_List.Clear();
    }

    public IEnumerator<object> GetEnumerator()
    {
      return new KeysEnumerator(m_List.GetEnumerator());
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return new KeysEnumerator(m_List.GetEnumerator());
    }
  }
  public class KeysEnumerator : IEnumerator<object>
  {
    private IEnumerator m_Enumerator = null;
    internal KeysEnumerator(IEnumerator enumerator)
    {
      m_Enumerator = enumerator;
    }
    #region System.Collections.IEnumerator Members
    public object Current
    {
      get { return m_Enumerator.Current; }
    }
    public bool MoveNext()
    {
      return m_Enumerator.MoveNext();
    }
    public void Reset()
    {
      m_Enumerator.Reset();
    }
    public void Dispose()
    {
      // After Dispose the inner enumerator is gone, so MoveNext, Current and Reset throw
      // NullReferenceException.
      m_Enumerator = null;
    }
    #endregion
  }
}
