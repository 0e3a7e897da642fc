/*
 * Supplies each car's setup and upgrades to the engine through ICarDataProvider, and keeps two
 * editable player setups. The most recently constructed instance is kept as a global reached
 * through GetGlobal. Default player setups are blended from the current league's default and
 * advanced track setups. Cars that are not player cars get the league's AI setup and default
 * upgrades. Player cars get their stored setup and upgrades from the game state's collection.
 * Storing a player setup can also write it out as C# source for a method that rebuilds it, if the
 * provider manager enables export.
 */
using System;
using DORNEMEX;

using NHostData;

namespace NMGIEngineCore {



public class CarDataProvider : ICarDataProvider {
	/// <summary>
	/// Track data for all leagues; the league-specific part is looked up from it on every request.
	/// </summary>
	ID2DConvertedTrackData m_td;
	/// <summary>
	/// One slot per player index, so the valid indices are 0 and 1.
	/// </summary>
	GarageSetup []m_player_setup;
	static CarDataProvider	g_global;

	/// <summary>
	/// m_td must be assigned before the loop, because GetDefaultPlayerSetup reads track data
	/// through it. Setting g_global here means a later instance replaces this one for every
	/// GetGlobal caller.
	/// </summary>
	public CarDataProvider(ID2DConvertedTrackData td) {
		g_global = this;
		m_td = td;
		m_player_setup = new GarageSetup[2];
		for (int i = 0; i < m_player_setup.Length; i++) {
			m_player_setup[i] = GetDefaultPlayerSetup(0.0f);
		}
	}


	/// <summary>
	/// Starts from MakeDefaultUpgrade. When the game state has an upgrade collection, the
	/// collection's upgrades for the current event's track type replace the defaults whole.
	/// </summary>
	static CarUpgrades make_player_upgrade() {
		CarUpgrades up = MakeDefaultUpgrade();
		DORNEMEX.GameState.IUpgradeCollection gup = DORNEMEX.GameState.GSProxy.gameState.GetUpgrades();

		if (gup != null) {
			var co = DORNEMEXOptionsHub.GetGlobal();
			var ei = co.GetEventInfo();
			up = gup.GetCarUpgrades(ei.track.trackType);
		}

		return up;
	}
	
	/// <summary>
	/// Uses the league the options hub reports at call time, so the result follows league changes.
	/// </summary>
	ID2DLeagueSpecificTrackData get_league_track_data() {
		return m_td.GetLeagueSpecificTrackData(DORNEMEXOptionsHub.GetGlobal().GetLeague());
	}

	static bool is_player_car(int car_idx) {
		return CarList.GetGlobal()[car_idx].IsPlayerCar();
	}
	
	/// <summary>
	/// Neutral upgrades: the multipliers are 1, downforce and compliance are 0, and
	/// pitcrew_accuracy is 0.5.
	/// </summary>
	public static CarUpgrades MakeDefaultUpgrade() {
		CarUpgrades up = new CarUpgrades();
		up.valid = true;
		up.power_factor = 1.0f;
		up.redline_factor = 1.0f;
		up.torque_peak_rpm_factor = 1.0f;
		up.power_peak_rpm_factor = 1.0f;
		up.mass_factor = 1.0f;
		up.drag_factor = 1.0f;
		up.front_grip = 1.0f;
		up.rear_grip = 1.0f;
		up.front_downforce = 0.0f;
		up.rear_downforce = 0.0f;
		up.front_compliance = 0.0f;
		up.rear_compliance = 0.0f;
		up.brake_force = 1.0f;
		up.damage_factor = 1.0f;
		up.breakdown_factor = 1.0f;
		up.pitcrew_speed = 1.0f;	
		up.pitcrew_accuracy = 0.5f;		
		return up;
	}

	/// <summary>
	/// Returns the stored setup; an index outside 0 to 1 throws IndexOutOfRangeException.
	/// </summary>
	public GarageSetup GetPlayerSetup(int player_idx) {
		return m_player_setup[player_idx];
	}
	
