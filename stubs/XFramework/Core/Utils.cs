// Stand-in for XFramework.Core.Utils and XFramework.Core.Extensions: the helpers the app calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace XFramework.Core.Utils
{
    public static class CollectionUtils
    {
        public static bool IsNullOrEmpty<T>(IEnumerable<T> items) => items == null || !items.Any();
    }

    public class Pair<T1, T2>
    {
        public Pair(T1 first, T2 second)
        {
            First = first;
            Second = second;
        }

        public T1 First { get; private set; }

        public T2 Second { get; private set; }
    }

    public static class DelegateUtils
    {
        public static readonly Action Void = () => { };
    }
}

namespace XFramework.Core.Extensions
{
    public static class EnumerableExtensions
    {
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> items) => Utils.CollectionUtils.IsNullOrEmpty(items);

        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
            {
                action(item);
            }
        }
    }
}
