/*
 * LINQ helpers that pair items with their zero-based positions (a null source yields an empty
 * result) and pick a random element from a sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObviRia.Extensions;

internal static class EnumerableExtensions
{
    internal static IEnumerable<(T item, int index)> WithIndex<T>(this IEnumerable<T> self)
       => self?.Select((item, index) => (item, index)) ?? [];

    internal static List<(T item, int index)> WithIndexList<T>(this IEnumerable<T> self)
       => self?.Select((item, index) => (item, index))?.ToList() ?? [];

    internal static T GetRandomElement<T>(this IEnumerable<T> self)
    {
        var arr = self as T[] ?? self.ToArray();
        var size = arr.Length;
        var random = new Random();
        // An empty source calls Next(1), which returns 0, and ElementAtOrDefault then returns
        // default(T) instead of throwing.
        return arr.ElementAtOrDefault(random.Next(Math.Max(size, 1)));
    }
}
