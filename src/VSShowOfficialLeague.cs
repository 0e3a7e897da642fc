/*
 * Enables the required Graphic on wake only when the current league is marked official;
 * VSShowUnofficialLeague applies the opposite rule.
 */
using DORNEMEX.Types;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Graphic))]
public class VSShowOfficialLeague : MonoBehaviour
{
    // ######################## MonoBehaviour ########################
    private void Awake()
    {
        // Uglllly :(
        Graphic gfx = gameObject.transform.GetComponent<Graphic>();
        bool leag_is_official = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().isOfficialLeague;
        gfx.enabled = leag_is_official;
    }
}
