/*
 * Sets this object's Image to the current event's logo once, in Awake, taking it from the global
 * options hub's event info.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;


[RequireComponent(typeof(Image))]
public class VSEventLogoImage : MonoBehaviour
{
	// Use this for initialization
	void Awake ()
    {
        Image img = transform.GetComponent<Image>();
        IEventInfo e = DORNEMEXOptionsHub.GetGlobal().GetEventInfo();
        img.sprite = e.eventLogo;
    }
}
