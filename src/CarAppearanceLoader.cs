/*
 * Builds car appearances for the game. Stock appearances are loaded from per-car asset bundles
 * listed in a master list. Career and local custom appearances are assembled from paint-kit
 * rendered textures plus generic war wagon textures from a shared bundle. SetupLoader has to
 * finish before LoadCarAppearance is asked for a stock id, because the stock path looks the id up
 * in the list that SetupLoader loads. Every loading path is a coroutine whose last yielded value
 * is the finished appearance, and DestroyCarAppearance releases the textures that the bundle path
 * created.
 */
using DORNEMEX;
using DORNEMEX.CarManager;
using DORNEMEX.GameState;
using DORNEMEX.UI;
using DORNEMEX.UI.PaintKitTextureBuilder;
using DORNEMEX.Utility;
using DORNEMEX.Utility.AssetBundles;
using DORNEMEX.Utility.Coroutines;
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

public class CarAppearanceLoader
{
    /// <summary>
    /// Stays null until SetupLoader completes; LoadCarAppearance dereferences it for every id that
    /// is not net custom, career or local custom.
    /// </summary>
    private MasterCarAppearanceList m_list;

    private const string MASTER_BUNDLE_NAME = "MasterCarAppearanceList.rab";
    private const string LIST_ASSET_NAME = "MasterCarAppearanceList.asset";
    private const string BUNDLE_FOLDER_NAME = "CarAppearances/";
    private const string CAREER_TIRE_COLOR = "BlackYellow";
    private const string CUSTOM_DISPLAY_NAME = "Custom";
    private const string DEFAULT_DISPLAY_NAME = "Null Paint Job Name";
    /// <summary>
    /// Dark grey spoiler used when the list entry leaves the spoiler color as Color.clear, and used
    /// for every custom appearance.
    /// </summary>
    public static readonly Color DEFAULT_SPOILER_COLOR = new Color(0.118f, 0.118f, 0.118f, 1);

    /// <summary>
    /// Casts the loaded asset with as, so a missing asset or an asset of another type gives null
    /// instead of throwing; the request must be complete before this is called.
    /// </summary>
    private static T get_abr_value<T>(AssetBundleRequest abr) where T : class
    {
        T value = abr.asset as T;
        return value;
    }

    /// <summary>
    /// Reads the whole file and decodes it into a new mipmapped texture; any exception while
    /// reading returns null. The 4x4 DXT1 size is only a starting point, since LoadImage resizes
    /// the texture to the decoded image.
    /// </summary>
    private static Texture load_texture_override(String filename)
    {
        byte[] ba_img;
        try { 
            ba_img = System.IO.File.ReadAllBytes(filename);
        }
        catch (System.Exception)
        {
            return null;
        }

        if (ba_img != null)
        { 
            Texture2D tex = new Texture2D(4, 4, TextureFormat.DXT1, true, false);
            tex.LoadImage(ba_img);
            tex.Apply();

            return tex;
        }
        
        return null;
    }

    private static Boolean league_display_name_includes_model_name(LeagueType league)
    {
        return false;
    }

    /// <summary>
    /// Returns the base name unchanged unless the league rule asks for the model, in which case the
    /// model's display name is appended after a space.
    /// </summary>
    private static String make_display_name(String base_name, CarModel model, LeagueType league)
    {
        if (league_display_name_includes_model_name(league))
        { 
            return String.Format("{0} {1}", base_name, CarManagerHelper.GetCarModelDisplayName(model));
        }

        return base_name;
    }

