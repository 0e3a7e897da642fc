//random things
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using System;
using DORNEMEX;
using DORNEMEX.Game;
using DORNEMEX.Utility;

//bundles
using DORNEMEX.Utility.AssetBundles;

namespace DORNEMEX.CarManager
{
public class TireLoader
{
    public TireLoader()
    {
    }
    private const int TIRE_CNT = 4;
    private const string TIRE_BUNDLE = "Tires.rab";
    private const string PACECAR_TIRES_ASSET = "TiresPacecar";

    private const string TIRE_LOW_SPEED = "Tire_Normal";
    private const string TIRE_HIGH_SPEED = "Tire_Speed";

    private const string MESH_NORMAL_NAME = "Tire_LOD0";
    private const string MESH_SPEED_NAME = "TireSpeed_LOD0";
    
    /// <summary>
    /// League index 4 holds pace car tires, one past the four race leagues loaded before it.
    /// </summary>
    private const int PACECAR_LEAGUE = 4;     // This is not the most elegant solution

    private const int TIRE_INSTANCING_RENDER_QUEUE = 2020;
    private const string TIRE_LOADER_NAME = "Tire Loader";

    public enum RIM_MAT_NAMES
    {
        //list out all the possible rim colors.
        Rim_BlackRed_Mat,           //0
        Rim_BlackYellow_Mat,
        Rim_BlackSilver_Mat,
        Rim_BlackBlack_Mat,

        Rim_RedRed_Mat,             //4
        Rim_RedYellow_Mat,

        Rim_WhiteRed_Mat,
        Rim_WhiteWhite_Mat,         //7
        Rim_WhiteYellow_Mat,

        Rim_OrangeOrange_Mat,

        Rim_ChromeChrome_Mat,

        Rim_GreyGrey_Mat,

        Rim_YellowYellow_Mat,       //12

        Rim_GoldGold_Mat,           //13

        Rim_GreenGreen_Mat,

        RIM_MAT_MAX
    }

    struct SubMeshOrder
    {
        public int tire;
        public int rim;
    }

    class LeagueTiresData
    {
        public LeagueTiresData(int _league, Material _force_rim_mat, Material _force_rim_mat_instanced)
        {
            league = _league;
            tires = new Tire[TIRE_CNT];
            forceRimMaterial = _force_rim_mat;
            forceRimMaterialInstanced = _force_rim_mat_instanced;
        }
        public readonly int league;
        public readonly Tire[] tires;
        public readonly Material forceRimMaterial;
        public readonly Material forceRimMaterialInstanced;
        public class Tire
        {
            public Tire(GameObject _prefab, GameObject _uiPrefab, Material _lowSpeedMat, Material _highSpeedMat)
            {
                prefab = _prefab;
                uiPrefab = _uiPrefab;
                lowSpeedMat = _lowSpeedMat;
                highSpeedMat = _highSpeedMat;
            }
            public readonly GameObject prefab;
            public readonly GameObject uiPrefab;
            public readonly Material lowSpeedMat;
            public readonly Material highSpeedMat;
        }
    }

    List<LeagueTiresData> m_tires_list;
    /// <summary>
    /// Indexed by the enum value, so the enum order must match the slot each rim material is stored
    /// in.
    /// </summary>
    private Material[] m_rim_mats = new Material[(int)RIM_MAT_NAMES.RIM_MAT_MAX];
    TireInstancingData m_tire_instancing_data;
    private bool m_done_loading;

