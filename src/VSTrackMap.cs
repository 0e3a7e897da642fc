using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX;

/// <summary>
/// Minimap: the focus car's own marker, the car-number stamp of the leader or runner-up, and small
/// dots for every racing car, each drawn at most once per frame.
/// </summary>
public class VSTrackMap : MonoBehaviour, IVisualRequiringViewport
{
	void IVisualRequiringViewport.SetViewportIndex(int viewport_idx) { m_viewport_idx = viewport_idx; }


    [Tooltip("A generic map-dot asset.")]
    [SerializeField] Sprite m_little_circle;	

    [Tooltip("A link to the track image sub-object")]
    [SerializeField] Image m_track_image; // gets the trackmap-image
    	RectTransform m_track_rt; // and caches the rect-transform on Awake

	[Tooltip("A link to the sub object which can be cloned and used for map-dots")]
	[SerializeField] Image m_template_dot_subobject; // template from which other dots get cloned


	[Tooltip("A link to the object that represents the focus car on the trackmap")]
	[SerializeField] RectTransform m_focus_car_map_element_xf;

	[Tooltip("A link to the Image that should contain the focus car's driver sprite, presumably somewhere inside the \"focus car map element\"")]
	[SerializeField] Image m_focus_car_driver_image;


	enum DrawSize
	{
		LittleDot,
		CarStamp
	};

	struct DotData
	{
		public Image img;
		public RectTransform xf;
	};

	int m_viewport_idx;
	bool m_enabled;
	TrackMapData m_tmd;

	int[] m_cars_requiring_little_circle;

	bool[] m_drew_car;
	List<DotData> m_child_dots;
	int m_cur_dot;


	static bool should_show_other_car(PhysType.RaceMode rm)
	{
    	return(rm == PhysType.RaceMode.RM_RACE);
	}

	static bool should_show_little_circle_cars(PhysType.RaceMode rm)
	{
		// Outside qualifying the dots are always shown; in qualifying only for a non-default
		// qualifying type.
		if(rm != PhysType.RaceMode.RM_QUALIFY) { return true; } // default
    	if(DORNEMEXOptionsHub.GetGlobal().GetQualifyType() != default(PhysType.QualifyType)) { return true; }
    	return false;
	}

	static int get_other_car(int focus_car)
	{
    	PhysType.LPlaceList pl;
    	PhysDLL.LMPhysicsGetPlaceList(out pl);

    	int car = pl.car_by_place[0];
    	// The leader, or the second-place car when the focus car leads; needs at least two cars in
    	// the place list.
    	if(car != focus_car) { return car; } else { return pl.car_by_place[1]; }
	}

	static Vector3 get_car_loc(int car)
	{
		return DORNEMEXPhysXProvider.GetGlobal().GetCarTransform(car).position;
	}

	static Sprite get_sprite(int car)
	{
		CarList	carlist = CarList.GetGlobal();
		CarEntry entry = carlist[car];
		return CarAppearanceManager.GetCarAppearance(entry.passport.appearance_id).car_number_sprite;
	}

	static TrackMapData get_tmd()
	{
		IEventInfo etr = DORNEMEXOptionsHub.GetGlobal().GetEventInfo(); // get track map data
	    return etr.track.trackMapData;
	}

	static int[] get_playoff_cars()
	{
		DORNEMEX.GameState.ISeasonProgressViewModel spvm = DORNEMEX.GameState.GSProxy.gameState.GetSeasonProgressViewModel();
    	if(spvm == null) { return null; }

	    CarList cl = CarList.GetGlobal();
		int num_racing_cars = cl.GetRacingCarCount();

	    List<int> aret = new List<int>();

		for(int i = 0; i < num_racing_cars; ++i)
		{
		    ParticipantId participant_name = cl[i].passport.participant_id;
		    if(spvm.IsParticipantInPlayoffs(participant_name)) { aret.Add(i); }
	  	}

	  	return aret.ToArray();
	}

	static int[] get_all_cars()
	{
	    CarList cl = CarList.GetGlobal();
		int num_racing_cars = cl.GetRacingCarCount();

		int[] ret = new int[num_racing_cars];
		for(int i = 0; i < num_racing_cars; ++i) { ret[i] = i; }
		return ret;
	}

	static int[] get_cars_requiring_little_circle()
	{
	    return get_all_cars(); // always returns all cars
	}

	static List<RectTransform> cache_dot_xfs(List<Image> d)
	{
  		List<RectTransform> ret = new List<RectTransform>(d.Count);
  		for(int i = 0; i < d.Count; ++i) { ret.Add(d[i].GetComponent<RectTransform>()); }
  		return ret;
	}

	static List<DotData> clone_child_dots(Image img)
	{
		List<DotData> ret = new List<DotData>();
		// Fixed pool; each frame's draws take slots from it, and any beyond 40 are dropped
		// silently.
		const int num_dots_to_clone = 40;
		for(int i = 0; i < num_dots_to_clone; ++i)
		{
		  // http://answers.unity.com/answers/1099622/view.html
		  Image icln = Instantiate(img, img.gameObject.transform.parent); // I probably had to set the parent in order to ensure my clone is shown properly
		  icln.gameObject.name = string.Format("VSTrackMap/cloned-dot:{0}", i);
		  DotData d = new DotData();
		  d.img = icln;
		  d.xf = icln.GetComponent<RectTransform>();
		  ret.Add(d);
		}
		return ret;
	}

	static void set_size(RectTransform rt, DrawSize ds)
	{
		switch(ds)
		{
		case DrawSize.LittleDot: rt.sizeDelta = new Vector2(10, 10); break; // good for non-exhibition
		case DrawSize.CarStamp: rt.sizeDelta = new Vector2(70, 35); break;
		}
	}