    /// <summary>
    /// Loads the bundle named by the list entry, copies the plain fields, then requests each
    /// texture in turn and waits on each request before reading it. The appearance is yielded last
    /// so the wrapping coroutine can hand it to the caller.
    /// </summary>
    private static IEnumerator load_car_appearance(ICarAppearanceLoaderInfo info, Boolean load_pit_crew_assets)
    {
        String bundle_name = BUNDLE_FOLDER_NAME + info.bundleName;
        yield return AssetBundleManager.LoadBundleAsync(bundle_name);

        CarAppearance car_appearance = new CarAppearance();
        Boolean allow_overrides = false;

        car_appearance.id = info.id;
        car_appearance.league = info.league;
        car_appearance.model = info.carModel;
        car_appearance.tireColor = info.tireColor;
        car_appearance.car_number = info.carNumber;
        // Color.clear marks a spoiler color that the list entry did not set.
        if (info.spoilerColor == Color.clear)
        {
            car_appearance.spoilerColor = DEFAULT_SPOILER_COLOR;
        }
        else
        { 
            car_appearance.spoilerColor = info.spoilerColor;
        }

        String base_name = info.displayName;
        // A missing display name falls back to a fixed placeholder so the appearance never carries
        // a null name.
        if (base_name == null)
        { 
            base_name = DEFAULT_DISPLAY_NAME;
        }
        car_appearance.displayName = make_display_name(base_name, info.carModel, info.league);
    
        String car_override_path = Path.Combine(PlatformStreamingAssetsHelper.GetPath(PlatformStreamingAssetsHelper.Location.Common), "CarOverride");
        // The suffix is the lower-cased league and model enum names joined by underscores, giving
        // one file name per texture kind for each league and model pair.
        String league_make_combo = "_" + info.league.ToString().ToLower() + "_" + info.carModel.ToString().ToLower() + ".jpg";

        String car_body_texture_override   = Path.Combine(car_override_path, "paintjob" + league_make_combo );
        String war_wagon_primary_texture_override = Path.Combine(car_override_path, "warwagon_primary" + league_make_combo );
        String war_wagon_logo_texture_override    = Path.Combine(car_override_path, "warwagon_logo"    + league_make_combo );
        String crew_texture_override              = Path.Combine(car_override_path, "crew"             + league_make_combo );

        if (allow_overrides && File.Exists(war_wagon_primary_texture_override))
        {
            car_appearance.warWagonPrimary = load_texture_override(war_wagon_primary_texture_override);
        }
        else
        { 
            AssetBundleRequest abr = AssetBundleManager.GetAssetFromBundleAsync<Texture>(bundle_name, info.warWagonPrimary);
            yield return abr;
            car_appearance.warWagonPrimary = get_abr_value<Texture>(abr);
        }

        if (allow_overrides && File.Exists(war_wagon_logo_texture_override))
        {
            car_appearance.warWagonLogo = load_texture_override(war_wagon_logo_texture_override);
        }
        else
        { 
            AssetBundleRequest abr = AssetBundleManager.GetAssetFromBundleAsync<Texture>(bundle_name, info.warWagonLogo);
            yield return abr;
            car_appearance.warWagonLogo = get_abr_value<Texture>(abr);
        }

        // The uniform is fetched only when the caller asks for pit crew assets; otherwise it is
        // set to null explicitly.
        if (load_pit_crew_assets)
        { 
            if (allow_overrides && File.Exists(crew_texture_override))
            {
                car_appearance.uniform = load_texture_override(crew_texture_override);
            }
            else
            { 
                AssetBundleRequest abr = AssetBundleManager.GetAssetFromBundleAsync<Texture>(bundle_name, info.pitCrewUniform);
                yield return abr;
                car_appearance.uniform = get_abr_value<Texture>(abr);
            }
        }
        else
        { 
            car_appearance.uniform = null;
        }

        if (allow_overrides && File.Exists(car_body_texture_override))
        {
            car_appearance.paintjob = load_texture_override(car_body_texture_override);
        }
        else
        { 
            AssetBundleRequest abr = AssetBundleManager.GetAssetFromBundleAsync<Texture>(bundle_name, info.paintjobName);
            yield return abr;
            car_appearance.paintjob = get_abr_value<Texture>(abr);
        }

        // The material map is optional, and an empty or null name skips the request entirely.
        if (!String.IsNullOrEmpty(info.matmapName))
        {
            AssetBundleRequest abr = AssetBundleManager.GetAssetFromBundleAsync<Texture>(bundle_name, info.matmapName);
            yield return abr;
            car_appearance.matmap = get_abr_value<Texture>(abr);
        }

        {
            // The number sprite is always requested, using the same bundle.
            AssetBundleRequest abr = AssetBundleManager.GetAssetFromBundleAsync<Sprite>(bundle_name, info.carNumberSprite);
            yield return abr;
            car_appearance.car_number_sprite = get_abr_value<Sprite>(abr);
        }

        // The bundle is unloaded only after every request above has been waited on.
        AssetBundleManager.UnloadBundle(bundle_name);

        yield return car_appearance;
    }

    

