/*
 * Dictionary helpers that report duplicate keys in detail or build dictionaries from asynchronous
 * values. The two AddOrThrow overloads let Dictionary.Add fail, then read the existing value and
 * rethrow an ArgumentException naming the dictionary, the key and the old and new values. Each
 * logs that message first when a logger is given. ToDictionaryOrThrowMoreDetailsOnDuplicate checks
 * every key before building anything, and ToDictionaryAsync computes all values concurrently.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using Melvitia.FileSystem.Common.Contracts;
using SyncEngine;

namespace Melvitia.Core.ExtensionMethods;

public static class DictionaryExtensions
{
    public static void AddOrThrowMoreDetailsOnDuplicate<V>(this Dictionary<string, V> dictionary, string key, V value,
        string dictionaryName, ILogger? logger)
    {
        try
        {
            dictionary.Add(key, value);
        }
        catch (ArgumentException e)
        {
            // The key is known to exist here, so the lookup returns the original value, and the
            // first exception is kept as the inner one. A null string key also lands in this
            // catch, because ArgumentNullException is an ArgumentException, and the lookup then
            // throws ArgumentNullException itself.
            var existingValue = dictionary[key];
            var errorMessage =
                $"Duplicate dictionary entry in {dictionaryName} attempted for key: '{key}' => " +
                $"Original value:'{existingValue}' New value:'{value}'";

            logger?.Log(LogType.Error, errorMessage);
            throw new ArgumentException(errorMessage, e);
        }
    }

    public static void AddOrThrowMoreDetailsOnDuplicate<V>(this Dictionary<SyncObjectId, V> dictionary, SyncObjectId key, V value,
        string dictionaryName, ILogger? logger)
    {
        try
        {
            dictionary.Add(key, value);
        }
        catch (ArgumentException e)
        {
            var existingValue = dictionary[key];
            var errorMessage =
                $"Duplicate dictionary entry in {dictionaryName} attempted for key: '{key.Value}' => " +
                $"Original value:'{existingValue}' New value:'{value}'";

            logger?.Log(LogType.Error, errorMessage);
            throw new ArgumentException(errorMessage, e);
        }
    }

    public static Dictionary<TKey, TValue> ToDictionaryOrThrowMoreDetailsOnDuplicate<TSource, TKey, TValue>(
        this IEnumerable<TSource> source,
        Func<TSource, TKey> keySelector,
        Func<TSource, TValue> valueSelector,
        string collectionName) where TKey : notnull
    {
        // GroupBy is deferred, so the source is enumerated twice, once for the duplicate check and
        // once for ToDictionary. It must yield the same items both times.
        var groupedSource = source.GroupBy(keySelector);
        var duplicateKeys = groupedSource
            .Where(g => g.Count() > 1)
            .Select(g => g.Key)
            .ToList();

        if (duplicateKeys.Any())
        {
            // Every duplicate key is listed, not just the first. For example, keys a, b, a give
            // "Duplicate keys found in X: 'a'". An empty source passes and yields an empty
            // dictionary.
            throw new ArgumentException(
                $"Duplicate keys found in {collectionName}: {string.Join(", ", duplicateKeys.Select(d => $"'{d}'"))}");
        }

        return groupedSource.ToDictionary(g => g.Key, g => valueSelector(g.First()));
    }

    public static Task<Dictionary<TKey, TValue>> ToDictionaryAsync<TInput, TKey, TValue>(this IEnumerable<TInput> enumerable,
        Func<TInput, TKey> syncKeySelector, Func<TInput, Task<TValue>> asyncValueSelector) where TKey : notnull
    {
        return ToDictionaryAsync(enumerable, syncKeySelector, asyncValueSelector, null);
    }

    public static async Task<Dictionary<TKey, TValue>> ToDictionaryAsync<TInput, TKey, TValue>(this IEnumerable<TInput> enumerable,
        Func<TInput, TKey> syncKeySelector, Func<TInput, Task<TValue>> asyncValueSelector, IEqualityComparer<TKey>? comparer) where TKey : notnull
    {
        // Select starts every value task before WhenAll awaits them, so the values load
        // concurrently. If any task faults, the await throws and no dictionary is built. A
        // duplicate key throws only after all values have finished. A null comparer means the
        // default key comparer.
        return (await Task.WhenAll(enumerable.Select(async input =>
        {
            var key = syncKeySelector(input);
            var value = await asyncValueSelector(input).ConfigureAwait(false);

            return new KeyValuePair<TKey, TValue>(key, value);
        })).ConfigureAwait(false)).ToDictionary(pair => pair.Key, pair => pair.Value, comparer);
    }
}
