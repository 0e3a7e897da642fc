/*
 * Tracks the upgrades fitted to a car and turns them into physics upgrade values for a given track
 * type. Each owned upgrade is stored with per-category multipliers. GetCarUpgrades starts from the
 * default upgrade values and adds every BASE upgrade from the game's catalogue, plus COMPETITION
 * upgrades in competition mode only. It then adds each owned upgrade scaled by its multipliers.
 * The owned list is the whole save state and goes to and from the save system as is.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NMGIEngineCore;

namespace DORNEMEX.GameState
{
	/// <summary>
	/// Multipliers on an upgrade's deltas, where 1.0 applies a delta at full strength; for example,
	/// power 0.5 halves every power-related delta.
	/// </summary>
	[Serializable]
	public class UpgradeModAmount
	{
		public float mass		= 1.0F;
		public float power		= 1.0F;
		public float drag		= 1.0F;
		public float grip		= 1.0F;
		public float pitcrew_speed	 = 1.0F;
		public float pitcrew_accuracy = 1.0F;
	}

	[Serializable]
	public class ScaledUpgrade
	{
		public UpgradeId id;
		public UpgradeModAmount modAmount;

		public ScaledUpgrade(UpgradeId upgrade, UpgradeModAmount mod_amount)
		{
			id = upgrade;
			modAmount = mod_amount;
		}

		/// <summary>
		/// Leaves modAmount null, which apply_deltas_to_car_upgrades treats as every multiplier
		/// being 1.0.
		/// </summary>
		public ScaledUpgrade()
		{
		}
	}

	public class UpgradeCollection : IUpgradeCollection
	{
		[Serializable]
		private class Data
		{
			public List<ScaledUpgrade> upgrades;
		};

		public UpgradeCollection()
		{
			m_data = new Data();
			m_data.upgrades = new List<ScaledUpgrade>();
		}

		/// <summary>
		/// Adds one upgrade's deltas onto the running totals in u. Power scales the peak rpm and
		/// power factors, mass the mass factor, grip the downforce and grip values, drag the drag
		/// factor, and each pit crew multiplier its own field. Redline, compliance, brake, damage
		/// and breakdown deltas are always added unscaled. For example, a power_factor delta of
		/// 0.04 with power 0.5 adds 0.02.
		/// </summary>
		private void apply_deltas_to_car_upgrades(ref NHostData.CarUpgrades u, DORNEMEX.UpgradeData.ICarUpgradeDeltas d, DORNEMEX.TrackData.TrackType track_type, UpgradeModAmount mod_amt)
		{
			float power_mod = mod_amt == null ? 1.0F : mod_amt.power;
			float mass_mod  = mod_amt == null ? 1.0F : mod_amt.mass;
			float drag_mod  = mod_amt == null ? 1.0F : mod_amt.drag;
			float grip_mod  = mod_amt == null ? 1.0F : mod_amt.grip;
			float pitcrew_speed_mod    = mod_amt == null ? 1.0F : mod_amt.pitcrew_speed;
			float pitcrew_accuracy_mod = mod_amt == null ? 1.0F : mod_amt.pitcrew_accuracy;

			u.redline_factor				+= d.redline_factor;
			u.torque_peak_rpm_factor	    += d.torque_peak_rpm_factor * power_mod;
			u.power_peak_rpm_factor		    += d.power_peak_rpm_factor * power_mod;
			u.mass_factor					+= d.mass_factor * mass_mod;
			u.front_downforce				+= d.front_downforce * grip_mod;
			u.rear_downforce				+= d.rear_downforce * grip_mod;
			u.front_compliance				+= d.front_compliance;
			u.rear_compliance				+= d.rear_compliance;
			u.brake_force					+= d.brake_force;
			u.damage_factor					+= d.damage_factor;
			u.breakdown_factor				+= d.breakdown_factor;
			u.pitcrew_speed    				+= d.pitcrew_speed    * pitcrew_speed_mod;
			u.pitcrew_accuracy 				+= d.pitcrew_accuracy * pitcrew_accuracy_mod;

			// Dirt tracks use the dirt power and grip deltas with the normal drag delta.
			// Superspeedways use the superspeedway power and drag deltas with normal grip, and
			// every other track uses the normal set.
			if (TrackDataUtil.IsTrackTypeDirt(track_type))
			{
				u.power_factor				+= d.dirt_power_factor * power_mod;
				u.front_grip				+= d.dirt_front_grip * grip_mod;
				u.rear_grip					+= d.dirt_rear_grip * grip_mod;
				u.drag_factor				+= d.drag_factor * drag_mod;
			}
			else if (track_type == DORNEMEX.TrackData.TrackType.SUPERSPEEDWAY)
			{
				u.power_factor				+= d.ss_power_factor * power_mod;
				u.drag_factor				+= d.ss_drag_factor * drag_mod;
				u.front_grip				+= d.front_grip * grip_mod;
				u.rear_grip					+= d.rear_grip * grip_mod;
			}
			else
			{
				u.power_factor				+= d.power_factor * power_mod;
				u.drag_factor				+= d.drag_factor * drag_mod;
				u.front_grip				+= d.front_grip * grip_mod;
				u.rear_grip					+= d.rear_grip * grip_mod;
			}
		}

		private bool upgrades_contains(UpgradeId upgrade)
		{
			return (m_data.upgrades.Find(u => u.id == upgrade) != null);
		}

		public bool HasUpgrade(UpgradeId upgrade)
		{
			return upgrades_contains(upgrade);
		}

		/// <summary>
		/// Nothing checks for duplicates, so adding an id twice stores two entries, and
		/// GetCarUpgrades applies its deltas twice.
		/// </summary>
		public void AddUpgrade(UpgradeId upgrade, UpgradeModAmount upgrade_mod_amount)
		{
			IUpgradeInfo info = GSProxy.gameState.GetGameDataProvider().upgradeList.GetById(upgrade);

			if (info.hasPrerequisite)
			{
			}

			m_data.upgrades.Add(new ScaledUpgrade(upgrade, upgrade_mod_amount));
		}

		public NHostData.CarUpgrades GetCarUpgrades(DORNEMEX.TrackData.TrackType track_type)
		{
			NHostData.CarUpgrades u = CarDataProvider.MakeDefaultUpgrade();

			IUpgradeList upgradeList = GSProxy.gameState.GetGameDataProvider().upgradeList;
			foreach (IUpgradeInfo info in upgradeList)
			{
				if (info.type == DORNEMEX.UpgradeData.UpgradeType.BASE)
				{
					apply_deltas_to_car_upgrades(ref u, info.upgradeDeltas, track_type, null);
				}
				else if (info.type == DORNEMEX.UpgradeData.UpgradeType.COMPETITION && CompetitionMode.IsCompetitionModeEnabled())
				{
					apply_deltas_to_car_upgrades(ref u, info.upgradeDeltas, track_type, null);
				}
			}

			foreach (ScaledUpgrade u_on_car in m_data.upgrades)
			{
				IUpgradeInfo info = upgradeList.GetById(u_on_car.id);
				apply_deltas_to_car_upgrades(ref u, info.upgradeDeltas, track_type, u_on_car.modAmount);
			}

			return u;
		}

		/////////////////////////////
		//    Save System stuff    //
		/////////////////////////////
		#region Save System Stuff

		public object GetSaveData()
		{
			return m_data;
		}

		/// <summary>
		/// The field is assigned before the check, so a failed cast both leaves m_data null and
		/// returns false.
		/// </summary>
		public bool NotifyLoad(object data)
		{
			m_data = data as Data;
			return (m_data != null);
		}

		#endregion
		private Data m_data;
	}
}
