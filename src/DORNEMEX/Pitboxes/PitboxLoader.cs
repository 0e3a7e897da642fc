/*
 * Loads three war wagon prefabs and their base and logo materials from the pit scene bundle, then
 * builds each car's pit box graphics from them. Start runs as a coroutine. It holds a loading
 * indicator and registers this loader as a race message restrictor, so MessagesAreAllowed returns
 * false until all assets are loaded and m_is_loaded is set. Only then does it publish make_pit_goc
 * to DORNEMEXProviderManager; the creator it returns reaches GetPitboxGraphics and
 * ReleasePitboxGraphics. Each car's appearance picks one of the three loaded slots and supplies
 * the textures put on fresh material copies, which ReleasePitboxGraphics later destroys.
 */
namespace DORNEMEX.Pitboxes {

using Utility;
using Utility.AssetBundles;
using System.Collections;
using DORNEMEX.TrackSupport;
using UnityEngine;


/// Loads the war wagon prefabs and materials from the pit scene bundle
/// and builds the per-car pit box graphics from them.
public class PitboxLoader : Types.MonoSingleton<PitboxLoader>, IMGIRaceMessageRelayRestrictor
{
    private const string BUNDLE_NAME = "pitscene.rab";

    /// <summary>
    /// Loaded asset names append 1 to 3 to these; for example, WarWagon_0 plus 1 gives WarWagon_01.
    /// </summary>
    const string WAR_WAGON_NAME = "WarWagon_0";
    const string WAR_WAGON_MAT_NAME = "MAT_WarWagon_Generic_0";
    const string WAR_WAGON_LOGO_MAT_NAME = "MAT_WarWagon_Generic_Logo_0";

    bool m_is_loaded;

    /// <summary>
    /// Slot i holds the asset loaded with postfix i + 1. Lookups index these arrays with the MODEL
    /// value cast to int, so that value must fall within the three slots.
    /// </summary>
    Material[] m_base_materials = new Material [3];
    Material[] m_logo_materials = new Material [3];
    GameObject [] m_prefabs = new GameObject [3];


    /// <summary>
    /// Each call makes a new creator that holds no state and forwards to this singleton, so any
    /// number of creators share the same loaded assets.
    /// </summary>
    public IPitboxGraphicalObjectCreator make_pit_goc()
    {
        return new PitboxGraphicalObjectCreator();
    }



    /// Loads the warwagon prefab, base material and logo material for each
    /// of the three model types and stores them internally for later access.
    private IEnumerator Start()
    {
        // The same key is popped once loading ends.
        Globals.LoadingIndicator.PushLoad("PitBoxLoader");

        // Until m_is_loaded is set, MessagesAreAllowed returns false for this restrictor.
        DORNEMEXRaceMessageRelayer.TryAddRestrictor(this);

        // Yielding waits for the bundle before any asset is requested from it.
        yield return AssetBundleManager.LoadBundleAsync(BUNDLE_NAME);

        AssetBundleRequest ab_req = null;

        for(int wagon_idx = 0; wagon_idx < 3; ++wagon_idx)
        {
            string postfix = (wagon_idx + 1).ToString();
            ab_req = AssetBundleManager.GetAssetFromBundleAsync<GameObject>(BUNDLE_NAME, WAR_WAGON_NAME + postfix);
            yield return ab_req;
            m_prefabs [wagon_idx] = ab_req.asset as GameObject;

        }

        // Base and logo materials share a postfix, so slot i of both arrays belongs to the same
        // model as m_prefabs[i].
        for(int mat_idx = 0; mat_idx < 3; ++mat_idx)
        {

            string postfix = (mat_idx + 1).ToString();

            ab_req = AssetBundleManager.GetAssetFromBundleAsync<Material>(BUNDLE_NAME, WAR_WAGON_MAT_NAME + postfix);
            yield return ab_req;
            m_base_materials [mat_idx] = ab_req.asset as Material;

            ab_req = AssetBundleManager.GetAssetFromBundleAsync<Material>(BUNDLE_NAME, WAR_WAGON_LOGO_MAT_NAME + postfix);
            yield return ab_req;
            m_logo_materials [mat_idx] = ab_req.asset as Material;

        }

        // Unloaded only after all nine asset requests (three prefabs and six materials) have
        // completed.
        AssetBundleManager.UnloadBundle(BUNDLE_NAME);

        m_is_loaded = true;

        // Published after loading, so code that reaches the creator through the provider finds all
        // three arrays filled.
        DORNEMEXProviderManager.make_pit_goc = make_pit_goc;

        Globals.LoadingIndicator.PopLoad("PitBoxLoader");
    }

