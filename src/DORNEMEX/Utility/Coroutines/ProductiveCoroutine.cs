/*
 * Wraps an enumerator so that it stops at the first yielded object of type T and keeps that
 * object, while every other yielded object is passed through unchanged as Current.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace DORNEMEX.Utility.Coroutines {

public class ProductiveCoroutine<T> : IEnumerator {

    object m_current;
    Optional<T> m_t;
    IEnumerator m_enum;

    public ProductiveCoroutine(IEnumerator e) {
        m_enum = e;
        m_current = null;
        m_t = new Optional<T>();
    }

    public T Value() {
        return m_t.Value();
    }

    public bool HasValue() {
        return m_t.HasValue();
    }

    #region IEnumerator implementation

    bool IEnumerator.MoveNext() {

        if(!m_enum.MoveNext()) {
            return false;
        }
        m_current = m_enum.Current;
        // A T value ends the iteration by returning false, so the wrapped enumerator is never
        // advanced past it. Any later yields are skipped, and the value is read through Value or
        // HasValue.
        if (m_current is T) {
            m_t.Set((T)m_current);
            return false;
        }
        return true;
        
    }
    object IEnumerator.Current {
        get {
            return m_current;
        }
    }
    /// <summary>
    /// Only the cached Current is cleared here; the stored value and the wrapped enumerator stay as
    /// they are.
    /// </summary>
    void IEnumerator.Reset() {
        m_current = null;
    }

    #endregion

}

}