	/// <summary>
	/// Builds a new setup in which each listed field is DORNEMEXMath.Interpolate of a and b at the
	/// same t. Any GarageSetup field not listed keeps the value that new GarageSetup() gives it.
	/// </summary>
	GarageSetup garage_setup_interpolate(GarageSetup a, GarageSetup b, float t) {
		var s = new GarageSetup();

		s.front.swaybar =		DORNEMEXMath.Interpolate(a.front.swaybar, b.front.swaybar, t);
		s.front.toe =			DORNEMEXMath.Interpolate(a.front.toe, b.front.toe, t);
		s.front.height =		DORNEMEXMath.Interpolate(a.front.height, b.front.height, t);
		s.front.spoiler =		DORNEMEXMath.Interpolate(a.front.spoiler, b.front.spoiler, t);
		s.rear.swaybar =		DORNEMEXMath.Interpolate(a.rear.swaybar, b.rear.swaybar, t);
		s.rear.toe =			DORNEMEXMath.Interpolate(a.rear.toe, b.rear.toe, t);
		s.rear.height =			DORNEMEXMath.Interpolate(a.rear.height, b.rear.height, t);
		s.rear.spoiler =		DORNEMEXMath.Interpolate(a.rear.spoiler, b.rear.spoiler, t);

		s.wheel_lf.spring =		DORNEMEXMath.Interpolate(a.wheel_lf.spring, b.wheel_lf.spring, t);
		s.wheel_lf.bump =		DORNEMEXMath.Interpolate(a.wheel_lf.bump, b.wheel_lf.bump, t);
		s.wheel_lf.rebound =	DORNEMEXMath.Interpolate(a.wheel_lf.rebound, b.wheel_lf.rebound, t);
		s.wheel_lf.camber =		DORNEMEXMath.Interpolate(a.wheel_lf.camber, b.wheel_lf.camber, t);
		s.wheel_lf.tire_pressure =	DORNEMEXMath.Interpolate(a.wheel_lf.tire_pressure, b.wheel_lf.tire_pressure, t);

		s.wheel_rf.spring =		DORNEMEXMath.Interpolate(a.wheel_rf.spring, b.wheel_rf.spring, t);
		s.wheel_rf.bump =		DORNEMEXMath.Interpolate(a.wheel_rf.bump, b.wheel_rf.bump, t);
		s.wheel_rf.rebound =	DORNEMEXMath.Interpolate(a.wheel_rf.rebound, b.wheel_rf.rebound, t);
		s.wheel_rf.camber =		DORNEMEXMath.Interpolate(a.wheel_rf.camber, b.wheel_rf.camber, t);
		s.wheel_rf.tire_pressure =	DORNEMEXMath.Interpolate(a.wheel_rf.tire_pressure, b.wheel_rf.tire_pressure, t);

		s.wheel_lr.spring =		DORNEMEXMath.Interpolate(a.wheel_lr.spring, b.wheel_lr.spring, t);
		s.wheel_lr.bump =		DORNEMEXMath.Interpolate(a.wheel_lr.bump, b.wheel_lr.bump, t);
		s.wheel_lr.rebound =	DORNEMEXMath.Interpolate(a.wheel_lr.rebound, b.wheel_lr.rebound, t);
		s.wheel_lr.camber =		DORNEMEXMath.Interpolate(a.wheel_lr.camber, b.wheel_lr.camber, t);
		s.wheel_lr.tire_pressure=	DORNEMEXMath.Interpolate(a.wheel_lr.tire_pressure, b.wheel_lr.tire_pressure, t);

		s.wheel_rr.spring =		DORNEMEXMath.Interpolate(a.wheel_rr.spring, b.wheel_rr.spring, t);
		s.wheel_rr.bump =		DORNEMEXMath.Interpolate(a.wheel_rr.bump, b.wheel_rr.bump, t);
		s.wheel_rr.rebound =	DORNEMEXMath.Interpolate(a.wheel_rr.rebound, b.wheel_rr.rebound, t);
		s.wheel_rr.camber =		DORNEMEXMath.Interpolate(a.wheel_rr.camber, b.wheel_rr.camber, t);
		s.wheel_rr.tire_pressure=	DORNEMEXMath.Interpolate(a.wheel_rr.tire_pressure, b.wheel_rr.tire_pressure, t);

		s.wheel_lock =			DORNEMEXMath.Interpolate(a.wheel_lock, b.wheel_lock, t);
		s.brake_bias =			DORNEMEXMath.Interpolate(a.brake_bias, b.brake_bias, t);
		s.gearbox_0 =			DORNEMEXMath.Interpolate(a.gearbox_0, b.gearbox_0, t);
		s.gearbox_1 =			DORNEMEXMath.Interpolate(a.gearbox_1, b.gearbox_1, t);
		s.gearbox_2 =			DORNEMEXMath.Interpolate(a.gearbox_2, b.gearbox_2, t);
		s.gearbox_3 =			DORNEMEXMath.Interpolate(a.gearbox_3, b.gearbox_3, t);
		s.gearbox_4 =			DORNEMEXMath.Interpolate(a.gearbox_4, b.gearbox_4, t);
		s.gearbox_5 =			DORNEMEXMath.Interpolate(a.gearbox_5, b.gearbox_5, t);
		s.gearbox_6 =			DORNEMEXMath.Interpolate(a.gearbox_6, b.gearbox_6, t);
		s.rear_end_ratio =		DORNEMEXMath.Interpolate(a.rear_end_ratio, b.rear_end_ratio, t);
		s.wedge =				DORNEMEXMath.Interpolate(a.wedge, b.wedge, t);
		s.left_weight =			DORNEMEXMath.Interpolate(a.left_weight, b.left_weight, t);
		s.nose_weight =			DORNEMEXMath.Interpolate(a.nose_weight, b.nose_weight, t);
		s.fuel_level =			DORNEMEXMath.Interpolate(a.fuel_level, b.fuel_level, t);
		s.trim =				DORNEMEXMath.Interpolate(a.trim, b.trim, t);
		s.trackbar_l =			DORNEMEXMath.Interpolate(a.trackbar_l, b.trackbar_l, t);
		s.trackbar_r =			DORNEMEXMath.Interpolate(a.trackbar_r, b.trackbar_r, t);
		s.tilt =				DORNEMEXMath.Interpolate(a.tilt, b.tilt, t);
		s.reserved0 =			DORNEMEXMath.Interpolate(a.reserved0, b.reserved0, t);
		s.reserved1 =			DORNEMEXMath.Interpolate(a.reserved1, b.reserved1, t);
		s.qualify_time =		DORNEMEXMath.Interpolate(a.qualify_time, b.qualify_time, t);
		return s;
	}

