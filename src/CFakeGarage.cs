/*
 * Draws a debug garage panel with Unity's GUILayout that edits player 0's setup held by the global
 * CarDataProvider. DoFakeGarageGUI reads that setup and runs it through per-wheel sliders in the
 * left half of the screen and chassis, gearing and aero sliders in the right half. It writes the
 * edited copy back with SetPlayerSetup only when GUI.changed reports an edit. It must be called
 * during an OnGUI pass, like any GUILayout code.
 */
using System;
using UnityEngine;

using NHostData;
using NMGIEngineCore;

class CFakeGarage {
	private delegate string	format_f(float f);

	/// <summary>
	/// Draws one boxed row of name, slider and label, and returns the slider's value so the caller
	/// assigns it back. The label is built by ff from val, the value passed in.
	/// </summary>
	static float do_slider(string name, float min, float max, float val, format_f ff) {
		GUILayout.BeginHorizontal("box");
		GUILayout.Label(name, GUILayout.Width(200.0f));
		float v = GUILayout.HorizontalSlider(val, min, max);
		GUILayout.Label(ff(val));
		GUILayout.EndHorizontal();
		return v;
	}


	/// <summary>
	/// Runs the four per-wheel sliders for one corner, with row names such as LF-Bump. Pressure
	/// spans 10 to 50 shown to one decimal, and the other three span 0 to 1 shown to two.
	/// </summary>
	static	WheelSetup do_wheel(string name, WheelSetup s) {
		s.bump =	do_slider(name + "-Bump",	0.0f,	1.0f,	s.bump, v => {return String.Format("{0:F2}", v); });
		s.rebound =	do_slider(name + "-Rebound",	0.0f,	1.0f,	s.rebound, v => {return String.Format("{0:F2}", v); });
		s.spring =	do_slider(name + "-Spring",	0.0f,	1.0f,	s.spring, v => {return String.Format("{0:F2}", v); });
		s.tire_pressure =	do_slider(name + "-Pressure",	10.0f,	50.0f,	s.tire_pressure, v => {return String.Format("{0:F1}", v); });
		return s;
	}

	static public void DoFakeGarageGUI() {
		Color color_backup = GUI.contentColor;
		GUI.contentColor = Color.yellow;

		var cdp = CarDataProvider.GetGlobal();
		GarageSetup setup = cdp.GetPlayerSetup(0);
		float	half_screen = Screen.width * 0.5f;

		// Each column starts a tenth of a half-screen in and is 80% of it wide. At 1920 pixels,
		// half_screen is 960, so this area starts at x 96 with width 768, and the right one starts
		// at x 1056.
		GUILayout.BeginArea(new Rect(half_screen * 0.1f, Screen.height * 0.1f, half_screen * 0.8f, Screen.height * 0.8f));
		setup.wheel_lf = do_wheel("LF", setup.wheel_lf);
		setup.wheel_rf = do_wheel("RF", setup.wheel_rf);
		setup.wheel_lr = do_wheel("LR", setup.wheel_lr);
		setup.wheel_rr = do_wheel("RR", setup.wheel_rr);
		GUILayout.EndArea();

		GUILayout.BeginArea(new Rect(half_screen + half_screen * 0.1f, Screen.height * 0.1f, half_screen * 0.8f, Screen.height * 0.8f));

		// These values are fractions shown as percentages, so a wedge of 0.5 is labelled 50.00.
		setup.wedge = do_slider("Wedge", 0.45f, 0.55f, setup.wedge, v => {return String.Format("{0:F2}", v*100.0f); });
		setup.nose_weight = do_slider("Front Weight", 0.48f, 0.55f, setup.nose_weight, v => {return String.Format("{0:F2}", v*100.0f); });

		setup.left_weight = do_slider("Left Weight", 0.458f, 0.542f, setup.left_weight, v => {return String.Format("{0:F2}", v*100.0f); });

		setup.wheel_lf.camber = do_slider("Camber-LF", 0.0f, 1.0f, setup.wheel_lf.camber, v => {return String.Format("{0:F2}", v); });
		setup.wheel_rf.camber = do_slider("Camber-RF", 0.0f, 1.0f, setup.wheel_rf.camber, v => {return String.Format("{0:F2}", v); });

		// Each gear's lower bound is the current ratio of the next gear, which keeps 1st ≥ 2nd ≥
		// 3rd ≥ 4th. Only 4th has a fixed floor of 0.5, and all four share the 3.5 ceiling.
		setup.gearbox_0 = do_slider("1st Gear", setup.gearbox_1, 3.5f, setup.gearbox_0, v => {return String.Format("{0:F2}", v); });
		setup.gearbox_1 = do_slider("2nd Gear", setup.gearbox_2, 3.5f, setup.gearbox_1, v => {return String.Format("{0:F2}", v); });
		setup.gearbox_2 = do_slider("3rd Gear", setup.gearbox_3, 3.5f, setup.gearbox_2, v => {return String.Format("{0:F2}", v); });
		setup.gearbox_3 = do_slider("4th Gear", 0.5f, 3.5f, setup.gearbox_3, v => {return String.Format("{0:F2}", v); });

		setup.rear_end_ratio = do_slider("Rear End Ratio", 2.8f, 6.5f, setup.rear_end_ratio, v => {return String.Format("{0:F2}", v); });

		setup.front.swaybar = do_slider("Front Swaybar", 0.0625f, 1.0f, setup.front.swaybar, v => {return String.Format("{0:F2}", v); });
		setup.rear.swaybar = do_slider("Rear Swaybar", 0.0625f, 1.0f, setup.rear.swaybar, v => {return String.Format("{0:F2}", v); });
		setup.brake_bias = do_slider("Brake Bias", 0.1f, 0.9f, setup.brake_bias, v => {return String.Format("{0:F0}", v*100.0f); });
		setup.rear.spoiler = do_slider("Rear Spoiler", 0.1f, 1.0f, setup.rear.spoiler, v => {return String.Format("{0:F2}", v); });
		setup.front.spoiler = do_slider("Front Spoiler", 0.1f, 1.0f, setup.front.spoiler, v => {return String.Format("{0:F2}", v); });
		setup.trim = do_slider("Trim", 0.0f, 3.0f, setup.trim, v => {return String.Format("{0:F2}", v); });

		// Wheel lock is stored in radians over a 0 to 35 degree range, and the label converts it
		// back to degrees.
		setup.wheel_lock = do_slider("Wheel Lock", DORNEMEXMath.DegreeToRad(0.0f), DORNEMEXMath.DegreeToRad(35.0f), setup.wheel_lock, v => {return String.Format("{0} Degrees", DORNEMEXMath.RadToDegree(v)); });

		if (GUILayout.Button("Restore defaults") == true) {
			setup = cdp.GetDefaultPlayerSetup(0.0f);
		}
		GUILayout.EndArea();

		// A setup from Restore defaults, like any slider edit, is stored only when this flag is
		// set.
		if (GUI.changed == true) {
			cdp.SetPlayerSetup(0, setup);
		}
		
		GUI.contentColor = color_backup;
	}
}
