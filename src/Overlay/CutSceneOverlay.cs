/*
 * Wraps a landing or race-intro cut scene as an overlay and gives cut scene code access by name to
 * its timeline visuals, those whose names start with "TL_". Static slots make the instance
 * reachable: a landing instance registers itself on construction, and any instance is the current
 * global only between OV_Activate and OV_Deactivate. Activation hides every timeline visual
 * instantly and then starts the matching cut scene activator singleton. Fades run as coroutines
 * that show or hide a fade package and wait frame by frame until the visual manager reports it
 * fully in that state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using DORNEMEX;
using DORNEMEX.Types;
using UnityEngine;

namespace Overlay
{
	public class CutSceneOverlay
	{
		public enum CutSceneType
		{
			LANDING,
			RACE_INTRO
		}

		/// <summary>
		/// The currently active cut scene overlay; OV_Activate sets it, OV_Deactivate or Destroy
		/// clears it, and it is null when none is active.
		/// </summary>
		private static CutSceneOverlay g_global = null;

		/// <summary>
		/// The last LANDING instance constructed, kept even while inactive until Destroy clears it.
		/// </summary>
		private static CutSceneOverlay g_global_landing = null;

		private CutSceneOverlay.CutSceneType m_type;

		private IVisualLibrary m_vl;

		private IEnumerable<IVisual> m_vis;

		private string[] m_names;

		public CutSceneOverlay(CutSceneOverlay.CutSceneType type, IVisualLibrary vl, IEnumerable<IVisual> visuals)
		{
			this.m_vl = vl;
			this.m_vis = visuals;
			// m_vis must be assigned before this call because the names come from filtering it;
			// they are captured once here and not refreshed.
			this.m_names = this.get_timeline_visual_names();
			this.m_type = type;
			if (this.m_type == CutSceneOverlay.CutSceneType.LANDING)
			{
				CutSceneOverlay.g_global_landing = this;
			}
		}

		private static void set_global(CutSceneOverlay c)
		{
			CutSceneOverlay.g_global = c;
		}

		private static void clear_global(CutSceneOverlay c)
		{
			CutSceneOverlay.g_global = null;
		}

		public static CutSceneOverlay TryGlobal()
		{
			return CutSceneOverlay.g_global;
		}

		public static CutSceneOverlay TryGlobalLanding()
		{
			return CutSceneOverlay.g_global_landing;
		}

		public void Destroy()
		{
			CutSceneOverlay.g_global_landing = null;
			CutSceneOverlay.g_global = null;
		}

		public CutSceneOverlay.CutSceneType GetCutSceneType()
		{
			return this.m_type;
		}

		public string[] GetVisualNames()
		{
			return this.m_names;
		}

		/// <summary>
		/// Names not found among the timeline visuals are ignored; a found visual animates on or
		/// off through the global visual manager.
		/// </summary>
		public void SetVisibility(string name, bool visible)
		{
			IVisual visual = this.find_timeline_visual(name);
			if (visual != null)
			{
				IVisualManager visualManager = Framework.Global().GetVisualManager();
				Vis v = (!visible) ? Vis.Off : Vis.On;
				visualManager.SetVisibility(visual, v, TransitionType.Animated);
			}
		}

		public void MaybeSetFocusedCar(string name, VSSelectDriver.FocusType focus_type)
		{
			IVisual visual = this.find_timeline_visual(name);
			// Every selectable driver component anywhere in that visual's hierarchy gets the same
			// focus type.
			IVSSelectableDriver[] drivers = OverlayHelper.GetAllComponentsFromVisualHierarchy<IVSSelectableDriver>(visual);
			foreach (IVSSelectableDriver driver in drivers)
			{
				driver.SetFocus(focus_type);
			}
		}

		/// <summary>
		/// Both directions share do_internal_fade: fading to black shows the fade package, and
		/// fading from black hides it using VSFade's own default duration.
		/// </summary>
		public IEnumerator FadeToBlack(float fade_duration)
		{
			return this.do_internal_fade(Vis.On, fade_duration);
		}

		public IEnumerator FadeFromBlack()
		{
			return this.do_internal_fade(Vis.Off, VSFade.FadeDuration());
		}

		public void OV_Activate()
		{
			// Pauses the fade in the "fade" package and registers this instance as global before
			// the activator starts, so TryGlobal already returns it when Activate runs.
			VSFade fade = OverlayHelper.GetComponentFromVisualPackage<VSFade>(this.m_vl["fade"]);
			fade.MomentaryPause();
			CutSceneOverlay.set_global(this);
			this.force_visuals_off(this.m_vis);
			CutSceneOverlay.get_cutsceneactivator_for_type(this.m_type).Activate();
		}

		public void OV_Deactivate()
		{
			CutSceneOverlay.clear_global(this);
			CutSceneOverlay.get_cutsceneactivator_for_type(this.m_type).Deactivate();
		}

		public void OV_Update()
		{
			if (this.m_type == CutSceneOverlay.CutSceneType.RACE_INTRO)
			{
				BaseSingleton<RaceIntroCutScene>.Instance.Update();
			}
		}

		private static ICutSceneActivator get_cutsceneactivator_for_type(CutSceneOverlay.CutSceneType t)
		{
			// Any value other than LANDING falls back to the race intro cut scene.
			switch (t)
			{
			case CutSceneOverlay.CutSceneType.LANDING:
				return BaseSingleton<PreRaceAnimations>.Instance;
			case CutSceneOverlay.CutSceneType.RACE_INTRO:
				return BaseSingleton<RaceIntroCutScene>.Instance;
			default:
				return BaseSingleton<RaceIntroCutScene>.Instance;
			}
		}

		private static bool is_timeline_vis([CanBeNull] IVisual v)
		{
			string text = (v == null) ? null : v.GetName();
			return text != null && text.StartsWith("TL_");
		}

		/// <summary>
		/// Filters m_vis lazily; each call starts a fresh enumeration of the visual collection.
		/// </summary>
		private IEnumerator<IVisual> get_timeline_visuals()
		{
			IEnumerator<IVisual> e = this.m_vis.GetEnumerator();
			while (e.MoveNext())
			{
				if (CutSceneOverlay.is_timeline_vis(e.Current))
				{
					yield return e.Current;
				}
			}
			yield break;
		}

		private string[] get_timeline_visual_names()
		{
			IEnumerator<IVisual> e = this.get_timeline_visuals();
			List<string> list = new List<string>(32);
			while (e.MoveNext())
			{
				list.Add(e.Current.GetName());
			}
			return list.ToArray();
		}

		/// <summary>
		/// Returns the first timeline visual whose name matches exactly, or null.
		/// </summary>
		private IVisual find_timeline_visual(string name)
		{
			IEnumerator<IVisual> e = this.get_timeline_visuals();
			while (e.MoveNext())
			{
				if (e.Current != null && e.Current.GetName() == name)
				{
					return e.Current;
				}
			}
			return null;
		}

		private void force_visuals_off(IEnumerable<IVisual> vis)
		{
			IVisualManager visualManager = Framework.Global().GetVisualManager();
			// Goes through the timeline filter over m_vis, so only "TL_" visuals are hidden, and
			// they switch off instantly instead of animating.
			visualManager.SetVisibility(this.get_timeline_visuals(), Vis.Off, TransitionType.Instant);
		}

		private IEnumerator do_internal_fade(Vis vis, float duration)
		{
			// If the framework is torn down before or during the fade, the coroutine ends quietly
			// instead of using a missing visual manager.
			if (Framework.Global() == null)
			{
				yield break;
			}
			IVisualManager vm = Framework.Global().GetVisualManager();
			if (vm == null)
			{
				yield break;
			}
			IVisualPackage vp = this.m_vl["CutSceneOverlayFade"];
			VSFade fader = OverlayHelper.GetComponentFromVisualPackage<VSFade>(vp);
			fader.SetFadeDuration(duration);
			fader.SetMinAudioLevel(0.3f);
			IEnumerable<IVisual> fade_ve = vp.GetVisuals();
			vm.SetVisibility(fade_ve.GetEnumerator(), vis, TransitionType.Animated);
			// Yields at least one frame before the first completion check, then polls once per
			// frame; a fresh enumerator is passed each time because each check consumes the one it
			// receives.
			do
			{
				yield return null;
				if (Framework.Global() == null)
				{
					yield break;
				}
			}
			while (!vm.IsCompletelyVis(fade_ve.GetEnumerator(), vis));
			yield break;
		}
	}
}
