/*
 * Builds and caches car appearances for remote players who use custom paint kits. Startup loads
 * the shared war-wagon texture bundle and one texture set per car model, then creates the cache.
 * MakeCarAppearances renders each needed paint kit and stores the texture with its appearance, and
 * GetCarAppearance looks them up by id. Shutdown destroys all textures and unloads the bundle. The
 * cache list is non-null only between the end of Startup and Shutdown.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;


using DORNEMEX.Utility.Coroutines;
using DORNEMEX.UI.PaintKitTextureBuilder;
using DORNEMEX.GameState;

internal class NetCustomCarAppearanceManager {
	private const int NUM_CAR_MODELS = 3;
	private const int LIST_STARTING_SIZE = 256;

	/// <summary>
	/// Indexed by car model value, with one entry for each of models 0 to 2.
	/// </summary>
	private CarAppearanceLoader.CustomCarWarWagonHelper.Textures [] m_warwagon_textures;
	/// <summary>
	/// Pairs a generated paint kit texture with the appearance that uses it, so both are released
	/// together.
	/// </summary>
	private class CachedAppearance {
		public Texture paintkit_tex;
		public ICarAppearance car_appearance;

		public CachedAppearance (Texture tex, ICarAppearance ap) {
			paintkit_tex = tex;
			car_appearance = ap;
		}
		public void Destroy () {
			if (paintkit_tex != null) {
				GameObject.Destroy (paintkit_tex);
			}
			paintkit_tex = null;
			car_appearance = null;
		}
	}
	private List<CachedAppearance> m_list;

	public NetCustomCarAppearanceManager () { }

	private IEnumerator load_warwagon_textures () {
		yield return CarAppearanceLoader.CustomCarWarWagonHelper.LoadBundle ();
		// Models are taken as the integers 0, 1 and 2 cast to CarModel.
		m_warwagon_textures = new CarAppearanceLoader.CustomCarWarWagonHelper.Textures [NUM_CAR_MODELS];
		for (int i = 0; i < m_warwagon_textures.Length; ++i) {
			ProductiveCoroutine<CarAppearanceLoader.CustomCarWarWagonHelper.Textures> load_object =
				CarAppearanceLoader.CustomCarWarWagonHelper.LoadTextures (
					(DORNEMEX.CarManager.CarModel)i);
			yield return load_object;
			m_warwagon_textures [i] = load_object.Value ();
		}
	}
	private void destroy_warwagon_textures () {
		for (int i = 0; i < m_warwagon_textures.Length; ++i) {
			m_warwagon_textures [i].Destroy ();
		}
		m_warwagon_textures = null;
		CarAppearanceLoader.CustomCarWarWagonHelper.UnloadBundle ();
	}
	private void destroy_paintjobs () {
		for (int i = 0; i < m_list.Count; i++) {
			m_list [i].Destroy ();
		}
		m_list.Clear ();
		m_list = null;
	}
	private CarAppearanceLoader.CustomCarWarWagonHelper.Textures get_warwagon_textures (DORNEMEX.CarManager.CarModel cm) {
		return m_warwagon_textures [(int)cm];
	}

	/// <summary>
	/// The cache is created only after the textures load, so Shutdown does nothing for a manager
	/// that never finished starting.
	/// </summary>
	public IEnumerator Startup () {
		yield return load_warwagon_textures ();
		m_list = new List<CachedAppearance> (LIST_STARTING_SIZE);
	}
	public void Shutdown () {
		if (m_list == null) {
			return;
		}

		// War-wagon textures are destroyed before that call unloads their bundle.
		destroy_warwagon_textures ();
		destroy_paintjobs ();
	}
	/// <summary>
	/// Local players use their own appearance; a remote player needs a built one only when their id
	/// is a local custom appearance id.
	/// </summary>
	public static bool UserNeedsCustomAppearance (DORNEMEX.GameState.NetUser u) {
		if (u.isLocalUser) {
			return false;
		}
		return CarAppearanceId.IsLocalCustomAppearanceId (u.appearanceId);
	}
	public static CarAppearanceId TranslateCarAppearanceId (DORNEMEX.GameState.NetUser u) {
		if (!UserNeedsCustomAppearance (u)) {
			return u.appearanceId;
		}
		// Remote custom ids are replaced by one derived from the player's mpIdx.
		return CarAppearanceId.CreateNetCustomAppearanceId (u.mpIdx);
	}

	public IEnumerator MakeCarAppearances (List<DORNEMEX.GameState.NetUser> ul, string [] pkd_json, DORNEMEX.LeagueType lt) {
		// A null or empty list returns before the paint kit is enabled, so no disable call is
		// needed.
		if (ul == null || ul.Count == 0) {
			yield break;
		}

		PaintKitCarTextureBuilder pkb = PaintKitCarTextureBuilder.Instance;
		yield return pkb.EnablePaintKit (lt,
			pkb.AllCarModels (),
			PaintKitCarTextureBuilder.PaintkitMode.Multiplayer);

		for (int i = 0; i < ul.Count; ++i) {
			DORNEMEX.GameState.NetUser u = ul [i];
			if (!UserNeedsCustomAppearance (u)) {
				continue;
			}
			// pkd_json is read at the same index as the user, so it must line up with ul entry for
			// entry.
			PaintKitCarTextureBuilder.PaintKitDefinition pkd = 
				PaintKitCarTextureBuilder.PaintKitDefinition.DeserializeFromJSON (pkd_json [i], lt);

			// The texture set chosen matches the car model named in the deserialized paint kit.
			CarAppearanceLoader.CustomCarWarWagonHelper.Textures wwtex = 
				get_warwagon_textures (pkd.model);

			ProductiveCoroutine<Texture> op = new ProductiveCoroutine<Texture> (
				pkb.CreateMultiplayerPaintKitCar (pkd));
			yield return op;
			Texture paintkit_texture = op.Value ();

			CarAppearanceId id = TranslateCarAppearanceId (u);
			var ap = CarAppearanceLoader.MakeCustomCarAppearance (pkd, id, 
				wwtex.Primary, wwtex.Logo, paintkit_texture,
				null);
			ap.car_number_sprite = DORNEMEX.UI.UIAssetWarehouse.GetGenericCarNumberIcon ();

			// Caching the texture here is what lets Shutdown destroy it later.
			m_list.Add (new CachedAppearance (paintkit_texture, ap));
			yield return SceneManager.LoadSceneAsync ("EmptyScene");
		}

		yield return pkb.DisablePaintKit ();
	}
	/// <summary>
	/// Linear search by id; returns null before Startup, after Shutdown, or when no appearance was
	/// built for the id.
	/// </summary>
	public ICarAppearance GetCarAppearance (CarAppearanceId id) {
		if (m_list == null) {
			return null;
		}
		for (int i = 0; i < m_list.Count; i++) {
			if (m_list [i].car_appearance.id == id) {
				return m_list [i].car_appearance;
			}
		}
		return null;
	}

	/// <summary>
	/// Renders 40 random FORD paint kits for the league, then destroys every resulting texture
	/// after the paint kit is disabled.
	/// </summary>
	public static IEnumerator TestCustomPaintjobCreation (DORNEMEX.LeagueType lt) {
		PaintKitCarTextureBuilder pkb = PaintKitCarTextureBuilder.Instance;
		yield return pkb.EnablePaintKit (lt,
			pkb.AllCarModels (),
			PaintKitCarTextureBuilder.PaintkitMode.Multiplayer);
		List<Texture> dst = new List<Texture> ();
		int test_count = 40;
		DORNEMEX.CarManager.CarModel cm = DORNEMEX.CarManager.CarModel.FORD;
		System.Random rnd = new System.Random ();

		for (int i = 0; i < test_count; ++i) {
			var pkd = new PaintKitCarTextureBuilder.PaintKitDefinition (cm, lt);
			// Up to 200 randomizations are tried for a valid kit in the requested league; if none
			// succeeds, the last attempt is rendered anyway.
			for (int num_attempts = 0; num_attempts < 200; num_attempts++) {
				pkd.Randomize (rnd, lt);
				if (pkd.IsValid () && pkd.league == lt) {
					break;
				}
			}
			ProductiveCoroutine<Texture> op = 
				new ProductiveCoroutine<Texture> (pkb.CreateMultiplayerPaintKitCar (pkd));
			yield return op;
			dst.Add (op.Value ());
		}
		yield return pkb.DisablePaintKit ();

		for (int i = 0; i < dst.Count; ++i) {
			GameObject.Destroy (dst [i]);
		}
	}
}