	public GarageSetup GetDefaultPlayerSetup(float basic_to_advanced_ratio) {
		// Track data is fetched twice, once for each end of the blend, and basic_to_advanced_ratio
		// is passed through as t.
		return garage_setup_interpolate(get_league_track_data().GetDefaultSetup(), get_league_track_data().GetAdvancedSetup(), basic_to_advanced_ratio);
	}

	/// <summary>
	/// Appends the UTF-8 bytes of value at the stream's current position. GetBytes emits no
	/// byte-order mark, so the file carries none.
	/// </summary>
	static void add_text(System.IO.FileStream fs, string value)
	{
		byte[] data = new System.Text.UTF8Encoding(true).GetBytes(value);
		fs.Write(data, 0, data.Length);
	}

	/// <summary>
	/// Does nothing unless the provider manager enables export. FileMode.Create makes a new file or
	/// truncates an existing one, so each call replaces that player's previous export.
	/// </summary>
	static void export_player_setup(int player_idx, GarageSetup s) {
		if (DORNEMEXProviderManager.GetGlobal().ShouldExportPlayerSetups() == false) {
			return;
		}

		System.IO.FileStream fs = new System.IO.FileStream(String.Format("c:\\temp\\setup-player-{0}.cs", player_idx), System.IO.FileMode.Create);

		// The output is the text of a C# method, MakePlayerSetup. Each line assigns one field,
		// with its value written by {0} formatting and given an f suffix.
		add_text(fs, "private static GarageSetup MakePlayerSetup()\n");
		add_text(fs, "{\n");
		add_text(fs, "\tGarageSetup s = new GarageSetup();\n");
		add_text(fs, String.Format("\ts.front.swaybar = {0}f;\n", s.front.swaybar));
		add_text(fs, String.Format("\ts.front.toe = {0}f;\n", s.front.toe));
		add_text(fs, String.Format("\ts.front.height = {0}f;\n", s.front.height));
		add_text(fs, String.Format("\ts.front.spoiler = {0}f;\n", s.front.spoiler));
		add_text(fs, String.Format("\ts.rear.swaybar = {0}f;\n", s.rear.swaybar));
		add_text(fs, String.Format("\ts.rear.toe = {0}f;\n", s.rear.toe));
		add_text(fs, String.Format("\ts.rear.height = {0}f;\n", s.rear.height));
		add_text(fs, String.Format("\ts.rear.spoiler = {0}f;\n", s.rear.spoiler));

		add_text(fs, String.Format("\ts.wheel_lf.spring = {0}f;\n", s.wheel_lf.spring));
		add_text(fs, String.Format("\ts.wheel_lf.bump = {0}f;\n", s.wheel_lf.bump));
		add_text(fs, String.Format("\ts.wheel_lf.rebound = {0}f;\n", s.wheel_lf.rebound));
		add_text(fs, String.Format("\ts.wheel_lf.camber = {0}f;\n", s.wheel_lf.camber));
		add_text(fs, String.Format("\ts.wheel_lf.tire_pressure = {0}f;\n", s.wheel_lf.tire_pressure));

		add_text(fs, String.Format("\ts.wheel_rf.spring = {0}f;\n", s.wheel_rf.spring));
		add_text(fs, String.Format("\ts.wheel_rf.bump = {0}f;\n", s.wheel_rf.bump));
		add_text(fs, String.Format("\ts.wheel_rf.rebound = {0}f;\n", s.wheel_rf.rebound));
		add_text(fs, String.Format("\ts.wheel_rf.camber = {0}f;\n", s.wheel_rf.camber));
		add_text(fs, String.Format("\ts.wheel_rf.tire_pressure = {0}f;\n", s.wheel_rf.tire_pressure));

		add_text(fs, String.Format("\ts.wheel_lr.spring = {0}f;\n", s.wheel_lr.spring));
		add_text(fs, String.Format("\ts.wheel_lr.bump = {0}f;\n", s.wheel_lr.bump));
		add_text(fs, String.Format("\ts.wheel_lr.rebound = {0}f;\n", s.wheel_lr.rebound));
		add_text(fs, String.Format("\ts.wheel_lr.camber = {0}f;\n", s.wheel_lr.camber));
		add_text(fs, String.Format("\ts.wheel_lr.tire_pressure = {0}f;\n", s.wheel_lr.tire_pressure));

		add_text(fs, String.Format("\ts.wheel_rr.spring = {0}f;\n", s.wheel_rr.spring));
		add_text(fs, String.Format("\ts.wheel_rr.bump = {0}f;\n", s.wheel_rr.bump));
		add_text(fs, String.Format("\ts.wheel_rr.rebound = {0}f;\n", s.wheel_rr.rebound));
		add_text(fs, String.Format("\ts.wheel_rr.camber = {0}f;\n", s.wheel_rr.camber));
		add_text(fs, String.Format("\ts.wheel_rr.tire_pressure = {0}f;\n", s.wheel_rr.tire_pressure));

		add_text(fs, String.Format("\ts.wheel_lock = {0}f;\n", s.wheel_lock));
		add_text(fs, String.Format("\ts.brake_bias = {0}f;\n", s.brake_bias));
		add_text(fs, String.Format("\ts.gearbox_0 = {0}f;\n", s.gearbox_0));
		add_text(fs, String.Format("\ts.gearbox_1 = {0}f;\n", s.gearbox_1));
		add_text(fs, String.Format("\ts.gearbox_2 = {0}f;\n", s.gearbox_2));
		add_text(fs, String.Format("\ts.gearbox_3 = {0}f;\n", s.gearbox_3));
		add_text(fs, String.Format("\ts.gearbox_4 = {0}f;\n", s.gearbox_4));
		add_text(fs, String.Format("\ts.gearbox_5 = {0}f;\n", s.gearbox_5));
		add_text(fs, String.Format("\ts.gearbox_6 = {0}f;\n", s.gearbox_6));
		add_text(fs, String.Format("\ts.rear_end_ratio = {0}f;\n", s.rear_end_ratio));
		add_text(fs, String.Format("\ts.wedge = {0}f;\n", s.wedge));
		add_text(fs, String.Format("\ts.left_weight = {0}f;\n", s.left_weight));
		add_text(fs, String.Format("\ts.nose_weight = {0}f;\n", s.nose_weight));
		add_text(fs, String.Format("\ts.fuel_level = {0}f;\n", s.fuel_level));
		add_text(fs, String.Format("\ts.trim = {0}f;\n", s.trim));
		add_text(fs, String.Format("\ts.trackbar_l = {0}f;\n", s.trackbar_l));
		add_text(fs, String.Format("\ts.trackbar_r = {0}f;\n", s.trackbar_r));
		add_text(fs, String.Format("\ts.tilt = {0}f;\n", s.tilt));
		add_text(fs, String.Format("\ts.reserved0 = {0}f;\n", s.reserved0));
		add_text(fs, String.Format("\ts.reserved1 = {0}f;\n", s.reserved1));
		add_text(fs, String.Format("\ts.qualify_time = {0}f;\n", s.qualify_time));

		add_text(fs, "\treturn s;\n");
		add_text(fs, "}\n");
		fs.Close();
	}

