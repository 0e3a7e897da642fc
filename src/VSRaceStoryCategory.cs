/*
 * Shows the focused race story's category; for the player focus or an inactive story slot, the
 * text is left unchanged.
 */
using UnityEngine;
using TMPro;
using DORNEMEX;

[RequireComponent(typeof(TextMeshProUGUI))]
public class VSRaceStoryCategory : VSSelectDriver
{
    protected override void refresh()
    {
        TextMeshProUGUI tmp = GetComponent<TextMeshProUGUI>();
        if (tmp != null)
        {
            IRaceStory story = get_focused_race_story();
            if (story != null)
            {
                tmp.text = story.GetCategory();
            }
        }
    }

}
