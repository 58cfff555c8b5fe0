using System;
using System.Collections.Generic;
using System.Linq;

namespace NullableReferenceTypesSupport
{
    /// <summary>
    /// LINQ calls spelled out as static calls; they behave as System.Linq.Enumerable's.
    /// </summary>
    internal static class Enumerable
    {
        public static IEnumerable<TResult> Select<TSource, TResult>(IEnumerable<TSource> source, Func<TSource, TResult> selector) =>
            System.Linq.Enumerable.Select(source, selector);

        public static TSource[] ToArray<TSource>(IEnumerable<TSource> source) =>
            System.Linq.Enumerable.ToArray(source);
    }
}
