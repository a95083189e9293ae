using System;
using System.Collections.Generic;

namespace Onyx
{
    public static class DictionaryHelper
    {
        public static void CopyTo<TKey, TValue>(Dictionary<TKey, TValue> source, Dictionary<TKey, TValue> target)
        {
            foreach (var pair in source)
            {
                target[pair.Key] = pair.Value;
            }
        }

        /// <summary>
        /// Each value is cloned, so the target's entries can change without touching the source's.
        /// </summary>
        public static void DeepCopyTo<TKey, TValue>(Dictionary<TKey, TValue> source, Dictionary<TKey, TValue> target) where TValue : ICloneable
        {
            foreach (var pair in source)
            {
                target[pair.Key] = (TValue)pair.Value.Clone();
            }
        }
    }
}
