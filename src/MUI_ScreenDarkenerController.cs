using DORNEMEX.Types;
using DORNEMEX.UI.Attach;
using DORNEMEX.UI.Elements;
using UnityEngine;

/// <summary>
/// Each popup pushes "Popup" once and pops it once, through whichever of early pop, disable or
/// destroy comes first. All popups share the name, so a second pop would remove another popup's
/// entry.
/// </summary>
public class MUI_ScreenDarkenerController : AValuelessElement
{
    private MUI_ScreenDarkener m_darkener;

    // This boolean is used to remove the multiple calls that exist for the darkener.
    private bool alreadyPopped = false;

    protected override void Element_Awake()
    {
        // If the attach point has no MUI_ScreenDarkener, every call below does nothing.
        m_darkener = BaseMonoSingleton<UI_Attach, UI_Attach>.Instance.GetScreenDarkenerAttachPoint().GetComponent<MUI_ScreenDarkener>();
    }

    protected override void Element_Start()
    {
        if (m_darkener != null)
        {
            m_darkener.PushDarkener("Popup");
            alreadyPopped = false;
        }
    }

	// Sometimes we need to hide the blur before the popup starts moving away or is destroyed.
	// This function is called by various animation configs.
	public void ScreenDarkener_EarlyPop()
	{
        if (m_darkener != null)
        {
            if (alreadyPopped == false)
            {
                m_darkener.PopDarkener("Popup");
                alreadyPopped = true;
            }
        }
	}

    void OnDestroy()
    {
        if (m_darkener != null)
        {
            // This really should not exist at all, but it's here to cover the edge cases that cropped up during development of the original UI.
            if (alreadyPopped == false)
            {
                m_darkener.PopDarkener("Popup");
                alreadyPopped = true;
            }
        }
    }

    // This is called when the popup is backgrounded in preparation for another popup to tab back in.
    void OnDisable()
    {
        if((m_darkener != null) && (alreadyPopped == false))
        {
            // This really should not exist at all, but it's here to cover the edge cases that cropped up during development of the original UI.
            m_darkener.PopDarkener("Popup");
            alreadyPopped = true;
        }
    }
}
