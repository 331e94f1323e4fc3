/*
 * Adds a TryRemove extension that deletes a key from a dictionary and reports whether anything was
 * removed.
 */
using System.Collections.Generic;

namespace BomRouteSelectorKicker.Extensions
{
    public static class DictionaryExtensions
    {
        public static bool TryRemove<TKey, TValue>(this IDictionary<TKey, TValue> currentDictionary, TKey key)
        {
            var result = false;
            // A null dictionary or a null key gives false instead of an exception.
            if (currentDictionary != null && key != null)
            {
                if (currentDictionary.ContainsKey(key))
                {
                    currentDictionary.Remove(key);
                    result = true;
                }
            }

            return result;
        }
    }
}
