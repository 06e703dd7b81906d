/*
 * Two dictionary helpers that report whether they changed the dictionary. UpsertIfChanged adds an
 * entry, or replaces one only when the value differs. Prune removes entries missing from a keeper
 * dictionary and records the removed keys. Both swallow every exception and return the flag as it
 * stood when the failure happened.
 */
using System;
using System.Collections.Generic;
using talnenia.EntitlementDefinitions;

namespace talnenia.Controller.EntitlementLib
{
    public static class EntitlementExtensions
    {
        /// <summary>
        /// Inserts a key-value pair if the key doesn't exist;
        /// Sets the value if key exists
        /// Returns true if the dictionary is updated;
        /// </summary>
        public static bool UpsertIfChanged<TKey, TVal>(this IDictionary<TKey, TVal> dict, TKey key, TVal val) where TVal : IEqualityComparer<TVal>
        {
            bool dictUpdated = false;
            try
            {
                TVal existingVal;
                // Equals is called on the new value, so when the key already exists a null val
                // throws; the catch then returns false and leaves the dictionary unchanged.
                if (dict.TryGetValue(key, out existingVal))
                {
                    if (val.Equals(existingVal))
                    {
                        dictUpdated = false;
                    }
                    else
                    {
                        dict[key] = val;
                        dictUpdated = true;
                    }
                }
                else
                {
                    dict.Add(key, val);
                    dictUpdated = true;
                }
            }
            catch (Exception)
            {
            }
            return dictUpdated;
        }

        public static bool Prune<TKey, TVal>(this IDictionary<TKey, TVal> dictionaryToBePruned, IDictionary<TKey, TVal> keeperDictionary, IList<TKey> changeList)
        {
            bool dictUpdated = false;
            try
            {
                // The loop runs over a copy so that entries can be removed from the original.
                // Contains compares the whole key-value pair, so a key kept with a different value
                // is still removed: pruning {a:1, b:2} against {a:1, b:3} removes b, adds b to
                // changeList and returns true.
                foreach (KeyValuePair<TKey, TVal> sitesIt in new List<KeyValuePair<TKey, TVal>>(dictionaryToBePruned))
                {
                    if (!keeperDictionary.Contains(sitesIt))
                    {
                        dictUpdated = true;
                        dictionaryToBePruned.Remove(sitesIt);
                        changeList?.Add(sitesIt.Key);
                    }
                }
            }
            catch (Exception)
            {
            }
            return dictUpdated;
        }
    }
}