	void begin_draw()
	{
		for(int i = 0; i < m_drew_car.Length; ++i) { m_drew_car[i] = false; }
	    m_cur_dot = 0;
	}

	DotData get_child_dot(int idx)
	{
	    // Slots are used from the end of the list backwards, so slot 0 is the last clone.
	    return m_child_dots[m_child_dots.Count - 1 - idx];
	}

	void end_draw()
	{
		// shut off the remaining dots that we didn't draw
		while(m_cur_dot < m_child_dots.Count)
		{
			// Unused slots are hidden rather than destroyed, so the pool can be reused next frame.
			get_child_dot(m_cur_dot).img.enabled = false;
			m_cur_dot++;
		}
	}

	// uses m_tmd to convert [x,z] worldspace coordinates into an "anchoredPosition" in trackspace which can be used to give any RectTransform 
	Vector3 get_anchored_position_for_trackmap_pos(Vector3 world_loc)
	{
    	Vector2 track_bytes_x_y = m_tmd.TransformWorldSpaceToTexel(world_loc);

	    RectTransform	ttransform = m_track_rt;
	    Rect trackmap_rect = ttransform.rect;

	    // Converts a 0..1 texel fraction to local units, e.g. 0.25 on a 400-wide rect gives 100.
	    track_bytes_x_y.x *= trackmap_rect.width; 	// map from width/height percentage to screen pixels
	    track_bytes_x_y.y *= trackmap_rect.height;	// ^

	    // Texel y grows downward from the top while anchoredPosition y grows upward, so y is
	    // flipped against the rect height.
	    track_bytes_x_y.y = trackmap_rect.height - track_bytes_x_y.y; // flip y
	    return new Vector3(track_bytes_x_y.x, track_bytes_x_y.y, 0);

	}

	void draw_sprite_at_world_loc(Vector3 world_loc, Sprite spr, DrawSize ds)
	{
		if(m_cur_dot >= m_child_dots.Count) { return; }

		DotData d = get_child_dot(m_cur_dot);
    	Image icurdot = d.img;
    	RectTransform cur_dotrt = d.xf;

    	cur_dotrt.anchoredPosition = get_anchored_position_for_trackmap_pos(world_loc);
	    set_size(cur_dotrt, ds);
	    icurdot.sprite = spr;
	    icurdot.enabled = true;

		m_cur_dot++;
	}

	void draw_sprite_for_car(int car, Sprite spr, DrawSize ds)
	{
		if(car < 0) { return; }
		// m_drew_car stops a car drawn earlier this frame (focus or stamp) from also getting a
		// little dot, so draw order sets priority.
		if(m_drew_car[car]) { return; }

		draw_sprite_at_world_loc(get_car_loc(car), spr, ds);

		m_drew_car[car] = true;
	}

	void draw_carnumber_sprite_for_car(int car)
	{
		draw_sprite_for_car(car, get_sprite(car), DrawSize.CarStamp);
	}

	void draw_focus_car_sprite(int car)
	{
		if(m_focus_car_driver_image == null || m_focus_car_map_element_xf == null) { return; }
		m_focus_car_driver_image.sprite = get_sprite(car);

		m_focus_car_map_element_xf.anchoredPosition = get_anchored_position_for_trackmap_pos(get_car_loc(car));

		// Marked as drawn so the little-dot pass skips the focus car.
		m_drew_car[car] = true;
	}


	void Awake()
	{
		TrackMapData tmd = get_tmd();
    	// Without valid map data nothing else is initialised and Update does nothing.
    	m_enabled = (tmd != null && tmd.IsValid()); // if invalid, just disable all the dot-gizmos, there's no track map for this track
    	if(!m_enabled) { return; }

    	m_tmd = tmd;

    	m_cars_requiring_little_circle = get_cars_requiring_little_circle();
    	m_drew_car = new bool[CarList.GetGlobal().GetRacingCarCount()];

	    m_cur_dot = 0;
	    m_child_dots = clone_child_dots(m_template_dot_subobject);
	    // Hidden after cloning so the clones copy its active state before it is hidden.
	    m_template_dot_subobject.gameObject.SetActive(false); // ensures template, which isn't even actually used but makes it easy to adjust on screen, gets hidden

	    // Initialize Focus Car stuff
	    if(m_focus_car_map_element_xf != null)
	    {
	    	// Last sibling renders on top of the cloned dots.
	    	m_focus_car_map_element_xf.SetAsLastSibling(); // just float it to the top, who cares
	    }

	    m_track_image.sprite = m_tmd.GetSprite(); // Set up the track image

	   	m_track_rt = m_track_image.GetComponent<RectTransform>(); // track map should always be RectTransform
	}

	void Update()
	{
		if(!m_enabled) { return; } // if disabled because there's no track map, don't draw any dots

		PhysType.RaceMode rm = PhysDLL.GetRaceMode();
    	int focus_car = DORNEMEXGameMaster.GetGlobal().GetFocusCar(m_viewport_idx);

		// Must run before any draw call: it clears the per-car drawn flags and restarts the dot
		// pool.
		begin_draw();

	    // Focus Car Stamp
	    draw_focus_car_sprite(focus_car);

	    // Second Car Stamp
	    if(should_show_other_car(rm)) { draw_carnumber_sprite_for_car(get_other_car(focus_car)); }

	    // up to 40 Little circles
	    // note: this means we can't display more than 40 cars
		if(m_cars_requiring_little_circle != null && should_show_little_circle_cars(rm))
		{
			for(int i = 0; i < m_cars_requiring_little_circle.Length; ++i)
			{
				draw_sprite_for_car(m_cars_requiring_little_circle[i], m_little_circle, DrawSize.LittleDot);
			}
		}

	    // Must follow all draw calls so only the slots left unused are hidden.
	    end_draw();
	}

}
