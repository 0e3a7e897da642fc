/*
 * Editor asset describing one league: its names, logo, colour, a dataStoreScene string, whether it
 * is official, and its LeagueType. Each member is an explicit ILeagueInfo property, so it is read
 * only through that interface and returns the serialized value.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "New League Info.asset", menuName = "DORNEMEX/League Info")]
public class LeagueInfo : ScriptableObject, ILeagueInfo
{
  [SerializeField] string m_fullName;
  [SerializeField] string m_shortName;
  [SerializeField] string m_acronym;
  [SerializeField] Sprite m_logo;
  [SerializeField] Color32 m_leagueColor;
  [SerializeField] string m_dataStoreScene;
  [SerializeField] bool m_isOfficialLeague;
  [SerializeField] DORNEMEX.LeagueType m_leagueType;

  string ILeagueInfo.fullName{get { return m_fullName; }}
  string ILeagueInfo.shortName{get { return m_shortName; }}
  string ILeagueInfo.acronym{get { return m_acronym; }}
  Sprite ILeagueInfo.logo {get { return m_logo; }}
  Color32 ILeagueInfo.leagueColor{get {return m_leagueColor;}} 
  string ILeagueInfo.dataStoreScene{get {return m_dataStoreScene;}} 
  bool ILeagueInfo.isOfficialLeague{ get { return m_isOfficialLeague; }}
  DORNEMEX.LeagueType ILeagueInfo.leagueType { get { return m_leagueType; }}
}
