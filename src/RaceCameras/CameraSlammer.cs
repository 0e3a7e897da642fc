/*
 * Adds a short camera jolt when the car a viewport follows takes a hard, non-ground hit. LateStart
 * subscribes it to the focus car's collision notifier. NotifyCollision then sets a target offset
 * per axis from the hit direction and strength. Update, called each frame, eases the offset to
 * that target over 0.1 s and back to zero over 0.25 s. ApplySlamEffect moves and tilts the camera
 * transform by the current offset. The x and z axes run separate timers, so a side hit and a front
 * hit can overlap.
 */
using UnityEngine;

using DORNEMEX.CarManager;


namespace RaceCameras
{
	class CameraSlammer : ICarCollisionListener
	{
		/// <summary>
		/// Durations in seconds for easing out to the slam target and returning to zero; Update
		/// divides by them to get the lerp fraction.
		/// </summary>
		private const float TIME_TO_GET_TO_SLAM = 0.1f;
		private const float TIME_TO_GET_BACK_TO_ZERO = 0.250f;

		// output value
		private Vector3 offset_for_slam;

		// precalculated per crash
		private Vector3 start_slam_pos;
		private Vector3 end_slam_pos;

		private float time_to_get_to_slam_x;
		private float time_to_get_to_slam_z;
		private float time_to_get_to_zero_x;
		private float time_to_get_to_zero_z;

		/// <summary>
		/// Which viewport this slammer serves; used to find that viewport's focus car both at
		/// LateStart and on every hit.
		/// </summary>
		private int viewport_idx;

		public CameraSlammer(int viewport_idx)
		{
			this.viewport_idx = viewport_idx;
		}
		
		private static bool is_normal_a_plausible_ground_collision(Vector3 n)
		{
			// if we hit something more vertical than angled, don't treat it as a ground wheel collision
			return (DORNEMEXMath.Abs(n.y) >= 0.7f);
		}

		/// <summary>
		/// Starting from the current offset means a new hit mid-slam ramps from where the camera
		/// already is instead of jumping. Both timers for the axis restart.
		/// </summary>
		private void set_camera_slam_z(float amt)
		{
			start_slam_pos.z = offset_for_slam.z;
			time_to_get_to_slam_z = TIME_TO_GET_TO_SLAM;
			time_to_get_to_zero_z = TIME_TO_GET_BACK_TO_ZERO;
			end_slam_pos.z = amt;
		}

		private void set_camera_slam_x(float amt)
		{
			start_slam_pos.x = offset_for_slam.x;
			time_to_get_to_slam_x = TIME_TO_GET_TO_SLAM;
			time_to_get_to_zero_x = TIME_TO_GET_BACK_TO_ZERO;
			end_slam_pos.x = amt;
		}

		/// <summary>
		/// Returns silently when the viewport index is out of range or the focus car has no
		/// notifier; the slammer then never receives hits.
		/// </summary>
		public void LateStart()
		{
			DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();

			if (viewport_idx >= gm.GetMaxViewports())
			{
				return;
			}

			int car_idx = gm.GetFocusCar(viewport_idx);

			Rigidbody rb = DORNEMEXPhysXProvider.GetGlobal().GetRigidBody(car_idx);

			CarCollisionNotifier notifier = rb.GetComponent<CarCollisionNotifier>();

			if(notifier == null)
			{
				return;
			}

			notifier.AddListener(this);
		}

		/// <summary>
		/// Adds to the transform instead of setting it, so it must run on a freshly placed camera
		/// each frame or the offsets pile up. A full front hit, z = -1, moves the camera back 0.3
		/// units and changes its pitch by -3 degrees.
		/// </summary>
		public void ApplySlamEffect(Transform xf)
		{
			// left/right
			xf.position += offset_for_slam.x * 0.4f * xf.right;

			// front/back
			xf.position += offset_for_slam.z * 0.3f * xf.forward;

			Vector3 euler = xf.eulerAngles;

			euler.z -= offset_for_slam.x * 4;
			euler.x += offset_for_slam.z * 3;

			xf.eulerAngles = euler;
		}

