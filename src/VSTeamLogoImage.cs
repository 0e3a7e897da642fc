/*
 * Each time refresh runs, sets the required Image's sprite to the team logo of the persona
 * returned by get_persona_info.
 */
using UnityEngine;
using UnityEngine.UI;

// Shows team logos for swappable drivers

[RequireComponent(typeof(Image))]
public class VSTeamLogoImage : VSSelectDriver 
{
    // ######################## Private ########################
    override protected void refresh() 
    {
        // Uglllly :(
        Image img = gameObject.transform.GetComponent<Image>();
        IPersona persona = get_persona_info();
        Sprite sprite = PersonaAssetWarehouse.GetTeamLogo(persona);
        img.sprite = sprite;
    }
}
