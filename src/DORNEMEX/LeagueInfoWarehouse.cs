/*
 * Serves the league definitions assigned in the editor, returning the serialized list itself, so
 * any changes a caller makes alter it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX
{
  public class LeagueInfoWarehouse : MonoBehaviour, ILeagueInfoWarehouse
  {
    [SerializeField]
    List<LeagueInfo> m_leagues = new List<LeagueInfo>();
    List<LeagueInfo> ILeagueInfoWarehouse.GetLeagueInfos()
    {
      return m_leagues;
    }
  }
}
