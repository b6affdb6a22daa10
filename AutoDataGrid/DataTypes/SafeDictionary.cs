/*
 * A dictionary whose indexer returns default(TValue) for missing keys instead of throwing, and
 * adds or replaces on write.
 */
using System.Collections.Generic;

namespace DataTypes
{
    public class SafeDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public SafeDictionary() : base() { }
        public SafeDictionary(IDictionary<TKey, TValue> reference) : base(reference) { }

        /// <summary>
        /// This indexer hides rather than overrides the base one, so callers holding a Dictionary
        /// or IDictionary reference still get the throwing base indexer.
        /// </summary>
        public new TValue this[TKey key]
        {
            get
            {
                if (ContainsKey(key))
                    return base[key];
                else
                    return default(TValue);
            }
            set
            {
                if (ContainsKey(key))
                    base[key] = value;
                else
                    Add(key, value);
            }
        }
    }
}
