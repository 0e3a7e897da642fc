/*
 * On wake, sets the required Image's sprite to the current league's logo; it is read once, so a
 * later league change is not shown.
 */
using DORNEMEX.Types;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class VSSeriesLogoImage : MonoBehaviour
{
    // ######################## MonoBehaviour ########################
    private void Awake()
    {
        // Uglllly :(
        Image img = gameObject.transform.GetComponent<Image>();
        Sprite logo = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().logo;
        img.sprite = logo;
    }
}
