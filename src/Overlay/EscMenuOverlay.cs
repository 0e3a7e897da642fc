/*
 * Pause menu overlay for one player during an event. Each message is first filtered to the focused
 * player. Activation pauses the game and sets the title, while closing unpauses and returns to a
 * previously set overlay. Other buttons depend on the physics race mode: one opens driving aids,
 * one restarts through a confirmation dialog, and cancel quits practice at once or confirms before
 * leaving a race or qualifying. A message that leads nowhere keeps this overlay current by
 * returning it.
 */
using System.Collections.Generic;
using DORNEMEX;
using AudioSystem = DORNEMEX.AudioSystem;
using UnityEngine;
using UnityEngine.UI;

namespace Overlay
{
	internal class EscMenuOverlay : IOverlay, IEscMenuOverlay
	{
		public EscMenuOverlay(IVisualPackage vp, IOverlayLibrary l, IVisualLibrary vl)
		{
			this.m_name = vp.GetName();
			this.m_vl = vl;
			this.m_lib = l;
			this.m_vis = vp.GetVisuals();
			this.m_title_text = EscMenuOverlay.find_title_text(this.m_vis.GetEnumerator());
		}

		/// <summary>
		/// Chooses the menu's visual package from the race mode through OverlayPolicy instead of
		/// taking one directly.
		/// </summary>
		public EscMenuOverlay(IOverlayLibrary l, IVisualLibrary vl, PhysType.RaceMode rm)
		{
			this.m_name = OverlayPolicy.GetEscMenuName(rm);
			this.m_vl = vl;
			this.m_lib = l;
			this.m_vis = vl[this.m_name].GetVisuals();
			this.m_title_text = EscMenuOverlay.find_title_text(this.m_vis.GetEnumerator());
		}

		private static float get_fastest_lap_time_for_car(int car)
		{
			PhysType.LCarStats stats = new PhysType.LCarStats();
			PhysDLL.LMPhysicsGetCarStats(stats, car);
			return stats.fastest_lap;
		}

		/// <summary>
		/// A fastest lap of 1 second or less counts as no completed lap, so a stats value of 0
		/// reads as lapless.
		/// </summary>
		private static bool did_car_complete_any_laps(int car)
		{
			return EscMenuOverlay.get_fastest_lap_time_for_car(car) > 1f;
		}

