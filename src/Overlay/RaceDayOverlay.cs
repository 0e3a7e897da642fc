/*
 * Runs the race day menu for one race mode: start the session, open the garage, move to the next
 * enabled mode, or ask to leave the track. Activate prepares the session (race stories, menu
 * animation, AI skill, qualify sequence), and Deactivate clears the active flag. The select
 * buttons hand back fade transition overlays built around coroutines that restart the race mode.
 * Through s_pretend_rd_is_active, RacedayIsActive also stays true while the garage or leave dialog
 * opened from here is up; the next Activate clears it.
 */
using System;
using System.Collections.Generic;
using DORNEMEX;
using DORNEMEX.Types;
using RaceMode = PhysType.RaceMode;
using Message = Overlay.Message;
using UISound = DORNEMEX.AudioSystem.UISound;

namespace Overlay {
	internal class RaceDayOverlay : IOverlay {
		private string m_name;
		private IEnumerable<IVisual> m_vis;
		private IVisualLibrary m_vl;
		private IOverlayLibrary m_lib;
    private RaceMode m_rm;
		private RaceDayAnimations m_rd_anim;
		/// <summary>
		/// Static, so these flags are shared by every instance.
		/// </summary>
		private static bool s_rd_is_active;
		private static bool s_pretend_rd_is_active;

		public RaceDayOverlay(IOverlayLibrary l, IVisualLibrary vl, RaceMode rm) {
			m_name = OverlayPolicy.GetRaceDayMenuOverlay(rm);
			m_rm = rm;
			m_vl = vl;
			m_lib = l;
			m_vis = vl[m_name].GetVisuals();
			// Looked up once here; if the singleton is not instantiated yet, animation calls stay
			// skipped for this overlay's lifetime.
			m_rd_anim = BaseMonoSingleton<RaceDayAnimations, RaceDayAnimations>.isInstantiated ? BaseMonoSingleton<RaceDayAnimations, RaceDayAnimations>.Instance : null;
		}

		private bool should_restart_qualify_sequence() {
			if (m_rm == RaceMode.RM_QUALIFY) {
				PhysType.QualifyStatus qs;
				PhysDLL.QMGetQualifyStatus(out qs);
				return qs.state == PhysType.QMState.Uninitialized;
			}
			return false;
		}
		
		/// <summary>
		/// When qualifying is in progress, marks each stage complete and advances until the qualify
		/// manager reports IS_COMPLETE; any other state is left alone.
		/// </summary>
		private static void ensure_qualify_mode_is_completed() {
			PhysType.QualifyStatus qs;
			PhysDLL.QMGetQualifyStatus(out qs);
			if (qs.state == PhysType.QMState.InProgress) {
			do {
    		PhysDLL.QMNotifyQualifyStageIsComplete(false);
			} while (PhysDLL.QMAdvance() != PhysType.QMAdvanceResult.IS_COMPLETE);
    }
		}

		/// <summary>
		/// No animation change in the track project, in splitscreen, or without an animation
		/// instance.
		/// </summary>
		private void set_raceday_anim_active(bool b) {
			if (OverlayHelper.IsTrackProject()) {
				return;
			}
			if (OverlayHelper.IsSplitscreen()) {
				return;
			}
			if (m_rd_anim == null) {
				return;
			}
      if (b) {
      	m_rd_anim.ActivateAnim();
      } else {
      	m_rd_anim.DeactivateAnim();
      }
		}

		private bool should_reload_ai_skill() {
			return m_rm == RaceMode.RM_RACE && !DORNEMEXProviderManager.GetGlobal().IsForcingHardAI();
		}

		private bool should_reload_ai_skill_qualify() {
			return m_rm == RaceMode.RM_QUALIFY && !DORNEMEXProviderManager.GetGlobal().IsForcingHardAI();
		}

		private static int get_player_qualify_place(int player_idx) {
			var gm = DORNEMEXGameMaster.GetGlobal();
			PhysType.DetailedQualifyResult dqr;
			PhysDLL.QMGetQualifyResult(out dqr, gm.GetPlayerCar(player_idx));
			if (dqr.is_valid) {
				return dqr.place;
			} else {
				return CarList.GetGlobal().GetRacingCarCount(); // assume we are dead last until proven otherwise
			}
		}

		private void on_activate() {
			s_rd_is_active = true;
			if (BaseSingleton<RaceStoryManager>.isInstantiated) {
				switch(m_rm) {
				  case RaceMode.RM_PRACTICE:
           BaseSingleton<RaceStoryManager>.Instance.ApplyStories(RaceStoryApplyTime.BEFORE_PRACTICE);
				    break;
				  case RaceMode.RM_RACE:
            BaseSingleton<RaceStoryManager>.Instance.ApplyStories(RaceStoryApplyTime.BEFORE_RACE);
				    break;
				}
			}
			set_raceday_anim_active(true);
			if (should_reload_ai_skill()) {
				if (!DORNEMEXGameMaster.GetGlobal().IsSpectatorMode()) {
					// using the players place is a pretty reasonable approximation for what place they will end in during the race sim
					int ai_place = get_player_qualify_place(0);
					// The rating comes from player 0's qualify place, which is the car count when
					// that result is not valid.
					int rating = DORNEMEXOptionsHub.GetGlobal().GetTrackRatingController().CalcRaceRating(ai_place);
					OverlayHelper.ReloadAiSkill(rating);
				}
			}
			// Qualifying reloads skill from the qualify rating instead; both reloads are skipped
			// when hard AI is forced.
			if (should_reload_ai_skill_qualify()) {
				OverlayHelper.ReloadAiSkill(
					DORNEMEXOptionsHub.GetGlobal().GetTrackRatingController().CalcQualifyRating()
					);
			}
			if (should_restart_qualify_sequence()) {
				// We need to start from uninitialized or selection so we go to last two stages with only fastest eligible for
				// GP* and other qualify-all stages skipped.
				PhysDLL.QMStartQualifySequence();
				OverlayHelper.SkipPointlessQualifyStages();
			}
      OverlayHelper.LeaveSplitscreenMode();
		}

