/*
 * Loads one character-creator asset bundle, turns its materials into per-category lookup tables,
 * and hands out character instances with the right animator controller and materials. Callers
 * start one of the three setup coroutines, poll IsReady, then use MakeAnimCharacter, MakeMaterial
 * and the Find helpers. All three setups share cr_load_assets. The display setups then make
 * instanced copies of the chosen materials and keep them, so they outlive release_assets, which
 * destroys the bundle-derived materials and drops the providers. Star drivers are stored as a
 * growing list of saved material sets, picked by player index. The nested MaterialProvider builds
 * names such as "L_Hair_03" and finds materials by substring match.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DORNEMEX;
using DORNEMEX.Utility.AssetBundles;
using DORNEMEX.Utility.Coroutines;
using DORNEMEX.Utility;

namespace DORNEMEX.CharacterManager
{
    /// <summary>
    /// Holds two kinds of state. Bundle-derived state (providers, bundle assets, prefabs,
    /// controllers) lives from cr_load_assets until release_assets. Saved state (material copies,
    /// saved prefab, star driver list) survives a plain release and is destroyed only when
    /// release_assets gets its flag set.
    /// </summary>
    public class CharacterLoader
    {
        /// <summary>
        /// One instanced copy per category slot, indexed by (int)MatCategories and filled by
        /// store_saved_character_assets_helper. MakeMaterial returns these once m_mat_providers is
        /// null.
        /// </summary>
        private Material[] m_saved_character_materials;
        /// <summary>
        /// The custom prefab taken over from m_driver_custom on save. MakeAnimCharacter falls back
        /// to it after m_driver_custom is cleared, and only release_assets(true) destroys it.
        /// </summary>
        private GameObject m_saved_character;

        /// <summary>
        /// Custom character prefab from the bundle. It is set by cr_load_assets, nulled when a save
        /// hands it to m_saved_character, and otherwise destroyed by release_assets.
        /// </summary>
        private GameObject m_driver_custom;
        /// <summary>
        /// Shared star prefab. Every SavedStarDriver made by store_star_driver_assets points at
        /// this same object.
        /// </summary>
        private GameObject m_star_driver;

        private RuntimeAnimatorController m_anim_controller_edit;
        private RuntimeAnimatorController m_anim_controller_home;
        private RuntimeAnimatorController m_anim_controller_home_star;
        private RuntimeAnimatorController m_anim_controller_victory;
        private RuntimeAnimatorController m_anim_controller_victory_star;

        private Dictionary<string, int> m_head_blend_shape_indexes = null;
        private Dictionary<string, int> m_body_blend_shape_indexes = null;

        /// <summary>
        /// One provider per category, indexed by (int)MatCategories. Its being null is the switch
        /// MakeMaterial and GetOptionCount use to fall back to saved data.
        /// </summary>
        private MaterialProvider[] m_mat_providers;
        /// <summary>
        /// Face material per star asset name, keyed by DRIVER_ASSET_NAMES. The value is null when
        /// no bundle material matched.
        /// </summary>
        private Dictionary<string, Material> m_star_driver_mats;
        /// <summary>
        /// Every object loaded from the bundle. All name lookups scan it linearly, so it must be
        /// filled before providers or prefabs are looked up.
        /// </summary>
        private Object[] m_bundle_assets;
        /// <summary>
        /// Appended once per stored star persona. Its order is what get_star_driver_idx maps player
        /// indexes onto.
        /// </summary>
        private List<SavedStarDriver> m_saved_star_drivers;

        /// <summary>
        /// One star persona's instanced material copies, which this entry owns, plus a reference to
        /// the shared star prefab.
        /// </summary>
        private class SavedStarDriver
        {
            public Material EyeMat;
            public Material SkinMat;
            public Material TeethMat;
            public Material FaceMat;
            public Material HairMat;
            public Material BodyMat;
            public GameObject Prefab;

            /// <summary>
            /// The prefab is passed with allowDestroyingAssets true because Unity refuses
            /// DestroyImmediate on an asset otherwise. The materials are runtime copies and need no
            /// flag.
            /// </summary>
            public void Destroy()
            {
                GameObject.DestroyImmediate(EyeMat);
                GameObject.DestroyImmediate(FaceMat);
                GameObject.DestroyImmediate(SkinMat);
                GameObject.DestroyImmediate(TeethMat);
                GameObject.DestroyImmediate(HairMat);
                GameObject.DestroyImmediate(BodyMat);
                GameObject.DestroyImmediate(Prefab, true);
            }
        }

        /// <summary>
        /// Each entry is matched against the end of "L_DriverFace_" material names and becomes a
        /// key in m_star_driver_mats. store_star_driver_assets looks up the persona's asset name
        /// there, so a name missing from this table throws KeyNotFoundException.
        /// </summary>
        private readonly string[] DRIVER_ASSET_NAMES = {
            "JimmieJohnson",
            "BradKeselowski",
            "JoeyLogano",
            "ChaseElliott",
            "DaleEarnhardtJr",
            "KyleBusch",
            "KaseyKahne",
            "MattKenseth",
            "MartinTruexJr",
            "KevinHarvick",
            "KurtBusch",
            "DennyHamlin",
            "KyleLarson",
            "RyanBlaney",
            "DanicaPatrick"
        };
        
        /// <summary>
        /// Loaded and then unloaded again inside cr_load_assets; the loaded objects are kept in
        /// m_bundle_assets.
        /// </summary>
        private const string BUNDLE_NAME = "charactercreator.rab";

        private const string LOADER_NAME = "CharacterLoader";
        private const string CHAR_NAME = "M_DriverCustom";
        private const string STAR_NAME = "M_AnimCharacterStar_M";

        private const string ANIM_CONTROLLER_EDIT_NAME = "C_CharacterCreator";
        private const string ANIM_CONTROLLER_HOME_NAME = "C_LeanOnCar";
        private const string ANIM_CONTROLLER_HOME_STAR_NAME = "C_LeanOnCar_StarDriverMale";
        private const string ANIM_CONTROLLER_VICTORY_NAME = "C_Victory_celebrateGenericLoop";
        private const string ANIM_CONTROLLER_STAR_VICTORY_NAME = "C_Victory_celebrateGenericLoop_StarDriverMale";

        /// <summary>
        /// Applied recursively to both loaded prefabs, so every instance made from them starts on
        /// this layer.
        /// </summary>
        private const int CHAR_LAYER = 31;

        /// <summary>
        /// Cleared at the start of each public setup and set only at the end of its coroutine.
        /// Between those points the loader's fields may be half filled.
        /// </summary>
        private bool m_is_ready;

        public CharacterLoader()
        {

        }

        public bool IsReady()
        {
            return m_is_ready;
        }

        /// <summary>
        /// Leaves the providers alive after loading, so MakeMaterial and GetOptionCount search the
        /// full bundle while editing.
        /// </summary>
        public IEnumerator SetupForEdit()
        {
            m_is_ready = false;
            yield return cr_setup_for_edit();
        }

        /// <summary>
        /// Loads, then snapshots the materials chosen in character_state. The bundle-derived state
        /// is kept afterwards.
        /// </summary>
        public IEnumerator SetUpForDisplay(CharacterState character_state)
        {
            m_is_ready = false;
            yield return cr_setup_for_display(character_state);
        }

        /// <summary>
        /// Loads, stores either a star or a custom driver, and then releases the bundle state
        /// without saved assets. Afterwards m_mat_providers is null and only saved copies are
        /// served.
        /// </summary>
        public IEnumerator SetUpForDriverDisplay(IPersona persona)
        {
            m_is_ready = false;
            yield return cr_setup_for_driver_display(persona);
        }

        /// <summary>
        /// Needs either live providers or an earlier snapshot, because every category is fetched
        /// through MakeMaterial.
        /// </summary>
        public void SaveCharacterAssets(CharacterState character_state)
        {
            store_saved_character_assets(character_state);
        }

        /// <summary>
        /// Colours the material MakeMaterial returns in place, so the shared bundle or saved
        /// material changes, not a new instance. Eye materials take the colour on the
        /// "_ScleraColor" property instead of the main colour. A null result from MakeMaterial
        /// throws here.
        /// </summary>
        public Material MakeTintedMaterial(MatCategories category, int idx, Color color)
        {
            Material mat = MakeMaterial(category, idx);
            if (category != MatCategories.Eye)
                mat.color = color;
            else
                mat.SetColor(Shader.PropertyToID("_ScleraColor"), color);
            return mat;
        }

        /// <summary>
        /// In live mode it searches the category's provider by generated name (Hair, idx 3 →
        /// "L_Hair_03") and returns null when nothing matches. After release, idx is ignored and
        /// the single saved copy for the category is returned. When neither array exists, indexing
        /// throws.
        /// </summary>
        public Material MakeMaterial(MatCategories category, int idx)
        {
            Material mat = null;

            if (m_mat_providers == null)
            {
                mat = m_saved_character_materials[(int)category];
            }
            else
            {
                mat = m_mat_providers[(int)category].FindMaterial(category, idx);
            }

            return mat;
        }

        /// <summary>
        /// Replaces the named material slots through mm with this player's saved copies. It then
        /// walks the character's direct children: head meshes get the persona's blend shape at full
        /// weight, and pony tail children are shown only for one specific asset name.
        /// </summary>
        public void ConfigureStarDriver(GameObject character, IPersona persona, MaterialManager<SkinnedMeshRenderer> mm, int player_idx)
        {
            // Clamped index into m_saved_star_drivers, so at least one star driver must have been
            // stored first.
            int driver_idx = get_star_driver_idx(player_idx);

            Material mat = m_saved_star_drivers[driver_idx].EyeMat;
            mm.SwapMaterial("L_Eye", mat);
            mat = m_saved_star_drivers[driver_idx].SkinMat;
            mm.SwapMaterial("L_Face", mat);
            mat = m_saved_star_drivers[driver_idx].TeethMat;
            mm.SwapMaterial("L_Teeth", mat);
            mat = m_saved_star_drivers[driver_idx].HairMat;
            mm.SwapMaterial("L_Hair", mat);
            mat = m_saved_star_drivers[driver_idx].BodyMat;
            mm.SwapMaterial("L_Body", mat);
            mat = m_saved_star_drivers[driver_idx].FaceMat;
            mm.SwapMaterial("L_DriverFace_", mat);

            // Only direct children are checked. A head or pony tail nested deeper is not touched.
            int childCount = character.transform.childCount;
            for (int i = 0; i < childCount; i++)
            {
                Transform child = character.transform.GetChild(i);
                GameObject child_go = child.gameObject;

                if (child_go.name.Contains("_Head"))
                {
                    // Assumes every child whose name contains "_Head" has a SkinnedMeshRenderer;
                    // one without it throws on sharedMesh.
                    SkinnedMeshRenderer smr = child_go.GetComponent<SkinnedMeshRenderer>();
                    
                    Mesh mesh = smr.sharedMesh;
                    int persona_blend_shape_idx = get_star_driver_blend_shape(persona, mesh);

                    if (persona_blend_shape_idx >= 0)
                    {
                        smr.SetBlendShapeWeight(persona_blend_shape_idx, 100f);
                    }
                }
                else if (child_go.name.Contains("PonyTail"))
                {
                    // we check for danica patrick here and turn on the pony tail game object
                    bool set_active = persona.starDriverAssetName == "DanicaPatrick";
                    child_go.gameObject.SetActive(set_active);
                }
            }
        }

        /// <summary>
        /// Picks the prefab, instantiates it at the origin with identity rotation and unit scale,
        /// and assigns the controller for the requested type and star flag.
        /// </summary>
        public GameObject MakeAnimCharacter(int player_idx, CharacterType t = CharacterType.CT_EDITOR, bool is_star = false)
        {
            GameObject char_prefab;

            if (is_star == false)
            {
                // if the driver custom is null then the custom character has already been saved
                // so we will be using the character that we have already loaded with its saved materials

                char_prefab = m_driver_custom;

                if(char_prefab == null)
                {
                    char_prefab = m_saved_character;
                }
            }
            else
            {
                int driver_idx = get_star_driver_idx(player_idx);
                // A null list entry falls back to m_star_driver, which release_assets sets to
                // null. Instantiating a null prefab then throws.
                char_prefab = m_saved_star_drivers[driver_idx] != null ? m_saved_star_drivers[driver_idx].Prefab : m_star_driver;
            }

            GameObject character = GameObject.Instantiate(char_prefab);
            character.transform.position = Vector3.zero;
            character.transform.rotation = Quaternion.identity;
            character.transform.localScale = Vector3.one;

            Animator character_animator = character.GetComponent<Animator>();

            // CT_MOCAP and unknown types give null, which leaves the instance's Animator with no
            // controller.
            RuntimeAnimatorController c = get_animator_controller(t, is_star);

            character_animator.runtimeAnimatorController = c;

            return character;
        }

        public GameObject MakeMocapCharacter()
        {
            return null;
        }

        /// <summary>
        /// After release it reports 1, because only one saved material exists per category.
        /// Otherwise a negative style_idx counts distinct styles, and a style index counts that
        /// style's variants. For example, "L_Hair_02A" and "L_Hair_02B" give 2 for Hair style 2.
        /// </summary>
        public int GetOptionCount(MatMainAndSubCategory category, int style_idx = -1)
        {
            if (m_mat_providers == null)
                return 1;

            MatCategories mc = main_and_sub_to_mat_cat(category);
            MaterialProvider mp = m_mat_providers[(int)mc];

            // specific to UI to paint styles in the menu box
            int mat_count = mp.CountMaterials(mc, style_idx);

            return mat_count;
        }

        /// <summary>
        /// Substring match on direct children only; the first child whose name contains the text
        /// wins, and null means none was found.
        /// </summary>
        public GameObject FindHead(GameObject character)
        {
            return find_named_object(character, "M_Head");
        }

        public GameObject FindBody(GameObject character)
        {
            return find_named_object(character, "M_Body");
        }

        public GameObject FindGenericDriverHat(GameObject character)
        {
            return find_named_object(character, "M_Cap");
        }

        /// <summary>
        /// Always returns two entries, left then right, and either may be null.
        /// </summary>
        public GameObject[] FindEyelidShadows(GameObject character)
        {
            List<GameObject> shadows = new List<GameObject>();
            shadows.Add(find_named_object(character, "Eyelid_Shadow_L"));
            shadows.Add(find_named_object(character, "Eyelid_Shadow_R"));
            return shadows.ToArray();
        }

        /// <summary>
        /// Searches every Transform under character, the root included, for exact names "M_Hat_00",
        /// "M_Hat_01" and so on. It stops at the first missing index, so with 00, 01 and 03 present
        /// it returns two hats.
        /// </summary>
        public GameObject[] FindCustomDriverHats(GameObject character)
        {
            List<GameObject> hats = new List<GameObject>();

            Transform[] trans = character.GetComponentsInChildren<Transform>();

            int hat_count = 0;
            // Each pass looks for the next index. A pass that adds nothing leaves the count
            // unchanged and ends the loop.
            do
            {
                hat_count = hats.Count;

                string name = "M_Hat_" + MaterialProvider.MaterialIdxToString(MatCategories.Hat, hats.Count);
                for (int i = 0; i < trans.Length; i++)
                {
                    if (trans[i].name == name)
                    {
                        hats.Add(trans[i].gameObject);
                        break;
                    }
                }

            } while (hats.Count != hat_count);

            return hats.ToArray();
        }

        /// <summary>
        /// Same gap-terminated exact-name scan as the hat search, using the "M_Glasses_NN" names.
        /// </summary>
        public GameObject[] FindCustomDriverGlasses(GameObject character)
        {
            List<GameObject> glasses = new List<GameObject>();

            Transform[] trans = character.GetComponentsInChildren<Transform>();

            int glasses_count = 0;
            do
            {
                glasses_count = glasses.Count;

                string name = "M_Glasses_" + MaterialProvider.MaterialIdxToString(MatCategories.Glasses, glasses.Count);
                for (int i = 0; i < trans.Length; i++)
                {
                    if (trans[i].name == name)
                    {
                        glasses.Add(trans[i].gameObject);
                        break;
                    }
                }

            } while (glasses.Count != glasses_count);

            return glasses.ToArray();
        }

        /// <summary>
        /// Same gap-terminated exact-name scan, using "M_Hair_NN". Element i of the result is hair
        /// style i, up to the first gap.
        /// </summary>
        public GameObject[] FindHairs(GameObject character)
        {
            List<GameObject> hairs = new List<GameObject>();

            Transform[] trans = character.GetComponentsInChildren<Transform>();

            int hat_count = 0;
            do
            {
                hat_count = hairs.Count;

                string hair_name = "M_Hair_" + MaterialProvider.MaterialIdxToString(MatCategories.Hair, hairs.Count);
                for (int i = 0; i < trans.Length; i++)
                {
                    if (trans[i].name == hair_name)
                    {
                        hairs.Add(trans[i].gameObject);
                        break;
                    }
                }

            } while (hairs.Count != hat_count);

            return hairs.ToArray();
        }

        /// <summary>
        /// Returns only the category prefix, such as "L_Hair_" or "L_Teeth", whatever idx is.
        /// </summary>
        public string MakeMaterialCategoryString(MatCategories c, int idx)
        {
            return MaterialProvider.MakeMaterialNamePrefix(c);
        }

        /// <summary>
        /// Passing false keeps snapshots and stored star drivers. Passing true also destroys them
        /// along with the bundle assets.
        /// </summary>
        public IEnumerator ReleaseAssets(bool including_saved_assets)
        {
            yield return release_assets(including_saved_assets);
        }

        private IEnumerator cr_setup_for_edit()
        {
            // Runs the load through the project's coroutine starter under a debug name. Yielding
            // its coroutine holds this method until loading ends.
            yield return DORNEMEXCoroutine<int>.Start("CharacterLoader.cr_setup_for_edit", cr_load_assets()).theCoroutine;
            m_is_ready = true;
        }

        private IEnumerator cr_setup_for_display(CharacterState cs)
        {
            yield return DORNEMEXCoroutine<int>.Start("CharacterLoader.cr_setup_for_display", cr_load_assets()).theCoroutine;
            // Runs right after loading, while the providers still hold the bundle materials the
            // snapshot copies from.
            store_saved_character_assets(cs);
            m_is_ready = true;
        }

        private IEnumerator cr_setup_for_driver_display(IPersona persona)
        {
            yield return DORNEMEXCoroutine<int>.Start("CharacterLoader.cr_setup_for_driver_display", cr_load_assets()).theCoroutine;
            // Yielded directly as a nested enumerator, so readiness waits for its release step,
            // including UnloadUnusedAssets.
            yield return store_driver_assets(persona);
            m_is_ready = true;
        }

        /// <summary>
        /// The order matters. Assets must land in m_bundle_assets before providers, prefabs,
        /// controllers and face materials are looked up, and the bundle is unloaded only after all
        /// of those references are held.
        /// </summary>
        private IEnumerator cr_load_assets()
        {
            yield return AssetBundleManager.LoadBundleAsync(BUNDLE_NAME);
            AssetBundleRequest req = AssetBundleManager.GetAssetsFromBundleAsync<Object>(BUNDLE_NAME);
            yield return req;
            m_bundle_assets = req.allAssets;

            // Thirteen slots, one per category index 0 to 12, each filled by casting the index to
            // MatCategories.
            m_mat_providers = new MaterialProvider[13];
            for (int i = 0; i < 13; i++)
            {
                m_mat_providers[i] = make_material_provider((MatCategories)i);
            }

            // The "as" cast gives null when the asset is missing or not a GameObject, and the
            // layer walk then throws on it.
            m_driver_custom = get_bundle_asset(CHAR_NAME) as GameObject;
            add_self_and_children_to_character_layer(m_driver_custom);

            m_star_driver = get_bundle_asset(STAR_NAME) as GameObject;
            add_self_and_children_to_character_layer(m_star_driver);

            m_anim_controller_edit = get_bundle_asset(ANIM_CONTROLLER_EDIT_NAME) as RuntimeAnimatorController;
            m_anim_controller_home = get_bundle_asset(ANIM_CONTROLLER_HOME_NAME) as RuntimeAnimatorController;
            m_anim_controller_home_star = get_bundle_asset(ANIM_CONTROLLER_HOME_STAR_NAME) as RuntimeAnimatorController;
            m_anim_controller_victory = get_bundle_asset(ANIM_CONTROLLER_VICTORY_NAME) as RuntimeAnimatorController;
            m_anim_controller_victory_star = get_bundle_asset(ANIM_CONTROLLER_STAR_VICTORY_NAME) as RuntimeAnimatorController;

            // Dictionary.Add throws on a duplicate key, so names in DRIVER_ASSET_NAMES must stay
            // unique.
            m_star_driver_mats = new Dictionary<string, Material>();
            for (int i=0; i<DRIVER_ASSET_NAMES.Length; i++)
            {
                string name = DRIVER_ASSET_NAMES[i];
                Material face_mat = get_star_driver_face_material(name);
                m_star_driver_mats.Add(name, face_mat);
            }

            bool success = AssetBundleManager.UnloadBundle(BUNDLE_NAME);
        }

        /// <summary>
        /// Returns the first blend shape whose name ends with the persona's asset name, or -1 to
        /// leave weights alone. One specific asset name is short-circuited to -1 before any search.
        /// </summary>
        private int get_star_driver_blend_shape(IPersona persona, Mesh mesh)
        {
            if (persona.starDriverAssetName == "JimmieJohnson")
                return -1;

            string query = persona.starDriverAssetName;
            for (int i = 0; i < mesh.blendShapeCount; i++)
            {
                string name = mesh.GetBlendShapeName(i);
                if (name.EndsWith(query))
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Colour and style sub-categories share one material category, and skin maps to Face.
        /// Anything not listed maps to MatCategories.MAX, which callers then use as an index.
        /// </summary>
        private MatCategories main_and_sub_to_mat_cat(MatMainAndSubCategory category)
        {
            switch (category)
            {
                case MatMainAndSubCategory.MSC_EYEBROW_COLOR:
                    return MatCategories.Eyebrow;
                case MatMainAndSubCategory.MSC_EYEBROW_STYLE:
                    return MatCategories.Eyebrow;
                case MatMainAndSubCategory.MSC_EYES:
                    return MatCategories.Eye;
                case MatMainAndSubCategory.MSC_FACIAL_HAIR_COLOR:
                    return MatCategories.FacialHair;
                case MatMainAndSubCategory.MSC_FACIAL_HAIR_STYLE:
                    return MatCategories.FacialHair;
                case MatMainAndSubCategory.MSC_HAIR_COLOR:
                    return MatCategories.Hair;
                case MatMainAndSubCategory.MSC_HAIR_STYLE:
                    return MatCategories.Hair;
                case MatMainAndSubCategory.MSC_SKIN:
                    return MatCategories.Face;
                case MatMainAndSubCategory.MSC_HAT_STYLE:
                    return MatCategories.Hat;
                case MatMainAndSubCategory.MSC_GLASSES_STYLE:
                    return MatCategories.Glasses;
                case MatMainAndSubCategory.MSC_LENSES_STYLE:
                    return MatCategories.Lenses;
                default:
                    return MatCategories.MAX;
            }
        }

        /// <summary>
        /// Home and victory poses have separate star variants, and the editor uses one controller
        /// for both kinds.
        /// </summary>
        private RuntimeAnimatorController get_animator_controller(CharacterType t, bool is_star)
        {
            switch (t)
            {
                case CharacterType.CT_ANIM:
                    return is_star ? m_anim_controller_home_star : m_anim_controller_home;
                case CharacterType.CT_EDITOR:
                    return m_anim_controller_edit;
                case CharacterType.CT_VICTORY:
                    return is_star ? m_anim_controller_victory_star : m_anim_controller_victory;
                case CharacterType.CT_MOCAP:
                    return null;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Shared by FindHead, FindBody, FindGenericDriverHat and FindEyelidShadows. It returns the
        /// first direct child whose name contains the text, so name overlaps decide which child
        /// wins.
        /// </summary>
        private GameObject find_named_object(GameObject character, string name)
        {
            int child_count = character.transform.childCount;
            for (int i = 0; i < child_count; i++)
            {
                GameObject child = character.transform.GetChild(i).gameObject;
                if (child.name.Contains(name))
                {
                    return child;
                }
            }

            return null;
        }

        /// <summary>
        /// Gives the provider only the bundle materials whose names contain the category prefix.
        /// </summary>
        private MaterialProvider make_material_provider(MatCategories c)
        {
            MaterialProvider m = new MaterialProvider();
            m.SetMaterialList(get_bundle_materials_in_category(c));
            return m;
        }

        /// <summary>
        /// Returns the first asset named "L_DriverFace_…" that ends with driver_name. It returns
        /// null if none matches, or if the match is not a Material.
        /// </summary>
        private Material get_star_driver_face_material(string driver_name)
        {
            for (int i = 0; i < m_bundle_assets.Length; i++)
            {
                Object asset = m_bundle_assets[i];

                if (asset.name.StartsWith("L_DriverFace_") && asset.name.EndsWith(driver_name))
                {
                    return asset as Material;
                }
            }

            return null;
        }

        /// <summary>
        /// Exact name match, first hit in bundle order, null if absent.
        /// </summary>
        private Object get_bundle_asset(string name)
        {
            for (int i = 0; i < m_bundle_assets.Length; i++)
            {
                Object asset = m_bundle_assets[i];

                if (asset.name == name)
                {
                    return asset;
                }
            }
            
            return null;
        }

        /// <summary>
        /// Matches the prefix anywhere in the name and skips names containing "REMAP". Non-indexed
        /// categories have no trailing underscore, so Teeth collects every name containing
        /// "L_Teeth". A non-material asset that matches throws on the cast.
        /// </summary>
        private Material[] get_bundle_materials_in_category(MatCategories c)
        {
            List<Material> m = new List<Material>();

            // L_Body_XX
            string prefix = MaterialProvider.MakeMaterialNamePrefix(c);

            for (int i = 0; i < m_bundle_assets.Length; i++)
            {
                Object asset = m_bundle_assets[i];

                if (asset.name.Contains(prefix) && !asset.name.Contains("REMAP"))
                {
                    m.Add((Material)asset);
                }
            }

            return m.ToArray();
        }

        /// <summary>
        /// Thin wrapper kept separate from the helper, which store_driver_assets calls directly.
        /// </summary>
        private void store_saved_character_assets(CharacterState c)
        {
            store_saved_character_assets_helper(c);
        }

        /// <summary>
        /// Puts the texture on the saved Body copy and on every provider material named after a
        /// body style index, so both live and saved modes show it.
        /// </summary>
        public void OverrideBodyMaterial(Texture t)
        {
            MatCategories category = MatCategories.Body;

            if (m_saved_character_materials != null && m_saved_character_materials[(int)category] != null)
            {
                m_saved_character_materials[(int)category].mainTexture = t;
            }

            if (m_mat_providers != null && m_mat_providers[(int)category] != null)
            {
                m_mat_providers[(int)category].OverrideTexture(category, t);
            }
        }

        /// <summary>
        /// Same two-place update as OverrideBodyMaterial, for the Hat category.
        /// </summary>
        public void OverrideHatMaterial(Texture t)
        {
            MatCategories category = MatCategories.Hat;

            if (m_saved_character_materials != null && m_saved_character_materials[(int)category] != null)
            {
                m_saved_character_materials[(int)category].mainTexture = t;
            }

            if (m_mat_providers != null && m_mat_providers[(int)category] != null)
            {
                m_mat_providers[(int)category].OverrideTexture(category, t);
            }
        }

        /// <summary>
        /// Each material is fetched (and tinted in place when coloured), then copied with
        /// Object.Instantiate. The copies are what survive release_assets, whose provider CleanUp
        /// destroys the bundle originals. A null source makes Instantiate throw.
        /// </summary>
        private void store_saved_character_assets_helper(CharacterState c)
        {
            m_saved_character_materials = new Material[13];

            MatCategories category = MatCategories.Body;
            m_saved_character_materials[(int)category] = Object.Instantiate(MakeMaterial(category, c.BodyMatIdx));

            category = MatCategories.Eye;
            m_saved_character_materials[(int)category] = Object.Instantiate(MakeTintedMaterial(MatCategories.Eye, c.EyeMatIdx, c.EyeColor.GetColorBasement()));

            category = MatCategories.Eyebrow;
            m_saved_character_materials[(int)category] = Object.Instantiate(MakeTintedMaterial(MatCategories.Eyebrow, c.EyebrowStyleIdx, c.EyebrowColor.GetColorBasement()));

            category = MatCategories.Eyelash;
            m_saved_character_materials[(int)category] = Object.Instantiate(MakeMaterial(category, c.EyelashMatIdx));

            category = MatCategories.FacialHair;
            m_saved_character_materials[(int)category] = Object.Instantiate(MakeTintedMaterial(MatCategories.FacialHair, c.FacialHairStyleIdx, c.FacialHairColor.GetColorBasement()));

            category = MatCategories.Hair;
            m_saved_character_materials[(int)category] = Object.Instantiate(MakeTintedMaterial(MatCategories.Hair, c.HairStyleIdx, c.HairColor.GetColorBasement()));
            
            category = MatCategories.Hat;
            // Hat always snapshots style 0; the state holds no hat index here.
            m_saved_character_materials[(int)category] = Object.Instantiate(MakeMaterial(category, 0));

            category = MatCategories.Face;
            m_saved_character_materials[(int)category] = Object.Instantiate(MakeTintedMaterial(MatCategories.Face, c.SkinMatIdx, c.SkinTone.GetColorBasement()));

            category = MatCategories.Teeth;
            m_saved_character_materials[(int)category] = Object.Instantiate(MakeMaterial(category, c.TeethMatIdx));

            category = MatCategories.Glasses;
            m_saved_character_materials[(int)category] = Object.Instantiate(MakeMaterial(category, c.GlassesIdx));

            category = MatCategories.Lenses;
            m_saved_character_materials[(int)category] = Object.Instantiate(MakeMaterial(category, c.LensesIdx));

            // On a second save m_driver_custom is already null, so the earlier saved prefab is
            // kept. Nulling m_driver_custom keeps release_assets from destroying it and sends
            // MakeAnimCharacter to m_saved_character.
            if (m_driver_custom != null)
                m_saved_character = m_driver_custom;
            m_driver_custom = null;
        }

        /// <summary>
        /// Builds one SavedStarDriver from the persona's preset, or from the default character when
        /// there is none, and appends it. Teeth and body always use index 0, and the face comes
        /// from the per-driver face table.
        /// </summary>
        private void store_star_driver_assets(IPersona persona)
        {
            if (m_saved_star_drivers == null)
                m_saved_star_drivers = new List<SavedStarDriver>();

            CharacterState cs; 

            if (persona.characterPreset == null)
            {
                cs = CharacterState.GetDefaultCharacter();
            }
            else
            {
                string preset = persona.characterPreset.ToString();
                cs = CharacterState.LoadCharacterStateFromString(preset);
            }

            Material eye_mat = Object.Instantiate(MakeTintedMaterial(MatCategories.Eye, cs.EyeMatIdx, cs.EyeColor.GetColorBasement()));
            Material skin_mat = Object.Instantiate(MakeTintedMaterial(MatCategories.Face, cs.SkinMatIdx, cs.SkinTone.GetColorBasement()));
            Material teeth_mat = Object.Instantiate(MakeMaterial(MatCategories.Teeth, 0));
            Material hair_mat = Object.Instantiate(MakeTintedMaterial(MatCategories.Hair, cs.HairStyleIdx, cs.HairColor.GetColorBasement()));
            Material body_mat = Object.Instantiate(MakeMaterial(MatCategories.Body, 0));

            // Throws KeyNotFoundException when the asset name is not in DRIVER_ASSET_NAMES, and
            // Instantiate throws when the mapped face material is null.
            Material face_mat = Object.Instantiate(m_star_driver_mats[persona.starDriverAssetName]);

            SavedStarDriver s = new SavedStarDriver();
            s.EyeMat = eye_mat;
            s.SkinMat = skin_mat;
            s.TeethMat = teeth_mat;
            s.HairMat = hair_mat;
            s.FaceMat = face_mat;
            s.BodyMat = body_mat;
            // A reference to the shared bundle prefab, not a copy.
            s.Prefab = m_star_driver;

            m_saved_star_drivers.Add(s);

        }

        /// <summary>
        /// Afterwards the bundle state is released without saved assets, so only the copies just
        /// stored remain usable.
        /// </summary>
        private IEnumerator store_driver_assets(IPersona persona)
        {
            if (isStarDriver(persona))
            {
                store_star_driver_assets(persona);
            }
            else
            {
                CharacterState cs = CharacterState.LoadCharacterStateFromIPersona(persona);
                store_saved_character_assets_helper(cs);
            }

            yield return release_assets();
        }

        /// <summary>
        /// Star prefab and face tables are always dropped. Provider CleanUp always destroys the
        /// bundle materials, which is why the saved sets hold instantiated copies. A still-held
        /// m_driver_custom is destroyed in either case. Bundle assets, saved star drivers, saved
        /// materials and the saved prefab are destroyed only when including_saved_assets is true.
        /// </summary>
        private IEnumerator release_assets(bool including_saved_assets = false)
        {
            m_star_driver = null;
            if(m_star_driver_mats != null)
            {
                // Keys are copied out first because assigning through the indexer while
                // enumerating Keys would invalidate the enumeration.
                string[] keys = new string[m_star_driver_mats.Count];
                m_star_driver_mats.Keys.CopyTo(keys, 0);
                for (int i = 0; i < keys.Length; i++)
                {
                    string key = keys[i];
                    m_star_driver_mats[key] = null;
                }
                m_star_driver_mats = null;
            }

            if (including_saved_assets && m_saved_star_drivers != null)
            {
                for (int i=0; i<m_saved_star_drivers.Count; i++)
                {
                    SavedStarDriver s = m_saved_star_drivers[i];
                    if (s != null)
                    {
                        s.Destroy();
                        m_saved_star_drivers[i] = null;
                    }
                }

                m_saved_star_drivers = null;
            }

            if (m_mat_providers != null)
            {
                for (int i = 0; i < m_mat_providers.Length; i++)
                {
                    m_mat_providers[i].CleanUp();
                }
            }

            if (m_bundle_assets != null)
            {
                for (int i = 0; i < m_bundle_assets.Length; i++)
                {
                    if(including_saved_assets)
                    {
                        Object.DestroyImmediate(m_bundle_assets[i], true);
                    }

                    m_bundle_assets[i] = null;
                }
                m_bundle_assets = null;
            }

            if (m_driver_custom != null)
            {
                Object.DestroyImmediate(m_driver_custom, true);
                m_driver_custom = null;
            }

            if (including_saved_assets)
            {
                if (m_saved_character_materials != null)
                {
                    for (int i = 0; i < m_saved_character_materials.Length; i++)
                    {
                        Object.DestroyImmediate(m_saved_character_materials[i], true);
                        m_saved_character_materials[i] = null;
                    }
                }

                if (m_saved_character != null)
                {
                    Object.DestroyImmediate(m_saved_character, true);
                    m_saved_character = null;
                }
            }

            m_mat_providers = null;

            // Yields Unity's unload operation, so callers waiting on this coroutine resume only
            // after unreferenced assets are freed.
            yield return Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// Recursive, so the whole hierarchy under obj ends up on CHAR_LAYER.
        /// </summary>
        private void add_self_and_children_to_character_layer(GameObject obj)
        {
            obj.layer = CHAR_LAYER;

            int childCount = obj.transform.childCount;

            for (int i = 0; i < childCount; i++)
            {
                GameObject child = obj.transform.GetChild(i).gameObject;
                add_self_and_children_to_character_layer(child);
            }
        }

        /// <summary>
        /// Clamps to the last stored entry: with 2 entries, player 3 gives 1 and player 0 gives 0.
        /// An empty list gives -1, and negative player indexes pass through unchanged.
        /// </summary>
        private int get_star_driver_idx(int player_idx)
        {
            return m_saved_star_drivers.Count <= player_idx ? m_saved_star_drivers.Count - 1 : player_idx;
        }

        /// <summary>
        /// True only for a non-null, non-empty asset name; everything else is handled as a custom
        /// character.
        /// </summary>
        public static bool isStarDriver(IPersona persona)
        {
            if (persona.starDriverAssetName == null)
                return false;

            return persona.starDriverAssetName != string.Empty;
        }

        /// <summary>
        /// Wraps one category's material array and knows the naming scheme "L_" + category +
        /// optional "_" + two-digit index. Lettered suffixes such as "A" and "B" mark variants of
        /// one style.
        /// </summary>
        class MaterialProvider
        {
            private const string MAT_PREFIX = "L_";


            private Material[] list = null;

            public MaterialProvider()
            {
            }

            public void SetMaterialList(Material[] m)
            {
                list = m;
            }

            /// <summary>
            /// Substring match, so "L_Hair_01" also matches "L_Hair_01A" and "L_Hair_01B". The
            /// first in list order is returned, or null when none matches.
            /// </summary>
            public Material FindMaterial(MatCategories c, int index)
            {
                string name = MakeMaterialName(c, index);

                for (int i = 0; i < list.Length; i++)
                {
                    Material m = list[i];
                    if (m.name.Contains(name))
                    {
                        return m;
                    }
                }

                return null;
            }

            /// <summary>
            /// Walks style indexes 0 up to the distinct-style count and sets the texture on every
            /// material whose name contains each generated name, so all lettered variants of a
            /// style change together.
            /// </summary>
            public void OverrideTexture(MatCategories category, Texture t)
            {
                int cnt = count_materials(category);
                for (int i = 0; i < cnt; i++)
                {
                    string name = MakeMaterialName(category, i);

                    for (int k = 0; k < list.Length; k++)
                    {
                        Material m = list[k];
                        if (m.name.Contains(name))
                        {
                            m.mainTexture = t;
                        }
                    }
                }
            }

            /// <summary>
            /// Destroys the materials with allowDestroyingAssets true, since they are bundle
            /// assets. A null list from a provider that was never filled would throw.
            /// </summary>
            public void CleanUp()
            {
                for (int i = 0; i < list.Length; i++)
                {
                    Object.DestroyImmediate(list[i], true);
                }

                list = null;
            }

            /// <summary>
            /// A negative idx counts distinct styles; a style index counts that style's variants.
            /// </summary>
            public int CountMaterials(MatCategories c, int idx = -1)
            {
                int cnt = 0;
                if (idx < 0)
                    cnt = count_materials(c);
                else
                    cnt = count_materials_with_index(c, idx);

                return cnt;
            }

            /// <summary>
            /// Counts names containing the padded style prefix, for example every "L_Eyebrow_02…"
            /// variant.
            /// </summary>
            private int count_materials_with_index(MatCategories c, int idx)
            {
                string prefix = MakeMaterialNamePrefixWithIndex(c, idx);

                int cnt = 0;
                for (int i = 0; i < list.Length; i++)
                {
                    Material m = list[i];
                    if (m.name.Contains(prefix))
                    {
                        cnt++;
                    }
                }

                return cnt;
            }

            /// <summary>
            /// Counts distinct styles among names starting with the prefix. Names ending in a
            /// non-letter count once, and lettered variants count only through their 'A'. For
            /// example, "L_Hair_00", "L_Hair_01A" and "L_Hair_01B" give 2.
            /// </summary>
            private int count_materials(MatCategories c)
            {
                string prefix = MakeMaterialNamePrefix(c);

                int cnt = 0;
                for (int i = 0; i < list.Length; i++)
                {
                    string name = list[i].name;

                    if (name.StartsWith(prefix))
                    {
                        // The name starts with a non-empty prefix, so indexing its last character
                        // cannot go out of range.
                        char ending_letter = name[name.Length - 1];
                        if (!char.IsLetter(ending_letter))
                        {
                            cnt += 1;
                        }
                        else if (ending_letter == 'A')
                        {
                            cnt += 1; // only count name ending in A so not duplicate
                        }
                    }
                }

                return cnt;
            }

            public static string MakeMaterialName(MatCategories c, int idx)
            {
                return MakeMaterialNamePrefix(c) + material_idx_to_string(c, idx);
            }

            /// <summary>
            /// Yields the same string as MakeMaterialName; it is used where the result serves as a
            /// search prefix.
            /// </summary>
            public static string MakeMaterialNamePrefixWithIndex(MatCategories c, int idx)
            {
                return MakeMaterialNamePrefix(c) + material_idx_to_string(c, idx);
            }

            /// <summary>
            /// Indexed categories get a trailing underscore (Hair → "L_Hair_"); Teeth and
            /// DriverEyebrow do not (Teeth → "L_Teeth").
            /// </summary>
            public static string MakeMaterialNamePrefix(MatCategories c)
            {
                bool index = indexed(c);

                return MAT_PREFIX + c.ToString() + (index ? "_" : string.Empty);
            }

            public static string MaterialIdxToString(MatCategories c, int idx)
            {
                return material_idx_to_string(c, idx);
            }

            /// <summary>
            /// Pads to two digits below 10 (3 → "03", 12 → "12"). Non-indexed categories give an
            /// empty suffix.
            /// </summary>
            private static string material_idx_to_string(MatCategories c, int idx)
            {
                if (!indexed(c))
                {
                    return string.Empty;
                }
                
                return (idx < 10 ? "0" : string.Empty) + idx.ToString();
            }

            private static bool indexed(MatCategories c)
            {
                if (c == MatCategories.Teeth || c == MatCategories.DriverEyebrow)
                {
                    return false;
                }
                
                return true;
            }
        }//end MaterialProvider
    }//End CharacterLoader

    /// <summary>
    /// Groups a character's state, material manager, animator and child objects. Its field types
    /// match what FindHead, FindBody, FindHairs, FindCustomDriverHats, FindCustomDriverGlasses and
    /// FindEyelidShadows return.
    /// </summary>
    public class UpdateCharacterParams
    {
        public CharacterState           characterState;
        public MaterialManager<SkinnedMeshRenderer>     materialManager;
        public GameObject               head;
        public GameObject[]             hair;
        public GameObject               body;
        public GameObject[]             hat;
        public GameObject[]             glasses;
        public GameObject[]             eyelid_shadows;
        public Animator                 animator;
    }//End UpdateCharacterParams
}//End DORNEMEX.CharacterManager
