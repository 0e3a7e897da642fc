using UnityEngine;
using DORNEMEX.Input;

/// <summary>
/// Orbits a forward chase camera around the player's car with the look stick, keeps it above the
/// terrain, and aims it at the car.
/// </summary>
public class ChaseCamOrbiter
{
	private float m_last_angle = 0;
	private Vector3 m_last_ground_n = Vector3.zero;
	private bool m_active = false;
	private float m_terrain_boost = 0;

	public enum UpdateResult
	{
		EdgeDetected,
		NothingHappens,
	}

	static private bool get_terrain_hit(Vector3 p, out RaycastHit hit)
	{
		int terrain_mask = 1 << LayerMask.NameToLayer("Terrain");
		Ray r = new Ray(p, Vector3.down);
		// The ray reaches 10 units below world y = 0, whatever the start height.
		float raycast_len = p.y + 10;
		return Physics.Raycast(r, out hit, raycast_len, terrain_mask, QueryTriggerInteraction.Ignore);
	}

	static private IPlayerControls get_playercontrols_for_car(int focus_car)
	{
		// Cars with no player index get no controls, which turns the orbiter off.
		int player_idx = DORNEMEXGameMaster.GetGlobal().GetPlayerIndex(focus_car);
		if (player_idx < 0)
			return null;

		return DORNEMEX.InputSys.Global().GetPlayerControls(player_idx);
	}

	static private bool should_enable_chasecam_orbiter(PhysType.LCarStats cs, CamTypeProperties cam_props)
	{
		if (!cam_props.IsChaseCamOrbiterEnabled())
			return false;

		if ((cs.driver_status & PhysType.DriverStatus.DRIVERSTATUS_IS_PLAYER) == 0)
			return false;

		return true;
	}