    /// <summary>
    /// Serves the generic career war wagon textures for a car model from one shared bundle. Callers
    /// run LoadBundle, then LoadTextures, then UnloadBundle, which is the order
    /// load_local_custom_car follows.
    /// </summary>
    public class CustomCarWarWagonHelper
    {
        const string BUNDLE = "warwagoncareerdefaults.rab";

        const string PRIMARY_NAME = "PIT_CAREER_GENERIC_";
        const string LOGO_NAME    = "PIT_CAREER_GENERIC_LOGO_";

        public class Textures
        {
            public Texture Primary;
            public Texture Logo;

            /// <summary>
            /// Clears both references only; the texture objects themselves are left alive.
            /// </summary>
            public void Destroy()
            { 
                Primary = Logo = null;
            }

            public Textures() { }
        }

        static String get_bundle_name() 
        {  
            return BUNDLE_FOLDER_NAME + BUNDLE; 
        }

        /// <summary>
        /// Asset names are a fixed prefix followed by the model enum name. Each request is polled
        /// once per frame until it is done, and the Textures holder is yielded last so
        /// ProductiveCoroutine can expose it.
        /// </summary>
        static IEnumerator load_textures(CarModel model)
        {
            String model_name = model.ToString();

            Textures dst = new Textures();

            {
                AssetBundleRequest abr = AssetBundleManager.GetAssetFromBundleAsync<Texture>(get_bundle_name(), PRIMARY_NAME + model_name);
                while (!abr.isDone) yield return null;

                dst.Primary = get_abr_value<Texture>(abr);
            }

            {
                AssetBundleRequest abr = AssetBundleManager.GetAssetFromBundleAsync<Texture>(get_bundle_name(), LOGO_NAME + model_name);
                while (!abr.isDone) yield return null;

                dst.Logo = get_abr_value<Texture>(abr);
            }

            yield return dst;
        }

        public static IEnumerator LoadBundle()
        { 
            yield return AssetBundleManager.LoadBundleAsync(get_bundle_name());
        }

        public static void UnloadBundle()
        { 
            AssetBundleManager.UnloadBundle(get_bundle_name());
        }

        /// <summary>
        /// Wrapping the enumerator lets the caller yield on it and then read the loaded textures
        /// through Value().
        /// </summary>
        public static ProductiveCoroutine<Textures> LoadTextures(CarModel model)
        { 
            return new ProductiveCoroutine<Textures>(load_textures(model));
        }
    }

    /// <summary>
    /// Assumes the game data's career number list implements ICareerCarNumberList and looks the
    /// entry up by id.
    /// </summary>
    static ICareerCarNumberInfo get_cni(CareerCarNumberId car_number)
    {
        ICareerCarNumberList cni_list = GSProxy.gameState.GetGameDataProvider().careerCarNumberList as ICareerCarNumberList;
        return cni_list.GetById(car_number);
    }

