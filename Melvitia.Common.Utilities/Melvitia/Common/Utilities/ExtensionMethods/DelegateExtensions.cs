using System;

namespace Melvitia.Common.Utilities.ExtensionMethods;

/// <summary>Turns actions into functions that return true once the action has run.</summary>
public static class DelegateExtensions
{
    public static Func<bool> ToFunc(this Action action)
        => () => { action(); return true; };

    public static Func<T, bool> ToFunc<T>(this Action<T> action)
        => x => { action(x); return true; };
}
