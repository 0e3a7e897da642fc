/*
 * Unity component that gathers one set of race cameras from its direct children, indexed by
 * CamType. Awake picks VP1 and cockpit cameras by lowercase name prefix, makes the VP2 camera by
 * cloning VP1, and switches them all off. RaceCameraPackage then reads them by type or per player.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX;

namespace RaceCameras
{
	public class RaceCameraSet : MonoBehaviour
	{
		public enum CamType
		{
			VP1,
			VP2,
			COCKPIT
		}

		private const string VP1_PRE = "viewport_1_";
		private const string VP2_PRE = "viewport_2_";
		private const string COCKPIT_PRE = "cockpit_";

		/// <summary>
		/// Indexed by the CamType value: 0 VP1, 1 VP2, 2 COCKPIT.
		/// </summary>
		private Camera[] m_cams;

		private void set_cam(CamType type, Camera c)
		{
			int idx = (int)type;

			m_cams[idx] = c;
		}

		/// <summary>
		/// Matching ignores case because the name is lowercased. VP2 never matches a child, since
		/// create_vp2_cam fills that slot.
		/// </summary>
		private bool object_is(CamType type, string name)
		{
			string name_norm = name.ToLower();

			switch (type)
			{
				case CamType.VP1:
					return name_norm.StartsWith(VP1_PRE);
				case CamType.VP2:
					return false;
				case CamType.COCKPIT:
					return name_norm.StartsWith(COCKPIT_PRE);
			}

			return false;
		}

		/// <summary>
		/// The clone's name is lowercased before the prefix swap so the lowercase constant matches.
		/// Its AudioListener is removed.
		/// </summary>
		private void create_vp2_cam()
		{
			Camera orig = m_cams[0];
			Camera c = Instantiate(orig);

			c.transform.SetParent(transform);

			c.name = orig.name.ToLower().Replace(VP1_PRE, VP2_PRE);

			AudioListener listener = c.GetComponent<AudioListener>();

			if (listener != null)
				Destroy(listener);

			m_cams[1] = c;
		}

		private void find_cams()
		{
			Transform tx = transform;
			int child_count = tx.childCount;

			for (int i = 0; i < child_count; i++)
			{
				Transform child = tx.GetChild(i);
				string name = child.name;
				Camera c = child.GetComponent<Camera>();

				// If several children match a type, the last one wins.
				foreach (CamType type in (CamType[])Enum.GetValues(typeof(CamType)))
				{
					if (object_is(type, name))
						set_cam(type, c);
				}
			}

			create_vp2_cam();
		}

		/// <summary>
		/// Every slot is dereferenced here, so the set needs a child whose name starts with the VP1
		/// prefix and one with the cockpit prefix.
		/// </summary>
		private void Awake()
		{
			int count = Enum.GetValues(typeof(CamType)).Length;
			m_cams = new Camera[count];

			find_cams();

			for (int i = 0; i < m_cams.Length; i++)
			{
				Camera c = m_cams[i];

				c.gameObject.SetActive(false);
			}
		}

		public Camera GetCam(CamType type)
		{
			int idx = (int)type;

			return m_cams[idx];
		}

		public void ForAllCams(Action<Camera> f)
		{
			for (int i = 0; i < m_cams.Length; i++)
				f(m_cams[i]);
		}

		/// <summary>
		/// Player 0 gets the VP1 and cockpit cameras, player 1 gets VP2, and any other index yields
		/// nothing.
		/// </summary>
		public IEnumerator<Camera> GetCamsForPlayer(int player_idx)
		{
			switch(player_idx)
			{
				case 0:
					yield return GetCam(CamType.VP1);
					yield return GetCam(CamType.COCKPIT);
					break;
				case 1:
					yield return GetCam(CamType.VP2);
					break;
			}
		}
	}
}
