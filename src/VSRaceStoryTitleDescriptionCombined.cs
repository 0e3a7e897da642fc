/*
 * Shows the focused story's title and effect text together in one TextMeshPro block; nothing
 * changes for the player focus or an empty slot.
 */
using UnityEngine;
using TMPro;
using DORNEMEX;

[RequireComponent(typeof(TextMeshProUGUI))]
public class VSRaceStoryTitleDescriptionCombined : VSSelectDriver
{
    protected override void refresh()
    {
        TextMeshProUGUI tmp = GetComponent<TextMeshProUGUI>();
        if (tmp != null)
        {
            IRaceStory story = get_focused_race_story();
            if (story != null)
            {
                // Rich-text tags make the title bold at 120% size and use 125% line height for the
                // break, then reset both for the description.
                tmp.text = "<b><size=120%>" + story.GetTitle() + "<line-height=125%><size=100%></b>\n<line-height=100%>" +
                       story.GetEffectText();
            }
        }
    }

}
