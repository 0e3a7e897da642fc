/*
 * Layers a popup overlay over everything else. The popup is updated first and may withhold the
 * message, in which case the rest is updated with OverlayMessage.None. Its visuals are listed
 * before the others.
 */
using System;
using System.Collections.Generic;

internal class PopupOverlay : Overlay.IOverlay {
  private string m_name;
	private Overlay.IOverlay m_popup;
	private Overlay.IOverlay m_everything_else;
	private Func<Overlay.IOverlay, bool> m_should_eat_input;

	public PopupOverlay(string name, Overlay.IOverlay popup, Overlay.IOverlay everything_else, Func<Overlay.IOverlay, bool> should_eat_input) {
		m_name = name;
		m_popup = popup;
		m_everything_else = everything_else;
		m_should_eat_input = should_eat_input;
	}

	Overlay.IOverlay Overlay.IOverlay.Update(Overlay.OverlayMessage k) {
		// Input is eaten if the popup wants it before or after its own update, so a popup that
		// starts or stops wanting input during this message still withholds it.
		bool eat = m_should_eat_input(m_popup);
		m_popup = Overlay.OverlaySet.FundamentalOverlayUpdate(m_popup, k);
		eat = eat || m_should_eat_input(m_popup);
		if (eat) {
			k = Overlay.OverlayMessage.None;
		}
		m_everything_else = Overlay.OverlaySet.FundamentalOverlayUpdate(m_everything_else, k);
		return this;
	}

  string Overlay.IOverlay.GetName() {
    return m_name;
  }

	IEnumerator<Overlay.IVisual> Overlay.IOverlay.GetVisuals() {
		for (var v = m_popup.GetVisuals(); v.MoveNext();) {
			yield return v.Current;
		}
		for (var v = m_everything_else.GetVisuals(); v.MoveNext();) {
			yield return v.Current;
		}
	}
}
