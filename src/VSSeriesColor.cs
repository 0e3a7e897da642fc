/*
 * On wake, tints the required Graphic with the current league's colour from the league manager
 * singleton; a later league change is not picked up.
 */
using DORNEMEX.Types;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Graphic))]
public class VSSeriesColor : MonoBehaviour
{
    // ######################## MonoBehaviour ########################
    private void Awake()
    {
        // Uglllly :(
        Graphic gfx = gameObject.transform.GetComponent<Graphic>();
        Color32 leag_color = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueColor;
        gfx.color = leag_color;
    }
}
