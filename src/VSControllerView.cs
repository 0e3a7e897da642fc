/*
 * Shows a controls diagram for the input device in one viewport. A wheel diagram appears when the
 * viewport's player controls report a wheel. Otherwise the PS4 or Xbox diagram appears by
 * platform, and the shoulder and alternate button labels are rewritten for the saved gamepad
 * configuration. A diagram tip is shown only on PC. The display is rebuilt in Awake and again on
 * every enable.
 */
using System.Xml.Schema;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using TMPro;
using DORNEMEX;
using DORNEMEX.GameState;
using static DORNEMEX.GameState.Settings;

public class VSControllerView : MonoBehaviour, IVisualRequiringViewport
{
	int m_viewport_idx;
	void IVisualRequiringViewport.SetViewportIndex( int viewport_idx ) { m_viewport_idx = viewport_idx; }

    //xbox reset text fields
    [SerializeField] private TextMeshProUGUI[] m_left_shoulder_text;
    [SerializeField] private TextMeshProUGUI[] m_right_shoulder_text;
    [SerializeField] private TextMeshProUGUI[] m_alt_1_text;
    [SerializeField] private TextMeshProUGUI[] m_alt_2_text;

	/// <summary>
	/// Child lookups by name run on every call, so the diagram objects need to be present whenever
	/// the view is enabled.
	/// </summary>
	void update_controller()
	{
		var w = VSUtil.FindChildComponent<CanvasRenderer>( this.gameObject, "WheelController");
		var x = VSUtil.FindChildComponent<CanvasRenderer>( this.gameObject, "XboxController");
		var ps4 = VSUtil.FindChildComponent<CanvasRenderer>( this.gameObject, "PS4Controller");

        var diagramtip = VSUtil.FindChildComponent<TextMeshProUGUI>(this.gameObject, "DiagramTip");
		var pt = PlatformProxy.platformFeatures.GetPlatformType().platform;

		if ( InputSys.Global().GetPlayerControls( m_viewport_idx ).HasWheel() )
		{
			w.gameObject.SetActive( true );
			ps4.gameObject.SetActive( false );
			x.gameObject.SetActive( false );
		} else {

            // Labels come from the per-player settings at index 0, whichever viewport this view
            // serves.
            PerPlayerSettings playersettings = GSProxy.playerState.GetPerPlayerSettingsData(0);
            set_configuration_display(playersettings.gamepadConfiguration);
			w.gameObject.SetActive( false );
			ps4.gameObject.SetActive( pt == DORNEMEX.PlatformType.Platform.PS4 );
			x.gameObject.SetActive( pt != DORNEMEX.PlatformType.Platform.PS4 );
		}

        if (PlatformProxy.platformFeatures.GetPlatformType().isPC)
        {
            diagramtip.gameObject.SetActive(true);
        }
        else
        {
            diagramtip.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Configuration 0 puts mirror and camera on the shoulders and shifting on the alternate
    /// buttons; configuration 1 swaps them. Any other value leaves the labels as they were.
    /// </summary>
    void set_configuration_display(int configuration_idx)
    {
        
        if (configuration_idx == 0)
        {
            foreach (TextMeshProUGUI textfield in m_left_shoulder_text) textfield.text = "Toggle Mirror";
            foreach (TextMeshProUGUI textfield in m_right_shoulder_text) textfield.text = "Change Camera";
            foreach (TextMeshProUGUI textfield in m_alt_1_text) textfield.text = "Shift Down (Manual)";
            foreach (TextMeshProUGUI textfield in m_alt_2_text) textfield.text = "Shift Up (Manual)";
        }
        else if (configuration_idx == 1)
        {
            foreach (TextMeshProUGUI textfield in m_left_shoulder_text) textfield.text = "Shift Down (Manual)";
            foreach (TextMeshProUGUI textfield in m_right_shoulder_text) textfield.text = "Shift Up (Manual)";
            foreach (TextMeshProUGUI textfield in m_alt_1_text) textfield.text = "Change Camera";
            foreach (TextMeshProUGUI textfield in m_alt_2_text) textfield.text = "Toggle Mirror";
        }
    }

    void Awake()
	{
		update_controller();
	}

	void OnEnable()
	{
		update_controller();
	}
};