		private void on_deactivate() {
			s_rd_is_active = false;
		}

		/// <summary>
		/// An iterator body runs only when the transition first advances it, so the animation is
		/// switched off then rather than when the overlay is built.
		/// </summary>
		private System.Collections.IEnumerator deactivate_anim_cort() {
			set_raceday_anim_active(false);
			yield break;
		}

		private System.Collections.IEnumerator restart_new_race_mode_action(bool do_intro_movie) {
			set_raceday_anim_active(false);
			// Practice restarts as VRM_SLEEPY_PRACTICE, and a long intro overrides either choice,
			// while the time slot still comes from m_rm.
			RaceMode restart_rm = m_rm == RaceMode.RM_PRACTICE ? RaceMode.VRM_SLEEPY_PRACTICE : m_rm;
			var time_slot = TimeOfDayToggle.GetTimeSlotForStartOfRaceMode(m_rm);
			if (OverlayHelper.ShouldDoLongIntro(m_rm)) {
				restart_rm = RaceMode.VRM_RACE_LONG_INTRO;
			}
			yield return OverlayHelper.RestartNewRaceModeAction(restart_rm, OverlayHelper.RestartType.NormalEvent, time_slot);
			if (do_intro_movie) {
				var mp = OverlayHelper.GetComponentFromVisualPackage<VSMoviePlayer>(m_vl["RaceIntro"]);
				mp.StartPlaying();
				// Yields until IsMoviePlayingOK reports true.
				while (!mp.IsMoviePlayingOK()) {
					yield return null;
				}
			}
		}

		private IOverlay make_restart_new_race_mode_overlay()
		{
			// Computed before the coroutine is built because the same flag also picks the event
			// start overlay shown after the fade.
			bool do_intro_movie = OverlayHelper.ShouldPlayRaceIntroMovie(m_rm);
			return new FadeTransitionOverlay(m_lib[m_name],
				restart_new_race_mode_action(do_intro_movie),
				m_lib[OverlayPolicy.GetEventStartOverlay(m_rm, do_intro_movie, true)],
				m_vl["fade"]);
		}

		IOverlay IOverlay.Update(OverlayMessage k) {
			var rd = OverlayHelper.GetComponentFromVisualPackage<VSRaceDayFlow>(m_vl[m_name]);
			Message race_button = Message.PrimarySelect;
			Message exit_button = Message.TertiarySelect;
			// Once the practice goal is met the two buttons swap, so TertiarySelect starts the
			// session and PrimarySelect leaves practice.
			if (m_rm == RaceMode.RM_PRACTICE && rd.IsPracticeGoalAchieved()) {
				race_button = Message.TertiarySelect;
				exit_button = Message.PrimarySelect;
			}
      if (k.msg == Message.Activate) {
				on_activate();
      	rd.SetRacedayMode(m_rm);
        s_pretend_rd_is_active = false;
      }
			if (k.msg == Message.Deactivate) {
				on_deactivate();
			}
			if (k.msg == race_button) {
        OverlayHelper.PlaySound(UISound.Action);
				return make_restart_new_race_mode_overlay();
      }
      if (k.msg == Message.SecondarySelect) {
        if (VSChangeSetup.IsGarageButtonActive()) {
					OverlayHelper.PlaySound(UISound.AltAction);
          // Set before opening the garage so RacedayIsActive stays true while this overlay is only
          // the garage's return target.
          s_pretend_rd_is_active = true;
					return GarageHelper.MakePreGarageSelectPresetOrCustom(m_vl, this,k.controller_idx);
        } else {
          OverlayHelper.PlaySound(UISound.Bonk);
        }
			}
			// Leaving is not offered in race mode. From qualifying the session is forced complete
			// first, and the next menu uses the time slot of the next enabled mode.
			if (k.msg == exit_button && m_rm != RaceMode.RM_RACE) {
				OverlayHelper.PlaySound(UISound.AltAction);
				if (m_rm == RaceMode.RM_QUALIFY) {
					ensure_qualify_mode_is_completed();
				}
				RaceMode time_slot_mode = RaceMode.VRM_SLEEPY_PRACTICE;
				RaceMode next_mode = OverlayPolicy.GetNextEnabledRaceMode(m_rm);
				TimeOfDayToggle.EventTimeSlot time_slot = TimeOfDayToggle.GetTimeSlotForStartOfRaceMode(next_mode);
			  return OverlayHelper.MakeFadeRestartOverlayWithCustomAction(m_lib, m_vl, m_name, OverlayPolicy.GetRaceDayMenuOverlay(next_mode),
   							time_slot_mode, time_slot, OverlayHelper.RestartType.ToRaceday, deactivate_anim_cort());
   		}
			if (k.msg == Message.Cancel) {
				OverlayHelper.PlaySound(UISound.Back);
        s_pretend_rd_is_active = true;
				return OverlayHelper.MakeLeaveTrackDialog(m_vl, this, m_lib["AbandonContest"],null,k.controller_idx);
			}
			return this;
		}
		

		string IOverlay.GetName() {
			return m_name;
		}

		IEnumerator<IVisual> IOverlay.GetVisuals() {
			return m_vis.GetEnumerator();
		}

		public static bool RacedayIsActive() {
			return s_rd_is_active || s_pretend_rd_is_active;
		}
	}
}
