/*
 * Presents a shell IPropertyStore as a dictionary keyed by PropertyKey, reading and writing values
 * through PropVariant. Outside an edit session each write is committed at once. Between BeginEdit
 * and EndEdit, writes are queued in _edited and replayed in order with one Commit. Reads always go
 * to the store, so queued edits are not seen before EndEdit. A null store acts as an empty,
 * read-only dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;

using callback.ShellBoost.Core.WindowsPropertySystem;

namespace ShellN;

internal class PropertyStoreDictionary : IDictionary<PropertyKey, object>, IEditableObject, System.IServiceProvider
{
  private readonly IPropertyStore _ps;
  /// <summary>
  /// Pending writes, non-null only during an edit session; a Type.Missing value marks a key to be
  /// emptied.
  /// </summary>
  private List<Tuple<PropertyKey, object>> _edited;

  public PropertyStoreDictionary(IPropertyStore ps)
  { _ps = ps; }

  public int Count
  {
    get
    {
      if (_ps is null)
        return 0;
      _ps.GetCount(out var count);
      return count;
    }
  }

  public bool IsReadOnly => !(_ps != null);

  public ICollection<PropertyKey> Keys => KeysList;

  /// <summary>
  /// Built afresh from GetCount and GetAt on each access, so Keys is a snapshot that later writes
  /// do not change.
  /// </summary>
  private IList<PropertyKey> KeysList
  {
    get
    {
      var count = Count;
      var keys  = new List<PropertyKey>(count);
      for (var i = 0; i < count; ++i)
      {
        _ps.GetAt(i, out var key);
        keys.Add(key);
      }
      return keys;
    }
  }

  public ICollection<object> Values => ValuesList;

  /// <summary>
  /// Makes a second pass over Keys with one GetValue per key; it lines up with KeysList only while
  /// the store keeps the same order between the two reads.
  /// </summary>
  private IList<object> ValuesList
  {
    get
    {
      var values = new List<object>();
      foreach (PropertyKey key in Keys)
      {
        var k = key;
        using (var pv = new PropVariant())
        {
          _ps.GetValue(ref k, pv);
          values.Add(pv.Value);
        }
      }
      return values;
    }
  }

  public object this[PropertyKey key]
  {
    get
    {
      if (_ps is null)
        throw new KeyNotFoundException();
      using (var pv = new PropVariant())
      {
        _ps.GetValue(ref key, pv).ThrowOnError();
        return pv.Value;
      }
    }
    // Setting goes through Add, so an existing key is overwritten rather than rejected, and the
    // write is queued during an edit session.
    set => Add(key, value);
  }

  public void EndEdit()
  {
    if (_edited is null)
      throw new InvalidOperationException();
    if (_edited.Count > 0)
    {
      // A copy is iterated because applied items are removed from _edited. If a SetValue throws,
      // the unwritten items stay queued and the session stays open.
      foreach (var item in _edited.ToArray())
      {
        using (var pv = ReferenceEquals(item.Item2, Type.Missing) ? null : new PropVariant(item.Item2))
        {
          var ptr = item.Item1;
          _ps.SetValue(ref ptr, pv ?? PropVariant.Empty).ThrowOnError();
          // Type.Missing entries are written as an empty PropVariant, as Remove does.
          _edited.Remove(item);
        }
      }
      Commit();
    }
    _edited = null;
  }

  public void BeginEdit()
  {
    // Sessions do not nest: a second BeginEdit before EndEdit or CancelEdit throws.
    if (_edited != null)
      throw new InvalidOperationException();

    _edited = new List<Tuple<PropertyKey, object>>();
  }

  public void CancelEdit()
  {
    if (_edited is null)
      throw new InvalidOperationException();

    _edited = null;
  }

  public void Add(PropertyKey key, object value)
  {
    if (IsReadOnly)
      Marshal.ThrowExceptionForHR(HRESULT.E_ACCESSDENIED);

    if (_edited != null)
    {
      _edited.Add(new(key, value));
    }
    else
    {
      using (var pv = new PropVariant(value))
      {
        _ps.SetValue(ref key, pv).ThrowOnError();
        Commit();
      }
    }
  }

  public bool Remove(PropertyKey key)
  {
    if (IsReadOnly)
      Marshal.ThrowExceptionForHR(HRESULT.E_ACCESSDENIED);

    // In a session the key is queued and true is returned without checking that the key exists.
    if (_edited != null)
    {
      _edited.Add(new(key, Type.Missing));
      return true;
    }

    // Outside a session a failed SetValue returns false instead of throwing, and nothing is
    // committed.
    var hr = _ps.SetValue(ref key, PropVariant.Empty);
    var result = hr.IsOk;
    if (result)
      Commit();
    return result;

  }

  public void Clear()
  {
    if (IsReadOnly)
      Marshal.ThrowExceptionForHR(HRESULT.E_ACCESSDENIED);

    // Keys are captured first, so the loop works on a fixed list while values are emptied; unlike
    // Remove, a failed write throws here.
    var keys = Keys.ToArray();
    if (_edited != null)
    {
      foreach (var key in keys)
        _edited.Add(new Tuple<PropertyKey, object>(key, Type.Missing));
    }
    else
    {
      foreach (var key in keys)
      {
        var k = key;
        _ps.SetValue(ref k, PropVariant.Empty).ThrowOnError();
      }
      Commit();
    }
  }

  public bool ContainsKey(PropertyKey key)
  {
    if (_ps is null)
      return false;
    using (var pv = new PropVariant())
    {
      return _ps.GetValue(ref key, pv).IsOk;
    }
  }

  public bool TryGetValue(PropertyKey key, out object value)
  {
    if (_ps != null)
    {
      using (var pv = new PropVariant())
      {
        if (_ps.GetValue(ref key, pv).IsOk)
        {
          value = pv.Value;
          return true;
        }
      }
    }

    value = null;
    return false;
  }

  IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

  public IEnumerator<KeyValuePair<PropertyKey, object>> GetEnumerator() => Enumerate().GetEnumerator();

  private void Commit()
  {
    if (IsReadOnly)
      Marshal.ThrowExceptionForHR(HRESULT.E_ACCESSDENIED);
    _ps.Commit().ThrowOnError();
  }

  /// <summary>
  /// Keys and values are read as two lists on the first MoveNext and paired by index.
  /// </summary>
  private IEnumerable<KeyValuePair<PropertyKey, object>> Enumerate()
  {
    var keys = KeysList;
    var values = ValuesList;
    for (var i = 0; i < keys.Count; i++)
      yield return new KeyValuePair<PropertyKey, object>(keys[i], values[i]);
  }

  public bool Contains(KeyValuePair<PropertyKey, object> item)
  {
    if (!TryGetValue(item.Key, out var value))
      return false;
    if (item.Value is null)
      return value is null;
    return item.Value.Equals(value);
  }

  public void Add(KeyValuePair<PropertyKey, object> item) => Add(item.Key, item.Value);

  public bool Remove(KeyValuePair<PropertyKey, object> item)
  {
    // Removes the key only when the stored value equals the pair's value; the comparison uses the
    // store, not queued edits.
    if (Contains(item))
      return Remove(item.Key);
    return false;
  }

  public void CopyTo(KeyValuePair<PropertyKey, object>[] array, int index)
  {
    if (array is null)
      throw new ArgumentNullException(nameof(array));
    if (array.Rank != 1 || array.GetLowerBound(0) != 0)
      throw new ArgumentException(null, nameof(array));
    var count = Count;
    // The uint casts turn a negative index into a large value, so it fails this check too. With 3
    // entries, index 2 into an array of length 5 fits, while index 3 throws ArgumentException.
    if ((uint)index > (uint)array.Length)
      throw new ArgumentOutOfRangeException(nameof(index));
    if (array.Length - index < count)
      throw new ArgumentException(null, nameof (array));
    var keys = (List<PropertyKey>)(object)Keys;
    var values = (List<object>)(object)Values;
    for (var i = 0; i < count; ++i)
      array[index + i] = new KeyValuePair<PropertyKey, object>(keys[i], values[i]);
  }

  public object GetService(Type serviceType)
  {
    // Matches on interface GUID, so any requested type carrying IPropertyStore's GUID gets the
    // store; other types get null.
    if (serviceType != null && serviceType.GUID == typeof(IPropertyStore).GUID)
      return _ps;
    return null;
  }
}
