/*
 * Sets this object's Image to the car-number sprite the asset warehouse returns for the focused
 * car's persona, on every refresh.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class VSDriverNumberImage : VSSelectDriver
{
    protected override void refresh()
    {
        Image img = transform.GetComponent<Image>();
        IPersona p = get_persona_info();
        Sprite s = PersonaAssetWarehouse.GetCarNumberImage(p);
        img.sprite = s;
    }
}
