/*
 * Sets this object's Image to the headshot sprite for the focused car's persona, fetched again on
 * every refresh.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class VSDriverPicImage : VSSelectDriver
{
    protected override void refresh()
    {
        Image img = transform.GetComponent<Image>();
        IPersona p = get_persona_info();
        Sprite s = PersonaAssetWarehouse.GetHeadshot(p);
        img.sprite = s;
    }
}