    /// <summary>
    /// Builds the player's own custom appearance. The steps are: load the war wagon bundle, read
    /// the model's textures, unload the bundle and free unused assets, take the rendered paint and
    /// outfit textures from the paint kit builder, and combine everything under the league's local
    /// custom id.
    /// </summary>
    static IEnumerator load_local_custom_car( PaintKitCarTextureBuilder.PaintKitDefinition pkdef )
    { 
        yield return CustomCarWarWagonHelper.LoadBundle();

        {
            ProductiveCoroutine<CustomCarWarWagonHelper.Textures> ek = CustomCarWarWagonHelper.LoadTextures( pkdef.model );
            yield return ek;
        
            // Value() is read only after the coroutine has been yielded on, so the textures are
            // already loaded.
            var ww_tex = ek.Value();

            CustomCarWarWagonHelper.UnloadBundle();

            // Runs after the bundle unload, so assets left unreferenced by it can be freed before
            // the custom appearance is built.
            yield return Resources.UnloadUnusedAssets();

            // These rendered textures come from the builder singleton for the definition's league.
            var paintjob = PaintKitCarTextureBuilder.Instance.GetRenderedCarTexture(pkdef.league);
            var uniform  = PaintKitCarTextureBuilder.Instance.GetRenderedOutfitTexture();

            CarAppearanceId id = CarAppearanceId.GetLocalCustomAppearanceId(pkdef.league);

            // MakeCustomCarAppearance returns the appearance directly, so yielding it makes it
            // this coroutine's last value.
            yield return MakeCustomCarAppearance( pkdef, id, ww_tex.Primary, ww_tex.Logo, paintjob, uniform );
        }     
    }

    /// <summary>
    /// Wraps an already built appearance in a one-step enumerator, so every branch of
    /// LoadCarAppearance returns the same coroutine type.
    /// </summary>
    static IEnumerator return_car_appearance(ICarAppearance ap)
    {
        yield return ap;
    }

    /// <summary>
    /// Builds a placeholder from the player's paint kit for the current league, with one 1x1 cyan
    /// texture used for all four texture slots.
    /// </summary>
    static ICarAppearance make_bogus_car_appearance(CarAppearanceId id)
    {
        LeagueType league = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
        PaintKitCarTextureBuilder.PaintKitDefinition pkdef = GSProxy.playerState.GetPaintKitDefinition(league) as PaintKitCarTextureBuilder.PaintKitDefinition;
        Texture2D tex = new Texture2D(1, 1);
        tex.SetPixel(0, 0, Color.cyan);
        tex.Apply();

        return MakeCustomCarAppearance(pkdef, id, tex, tex, tex, tex);
    }

    /// <summary>
    /// Loads the master bundle, reads the list asset from it into m_list, then unloads the bundle;
    /// each step waits for the one before it.
    /// </summary>
    public IEnumerator SetupLoader()
    {
        yield return AssetBundleManager.LoadBundleAsync(BUNDLE_FOLDER_NAME + MASTER_BUNDLE_NAME);
        AssetBundleRequest abr = AssetBundleManager.GetAssetFromBundleAsync<MasterCarAppearanceList>(BUNDLE_FOLDER_NAME + MASTER_BUNDLE_NAME, LIST_ASSET_NAME);
        yield return abr;

        m_list = get_abr_value<MasterCarAppearanceList>(abr);

        AssetBundleManager.UnloadBundle(BUNDLE_FOLDER_NAME + MASTER_BUNDLE_NAME);
    }

    /// <summary>
    /// Chooses the source by id. Net custom ids come from the net game model, or get a placeholder.
    /// The career id and local custom ids are rendered from the paint kit. Every other id is loaded
    /// from its bundle using the master list entry.
    /// </summary>
    public DORNEMEXCoroutine<ICarAppearance> LoadCarAppearance(CarAppearanceId id, Boolean load_pit_crew_assets)
    {
        // check if this is a custom network appearance
        if (CarAppearanceId.IsNetCustomAppearanceId(id))
        {
            INetGameModel ngm = GSProxy.gameState.GetNetGameModel();
            if (ngm != null) 
            {               
                ICarAppearance ap = ngm.GetCarAppearance(id);
                if (ap != null)
                {
                    return DORNEMEXCoroutine<ICarAppearance>.Start("Returning car appearance", return_car_appearance(ap));
                }
            }
            // Reached when there is no net game model or it has no appearance for this id.
            return DORNEMEXCoroutine<ICarAppearance>.Start("Returning bogus car appearance", return_car_appearance(make_bogus_car_appearance(id)));

        }

        // Both the career id and local custom ids use the paint kit for the current league, not a
        // league taken from the id.
        if (id == CarAppearanceId.CAREER_ID || CarAppearanceId.IsLocalCustomAppearanceId(id))
        {
            // we have to load the custom textures first and make an appearance from those
            LeagueType league = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
            
            PaintKitCarTextureBuilder.PaintKitDefinition pkdef = GSProxy.playerState.GetPaintKitDefinition(league) as PaintKitCarTextureBuilder.PaintKitDefinition;

            return DORNEMEXCoroutine<ICarAppearance>.Start("Loading Custom Car Appearance", load_local_custom_car(pkdef));
        }

        // The pit crew flag only has an effect on this path; the custom paths above ignore it.
        return DORNEMEXCoroutine<ICarAppearance>.Start("Loading Car Appearance: " + id.ToString(),
            load_car_appearance(m_list.GetById(id), load_pit_crew_assets));
    }

