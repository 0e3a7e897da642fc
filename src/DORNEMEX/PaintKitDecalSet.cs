/*
 * Unity component that holds the paint kit decal materials and number renderers for one car model
 * and league, and maps a decal graphic group to its material.
 */
using UnityEngine;

namespace DORNEMEX
{
	class PaintKitDecalSet : MonoBehaviour
	{
		[SerializeField]
		public CarManager.CarModel		m_car_model;
		[SerializeField]
		public LeagueType							m_league;

		[SerializeField]
		public Material	m_hood;
		[SerializeField]
		public Material	m_decklid;
		[SerializeField]
		public Material	m_rear_tv;
		[SerializeField]
		public Material	m_front_wheel;
		[SerializeField]
		public Material	m_rear_wheel;
		[SerializeField]
		public Material	m_number_sprite;
		[SerializeField]
		public Material	m_number_ones_sprite;
		[SerializeField]
		public Material	m_number_tens_sprite;

		/// <summary>
		/// Renderers for the car number, split into whole-number, ones-digit and tens-digit groups.
		/// </summary>
		[SerializeField]
		public MeshRenderer[]m_number_mesh_renderers;
		[SerializeField]
		public MeshRenderer[]m_ones_number_mesh_renderers;
		[SerializeField]
		public MeshRenderer[]m_tens_number_mesh_renderers;

		/// <summary>
		/// Only the hood, decklid, rear TV and wheel groups have cases, and any other group falls
		/// through to the rear wheel material. The number sprite materials cannot be reached
		/// through this method.
		/// </summary>
		public Material GetMaterial(UI.PaintKitTextureBuilder.PaintKitCarTextureBuilder.DecalCarGraphicGroups group)
		{
			switch(group)
			{
				case UI.PaintKitTextureBuilder.PaintKitCarTextureBuilder.DecalCarGraphicGroups.HOOD:		return m_hood;
				case UI.PaintKitTextureBuilder.PaintKitCarTextureBuilder.DecalCarGraphicGroups.DECKLID:		return m_decklid;
				case UI.PaintKitTextureBuilder.PaintKitCarTextureBuilder.DecalCarGraphicGroups.REAR_TV:		return m_rear_tv;
				case UI.PaintKitTextureBuilder.PaintKitCarTextureBuilder.DecalCarGraphicGroups.FRONT_WHEEL:		return m_front_wheel;
				case UI.PaintKitTextureBuilder.PaintKitCarTextureBuilder.DecalCarGraphicGroups.REAR_WHEEL:		return m_rear_wheel;
			}
			return m_rear_wheel;
		}
	}
}
