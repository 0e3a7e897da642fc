/*
 * Adds id lookup on top of DataList by forwarding to the resource list's dictionary. ContainsId
 * treats a null result from GetById as an absent id.
 */
using System;

namespace DORNEMEX
{
  public class IdDataList<TResourceList,TBase,TExposed,TId> : DataList<TResourceList,TBase,TExposed>
  where TResourceList : IdResourceList<TBase,TExposed,TId> 
  where TBase : TExposed
  where TExposed : IIdResourceType<TId>
  where TId : IEquatable<TId>
  {
    public IdDataList(TResourceList rl) : base(rl) { }

    public virtual TExposed GetById(TId id)
    {
      return m_rl.GetById(id);
    }

    public virtual bool ContainsId(TId id)
    {
      return (GetById(id) != null);
    }
  }
}