	/// <summary>
	/// The slot is updated before export, so it changes even when export is disabled.
	/// </summary>
	public void SetPlayerSetup(int player_idx, GarageSetup s) {
		m_player_setup[player_idx] = s;
		export_player_setup(player_idx, s);
	}

	/* ICarDataProvider */
	void ICarDataProvider.GetSetupByCarNumber(out GarageSetup setup, int car_idx) {
		// car_idx indexes the global CarList. Every car that is not a player car, including pace
		// and ghost cars, gets the league's shared AI setup.
		if (is_player_car(car_idx) == false) {
			setup = get_league_track_data().GetAISetup();
			return;
		}
		// A player car gets the setup slot of its player_idx.
		setup = m_player_setup[((PlayerCarEntry)CarList.GetGlobal()[car_idx]).player_idx];
	}

	/// <summary>
	/// Player upgrades are rebuilt from game state on every call rather than cached.
	/// </summary>
	void ICarDataProvider.GetUpgradesByCarNumber(out CarUpgrades up, int car_number) {
		if (is_player_car(car_number) == true) {
			up = make_player_upgrade();
		} else {
			up = MakeDefaultUpgrade();
		}
	}

	/// <summary>
	/// Requires that a CarDataProvider has already been constructed, and returns the most recently
	/// constructed one.
	/// </summary>
	static public CarDataProvider GetGlobal() {
		DORNEMEXDebug.Assert(g_global != null);
		return g_global;
	}
}

}; //namespace NMGIEngineCore
