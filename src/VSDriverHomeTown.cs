/*
 * Shows the focused car's driver home town in this object's TextMeshPro text each time the base
 * class refreshes.
 */
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TextMeshProUGUI))]
public class VSDriverHomeTown : VSSelectDriver
{
    protected override void refresh()
    {
        TextMeshProUGUI tmp = transform.GetComponent<TextMeshProUGUI>();
        IPersona p = get_persona_info();
        tmp.text = p.homeTown;
    }
}