    protected override void OnDestroy()
    {
        // Clearing m_is_loaded makes MessagesAreAllowed return false once this object is
        // destroyed.
        m_base_materials = null;
        m_logo_materials = null;
        m_prefabs = null;
        m_is_loaded = false;
        base.OnDestroy();
    }

    /// Builds the pit box graphics (mesh and materials for each LOD) for the driver in the passed in car_index
    public PitboxGraphics GetPitboxGraphics(int car_idx)
    {
        PitboxGraphics gfx = new PitboxGraphics();
        // The car's model picks which of the three prefabs supplies the meshes and renderers.
        var obj = get_prefab_for_driver (car_idx);

        // Chain slot i uses DETAIL value i for both its mesh and its materials. Every call creates
        // new material instances, so each result should later go to ReleasePitboxGraphics.
        gfx.lod_chain = new PitboxLOD [3];
        for (int i = 0; i < 3; i++) {
            PitboxLOD lod = new PitboxLOD ();
            lod.mesh = get_warwagon_mesh (obj, (DETAIL)i);
            lod.mats = make_material_array (obj, (DETAIL)i, car_idx);
            gfx.lod_chain [i] = lod;
        }

        return gfx;
    }

    public static void ReleasePitboxGraphics(PitboxGraphics gfx)
    {
        // Destroys only materials whose names contain the base or logo name. These are the per-car
        // copies from make_material_array, because any shared material with such a name was
        // replaced there. Shared materials copied straight from the renderer are kept, since
        // destroying them would change the prefab's asset. Destroyed slots are set to null.
        for(int i = 0; i < gfx.lod_chain.Length; i++) {
            var mats = gfx.lod_chain [i].mats;
            for (int j = 0; j < mats.Length; j++) {
                var name = mats[j].name;
                if (name.Contains(WAR_WAGON_MAT_NAME)) {
                    Object.Destroy (mats [j]);
                    mats [j] = null;
                } else if (name.Contains(WAR_WAGON_LOGO_MAT_NAME)) {
                    Object.Destroy (mats [j]);
                    mats [j] = null;
                }
            }
        }
    }

    /// Returns the primary warwagon texture of the car at car_idx.
    public Texture GetPrimaryTexture(int car_idx)
    {
        ICarAppearance appearance = get_car_appearance(car_idx);
        return appearance.warWagonPrimary;
    }


    private Texture get_logo_texture(int car_idx)
    {
        ICarAppearance appearance = get_car_appearance(car_idx);
        return appearance.warWagonLogo;
    }


    private Material[] make_material_array(GameObject o, DETAIL detail, int car_idx)
    {
        MeshRenderer renderer = null;
        // GetComponentsInChildren searches the prefab and all its descendants. The loop does not
        // break, so the last renderer whose name contains the DETAIL name wins.
        MeshRenderer [] renderers = o.GetComponentsInChildren<MeshRenderer> ();
        for(int i = 0; i < renderers.Length; i++)
        {
            if(renderers[i].name.Contains(detail.ToString()))
            {
                renderer = renderers [i];
            }
        }

        int num_materials = renderer.sharedMaterials.Length;
        Material[] materials = new Material[num_materials];

        // Slots keep the renderer's order so each material stays paired with the same submesh.
        for(int i = 0; i < num_materials; ++i)
        {
            var name = renderer.sharedMaterials [i].name;
            if (name.Contains (WAR_WAGON_MAT_NAME)) {
                // Each match gets its own fresh instance, so a renderer that lists the base
                // material twice gets two separate copies.
                materials [i] = make_paintjob_material(car_idx);
            } else if (name.Contains (WAR_WAGON_LOGO_MAT_NAME)) {
                materials [i] = make_logo_material(car_idx);
            } else {
                materials [i] = renderer.sharedMaterials [i];
            }
        }

        return materials;
    }

