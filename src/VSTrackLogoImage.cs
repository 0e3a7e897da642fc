/*
 * Sets the required Image's sprite to the current event track's logo once on wake; later event
 * changes are not shown.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class VSTrackLogoImage : MonoBehaviour
{
    // ######################## MonoBehaviour ########################
    private void Awake()
    {
        // Uglllly :(
        Image img = gameObject.transform.GetComponent<Image>();
        img.sprite = DORNEMEXOptionsHub.GetGlobal().GetEventInfo().track.logoTexture;
    }
}
