/*
 * Event data where a handler lists the valid and invalid name characters for a folder. Both
 * strings start null. _changed becomes true only when either string is set to a value whose
 * content differs from the current one.
 */
using System;

namespace callback.ShellBoost.Core
{
  public sealed class GetNameValidCharactersEventArgs : EventArgs
  {
    internal bool _changed;
    private string _validCharacters;
    private string _invalidCharacters;

    internal GetNameValidCharactersEventArgs(ShellFolder folder)
    {
      Folder = folder;
    }

    public ShellFolder Folder { get; }

    public string ValidCharacters
    {
      get => _validCharacters;
      set
      {
        if (_validCharacters == value)
          return;

        _validCharacters = value;
        _changed = true;
      }
    }

    public string InvalidCharacters
    {
      get => _invalidCharacters;
      set
      {
        if (_invalidCharacters == value)
          return;

        _invalidCharacters = value;
        _changed = true;
      }
    }
  }
}
