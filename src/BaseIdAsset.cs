using System;
using UnityEngine;

/// <summary>
/// Base class for strongly types scriptableobjects representing an asset that has a strong typed Id
/// </summary>
[Serializable]
public class BaseIdAsset<TVal, TId> : ReadOnlyScriptableObject where  TVal : IEquatable<TVal>, IComparable<TVal> where TId : BaseIdType<TVal, TId> 
{
    /// <summary>
    /// The id is set only through serialization; nothing in code sets it.
    /// </summary>
    [SerializeField]
    private TId m_id;

    public TId id
    {
        get { return m_id; }
    }
}
