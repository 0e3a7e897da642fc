using System;
using System.Runtime.Serialization;

/// <summary>
/// Base class for strong typed Ids
/// This has been written to allow Id's based on different raw types since it's generic
/// </summary>
[Serializable]
public abstract class BaseIdType<TVal, TId> : IEquatable<TId> where TVal : IEquatable<TVal> where TId : BaseIdType<TVal, TId>
{
    [UnityEngine.SerializeField]
    private TVal m_val;

    /// <summary>
    /// TVal can be a reference type, so equality and hashing below handle a null m_val.
    /// </summary>
    protected BaseIdType(TVal val)
    {
        m_val = val;
    }

    protected BaseIdType()
    {}

    protected TVal Id
    {
        get { return m_val; }
    }

    /// <summary>
    /// Same value reference or both null counts as equal. Otherwise the values' own Equals decides.
    /// </summary>
    private bool eq(TId other)
    {
        if (object.ReferenceEquals(m_val, other.m_val))
        { // m_val is a reference type (i.e. it's not a value type, so use ReferenceEquals)
            return true;
        }
        else if ((object)m_val == null || (object)other.m_val == null)
        { // only one is null
            return false;
        }
        else
        { // neither are null
            return m_val.Equals(other.m_val); // must be non-null here b/c it was checked
        }
    }

    private bool eq(object obj)
    {
        if (obj is TId)
        {
            if (object.ReferenceEquals(m_val, ((TId)obj).m_val))
            { // m_val is a reference type (i.e. it's not a value type, so use ReferenceEquals)
                return true;
            }
            else if ((object)m_val == null || (object)((TId)obj).m_val == null)
            { // only one is null
                return false;
            }
            else
            { // neither are null
                // Only reached when obj is a TId, so the cast cannot fail.
                return this.eq((TId)obj); // must be non-null here b/c it was checked
            }
        }
        return false;
    }

    #region IEquatable Members

    public bool Equals(TId other)
    {
        if ((object)other == null)
        {
            return false;
        }
        return eq(other);
    }

    #endregion // IEquatable Members

    public override bool Equals(object obj)
    {
        if (obj == null)
        {
            return false;
        }

        return eq(obj);
    }

    /// <summary>
    /// A null value hashes to 0, which fits eq treating two nulls as equal.
    /// </summary>
    public override int GetHashCode()
    {
        if ((object)m_val == null)
        {
            return 0;
        }
        return m_val.GetHashCode();
    }

    /// <summary>
    /// This throws when m_val is null.
    /// </summary>
    public override string ToString()
    {
        return m_val.ToString();
    }

    /// <summary>
    /// Two null references are equal; one null is not.
    /// </summary>
    public static bool operator ==(BaseIdType<TVal, TId> left, BaseIdType<TVal, TId> right)
    {
        if (object.ReferenceEquals(left, right))
        {
            return true;
        }
        else if ((object)left == null || (object)right == null)
        {
            return false;
        }

        return left.eq(right);
    }
    public static bool operator !=(BaseIdType<TVal, TId> left, BaseIdType<TVal, TId> right)
    {
        return !(left == right);
    }

    /// <summary>
    /// Public so the serializer writes it. It carries m_val only during serialization and is reset
    /// to default otherwise.
    /// </summary>
    [UnityEngine.HideInInspector]
    public TVal __m_temp_serialize_val;

    [OnSerializing]
    public void __on_serializing(StreamingContext context)
    {// i don't know why this is necessary, but nested generics don't seem to serialize properly
        __m_temp_serialize_val = m_val;
    }

   [OnSerialized]
    public void __on_serialized(StreamingContext context)
    {
        __m_temp_serialize_val = default(TVal);
    }

    /// <summary>
    /// The value is copied back after deserializing, then the temporary is cleared.
    /// </summary>
    [OnDeserialized]
    public void __on_deserialized(StreamingContext context)
    {
        m_val = __m_temp_serialize_val;
        __m_temp_serialize_val = default(TVal);
    }
}