    private LeagueTiresData get_league_tire_data(int league)
    {
        return m_tires_list.Find(x => x.league == league);
    }    
    private int get_car_appearance_league(ICarAppearance app)
    {
        // Car model MAX marks the pace car, which uses the pace car tire set rather than its own
        // league's.
        if (app.model == CarModel.MAX)
        {
            return PACECAR_LEAGUE;
        }
        return (int)app.league;
    }
    IEnumerator load_league_assets(int league)
    {
        string tires_asset_name;

        if (league < PACECAR_LEAGUE)
        {
            tires_asset_name = string.Format("Tires{0}", LeagueUtil.GetResourceId((LeagueType)league));
        }
        else
        {
            tires_asset_name = PACECAR_TIRES_ASSET;
        }

        //load the bundle. asynch load.
        AssetBundleRequest ab_req = AssetBundleManager.GetAssetFromBundleAsync<TiresData>(TIRE_BUNDLE, tires_asset_name);
        yield return ab_req;

        //returned object is the same as Tires.rsc... asset in bundle, from the unity editor
        TiresData td = ab_req.asset as TiresData;

        if (td == null)
        {
            yield break;
        }

        // Every later lookup indexes tires by wheel number up to 4, so a set with another count is
        // not loaded.
        if (td.tires.Length != TIRE_CNT)
        {
            //must have 4 tires
            yield break;
        }

        //get the tire material instanced name
        Material force_rim_mat_instanced = null;
        if (td.forceRimMaterial != null)
        {
            //asychously load the uniquely named instanced material for this league
            string instanced_name = (td.forceRimMaterial.name + "_instanced");

            ab_req = AssetBundleManager.GetAssetFromBundleAsync<Material>(TIRE_BUNDLE, instanced_name);
            yield return ab_req;

            force_rim_mat_instanced = ab_req.asset as Material;
            if (force_rim_mat_instanced == null)
            {
                UnityEngine.Debug.Assert(false, "Tire loader: The instanced material at " + instanced_name + "! Should have been saved out by RTUgenerator");
            }
        }

        //keep track of all the league Ids
        m_tires_list.Add(new LeagueTiresData(league, td.forceRimMaterial, force_rim_mat_instanced));

        //put this data in our resrouces_list container
        for (int j = 0; j < TIRE_CNT; j++)
        {
            ITireLoaderData tire = td.tires[j];

            // Both speed materials share one render queue value so instanced tires draw in the
            // same queue.
            tire.lowSpeedMaterial.renderQueue = TIRE_INSTANCING_RENDER_QUEUE; 
            tire.highSpeedMaterial.renderQueue = TIRE_INSTANCING_RENDER_QUEUE;  

            LeagueTiresData.Tire t = new LeagueTiresData.Tire(tire.prefab,
                                                              tire.uiPrefab,
                                                              tire.lowSpeedMaterial,
                                                              tire.highSpeedMaterial);

            m_tires_list[m_tires_list.Count - 1].tires[j] = t;
        }
    }

    //load stuff in:
    public IEnumerator LoadAssets() 
    {
        //we're gonna start loading in.
        Globals.LoadingIndicator.PushLoad(TIRE_LOADER_NAME);

        //need to create a list of all the data we need to load. In the end, we'll also
        //only have at most as many entries as we have leagues.
        int league_tires_cnt = 5;
        // Four race leagues plus the pace car set at index 4.
        m_tires_list = new List<LeagueTiresData>(league_tires_cnt);

        // The bundle must be loaded before any asset request, and it is unloaded only after every
        // asset, including rim materials and instancing data, has been fetched.
        yield return AssetBundleManager.LoadBundleAsync(TIRE_BUNDLE);

        for (int i = 0; i < league_tires_cnt; i++)
        {
            yield return load_league_assets(i);
        }

        for (int i=0; i < (int)RIM_MAT_NAMES.RIM_MAT_MAX; i++)
        {
            // Asset names are the enum member names, so renaming a member also renames the asset
            // looked up.
            string name = ((RIM_MAT_NAMES)i).ToString();
            var ab_req = AssetBundleManager.GetAssetFromBundleAsync<Material>(TIRE_BUNDLE, name);
            yield return ab_req;

            if (ab_req == null) continue;

            m_rim_mats[i] = (Material)(ab_req.asset);
        }

        //Then we also need the instancing metadata
        var ab_req2 = AssetBundleManager.GetAssetFromBundleAsync<TireInstancingData>(TIRE_BUNDLE, "RimTexArray_Metadata.asset");
        yield return ab_req2;

        m_tire_instancing_data = (TireInstancingData)ab_req2.asset;

        AssetBundleManager.UnloadBundle(TIRE_BUNDLE);

        m_done_loading = true;
        Globals.LoadingIndicator.PopLoad(TIRE_LOADER_NAME);
    }

    public bool isDoneLoading() { return m_done_loading; }

    //GO and MAT getters.
    public GameObject MakeUITireUsingCarAppearance(CarAppearanceId id, int tire_idx)
    {
        ICarAppearance appearance = CarAppearanceManager.GetCarAppearance(id);
        GameObject tire = instantiate_ui_tire(appearance.league, tire_idx);
        tire.name = "UITire_" + appearance.id.ToString();

        //For UI reasons, we ALSO need the proper rim mat.
        var ts = tire.AddComponent<TextureSwapper>();
        // Swaps materials whose name starts with "Rim_" to the rim chosen for this car's
        // appearance.
        ts.SetMaterial("Rim_", GetRimMatUsingCarAppearance(appearance));
        return tire;
    }

