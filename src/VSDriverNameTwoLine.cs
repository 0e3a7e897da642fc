/*
 * Shows the focused driver's first and last names on separate lines, joined by a newline, on every
 * refresh.
 */
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TextMeshProUGUI))]
public class VSDriverNameTwoLine : VSSelectDriver
{
    protected override void refresh()
    {
        TextMeshProUGUI tmp = transform.GetComponent<TextMeshProUGUI>();
        IPersona p = get_persona_info();
        tmp.text = p.firstName + "\n" + p.lastName;
    }
}