    private Mesh get_warwagon_mesh(GameObject obj, DETAIL detail)
    {
        // Only direct children are checked, and the first name match wins, unlike the renderer
        // search. Returns null if no child matches.
        var childObj = obj.transform;
        for(int i = 0; i < childObj.childCount; i++)
        {
            var currentChild = childObj.GetChild(i).gameObject;
            if(currentChild.name.Contains(detail.ToString()))
                return currentChild.GetComponent<MeshFilter>().sharedMesh;
        }
        return null;
    }

    /// Returns a new instance of the logo material for the car's model,
    /// with the car's logo texture as its main texture.
    private Material make_logo_material(int car_idx)
    {
        Material new_mat = null;
        var calculated = get_car_appearance (car_idx);
        var model = get_model(calculated.model);

        new_mat = m_logo_materials [(int)model];

        // Instantiate copies the shared material, so setting mainTexture leaves the loaded asset
        // unchanged for other cars.
        Material mat = Material.Instantiate(new_mat);
        var texture_override = get_logo_texture(car_idx);
        mat.mainTexture = texture_override;

        return mat;
    }

    private GameObject get_prefab_for_driver(int car_idx)
    {
        var calculated = get_car_appearance (car_idx);
        var model = get_model(calculated.model);

        return m_prefabs [(int)model];
    }

    private Material make_paintjob_material(int car_idx)
    {
        Material new_mat = null;
        var calculated = get_car_appearance (car_idx);
        var model = get_model(calculated.model);

        new_mat = m_base_materials [(int)model];

        Material mat = Material.Instantiate(new_mat);
        var texture_override = GetPrimaryTexture(car_idx);
        mat.mainTexture = texture_override;

        return mat;
    }

    /// <summary>
    /// Maps the car manager's model to this loader's MODEL; any other value yields MODEL.MAX.
    /// </summary>
    private MODEL get_model(DORNEMEX.CarManager.CarModel model)
    {
        switch(model)
        {
            case DORNEMEX.CarManager.CarModel.FORD:
            {
                return MODEL.FORD;
            }
            case DORNEMEX.CarManager.CarModel.CHEVY:
            {
                return MODEL.CHEVY;
            }
            case DORNEMEX.CarManager.CarModel.TOYOTA:
            {
                return MODEL.TOYOTA;
            }
            default:
            {
                return MODEL.MAX;
            }
        }
    }

    bool IMGIRaceMessageRelayRestrictor.MessagesAreAllowed()
    {
        return is_sane();
    }

    bool is_sane()
    {
        return m_is_loaded;
    }

    struct DriverTextures
    {
        public Texture primary;
        public Texture logo;

        public DriverTextures(Texture _primary, Texture _logo)
        {
            primary = _primary;
            logo = _logo;
        }
    }

    /// <summary>
    /// Finds the car in the global car list by index and resolves its passport's appearance id
    /// through CarAppearanceManager. Every texture and model choice in this loader goes through
    /// this method.
    /// </summary>
    private static ICarAppearance get_car_appearance(int car_idx) {
        CarAppearanceId appearance_id = CarList.GetGlobal() [car_idx].passport.appearance_id;
        ICarAppearance calculated = CarAppearanceManager.GetCarAppearance(appearance_id);
        return calculated;
    }
}


} // namespace DORNEMEX.Pitboxes
