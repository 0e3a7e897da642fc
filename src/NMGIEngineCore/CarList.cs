/*
 * Holds the global ordered list of race cars, in which a car's index is its car number, with one
 * CarEntry subclass per car type. SetParticipants clones the given entries and appends a pace car
 * only outside multiplayer and dirt leagues. It then assigns pit stalls: by list position in
 * multiplayer, and with players first otherwise. FabricateNewCarList builds the list once from the
 * game state, trimmed to the requested player and AI counts.
 */
using System;
using System.Collections.Generic;
using DORNEMEX;

namespace NMGIEngineCore {

public struct CarPassport {
	public PersonaId      persona_id;
	public ParticipantId  participant_id;
	public CarAppearanceId appearance_id;
	

	public CarPassport(PersonaId persona_id, ParticipantId participant_id, CarAppearanceId appearance_id) {
		this.persona_id = persona_id;
		this.participant_id = participant_id;
		this.appearance_id = appearance_id;
	}
}

public abstract class CarEntry {
	public PhysType.CarType		car_type;
	public CarPassport		passport;
	public int			pitstall_idx;

	public IPersona             persona;    // persona  corresponding to passport
	public string               driver_name;

	/// <summary>
	/// With no persona found for the passport, the driver name becomes Pace Car. pitstall_idx stays
	/// -1 until CarList assigns stalls.
	/// </summary>
	public CarEntry(PhysType.CarType car_type, CarPassport passport) {
		this.car_type = car_type;
		this.passport = passport;
		this.persona = DORNEMEX.GameState.GSProxy.gameState.GetGameDataProvider().personaList.GetById(passport.persona_id);
		if (null != this.persona) {
			this.driver_name = this.persona.driverName;
		}
		else { // else if !persona, assume this is the pacecar.
			this.driver_name = "Pace Car";
		}
		this.pitstall_idx = -1;
	}

	public bool IsPlayerCar() {
		return car_type == PhysType.CarType.PLAYER_CAR;
	}
	
	public bool IsNetCar() {
		return car_type == PhysType.CarType.NET_CAR;
	}

	public bool IsPaceCar() {
		return car_type == PhysType.CarType.PACE_CAR;
	}

	/// <summary>
	/// The subclasses clone by calling their constructor with the same fields. The persona and
	/// driver name are therefore looked up again, and pitstall_idx starts back at -1.
	/// </summary>
	abstract public CarEntry Clone();
}; //class CarEntry


public class AICarEntry : CarEntry {

	public AICarEntry(CarPassport passport) :
		base(PhysType.CarType.AI_CAR, passport) {
	}

	public override CarEntry Clone() {
		return new AICarEntry(passport);
	}
	
}; //class AICarEntry : CarEntry

public class NetCarEntry : CarEntry {
	public int  mp_idx;
	public bool is_human;

	public enum DriverType { 
		HUMAN,
		NONHUMAN
	};

	public NetCarEntry(int mp_idx, CarPassport passport, DriverType driver_type) :
		base(PhysType.CarType.NET_CAR, passport) {
		this.mp_idx = mp_idx;
		this.is_human = driver_type == DriverType.HUMAN;
	}

	public override CarEntry Clone() {
		return new NetCarEntry(mp_idx, passport, is_human ? DriverType.HUMAN : DriverType.NONHUMAN);
	}
	
}; //class NetCarEntry : CarEntry

public class PlayerCarEntry : CarEntry {
	public int player_idx;

	public PlayerCarEntry(int player_idx, CarPassport passport) :
		base(PhysType.CarType.PLAYER_CAR, passport) {
		this.player_idx = player_idx;
	}

	public override CarEntry Clone() {
		return new PlayerCarEntry(player_idx, passport);
	}

}; //class PlayerCarEntry : CarEntry

public class GhostCarEntry : CarEntry {
	public int target_car;

	public GhostCarEntry(int target_car, CarPassport passport) :
		base(PhysType.CarType.GHOST_CAR, passport) {
		this.target_car = target_car;
	}

	public override CarEntry Clone() {
		return new GhostCarEntry(target_car, passport);
	}
}; //class GhostCarEntry : CarEntry


public class PaceCarEntry : CarEntry {

	public PaceCarEntry() :
		base(PhysType.CarType.PACE_CAR, new CarPassport(PersonaId.INVALID_PERSONA_ID, ParticipantId.INVALID_ID, CarAppearanceId.PACE_CAR_ID)) {
	}

	public override CarEntry Clone() {
		return new PaceCarEntry();
	}
}; //class PaceCarEntry : CarEntry

public class CarList {
	static CarList	g_global;

	List<CarEntry> m_l;
	/// <summary>
	/// Counted before any pace car is appended, and used as the modulus for stall numbers.
	/// </summary>
	int     m_racing_car_count;
	const int	BEST_PIT_STALL_OFFSET = 1;

