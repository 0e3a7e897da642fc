using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

/// <summary>
/// Shows up to two car numbers for the cars drafting with the focus car, fading the group in and
/// out as a whole.
/// </summary>
public class VSDraftPartner : MonoBehaviour, IVisualRequiringViewport
{
	// Set these fields using the inspector
	public Image[] m_car_numbers;
	public CanvasGroup m_draft_fader;

	// previously shown shown values. this is used to
	// skip updating the display texels when no change
	// needed.
	int[] m_display_car_idxs = new int[2] {-1, -1};

	// Stuff derived from physics dll output, and it comes out all at once now.
	PhysType.DraftBuddyInfo m_draft_buddies = new PhysType.DraftBuddyInfo();

	int m_viewport_idx;

	void IVisualRequiringViewport.SetViewportIndex(int viewport_idx)
	{
		m_viewport_idx = viewport_idx;
	}

	void cb_camera_changed(int viewport_idx, CamTypeProperties props)
	{
		if (m_viewport_idx != viewport_idx)
			return;
	}

	void Awake()
	{
		// A negative index marks an empty slot.
		for (int i = 0; i < m_display_car_idxs.Length; ++i)
		{
			m_display_car_idxs[i] = -1;
		}
		m_draft_fader.alpha = 0.0f;
	}

	void add_number_to_shown(int car_idx)
	{
		for (int i = 0; i < m_display_car_idxs.Length; ++i)
		{
			if (m_display_car_idxs[i] < 0)
			{
				m_display_car_idxs[i] = car_idx;
				return;
			}
		}
	}

	void Update()
	{
		var focus_car = DORNEMEXGameMaster.GetGlobal().GetFocusCar(m_viewport_idx);

		PhysDLL.AIGetDraftBuddies(out m_draft_buddies, focus_car);

		var cl = CarList.GetGlobal();

		bool show_stuff = false;
		var did_new_draft_dudes = false;

		// Change the appearance ID of one of the cars if it's not showing
		// and should be.  Change opacity of whole thing.
		for (int g = 0; g < m_draft_buddies.buddies.Length; ++g)
		{
			// Assumes the buddy list is no longer than the slot arrays, or indexing here will go
			// out of range.
			if (m_display_car_idxs[g] != m_draft_buddies.buddies[g])
			{
				did_new_draft_dudes = true;
				m_display_car_idxs[g] = m_draft_buddies.buddies[g];
			}
		}
		
		for (var i = 0; i < m_display_car_idxs.Length; ++i)
		{
			if (m_display_car_idxs[i] >= 0)
			{
				show_stuff = true;

				// Sprites are only looked up when some slot changed, which saves an appearance
				// lookup every frame.
				if (did_new_draft_dudes)
				{
					var app_id = cl[m_display_car_idxs[i]].passport.appearance_id;
					m_car_numbers[i].sprite = DORNEMEX.CarAppearanceManager.GetCarAppearance(app_id).car_number_sprite;
				}

				m_car_numbers[i].gameObject.SetActive(true);
			}

			else
			{
				// entire thing will be hidden through the global fader anyway,
				// but I guess we'll hide these so we can tell at a glance
				// this widget sucks ass.
				m_car_numbers[i].gameObject.SetActive(false);
			}
		}

		if (show_stuff)
		{
			if (m_draft_fader.alpha < 1.0f)
			{
				// Fades in at four units per second, so from zero it takes a quarter second.
				m_draft_fader.alpha += Time.deltaTime * 4.0f;
				if (m_draft_fader.alpha > 1.0f)
				{
					m_draft_fader.alpha = 1.0f;
				}
			}
		}

		else
		{
			if (m_draft_fader.alpha > 0.0f)
			{
				// Fades out twice as fast, an eighth of a second from full.
				m_draft_fader.alpha -= Time.deltaTime * 8.0f;
				if (m_draft_fader.alpha < 0.0f)
				{
					m_draft_fader.alpha = 0.0f;
				}
			}
		}	
	}
}