    //used when the RIM doesn't matter!
    public GameObject MakeUITire(LeagueType league, int tire_idx)
    {
        GameObject tire = instantiate_ui_tire(league, tire_idx);
        tire.name = "UITire";
        return tire;
    }

    //For when you need to use instancing. Because instanced materials are... unique.
    public WheelGraphics GetWheelGraphicsForInstancing(LeagueType league, int wheel_idx)
    {
        WheelGraphics wheelGraphics = new WheelGraphics();
    
        SubMeshOrder tire_order = new SubMeshOrder();
        {
            Material rim_mat = null;
            LeagueTiresData league_tires_data = get_league_tire_data((int)league);

            // A league's forced instanced rim overrides the shared instanced rim material.
            if (league_tires_data.forceRimMaterialInstanced != null)
                rim_mat = league_tires_data.forceRimMaterialInstanced;
            else
                rim_mat = m_tire_instancing_data.InstancedRimMaterial;

            wheelGraphics.normal.mesh = get_wheel_normal_mesh(league_tires_data.tires[wheel_idx], out tire_order);
            // Sub-mesh order differs between tire prefabs, so the tire and rim slots come from the
            // mesh rather than fixed indices.
            wheelGraphics.normal.mats[tire_order.tire] = league_tires_data.tires[wheel_idx].lowSpeedMat;
            wheelGraphics.normal.mats[tire_order.rim] = rim_mat;

            wheelGraphics.speed.mesh = get_wheel_speed_mesh(league_tires_data.tires[wheel_idx], out tire_order);
            wheelGraphics.speed.mats[tire_order.tire] = league_tires_data.tires[wheel_idx].highSpeedMat;
            wheelGraphics.speed.mats[tire_order.rim] = rim_mat;
        }
        return wheelGraphics;
    }
    public WheelGraphics GetWheelGraphicsForPacecar(int wheel_idx)
    {
        WheelGraphics wheelGraphics = new WheelGraphics();

        SubMeshOrder tire_order = new SubMeshOrder();
        {
            LeagueTiresData league_tires_data = get_league_tire_data(PACECAR_LEAGUE);
            Material rim_mat = league_tires_data.forceRimMaterial;

            wheelGraphics.normal.mesh = get_wheel_normal_mesh(league_tires_data.tires[wheel_idx], out tire_order);
            wheelGraphics.normal.mats[tire_order.tire] = league_tires_data.tires[wheel_idx].lowSpeedMat;
            wheelGraphics.normal.mats[tire_order.rim] = rim_mat;

            wheelGraphics.speed.mesh = get_wheel_speed_mesh(league_tires_data.tires[wheel_idx], out tire_order);
            wheelGraphics.speed.mats[tire_order.tire] = league_tires_data.tires[wheel_idx].highSpeedMat;
            wheelGraphics.speed.mats[tire_order.rim] = rim_mat;
        }
        return wheelGraphics;
    }

    public WheelInstanceData GetWheelInstanceData(CarAppearanceId id, int unused_wheel_idx)
    {
        ICarAppearance appearance = CarAppearanceManager.GetCarAppearance(id);
        //For instancing the car, we need to know which of the rim textures we use for our car

        WheelInstanceData wid;
        wid = new WheelInstanceData();

        //HACK until pacecar is made properly
        if (appearance.model != CarModel.MAX)
        {
            // The pace car gets a default instance data value instead of a rim lookup.
            string wanted_rim_name = get_rim_mat_name(appearance);

            //find (linear search wee) the index in rimMaterialNames that matches the name of our name.
            //We know this will be the index in the OTHER instanceArrayData array.
            int tex_idx = System.Array.IndexOf(m_tire_instancing_data.RimMaterialName, wanted_rim_name);

            //use that index to choose the 8 wide pieces of data required for the shader tex array, for our gpu data.
            if (tex_idx >= 0)
            {
                wid = m_tire_instancing_data.InstanceDataArray[tex_idx];
            }
        }
        return wid;
    }