		/// <summary>
		/// The fraction is time left over total time, so it starts at 1 (start position) and
		/// reaches 0 (target). With 0.05 s of 0.1 s left, z sits midway. Clamping to 0 lets the
		/// last frame land exactly on the target before the return phase begins.
		/// </summary>
		public void Update()
		{
			Vector3 zero = Vector3.zero;

			if(time_to_get_to_slam_z > 0)
			{
				time_to_get_to_slam_z -= Time.deltaTime;
				if(time_to_get_to_slam_z < 0)
				{
					time_to_get_to_slam_z = 0;
				}
				
				offset_for_slam.z = Mathf.Lerp(end_slam_pos.z, start_slam_pos.z, time_to_get_to_slam_z / TIME_TO_GET_TO_SLAM);
			}
			else if(time_to_get_to_zero_z > 0)
			{
				time_to_get_to_zero_z -= Time.deltaTime;
				if(time_to_get_to_zero_z < 0)
				{
					time_to_get_to_zero_z = 0;
				}

				offset_for_slam.z = Mathf.Lerp(zero.z, end_slam_pos.z, time_to_get_to_zero_z / TIME_TO_GET_BACK_TO_ZERO);
			}

			if (time_to_get_to_slam_x > 0)
			{
				time_to_get_to_slam_x -= Time.deltaTime;
				if (time_to_get_to_slam_x < 0)
				{
					time_to_get_to_slam_x = 0;
				}

				offset_for_slam.x = Mathf.Lerp(end_slam_pos.x, start_slam_pos.x, time_to_get_to_slam_x / TIME_TO_GET_TO_SLAM);
			}
			else if (time_to_get_to_zero_x > 0)
			{
				time_to_get_to_zero_x -= Time.deltaTime;
				if (time_to_get_to_zero_x < 0)
				{
					time_to_get_to_zero_x = 0;
				}

				offset_for_slam.x = Mathf.Lerp(zero.x, end_slam_pos.x, time_to_get_to_zero_x / TIME_TO_GET_BACK_TO_ZERO);
			}
		}

		/// <summary>
		/// Viewport count and focus car are rechecked on every hit, since they can change after
		/// LateStart.
		/// </summary>
		void ICarCollisionListener.NotifyCollision(int car_idx, Rigidbody rb, Collision c)
		{
			// ignore if the hit was really weak
			if(c.impulse.sqrMagnitude < 3000 * 3000)
			{
				return;
			}

			DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();

			if (viewport_idx >= gm.GetCurrentViewportCount())
			{
				// this camera slammer is no longer valid
				return;
			}

			if (gm.GetFocusCar(viewport_idx) != car_idx)
			{
				return;
			}

			int num_hits_north = 0;
			int num_hits_south = 0;
			int num_hits_east = 0;
			int num_hits_west = 0;

			foreach(ContactPoint cp in c.contacts)
			{
				if (is_normal_a_plausible_ground_collision(cp.normal))
				{
					continue; // not interesting to us at the moment
				}

				// The impulse is flipped to point along each contact normal, so its direction
				// relative to the car's axes is consistent across contacts.
				Vector3 contact_direction = c.impulse;
				if(Vector3.Dot(cp.normal, contact_direction) < 0)
				{
					contact_direction = -contact_direction;
				}

				Vector3 normalized_impulse = contact_direction.normalized;
				float front_dot = Vector3.Dot(normalized_impulse, rb.transform.forward);
				float right_dot = Vector3.Dot(normalized_impulse, rb.transform.right);

				if (front_dot > 0.17f) // 10 degrees
				{
					// hit from front
					++num_hits_north;
				}
				else if(front_dot < -0.17f) // 10 degrees
				{
					// hit from back
					++num_hits_south;
				}

				if(right_dot > 0.015f) // 1 degrees
				{
					// hit from right
					++num_hits_east;
				}
				else if(right_dot < -0.015f)
				{
					// hit from left
					++num_hits_west;
				}
			}

			// Strength comes from the impulse magnitude, using the 3000–15000 input range and
			// 0.2–1.0 output range passed to Map.
			float scalar_to_apply_to_camera_slam = DORNEMEXMath.Map(3000, 15000, 0.2f, 1.0f, c.impulse.magnitude);
			// Majority vote per axis, with each axis decided on its own. A tie goes to the front
			// or right side, which gives a negative offset.
			if(num_hits_north != 0 || num_hits_south != 0)
			{
				if(num_hits_north >= num_hits_south)
				{
					set_camera_slam_z(-scalar_to_apply_to_camera_slam);
				}
				else if(num_hits_south > num_hits_north)
				{
					set_camera_slam_z(scalar_to_apply_to_camera_slam);
				}
			}

			if (num_hits_east != 0 || num_hits_west != 0)
			{
				if (num_hits_east >= num_hits_west)
				{
					set_camera_slam_x(-scalar_to_apply_to_camera_slam);
				}
				else if (num_hits_west > num_hits_east)
				{
					set_camera_slam_x(scalar_to_apply_to_camera_slam);
				}
			}
		}
	}
}