	public CarList() {
	}

	static bool is_apparently_multiplayer() {
		return DORNEMEX.GameState.GSProxy.gameState.GetNetGameModel() != null;
	}

	static bool is_dirt_league() {
		return DORNEMEXOptionsHub.GetGlobal().GetLeague() == LeagueType.DIRT;
	}

	static bool should_add_pacecar() {
		return !is_apparently_multiplayer() && !is_dirt_league();
	}
	
	/// <summary>
	/// Stall i is (i + 1) modulo the racing count, so four cars get stalls 1, 2, 3 and 0.
	/// </summary>
	void set_deterministic_pitstalls(List<CarEntry> l) {
		int stall_count = m_racing_car_count;
		for(int i = 0; i < l.Count; i++) {
			l[i].pitstall_idx = (i + 1) % stall_count;
		}
	}

	/// <summary>
	/// Hands out stalls 1, 2, … wrapping to 0, first to player cars in list order and then to all
	/// the others, pace car included. With one player, two AI cars and a pace car the count is 3,
	/// giving player 1, AI 2, AI 0 and pace car 1.
	/// </summary>
	void set_players_into_best_pit_stalls(List<CarEntry> l) {
		//players always start in best pit_stalls: 1,2,3...
		int offset = BEST_PIT_STALL_OFFSET;
		Func<int> next_pit_stall = () => {
			int stall = offset;
			offset++;
			offset %= m_racing_car_count;
			return stall;			
		};
		l.ForEach(e => { if(e.IsPlayerCar()) {e.pitstall_idx=next_pit_stall();}});
		l.ForEach(e => { if(!e.IsPlayerCar()) {e.pitstall_idx=next_pit_stall();}});
	}

	public CarEntry this[int i] {
		get {
			return m_l[i];
		}
	}

	public int Count() {
		return m_l.Count;
	}

	public bool ContainsValidList() {
		return m_l != null;
	}

	public int GetRacingCarCount() {
		return m_racing_car_count;
	}

	public int CountPlayers() {
		int player_count = 0;
		for(int i = 0; i < m_l.Count; i++) {
			if(m_l[i].IsPlayerCar()) {
				player_count++;
			}
		}
		return player_count;
	}

	/// <summary>
	/// Returns null when no player car has that index; in that case GetPlayerCarNumber returns -1.
	/// </summary>
	public CarEntry GetPlayerCar(int player_idx) {
		return m_l.Find(e => e.IsPlayerCar() && ((PlayerCarEntry)e).player_idx == player_idx);
	}

	public int GetPlayerCarNumber(int player_idx) {
		return m_l.FindIndex(e => e.IsPlayerCar() && ((PlayerCarEntry)e).player_idx == player_idx);
	}


	/// <summary>
	/// Returns at once if a list already exists, so it builds the list only once per CarList. Extra
	/// participants are dropped from the end: with 12 made, 1 player and 7 AI cars, the last 4 go.
	/// </summary>
	public void FabricateNewCarList(int ai_car_count, int player_count) {
		if(ContainsValidList()) {
			return;
		}

		DORNEMEX.GameState.GSProxy.gameState.GetQuickRace().SetPlayerCount(player_count);

		var participants = DORNEMEX.GameState.GSProxy.gameState.MakeCarList();
		if(participants.Count > player_count + ai_car_count) { //remove extra participants from participants list.
			participants.RemoveRange(player_count + ai_car_count, participants.Count - (player_count + ai_car_count));
		}

		SetParticipants(participants);
	}	

	public void SetParticipants(List<CarEntry> participants) {
		//Add participants to m_l list.
		bool add_pacecar = should_add_pacecar();
		int  add_count = add_pacecar ? 1 : 0;
		// The capacity leaves room for the pace car. Entries are cloned, so m_l holds new objects
		// rather than the caller's.
		m_l = new List<CarEntry>(participants.Count + add_count);
		for(int i = 0; i < participants.Count; i++) {
			m_l.Add(participants[i].Clone());
		}
		
		m_racing_car_count = m_l.Count;

		if (add_pacecar) {
			m_l.Add(new PaceCarEntry());
		}

		//Set pit stalls of each car in list.
		if(is_apparently_multiplayer()) {
			set_deterministic_pitstalls(m_l);
		} else {
			set_players_into_best_pit_stalls(m_l);
		}
	}

	/// <summary>
	/// Created lazily on first call. m_l stays null, and ContainsValidList false, until
	/// SetParticipants runs.
	/// </summary>
	public static CarList GetGlobal() {
		if(g_global == null) {
			g_global = new CarList();
		}
		return g_global;
	}
};
}; //namespace NMGIEngineCore
