/*
 * Writes the focused car's driver name into this object's TextMeshPro text on every refresh.
 */
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TextMeshProUGUI))]
public class VSDriverName : VSSelectDriver
{
    protected override void refresh()
    {
        TextMeshProUGUI tmp = transform.GetComponent<TextMeshProUGUI>();
        IPersona p = get_persona_info();
        tmp.text = p.driverName;
    }
}
