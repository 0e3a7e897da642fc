/*
 * A Unity component that builds the overlay system in Start, ticks it on every Update and tears it
 * down in OnDestroy. Start creates the visual and overlay libraries, an OverlayRunner sized to the
 * player count, a VisualManager and a Framework. It then gives the runner a top OverlaySet,
 * wrapped in a popup with the multiplayer escape menu when multiplayer has players. Each Update
 * ticks the runner, refreshes visuals, then checks whether the contest must be left.
 */
using System;
using DORNEMEX;
using DORNEMEX.TrackSupport;


public class OverlaySys : UnityEngine.MonoBehaviour {
	private Overlay.OverlayRunner m_or;
	private Overlay.VisualManager m_vm;
	private Overlay.Framework m_fw;
	
  /// <summary>
  /// Does nothing until the game master exists and physics has started. Driving backwards forces an
  /// exit only when no multiplayer connection is active.
  /// </summary>
  private static void check_for_quick_exit() {
		var gm = DORNEMEXGameMaster.TryGlobal();
		if (gm == null) {
			return;
		}
		if (!gm.HasPhysicsStarted()) {
			return;
		}
		bool should_force_exit = ApplicationState.ShouldReturnToScreen();
		if (!OverlayFactory.IsMultiplayerConnectionActive()) {
			should_force_exit = should_force_exit || gm.ShouldPlayerBeDisconnectedForDrivingBackwards();
		}

		if (should_force_exit) {
			OverlayFactory.DisconnectFromMultiplayerGameSession();
			Overlay.OverlayHelper.LeaveContest();
			DORNEMEXRaceMessageRelayer.Instance.KillBlackScreen();
		}
	}

	private static void init_ingame_scaler() {
		var hud_canvas = Overlay.OverlayHelper.FindOverlayObject();
		var scaler = hud_canvas.GetComponent<InGameScreenScaler>();
		if (scaler != null) {
			scaler.Initialize();
		}
	}

	private void Start() {
		DORNEMEX.Globals.LoadingIndicator.TryPopLoad("ToBePoppedByOverlaySys");
		var vl = VisualFactory.CreateVisualLibrary();
		var ol = OverlayFactory.CreateOverlayLibrary(vl);
		init_ingame_scaler();

		m_or = new Overlay.OverlayRunner(CarList.GetGlobal().CountPlayers());
		m_vm = new Overlay.VisualManager();
		m_fw = new Overlay.Framework(ol, m_vm);
    var os = new Overlay.OverlaySet("top", null, new[] {
			OverlayFactory.MakeBeginOverlay(ol, vl, Overlay.OverlayPolicy.GetRaceDayStartMode())
    });

		os.InitialPresent();
		Overlay.IOverlay root = os;
		if (Overlay.OverlayHelper.IsMultiplayer() && CarList.GetGlobal().CountPlayers() != 0) {
			root = new PopupOverlay(
				"mp-top",
				OverlayFactory.GetMPEscMenuOverlay(ol, vl),
				os,
				OverlayFactory.ShouldMPEscMenuConsumeKeys
				);
		}
		m_vm.Update();
		m_or.SetOverlay(root);
	}

  private void OnDestroy() {
		var cut = Overlay.CutSceneOverlay.TryGlobalLanding();
		if (cut != null) {
			cut.Destroy();
		}

    m_fw.Destroy();
  }

  private void Update() {
		m_or.Tick();
    m_vm.Update();
    GC.KeepAlive(m_fw);
    check_for_quick_exit();
  }
}
