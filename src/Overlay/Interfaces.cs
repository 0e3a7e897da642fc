/*
 * Declares the contracts of a menu overlay system. An overlay answers each OverlayMessage in
 * Update with an IOverlay, the same shape as UpdateFunc, and lists the IVisual elements it uses.
 * An IVisualManager turns those visuals on or off, either animated or at once, and each visual
 * carries out its own change through the IEnumerator that StartTransition returns. Overlays and
 * visual packages are found by name through the library interfaces.
 */
using System.Collections;
using System.Collections.Generic;

namespace Overlay
{
	public enum Vis
	{
		Off,
		On,
		/// <summary>
		/// Visible has the same value as On, so the two compare equal. Which name ToString gives
		/// for that value is not fixed by .NET.
		/// </summary>
		Visible = On,
	}

	public enum TransitionType
	{
		Animated,
		Instant,
	}

	[System.Flags]
	public enum OverlayFlags
	{
		None = 0,
	}

	/// <summary>
	/// Menu messages an overlay reacts to: system messages (Activate/Deactivate) and controller input.
	/// </summary>
	public enum Message
	{
		None,
		Activate,
		Deactivate,
		PrimarySelect,
		SecondarySelect,
		TertiarySelect,
		Cancel,
		Start,
		Back,
		LeftShoulder,
		RightShoulder,
		Up,
		Down,
		Left,
		Right,
		AnalogUp,
		AnalogDown,
		AnalogLeft,
		AnalogRight,
		RaceInfo,
		CarInfo,
		ChangeView,
		ToggleMirror,
		ReplayChangeView,
		ReplayToggleUI,
		ReplayToggleMusic,
	}

	/// <summary>
	/// An overlay's reaction to one message: the overlay to run next (itself to stay).
	/// </summary>
	public delegate IOverlay UpdateFunc(OverlayMessage k);

	public interface IVisual
	{
		string GetName();
		IEnumerator StartTransition(Vis v, TransitionType tt);
		IVisual CloneForSplitscreen(int viewport_idx, int viewport_cnt);
	}

	public interface IOverlay
	{
		string GetName();
		IEnumerator<IVisual> GetVisuals();
		IOverlay Update(OverlayMessage k);
	}

	public interface ITransitionOverlay
	{
		bool IsManagingActivate(IOverlay o);
		bool IsManagingDeactivate(IOverlay o);
	}

	public interface IEscMenuOverlay
	{
		void SetReturnToOverlay(string name);
		void SetFocusPlayer(int player_idx);
	}

	public interface IOverlayLibrary
	{
		IOverlay this[string name] { get; }
	}

	public interface IVisualPackage
	{
		string GetName();
		IEnumerable<IVisual> GetVisuals();
	}

	public interface IVisualLibrary
	{
		IVisualPackage this[string name] { get; }
		IEnumerator<IVisualPackage> GetEnumerator();
	}

	public interface IVisualManager
	{
		void SetVisibility(IVisual ve, Vis v, TransitionType tt);
		/// <summary>
		/// An IEnumerator only moves forward, so one taken from GetVisuals can be used up by the
		/// first call that walks it. Pass each call a fresh one.
		/// </summary>
		void SetVisibility(IEnumerator<IVisual> ve, Vis v, TransitionType tt);
		bool IsCompletelyVis(IEnumerator<IVisual> v, Vis vis);
		bool IsAnythingTransitioningOff();
	}
}
