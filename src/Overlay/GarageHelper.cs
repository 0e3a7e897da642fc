/*
 * Builds one player's garage screens as chained GenericOverlay objects. Each callback filters the
 * message for player_idx, passes it to the screen's component, and answers with the overlay to go
 * to next. MakePreGarageSelectPresetOrCustom is the entry point. From it the player reaches the
 * garage, which leads on to the options screen, the default setup popup or a confirm dialog. Every
 * factory carries return_to_overlay through, so leaving the chain lands on the caller. Going back
 * to the garage always builds a fresh overlay through make_garage rather than reusing one.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using DORNEMEX;
using Message = Overlay.Message;
using OverlayFlags = Overlay.OverlayFlags;
using VisualList = System.Collections.Generic.List<Overlay.IVisual>;
using Sequence = System.Collections.IEnumerator;
using UISound = DORNEMEX.AudioSystem.UISound;

namespace Overlay {
	internal class GarageHelper {
		/// <summary>
		/// Walks the enumerator forward and returns the first visual whose lower-cased name
		/// matches, so case is ignored. Returns null once the enumerator runs out, leaving it
		/// consumed.
		/// </summary>
		private static IVisual find_pregarageselector(IEnumerator<IVisual> ve) {
			while (ve.MoveNext()) {
				if (ve.Current.GetName().ToLower().Equals("dialog_pregarageselector")) {
					return ve.Current;
				}
			}
			return null;
		}

		/// <summary>
		/// Same search with a different target name; callers pass a fresh enumerator because the
		/// search consumes it.
		/// </summary>
		private static IVisual find_pregaragecustomorrecommended(IEnumerator<IVisual> ve) {
			while (ve.MoveNext()) {
				if (ve.Current.GetName().ToLower().Equals("garagesetup_customorrecommended")) {
					return ve.Current;
				}
			}
			return null;
		}

		/// <summary>
		/// Garage screen: Activate tells the component which player it edits, and the select
		/// buttons branch to options, the default popup, or a confirm dialog that returns to a
		/// newly built garage.
		/// </summary>
		private static IOverlay make_garage(IVisualLibrary vl, IOverlay return_to_overlay, int player_idx) {
			var garage = OverlayHelper.GetComponentFromVisualPackage<VSGarage>(vl["Garage"]);
			return new GenericOverlay(vl["Garage"], k => {
				k = OverlayMessage.FilterForPlayer(k, player_idx);
				if (k.msg == Message.Activate) {
					garage.SetSubjectPlayer(player_idx);
				}
				// The component receives every message before the navigation checks, so it also
				// sees the message that leaves the screen; it is skipped while inactive or
				// disabled.
				if (garage.isActiveAndEnabled) {
					garage.ButtonPress(k);
				}
				if (k.msg == Message.PrimarySelect) {
					OverlayHelper.PlaySound(UISound.Action);
					return make_garage_options(vl, return_to_overlay, player_idx);
				} else if (k.msg == Message.SecondarySelect) {
					OverlayHelper.PlaySound(UISound.Action);
					return make_garage_default_selector(vl, return_to_overlay, player_idx);
				} else if (k.msg == Message.Cancel) {
					OverlayHelper.PlaySound(UISound.Back);
					// Leaving with unsaved edits goes through a confirm dialog that returns to
					// return_to_overlay; a clean garage returns there directly.
					return garage.IsDirty() ?
									OverlayHelper.MakeGarageSetupConfirmDialog(vl, return_to_overlay, true, k.controller_idx) :
									return_to_overlay;
				} else if (k.msg == Message.TertiarySelect) {
					OverlayHelper.PlaySound(UISound.AltAction);
					return OverlayHelper.MakeGarageSetupConfirmDialog(vl, make_garage(vl, return_to_overlay, player_idx), false, k.controller_idx);
				}
				return null;
			});
		}

		private static IOverlay make_garage_options(IVisualLibrary vl, IOverlay return_to_overlay, int player_idx) {
			var garage_opt = OverlayHelper.GetComponentFromVisualPackage<VSGarage>(vl["GarageOptions"]);
			return new GenericOverlay(vl["GarageOptions"], k => {
				k = OverlayMessage.FilterForPlayer(k, player_idx);
				if (garage_opt.isActiveAndEnabled) {
					garage_opt.ButtonPress(k);
				}
				if (k.msg == Message.Cancel) {
					OverlayHelper.PlaySound(UISound.Back);
					return make_garage(vl, return_to_overlay, player_idx);
				}
				return null;
			});
		}

		/// <summary>
		/// Default setup popup: PrimarySelect stores the chosen default as the player's current
		/// setup and reopens the garage; Cancel reopens it without a change.
		/// </summary>
		private static IOverlay make_garage_default_selector(IVisualLibrary vl, IOverlay return_to_overlay, int player_idx) {
			var gsm = DORNEMEXProviderManager.GetGlobal().GetGarageSetupManager();
			var setup_chooser = OverlayHelper.GetComponentFromVisualPackage<VSGarageDefaultSetupResetChooser>(vl["GarageDefaultPopup"]);
			return new GenericOverlay(vl["GarageDefaultPopup"], k =>
													{
			k = OverlayMessage.FilterForPlayer(k, player_idx);
			if (setup_chooser != null) {
				setup_chooser.ButtonPress(k);
			}
													if (k.msg == Message.PrimarySelect) {
														int which_button = setup_chooser.GetSelectButton();
														var cdp = CarDataProvider.GetGlobal();
														// The selected button index is divided by 8 to form
														// the setup id, e.g. button 4 gives 0.5.
														float id = which_button / 8.0f;
														var setup = cdp.GetDefaultPlayerSetup(id);
														gsm.SetCurrentSetup(player_idx,setup);
														return make_garage(vl, return_to_overlay,player_idx);
													} else if (k.msg == Message.Cancel) {
														OverlayHelper.PlaySound(UISound.Back);
														return make_garage(vl, return_to_overlay,player_idx);
													}
													return null;
												});
		}

		/// <summary>
		/// Entry screen: before building the overlay it tells the chooser, and each enabler and
		/// slide component in the two named sub-visuals, which player they serve. A sub-visual that
		/// is not found stays null and is skipped.
		/// </summary>
		public static IOverlay MakePreGarageSelectPresetOrCustom(IVisualLibrary vl, IOverlay return_to_overlay, int player_idx) {
			var garage_setup_chooser = OverlayHelper.GetComponentFromVisualPackage<VSGarageSetupChooser>(vl["PreGarageSelectPresetOrCustom"]);
			garage_setup_chooser.InitText(player_idx);
			var package = vl["PreGarageSelectPresetOrCustom"];
			var list = new VisualList();
			list.Add(find_pregaragecustomorrecommended(package.GetVisuals().GetEnumerator()));
			list.Add(find_pregarageselector(package.GetVisuals().GetEnumerator()));
			for (int i = 0; i < list.Count; i++) {
				if (list[i] != null) {
					foreach (var e in OverlayHelper.GetAllComponentsFromVisualHierarchy<VSCarSetupCustomEnabler>(list[i])) {
						e.SetSelectedPlayer(player_idx);
					}
					foreach (var e in OverlayHelper.GetAllComponentsFromVisualHierarchy<VSCarSetupPresetEnabler>(list[i])) {
						e.SetSelectedPlayer(player_idx);
					}
					foreach (var e in OverlayHelper.GetAllComponentsFromVisualHierarchy<MachVisualComponentSlideOnForGaragePresets>(list[i])) {
						e.SetSelectedPlayer(player_idx);
					}
				}
			}
			var gsm = DORNEMEXProviderManager.GetGlobal().GetGarageSetupManager();
			// Captured once here so Cancel can restore the index that was selected when the screen
			// was built, undoing changes made on this screen.
			int original_setup_idx = gsm.GetSelectedSetupIdx(player_idx);
			return new GenericOverlay(vl["PreGarageSelectPresetOrCustom"], k => {
					k = OverlayMessage.FilterForPlayer(k, player_idx);
					if (garage_setup_chooser != null) {
						garage_setup_chooser.ButtonPress(k);
					}
					if (k.msg == Message.PrimarySelect) {
						OverlayHelper.PlaySound(UISound.Action);
						garage_setup_chooser.LeavingScreen();
						return return_to_overlay;
					}
					else if (k.msg == Message.SecondarySelect && gsm.GetCurrentSetupInfo(player_idx).adjustable) {
						OverlayHelper.PlaySound(UISound.Action);
						return make_garage(vl, return_to_overlay, player_idx);
					}
					else if (k.msg == Message.Cancel) {
						OverlayHelper.PlaySound(UISound.Back);
						gsm.SetSelectedSetupIdx(player_idx, original_setup_idx);
						garage_setup_chooser.LeavingScreen();
						return return_to_overlay;
					}
					return null;
			});
		}
	}
}
