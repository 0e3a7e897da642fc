/*
 * Base for resource list assets whose items carry ids. When the asset is enabled, it indexes each
 * non-null item by id in a dictionary. GetById reads from that dictionary and returns default,
 * which is null for reference types, when the id is unknown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace DORNEMEX
{
  public abstract class IdResourceList<TBase,TExposed,TId> : ResourceList<TBase,TExposed>
   where TBase : TExposed
   where TExposed : IIdResourceType<TId>
   where TId : IEquatable<TId>
  {
    IDictionary<TId,TExposed> m_dict = new Dictionary<TId,TExposed>();

    protected IdResourceList(){}

    void fill_dict(IList<TExposed> list)
    {
      if(list != null)
      {
        foreach(var item in list)
        {
          if(item != null)
            m_dict[item.id] = item;
        }
      }
    }

    protected override void OnEnable()
    {
      base.OnEnable();
      transform_list(fill_dict);
    }

    public TExposed GetById(TId id)
    {
      if(m_dict.ContainsKey(id))
      {
        return m_dict[id];
      } else {
        return default(TExposed);
      }
    }
  }
}