		/// <summary>
		/// Checks only player cars, one per player index; one player without a lap makes the result
		/// false, and with zero players it is true.
		/// </summary>
		private static bool did_all_player_cars_complete_at_least_one_lap()
		{
			DORNEMEXGameMaster global = DORNEMEXGameMaster.GetGlobal();
			int playerCount = global.GetPlayerCount();
			for (int i = 0; i < playerCount; i++)
			{
				if (!EscMenuOverlay.did_car_complete_any_laps(global.GetPlayerCar(i)))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Searches the visuals in order and returns the first Text named "HeaderText"; null when
		/// none has one, which makes update_title do nothing.
		/// </summary>
		private static Text find_title_text(IEnumerator<IVisual> v)
		{
			while (v.MoveNext())
			{
				Component component = v.Current as Component;
				Text title = DORNEMEXUtil.GetChildComponentInHierarchyWithName<Text>(component.transform, "HeaderText");
				if (title != null)
				{
					return title;
				}
			}
			return null;
		}

		void IEscMenuOverlay.SetReturnToOverlay(string name)
		{
			this.m_return_to_overlay = name;
		}

		void IEscMenuOverlay.SetFocusPlayer(int player_idx)
		{
			this.m_player_idx = player_idx;
		}

		private void update_title()
		{
			if (this.m_title_text == null)
			{
				return;
			}
			string text = "PAUSED";
			if (OverlayHelper.IsSplitscreen())
			{
				// Split screen shows which player paused with a 1-based number: player index 0
				// gives "P1  PAUSED".
				text = string.Format("P{0}  PAUSED", this.m_player_idx + 1);
			}
			this.m_title_text.text = text;
		}

		IOverlay IOverlay.Update(OverlayMessage k)
		{
			// Messages from another player's controller become None here, so in split screen only
			// the focused player drives this menu, while system messages still get through.
			k = OverlayMessage.FilterForPlayer(k, this.m_player_idx);
			if (k.msg == Message.Activate)
			{
				DORNEMEXPauseController.GetGlobal().Pause();
				this.update_title();
			}
			if (k.msg == Message.Deactivate || k.msg == Message.Start)
			{
				OverlayHelper.PlaySound(AudioSystem.UISound.Unpause);
				DORNEMEXPauseController.GetGlobal().Unpause();
				// The return overlay must be set before closing; it is cleared on Start so a stale
				// target isn't reused, and kept on the Deactivate of a window opened over the menu.
				DORNEMEXDebug.Assert(this.m_return_to_overlay != null);
				IOverlay result = this.m_lib[this.m_return_to_overlay];
				if (k.msg == Message.Start)
					this.m_return_to_overlay = null;
				return result;
			}
			if (k.msg == Message.SecondarySelect)
			{
				if (CompetitionMode.IsCompetitionModeEnabled())
				{
					OverlayHelper.PlaySound(AudioSystem.UISound.Bonk);
				}
				else
				{
					PhysType.RaceMode race_mode = PhysDLL.GetRaceMode();
					if (race_mode == PhysType.RaceMode.RM_RACE || race_mode == PhysType.RaceMode.RM_QUALIFY || race_mode == PhysType.RaceMode.RM_PRACTICE)
					{
						return OverlayHelper.MakeDrivingAidsOverlay(this.m_vl, this, this.m_player_idx);
					}
				}
			}
			if (k.msg == Message.TertiarySelect)
			{
				OverlayHelper.PlaySound(AudioSystem.UISound.Unpause);
				PhysType.RaceMode race_mode = PhysDLL.GetRaceMode();
				// Non-qualifying sessions restart through a fade into the event start overlay.
				// Practice is first remapped so both the start overlay and the restart use the
				// interactive-practice restart mode, and the confirmation uses PracticeRestart.
				if (race_mode != PhysType.RaceMode.RM_QUALIFY)
				{
					TimeOfDayToggle.EventTimeSlot time_slot = TimeOfDayToggle.GetTimeSlotForStartOfRaceMode(race_mode);
					if (race_mode == PhysType.RaceMode.RM_PRACTICE)
					{
						race_mode = PhysType.RaceMode.VRM_RESTARTING_INTERACTIVE_PRACTICE_MODE;
					}
					IOverlay restart_overlay = OverlayHelper.MakeFadeRestartOverlay(this.m_lib, this.m_vl, "empty", OverlayPolicy.GetEventStartOverlay(race_mode, false, false), race_mode, time_slot, OverlayHelper.RestartType.NormalEvent);
					if (race_mode == PhysType.RaceMode.VRM_RESTARTING_INTERACTIVE_PRACTICE_MODE)
					{
						return OverlayHelper.MakeLoseprogressDialog(this.m_vl, this, restart_overlay, DORNEMEXCautionConfirmPresenter.Mode.PracticeRestart, this.m_player_idx);
					}
					return OverlayHelper.MakeLoseprogressDialog(this.m_vl, this, restart_overlay, DORNEMEXCautionConfirmPresenter.Mode.RaceRestart, this.m_player_idx);
				}
				else
				{
					// Qualifying restarts by confirming into the QualifyPostRace overlay, with a
					// different dialog mode while some player has no completed lap.
					DORNEMEXCautionConfirmPresenter.Mode mode = (!EscMenuOverlay.did_all_player_cars_complete_at_least_one_lap()) ? DORNEMEXCautionConfirmPresenter.Mode.QualifyRestartOnFirstLap : DORNEMEXCautionConfirmPresenter.Mode.QualifyRestart;
					return OverlayHelper.MakeLoseprogressDialog(this.m_vl, this, this.m_lib["QualifyPostRace"], mode, this.m_player_idx);
				}
			}
			else
			{
				if (k.msg == Message.Cancel)
				{
					OverlayHelper.PlaySound(AudioSystem.UISound.Unpause);
					PhysType.RaceMode race_mode = PhysDLL.GetRaceMode();
					// Quitting fades to the event's quit overlay with the ToRaceday restart type,
					// in the practice restart mode for practice and the race restart mode for
					// every other mode.
					PhysType.RaceMode forRaceMode = (race_mode != PhysType.RaceMode.RM_PRACTICE) ? PhysType.RaceMode.VRM_RESTARTING_INTERACTIVE_RACE_MODE : PhysType.RaceMode.VRM_RESTARTING_INTERACTIVE_PRACTICE_MODE;
					TimeOfDayToggle.EventTimeSlot time_slot = TimeOfDayToggle.GetTimeSlotForStartOfRaceMode(race_mode);
					IOverlay quit_overlay = OverlayHelper.MakeFadeRestartOverlay(this.m_lib, this.m_vl, "empty", OverlayPolicy.GetEventQuitOverlay(race_mode), forRaceMode, time_slot, OverlayHelper.RestartType.ToRaceday);
					// Practice quits immediately, with no confirmation, after telling the practice
					// post-race to cache its lap times.
					if (race_mode == PhysType.RaceMode.RM_PRACTICE)
					{
						OverlayHelper.TellPracticePostraceToCacheLaptimes(this.m_vl);
						return quit_overlay;
					}
					// In the challenge flow the confirmation leads to LeaveContest instead of the
					// fade quit overlay.
					if (OverlayHelper.ShouldUseChallengeFlow())
					{
						quit_overlay = this.m_lib["LeaveContest"];
					}
					DORNEMEXCautionConfirmPresenter.Mode quit_mode = (race_mode != PhysType.RaceMode.RM_QUALIFY) ? DORNEMEXCautionConfirmPresenter.Mode.QuitRace : DORNEMEXCautionConfirmPresenter.Mode.QuitQualifying;
					return OverlayHelper.MakeLoseprogressDialog(this.m_vl, this, quit_overlay, quit_mode, this.m_player_idx);
				}
				return this;
			}
		}

		string IOverlay.GetName()
		{
			return this.m_name;
		}

		IEnumerator<IVisual> IOverlay.GetVisuals()
		{
			return this.m_vis.GetEnumerator();
		}

		private string m_name;

		private IEnumerable<IVisual> m_vis;

		private IVisualLibrary m_vl;

		private IOverlayLibrary m_lib;

		private string m_return_to_overlay;

		private int m_player_idx;

		private Text m_title_text;
	}
}
