/// <summary>
/// Pairs a value with a presence flag set by Set. Value returns default(T) before any Set, and
/// Clear resets only the flag.
/// </summary>
public class Optional<T> {
    public Optional () {
        m_is_present = false;
    }

    public bool HasValue () {
        return m_is_present;
    }

    public T Value () {
        return m_t;
    }

    public void Set ( T t ) {
        m_t = t;
        m_is_present = true;
    }

    public void Clear () {
        m_is_present = false;
    }

    bool m_is_present;
    T m_t;
}