    public Material GetRimMatUsingCarAppearance(ICarAppearance appearance)
    {
        int league_for_app = get_car_appearance_league(appearance);
        LeagueTiresData league_tires_data = get_league_tire_data(league_for_app);

        //if forcing this mat into this league... what does that matter for the rim mat? Just use it
        if (league_tires_data.forceRimMaterial != null)
        {
            return league_tires_data.forceRimMaterial;
        }

        //otherwise, we need to do a lookup...
        Material rim_mat = null;

        //Find the car's color and tie it to tire data
        string wanted_name = get_rim_mat_name(appearance);

        //Find the rim material based on the color of the car...
        for(int i = 0; i < m_rim_mats.Length; i++)
        {
            if (m_rim_mats[i].name == wanted_name)
            {
                rim_mat = m_rim_mats[i];
                break;
            }
        }
        return rim_mat;
    }

    public Material GetRimMat(RIM_MAT_NAMES name)
    {
        return m_rim_mats[(int)name];
    }

    public static bool IsValidRimMat(RIM_MAT_NAMES rm)
    {
        int rim_mat_idx = (int)rm;
        return (rim_mat_idx >= 0 && rim_mat_idx < (int)RIM_MAT_NAMES.RIM_MAT_MAX);
    }

    public static string GetTireColorForCarAppearance(RIM_MAT_NAMES m)
    {
        // Member names have the form Rim_<Color>_Mat, so the second part is the color; e.g.
        // Rim_GoldGold_Mat gives GoldGold.
        string[] splits = Enum.GetName(typeof(RIM_MAT_NAMES), m).ToString().Split('_');
        return splits[1];
    }

    public static List<string> GetTireColors()
    {
        int names_cnt = (int)(RIM_MAT_NAMES.RIM_MAT_MAX);
        List<string> color_names = new List<string>(names_cnt);
        for (int i = 0; i < names_cnt; i++)
        {
            string color = GetTireColorForCarAppearance((RIM_MAT_NAMES)i);
            color_names.Add(color);
        }
        return color_names;
    }

    public static List<string> GetRimMaterialNames()
    {
        int names_cnt = (int)(RIM_MAT_NAMES.RIM_MAT_MAX);
        List<string> names = new List<string>(names_cnt);
        for (int i = 0; i < names_cnt; i++)
        {
            names.Add(((RIM_MAT_NAMES)i).ToString());
        }
        return names;
    }

    // helper functions
    private GameObject instantiate_ui_tire(LeagueType league, int tire_idx)
    {
        LeagueTiresData league_tires_data = get_league_tire_data((int)league);

        //just the wheel, spawn it, with a scale
        var prefab = league_tires_data.tires[tire_idx].uiPrefab;
        return UnityEngine.Object.Instantiate(prefab, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);
    }
    private Mesh get_wheel_mesh(LeagueTiresData.Tire tire, string name, out SubMeshOrder order)
    {
        var no = tire.prefab;
        GameObject go = no.transform.Find(name).gameObject;

        find_submesh_order(go, out order);
        return go.GetComponent<MeshFilter>().sharedMesh;
    }
    private Mesh get_wheel_normal_mesh(LeagueTiresData.Tire tire, out SubMeshOrder order)
    {
        return get_wheel_mesh(tire, MESH_NORMAL_NAME, out order);
    }
    private Mesh get_wheel_speed_mesh(LeagueTiresData.Tire tire, out SubMeshOrder order)
    {
        return get_wheel_mesh(tire, MESH_SPEED_NAME, out order);
    }
    private static void find_submesh_order(GameObject o, out SubMeshOrder order)
    {
        MeshRenderer mr = o.GetComponent<MeshRenderer>();
        //find the submesh that has tire in its name, and return that str idx.
        int tire_mat_idx = -1;
        for(int i = 0; i < mr.sharedMaterials.Length; i++)
        {
            if (mr.sharedMaterials[i].name.Contains("Tire"))
            {
                tire_mat_idx = i;
                break;
            }
        }
        UnityEngine.Debug.Assert(tire_mat_idx != -1, "must find a tire material in here!");

        // Wheel meshes have two sub-meshes, tire and rim, so whichever index is not the tire is
        // taken as the rim.
        if(tire_mat_idx == 0)
        {
            //tire exists at 0, so 
            order.rim = 1;
            order.tire = 0;
        }
        else
        {
            order.rim = 0;
            order.tire = 1;
        }
    }
    private static string get_rim_mat_name(ICarAppearance appearance)
    {
        string color = appearance.tireColor;
        // Builds a name like Rim_GoldGold_Mat from the appearance's tire color, matching the rim
        // enum member names.
        string rim_mat_name = "Rim_" + color + "_Mat";
        return rim_mat_name;
    }
} //end class TireLoader
} //end namespace DORNEMEX.CarManager