    /// <summary>
    /// A null appearance is ignored. Appearances from the bundle path and net appearances have
    /// their textures destroyed immediately, including assets, while career and local custom ones
    /// are left untouched.
    /// </summary>
    public static void DestroyCarAppearance(ICarAppearance appearance)
    {
        if (appearance == null) return;

        CarAppearanceId appearanceId = appearance.id;

        if (appearanceId == CarAppearanceId.CAREER_ID || CarAppearanceId.IsLocalCustomAppearanceId(appearanceId))
            return; // these will be destroyed elsewhere.

        // destroy all these so we don't leak them
        Object.DestroyImmediate(appearance.warWagonPrimary, true);
        Object.DestroyImmediate(appearance.warWagonLogo, true);
        Object.DestroyImmediate(appearance.uniform, true);
        Object.DestroyImmediate(appearance.paintjob, true);
        Object.DestroyImmediate(appearance.matmap, true);
        // The generic car number icon is shared through UIAssetWarehouse and may be handed out to
        // many appearances, so destroying it here would break every other user of that sprite.
        // Net custom appearances take their number sprite from the shared career number list, so
        // it is kept as well.
        if (!CarAppearanceId.IsNetCustomAppearanceId(appearanceId) && appearance.car_number_sprite != UIAssetWarehouse.GetGenericCarNumberIcon())
        {
            Object.DestroyImmediate(appearance.car_number_sprite, true);
        }
    }

    /// <summary>
    /// Builds the appearance in one step from a paint kit definition. It uses no material map and
    /// the default spoiler color, derives the tire color from the rim style, and takes the car
    /// number and its small sprite from the career number list. The display name is based on the
    /// custom name.
    /// </summary>
    public static CarAppearance MakeCustomCarAppearance(PaintKitCarTextureBuilder.PaintKitDefinition pkdef, 
                                                        CarAppearanceId id, 
                                                        Texture         warWagonPrimaryTexture,
                                                        Texture         warWagonLogoTexture,
                                                        Texture         paintjobTexture,
                                                        Texture         uniformTexture = null)
    {
   
        // Throws if the number list has no entry for the definition's car number, because cni is
        // dereferenced below.
        ICareerCarNumberInfo cni = get_cni(pkdef.car_number);

        CarAppearance ca = new CarAppearance() 
        { 
            id                = id,

            league            = pkdef.league,
            warWagonPrimary   = warWagonPrimaryTexture,
            warWagonLogo      = warWagonLogoTexture,
            uniform           = uniformTexture,

            paintjob = paintjobTexture,
            matmap   = null,
            model    = pkdef.model,

            tireColor  = TireLoader.GetTireColorForCarAppearance( (TireLoader.RIM_MAT_NAMES)pkdef.rim_style ),
            spoilerColor = DEFAULT_SPOILER_COLOR,

            car_number  = cni.carNumber,
            car_number_sprite = cni.numSmallTexture,
            displayName = make_display_name(CUSTOM_DISPLAY_NAME, pkdef.model, pkdef.league),
        };      

        return ca;
    }
}
