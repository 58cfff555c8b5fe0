using System;

namespace JALVIREX.AddIns.Protobufs.Extensions
{
    internal static class LetExtensions
    {
        /// <summary>Passes the value to <paramref name="func"/> and returns its result.</summary>
        public static TResult Let<T, TResult>(this T value, Func<T, TResult> func) => func(value);
    }
}
