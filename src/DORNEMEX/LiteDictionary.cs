/*
 * Maps keys to values with two parallel lists kept in step, so entry i of one always belongs to
 * entry i of the other. Every lookup is a linear IndexOf scan using the key type's default
 * equality, so cost grows with the number of entries. Enumeration reads the live lists directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DORNEMEX
{
    /// <summary>
    /// A small dictionary kept as two parallel lists (serializable, insertion-ordered). Keys returns a
    /// copy, so entries may be removed while iterating it.
    /// </summary>
    [Serializable]
    public class LiteDictionary<K, V> : IEnumerable<KeyValuePair<K, V>>
    {
        private List<K> m_keys = new List<K>();
        private List<V> m_values = new List<V>();

        public int Count { get { return m_keys.Count; } }

        public List<K> Keys { get { return new List<K>(m_keys); } }

        public List<V> Values { get { return new List<V>(m_values); } }

        public V this[K key]
        {
            get
            {
                int i = m_keys.IndexOf(key);
                if (i < 0)
                    throw new KeyNotFoundException(key.ToString());
                return m_values[i];
            }
            set
            {
                // Setting a missing key appends it at the end. Setting an existing key replaces
                // the value in place and keeps its position.
                int i = m_keys.IndexOf(key);
                if (i < 0)
                {
                    m_keys.Add(key);
                    m_values.Add(value);
                }
                else
                {
                    m_values[i] = value;
                }
            }
        }

        public bool ContainsKey(K key)
        {
            return m_keys.IndexOf(key) >= 0;
        }

        public void Add(K key, V value)
        {
            // Unlike the indexer setter, Add refuses an existing key and throws ArgumentException.
            if (ContainsKey(key))
                throw new ArgumentException("duplicate key " + key);
            m_keys.Add(key);
            m_values.Add(value);
        }

        public bool Remove(K key)
        {
            int i = m_keys.IndexOf(key);
            if (i < 0)
                return false;
            // Both lists drop the same index, so later entries shift down together and stay
            // paired.
            m_keys.RemoveAt(i);
            m_values.RemoveAt(i);
            return true;
        }

        public bool TryGetValue(K key, out V value)
        {
            int i = m_keys.IndexOf(key);
            // On a miss, value is default(V), which is 0 for an int and null for a reference type.
            value = i < 0 ? default(V) : m_values[i];
            return i >= 0;
        }

        public void Clear()
        {
            m_keys.Clear();
            m_values.Clear();
        }

        public IEnumerator<KeyValuePair<K, V>> GetEnumerator()
        {
            // Walks the live lists by index, so removing entries during a foreach over this object
            // changes which entries are visited. Iterate the copy from Keys when removing.
            for (int i = 0; i < m_keys.Count; ++i)
                yield return new KeyValuePair<K, V>(m_keys[i], m_values[i]);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
