// Stand-in for the ForEach extension of Unity.Interception.Utilities, which is not served here.
using System;
using System.Collections.Generic;

namespace Unity.Interception.Utilities
{
    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> sequence, Action<T> action)
        {
            foreach (var item in sequence)
                action(item);
        }
    }
}
