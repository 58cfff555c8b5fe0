/*
 * Event data asking a handler for the longest allowed name. MaxLength starts at 0, and _changed is
 * set only when a different value is assigned.
 */
using System;

namespace callback.ShellBoost.Core
{
  public sealed class GetNameMaxLengthEventArgs : EventArgs
  {
    internal bool _changed;
    private int _maxLength;

    internal GetNameMaxLengthEventArgs(ShellFolder folder, string name)
    {
      Item = folder;
      Name = name;
    }

    public ShellItem Item { get; }

    public string Name { get; }

    public int MaxLength
    {
      get => _maxLength;
      set
      {
        if (_maxLength == value)
          return;

        _maxLength = value;
        _changed = true;
      }
    }
  }
}