	private void apply_controller_rotation_to_camera(IPlayerControls pc, Transform camera_xf, int focus_car, bool enabled)
	{
		if (!enabled)
		{
			m_active = false;
			return;
		}

		var cs = pc.GetGameControllerState();
		const float input_deadzone = 0.4f;

		float x = cs.GetAnalog(GameAnalogControlType.LOOK);
		float y = cs.GetAnalog(GameAnalogControlType.LOOK_FWD_BACK);

		// Circular deadzone of radius 0.4. Diagonals are treated the same as straight axes.
		float len_squared = x * x + y * y;

		//circular deadzone check
		if (len_squared <= input_deadzone * input_deadzone)
		{
			m_active = false;
			return;
		}

		Vector2 input = new Vector2(x, y);
		input.Normalize();

		//Dot product is length of normalized1 * normalized2 * cos(theta)
		//Therefore, Acos(Dot) gives us back theta
		float dot = Vector2.Dot(Vector2.up, input);
		// This is the angle from stick-up. Acos alone cannot tell left from right, so the sign
		// comes from x below: right is 90, left is -90, back is 180.
		float ang = Mathf.Acos(dot);
		float deg = ang * Mathf.Rad2Deg;
		float abs_deg = Mathf.Abs(deg);
		if (x < 0)
			abs_deg *= -1;

		float final_rot = abs_deg;

		GameObject focus_car_go = DORNEMEXPhysXProvider.GetGlobal().GetCarGameObject(focus_car);
		Transform focus_car_xf = focus_car_go.transform;

		RaycastHit hit;
		Vector3 ground_n = Vector3.up;
		if (get_terrain_hit(focus_car_xf.position, out hit))
		{
			ground_n = hit.normal;
		}

		//Very nasty steering path smoothing action
		if (m_active)
		{
			// Runs only after the first active frame; on activation the camera snaps to the
			// target. The normal blends a fixed 10% per frame. The angle blends deltaTime*10,
			// about 0.17 per frame at 60 fps.
			const float N_SMOOTH = 0.1f;
			const float ANG_SMOOTH = 10f;
			float ang_lerp = Time.deltaTime * ANG_SMOOTH;
			ground_n = Vector3.Lerp(m_last_ground_n, ground_n, N_SMOOTH);
			final_rot = Mathf.LerpAngle(m_last_angle, final_rot, ang_lerp);
		}

		m_last_ground_n = ground_n;
		m_last_angle = final_rot;

		//Rotate the camera around the car on the plane defined by the ground's normal
		camera_xf.RotateAround(focus_car_xf.position, ground_n, final_rot);

		//Check how close we are to having a vector 90 degs ccw or cw from straight up
		float near_flip = Mathf.Abs(Mathf.Abs(final_rot % 180) - 90);

		const float BACK_DROP = 9.144f;
		const float UP_DROP = -0.4f;

		// near_flip is 90 with the camera straight behind or ahead (final_rot 0 or 180) and 0 at a
		// side view (final_rot ±90).
		float vert_drop = DORNEMEXMath.Map(90, 0, 0f, 0.3f, near_flip);
		float max_dist = (focus_car_xf.position - camera_xf.position).magnitude;
		float backup_drift = DORNEMEXMath.Map(90, 0, 0, UP_DROP, near_flip);
		//Translate down and away, clockwise, so car is coming at us
		camera_xf.Translate(new Vector3(0f, backup_drift, vert_drop*max_dist), Space.Self);

		//Adjust terrain_boost but only after all the repositioning.
		if (!m_active)
		{
			// The boost restarts from zero each time the orbiter becomes active.
			m_terrain_boost = 0;
		}

		//Now we got to implement camera beam bending (like when you walk too close to a wall)
		float camera_initial_height = camera_xf.position.y;

		//Shoot ray from camera through cab to terrain
        if (!get_terrain_hit(camera_xf.position, out hit))
        {
            //No hit, so multiply by 0.97
            m_terrain_boost = BACK_DROP - (BACK_DROP - m_terrain_boost) * 0.97f;
        }
        else 
		{
			//Clear beam bend action
			Vector3 new_camera_pos = hit.point;

			// The camera is kept at least 0.5 above the terrain hit and is never moved down.
			new_camera_pos.y += 0.5f; //height above physics collision plane that we're allowing
			if (new_camera_pos.y < camera_initial_height)
				new_camera_pos.y = camera_initial_height;

			camera_xf.position = new_camera_pos;

			//Hit, so multiply by 0.97.
			m_terrain_boost *= 0.97f;
		}

		//Clamp terrain_boost
		m_terrain_boost = DORNEMEXMath.Bound(m_terrain_boost, 0, BACK_DROP);

		//Only apply terrain boost at the end
		Vector3 c_pos = camera_xf.position;
		// With no terrain below, the boost closes 3% of its gap to BACK_DROP each frame: 0.27,
		// then 0.54 starting from 0. On a hit it decays by 3%. It is applied last so the terrain
		// check uses the unboosted height.
		c_pos.y += m_terrain_boost;
		camera_xf.position = c_pos;

		//Position calcs done, look at car
		Vector3 car_pos = focus_car_xf.position;
		// Aims at 1.6 above the car's origin rather than at the origin itself.
		car_pos.y += 1.6f;
		camera_xf.LookAt(car_pos);

		m_active = true;
	}

	//This must come at the end of the camera transform chain
	public UpdateResult Update(Transform camera_xf, int focus_car, PhysType.LCarStats focus_car_lstats, CamTypeProperties cam_props)
	{
		bool before = m_active;
		IPlayerControls pc = get_playercontrols_for_car(focus_car);

		bool enabled = false;
		if (pc != null && should_enable_chasecam_orbiter(focus_car_lstats, cam_props))
		{
			enabled = true;
		}

		// This is called even when disabled so that m_active gets cleared.
		apply_controller_rotation_to_camera(pc, camera_xf, focus_car, enabled);

		// EdgeDetected is reported on a change in either direction: the orbiter taking over or
		// letting go.
		if (m_active != before)
			return UpdateResult.EdgeDetected;
		else
			return UpdateResult.NothingHappens;
	}
}
