/*
 * Fills a team card with the league logo, the team name and a "#number manufacturer" line. DIRT
 * league teams show "Dirt" in place of the manufacturer name; for example, car "7" gives "#7
 * Dirt".
 */
using DORNEMEX;
using DORNEMEX.GameState;
using DORNEMEX.Types;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NewSeasonSeriesCard : MonoBehaviour
{
    [SerializeField] private Image m_logo;
    [SerializeField] private TextMeshProUGUI m_team_text;
    [SerializeField] private TextMeshProUGUI m_num_and_manufacturer_text;

    public void UpdateCard(ITeamDisplay team, string car_num)
    {
        m_logo.sprite = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo(team.league).logo;
        m_team_text.text = team.teamName;
        var car_number = car_num;
        var manufacturer = team.league == LeagueType.DIRT ? "Dirt" : team.manufacturerName;
        m_num_and_manufacturer_text.text = $"#{car_number} {manufacturer}";
    }
}
