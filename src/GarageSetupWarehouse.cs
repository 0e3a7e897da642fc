/*
 * Stores garage setups keyed by track, league, player index and slot in a flat list that is
 * searched in order with Key.IsEqual. A read with no matching entry stores and returns the
 * supplied default, and a write overwrites the entry or adds one. The list itself is handed to
 * save data and replaced from it by reference.
 */
using System.Collections.Generic;

using UnityEngine;
using DORNEMEX;

public class GarageSetupWarehouse {
	/// <summary>
	/// Race and Qualify are the real slots. Slot0 aliases Race, and Invalid aliases Max, which
	/// equals the slot count of 2.
	/// </summary>
	public enum Slot {
		Race,
		Qualify,
		Max,
		Slot0 = Race,
		Invalid = Max,
	}


	public class Key {
		public TrackId id;
		public LeagueType league;
		public int player_idx;
		public Slot slot;

		public Key(TrackId id, LeagueType league, int player_idx, Slot slot) { 
			this.id = id;
			this.league = league;
			this.player_idx = player_idx;
			this.slot = slot;
		}

		/// <summary>
		/// Compares field by field, because Key is a class and == on two keys would compare
		/// references.
		/// </summary>
		public bool IsEqual(Key k) {
			return
				k.league == league &&
				k.player_idx == player_idx &&
				k.slot == slot &&
				k.id == id;
		}
	}


	public class Value {
		public NHostData.GarageSetup setup;

		public Value(NHostData.GarageSetup s) { setup = s; }

	}


	[System.Serializable]
	public class KeyValuePair {
		public Key key;
		public Value value;

		public KeyValuePair(Key k, Value v) { key = k; value = v; }
	}


	[System.Serializable] private class GarageSetupWarehouseSaveable {
		public List<KeyValuePair> setups;
	}


	private List<KeyValuePair> m_setups;
	private readonly string m_prefix;


	public GarageSetupWarehouse(string prefix) {
		m_prefix = prefix;
		m_setups = new List<KeyValuePair>();
	}

	private KeyValuePair find_setup(Key k) {
		for (int i = 0; i < m_setups.Count; i++) {
			if (m_setups[i].key.IsEqual(k))
				return m_setups[i];
		}

		return null;
	}


	private KeyValuePair add_setup(Key key, Value v) {
		var kv = new KeyValuePair (key, v);
		m_setups.Add (kv);
		return kv;
	}

	/// <summary>
	/// Any slot other than Race is named Qualify; with the prefix "Car", the Race slot gives "Car
	/// Race".
	/// </summary>
	public string GetSetupName(Slot s) {
		return string.Format ("{0} {1}", m_prefix, s == Slot.Race ? "Race" : "Qualify");
	}

	/// <summary>
	/// The default is stored on the first lookup, so later calls return that same Value even when a
	/// different default is passed.
	/// </summary>
	public Value GetSetup(Value default_data, Key key) {
		var kv = find_setup (key);
		if (kv == null) {
			kv = add_setup (key, default_data);
		}

		return kv.value;
	}

	public void SetSetup (Key key, Value v) {
		var kv = find_setup (key);
		if (kv == null) {
			kv = add_setup (key, v);	
		}

		// Assigns the value even right after add_setup, so new and existing entries end up the
		// same way.
		kv.value = v;
	}

	public void Clear() {
		m_setups.Clear();
	}

	/// <summary>
	/// The wrapper refers to the live list, so later changes to the warehouse also show through the
	/// returned object.
	/// </summary>
	public object GetGarageSaveData() {
		return new GarageSetupWarehouseSaveable {
			setups = m_setups
		};
	}
	/// <summary>
	/// Returns false and keeps the current list when the data is null or of another type; otherwise
	/// the loaded list replaces it.
	/// </summary>
	public bool NotifyGarageLoad(object data) {
		var ss = data as GarageSetupWarehouseSaveable;
		if (ss == null)
			return false;
		m_setups = ss.setups;
		return true;
	}
}
