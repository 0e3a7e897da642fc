/*
 * Builds driver characters and applies a saved look to them. A singleton wraps one
 * CharacterLoader, which makes the animated GameObject and finds its parts: head, hairs, body,
 * hats, glasses and eyelid shadows. The creation methods collect these parts with a CharacterState
 * into UpdateCharacterParams and pass it to update_character. That method swaps tinted materials,
 * shows one hair, hat and glasses object, writes blendshape weights and plays face-mover animator
 * states. Star drivers skip that path: the loader configures them and only body blendshapes are
 * applied. CharacterStateConsts holds tables that map UI selection positions to asset indices, and
 * back again.
 */
using UnityEngine;
using DORNEMEX.Types;
using System.Collections;
using DORNEMEX.Utility;
using System.Security.Cryptography;
using DORNEMEX.UI.PaintKitTextureBuilder;
using NMGIEngineCore;

namespace DORNEMEX.CharacterManager
{
    public class CharacterManager : Singleton<CharacterManager> , ICharacterInstanceManager
    {

        /// <summary>
        /// The one loader behind every asset call. The constructor creates it and CleanUp sets it
        /// to null, so after CleanUp no member that reaches it through Instance can run.
        /// </summary>
        CharacterLoader m_character_loader;

        /// <summary>
        /// Animator state hashes for the eye mover, ordered from highest (Up3) to lowest (Down3).
        /// EyePosSliderY indexes this array, so 0 is Up3, 3 is the neutral state and 6 is Down3.
        /// Any value outside 0 to 6 throws in move_face_parts.
        /// </summary>
        int[] eye_layers = new int[] {
            Animator.StringToHash("FaceMover_Eyes_Up3"),
            Animator.StringToHash("FaceMover_Eyes_Up2"),
            Animator.StringToHash("FaceMover_Eyes_Up1"),
            Animator.StringToHash("FaceMover_Eyes_zero"),
            Animator.StringToHash("FaceMover_Eyes_Down1"),
            Animator.StringToHash("FaceMover_Eyes_Down2"),
            Animator.StringToHash("FaceMover_Eyes_Down3")
        };

        /// <summary>
        /// Nose mover states in the same Up3 to Down3 order, indexed by NosePosSliderY (0 to 6).
        /// </summary>
        int[] nose_layers = new int[] {
            Animator.StringToHash("FaceMover_Nose_Up3"),
            Animator.StringToHash("FaceMover_Nose_Up2"),
            Animator.StringToHash("FaceMover_Nose_Up1"),
            Animator.StringToHash("FaceMover_Nose_zero"),
            Animator.StringToHash("FaceMover_Nose_Down1"),
            Animator.StringToHash("FaceMover_Nose_Down2"),
            Animator.StringToHash("FaceMover_Nose_Down3")
        };

        /// <summary>
        /// Mouth mover states in the same Up3 to Down3 order, indexed by MouthPosSliderY (0 to 6).
        /// </summary>
        int[] mouth_layers = new int[] {
            Animator.StringToHash("FaceMover_Mouth_Up3"),
            Animator.StringToHash("FaceMover_Mouth_Up2"),
            Animator.StringToHash("FaceMover_Mouth_Up1"),
            Animator.StringToHash("FaceMover_Mouth_zero"),
            Animator.StringToHash("FaceMover_Mouth_Down1"),
            Animator.StringToHash("FaceMover_Mouth_Down2"),
            Animator.StringToHash("FaceMover_Mouth_Down3")
        };

        public CharacterManager()
        {
            m_character_loader = new CharacterLoader();
        }

        /// <summary>
        /// Waits for ReleaseAssets(true) to finish before it drops the loader reference and calls
        /// Destroy. The coroutine must be run to completion, or the assets stay loaded.
        /// </summary>
        public IEnumerator CleanUp()
        {
            yield return m_character_loader.ReleaseAssets(true);
            m_character_loader = null;

            Destroy();
        }

        public static bool IsReadyToProvideAssets()
        {
            return Instance.m_character_loader.IsReady();
        }

        /// <summary>
        /// Yields the loader's own setup coroutine, so a caller that yields on this waits until
        /// edit assets are ready.
        /// </summary>
        public static IEnumerator SetupForEdit()
        {
            yield return Instance.m_character_loader.SetupForEdit();
        }

        public static void SaveCharacterAssets(CharacterState character_state)
        {
            Instance.m_character_loader.SaveCharacterAssets(character_state);
        }

        /// <summary>
        /// Prepares display assets for players 0 to CountPlayers()-1, one after another, because
        /// each yield waits for the previous player. A player with no car entry gets a null
        /// persona, and that null is passed to the loader unchanged.
        /// </summary>
        public static IEnumerator SetupForDriverDisplay()
        {
            CarList car_list = CarList.GetGlobal();

            int player_cnt = car_list.CountPlayers();

            for( int i = 0 ; i < player_cnt ; i++ )
            {
                IPersona persona = get_driver_persona( i );
                yield return Instance.m_character_loader.SetUpForDriverDisplay( persona );
            }
        }

        /// <summary>
        /// Goes through Instance rather than this, so it always changes the singleton's loader.
        /// CreateCharacter calls it before update_character, so the paint-kit outfit texture is set
        /// before materials are swapped.
        /// </summary>
        public void OverrideOutfit(Texture t)
        {
            Instance.m_character_loader.OverrideBodyMaterial(t);
        }

        /// <summary>
        /// Like OverrideOutfit, but for the hat texture, and it also goes through Instance.
        /// </summary>
        public void OverrideHat(Texture t)
        {
            Instance.m_character_loader.OverrideHatMaterial(t);
        }

        //---------------------------
        // Instantiating Characters
        //---------------------------
        public static ICharacterEditInstance CreateEditCharacter(CharacterState character_state)
        {
            // The editor character is always built for player 0 as CT_EDITOR and never as a star
            // driver. It therefore always takes the full part-based path used for custom looks.
            GameObject replaceme = Instance.m_character_loader.MakeAnimCharacter( 0, CharacterType.CT_EDITOR, false );

            //Finish creating instance script.
            CharacterEditInstance ch_instance = replaceme.AddComponent<CharacterEditInstance>();
            MaterialManager<SkinnedMeshRenderer> material_manager = new MaterialManager<SkinnedMeshRenderer>(replaceme);

            ch_instance.SetMaterialManager(material_manager);

            GameObject head = Instance.m_character_loader.FindHead( replaceme );
            GameObject[] hair = Instance.m_character_loader.FindHairs( replaceme );
            GameObject body = Instance.m_character_loader.FindBody( replaceme );
            GameObject[] hats = Instance.m_character_loader.FindCustomDriverHats( replaceme );
            GameObject[] glasses = Instance.m_character_loader.FindCustomDriverGlasses( replaceme );
            GameObject[] eyelid_shadows = Instance.m_character_loader.FindEyelidShadows( replaceme );
            GameObject generic_hat = Instance.m_character_loader.FindGenericDriverHat( replaceme );

            // Only the custom hats list is shown in the editor, so the generic hat is switched off
            // here and show_hat never turns it back on.
            generic_hat.SetActive( false );

            // Turns off shadow casting on every MeshRenderer attached directly to each glasses
            // object.
            for( int i = 0 ; i < glasses.Length ; i++ )
            {
                MeshRenderer[] glasses_mr = glasses[i].GetComponents<MeshRenderer>();
                for (int j = 0; j < glasses_mr.Length; j++)
                {
                    glasses_mr[j].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                }
            }

            // Instance implements ICharacterInstanceManager, whose UpdateCharacter routes to
            // update_character, so the edit instance can reapply a changed state through the same
            // steps used here.
            ch_instance.SetEditInstanceManager(Instance);
            ch_instance.SetHead(head);
            ch_instance.SetHair(hair);
            ch_instance.SetBody(body);
            ch_instance.SetHat(hats);
            ch_instance.SetGlasses(glasses);
            ch_instance.SetEyelidShadows(eyelid_shadows);

            // The animator may be null if the object has none. move_face_parts checks for that,
            // but every part array is indexed without a null check.
            UpdateCharacterParams ucp = new UpdateCharacterParams();
            ucp.characterState = character_state;
            ucp.materialManager = material_manager;
            ucp.head = head;
            ucp.hair = hair;
            ucp.hat = hats;
            ucp.glasses = glasses;
            ucp.eyelid_shadows = eyelid_shadows;
            ucp.body = body;
            ucp.animator = replaceme.GetComponent<Animator>();

            // Applies the given state at once, so the returned instance already shows the chosen
            // look.
            Instance.update_character( ucp );

            return ch_instance;
        }

        /// <summary>
        /// Returns false when the player index has no car entry, before the persona is checked for
        /// star status.
        /// </summary>
        public static bool PlayerIsStarDriver(int player_idx)
        {
            IPersona persona = get_driver_persona( player_idx );
            if( persona == null )
            {
                return false;
            }

            return CharacterLoader.isStarDriver( persona );
        }

        /// <summary>
        /// A driver counts as custom when its assetId is either the custom player id or the career
        /// persona id. Only these drivers get to choose from the custom hat list.
        /// </summary>
        public static bool PlayerIsCustomDriver(int player_idx)
        {
            IPersona pers = get_driver_persona(player_idx);
            if (pers == null)
                return false;

            return pers.assetId == PersonaId.CUSTOM_PLAYER_ID || pers.assetId == PersonaId.CAREER_PERSONA_ID;
        }

        /// <summary>
        /// Makes an in-game character for a player. Star drivers are configured by the loader, with
        /// only body blendshapes taken from the state. Every other driver gets the same part-based
        /// update as the editor, plus the paint-kit outfit and hat textures.
        /// </summary>
        public static ICharacterInstance CreateCharacter(CharacterType character_type, int player_idx)
        {
            IPersona persona = get_driver_persona( player_idx );
            CharacterState character_state = CharacterState.LoadCharacterStateFromIPersona(persona);
            bool is_star_driver = CharacterLoader.isStarDriver( persona );

            GameObject replaceme = Instance.m_character_loader.MakeAnimCharacter( player_idx, character_type, is_star_driver );

            //Finish creating instance script.
            CharacterInstance ch_instance = replaceme.AddComponent<CharacterInstance>();
            ch_instance.SetIsStar( is_star_driver );

            MaterialManager<SkinnedMeshRenderer> material_manager = new MaterialManager<SkinnedMeshRenderer>(replaceme);
            ch_instance.SetMaterialManager(material_manager);

            if( ! is_star_driver )
            {
                GameObject head = Instance.m_character_loader.FindHead( replaceme );
                GameObject[] hair = Instance.m_character_loader.FindHairs( replaceme );
                GameObject body = Instance.m_character_loader.FindBody( replaceme );
                GameObject generic_hat = Instance.m_character_loader.FindGenericDriverHat( replaceme );
                GameObject[] hats = Instance.m_character_loader.FindCustomDriverHats( replaceme );
                GameObject[] glasses = Instance.m_character_loader.FindCustomDriverGlasses(replaceme);
                GameObject[] eyelid_shadows = Instance.m_character_loader.FindEyelidShadows(replaceme);

                // The rendered paint-kit textures are pushed to the loader before update_character
                // swaps materials.
                Instance.OverrideOutfit( PaintKitCarTextureBuilder.Instance.GetRenderedOutfitTexture() );
                Instance.OverrideHat(PaintKitCarTextureBuilder.Instance.GetRenderedHatTexture() );

                // Every hat is hidden first; show_hat later turns on the one that was chosen.
                generic_hat.SetActive( false );

                for( int i = 0 ; i < hats.Length ; i++ )
                { hats[i].SetActive(false); }

                UpdateCharacterParams ucp = new UpdateCharacterParams();
                ucp.characterState = character_state;
                ucp.materialManager = material_manager;
                ucp.head = head;
                ucp.hair = hair;
                // A custom driver picks from the custom hat list with its own HatStyleIdx. Any
                // other driver gets HatStyleIdx forced to 0 and a one-element array holding the
                // generic hat, so show_hat turns on exactly that generic hat.
                if ( PlayerIsCustomDriver( player_idx ) )
                {
                    ucp.hat = hats;
                }
                else
                {
                    ucp.characterState.HatStyleIdx = 0;
                    ucp.hat = new GameObject[1] { generic_hat };
                }
                ucp.glasses = glasses;
                ucp.eyelid_shadows = eyelid_shadows;
                ucp.body = body;
                ucp.animator = replaceme.GetComponent<Animator>();

                Instance.update_character( ucp );
            }
            else
            {
                // Head, hair, hats and glasses are left as the loader configures them. Only the
                // body mesh is looked up so its six body blendshapes follow the state.
                Instance.m_character_loader.ConfigureStarDriver(replaceme, persona, material_manager, player_idx);

                UpdateCharacterParams ucp = new UpdateCharacterParams();
                ucp.characterState = character_state;
                GameObject body = Instance.m_character_loader.FindBody( replaceme );
                ucp.body = body;

                Instance.apply_body_blendshapes( ucp );
            }

            return ch_instance;
        }


        /// <summary>
        /// Returns null when the global car list has no car for this index. Every caller checks for
        /// this, except SetupForDriverDisplay and CreateCharacter.
        /// </summary>
        static IPersona get_driver_persona(int player_idx)
        {
            CarEntry car_entry = CarList.GetGlobal().GetPlayerCar( player_idx );
            if( car_entry == null )
            {
                return null;
            }

            return car_entry.persona;
        }

        //---------------------------
        // Options
        //---------------------------
        public static int GetOptionCount(MatMainAndSubCategory category, int category_idx = -1)
        {
            return Instance.m_character_loader.GetOptionCount(category, category_idx);
        }

        //---------------------------
        // Updating Characters
        //---------------------------
        void update_character( UpdateCharacterParams ucp )
        {
            update_materials(ucp);
            show_hair(ucp.characterState, ucp.hair);
            show_hat(ucp.characterState, ucp.hat);
            show_glasses(ucp.characterState, ucp.glasses);
            apply_blendshapes(ucp);
            move_face_parts(ucp);
        }

        /// <summary>
        /// Each category's state index picks both the material to load and the slot that gets it.
        /// Tinted categories first have their colour set from GetColorBasement. The hat always uses
        /// material 0, whatever the state holds.
        /// </summary>
        void update_materials( UpdateCharacterParams ucp )
        {
            update_material(ucp.materialManager, MatCategories.Body, ucp.characterState.BodyMatIdx);
            update_tinted_material(ucp.materialManager, MatCategories.Eye, ucp.characterState.EyeMatIdx, ucp.characterState.EyeColor.GetColorBasement());
            update_tinted_material(ucp.materialManager, MatCategories.Eyebrow, ucp.characterState.EyebrowStyleIdx, ucp.characterState.EyebrowColor.GetColorBasement());
            update_material(ucp.materialManager, MatCategories.Eyelash, ucp.characterState.EyelashMatIdx);
            update_tinted_material(ucp.materialManager, MatCategories.Face, ucp.characterState.SkinMatIdx, ucp.characterState.SkinTone.GetColorBasement());
            update_tinted_material(ucp.materialManager, MatCategories.FacialHair, ucp.characterState.FacialHairStyleIdx, ucp.characterState.FacialHairColor.GetColorBasement());
            update_tinted_material(ucp.materialManager, MatCategories.Hair, ucp.characterState.HairStyleIdx, ucp.characterState.HairColor.GetColorBasement());
            update_material(ucp.materialManager, MatCategories.Hat, 0);
            update_material(ucp.materialManager, MatCategories.Teeth, ucp.characterState.TeethMatIdx);
            update_material(ucp.materialManager, MatCategories.Glasses, ucp.characterState.GlassesIdx);
            update_material(ucp.materialManager, MatCategories.Lenses, ucp.characterState.LensesIdx);
        }

        private Material make_material(MatCategories c, int idx)
        {
            return m_character_loader.MakeMaterial(c, idx);
        }

        private string get_mat_category_name(MatCategories c, int idx)
        {
            return Instance.m_character_loader.MakeMaterialCategoryString(c, idx);
        }

        /// <summary>
        /// Loads a fresh material for the source category and index, then tints it by category.
        /// Eyes get only the sclera colour. Hair types get a base colour plus two highlights: one
        /// halfway to white and one 80% of the way to black. For example, (0.2,0.4,0.6) gives Tint0
        /// (0.6,0.7,0.8) and Tint1 (0.04,0.08,0.12). It then swaps the material into the slot named
        /// for the target category at the same index.
        /// </summary>
        void update_tinted_material(MaterialManager<SkinnedMeshRenderer> material_manager, MatCategories source_category, MatCategories target_category, int idx, Color color)
        {
            Material source_material = make_material(source_category, idx);
            switch (source_category)
            {
                case MatCategories.Eye:
                    source_material.SetColor("_ScleraColor", color); 
                    break;

                case MatCategories.Eyebrow:
                case MatCategories.FacialHair:
                case MatCategories.Hair:
                    source_material.color = color;
                    source_material.SetColor("_HighlightTint0", Color.Lerp(color, Color.white, 0.5f) ); 
                    source_material.SetColor("_HighlightTint1", Color.Lerp(color, Color.black, 0.8f) );
                    break;

                default:
                    source_material.color = color;
                    break;
            }

            // The target slot name is built from the target category with the same index used for
            // the source, so both categories must share an index range.
            string target_material_name = get_mat_category_name(target_category, idx);
            material_manager.SwapMaterial(target_material_name, source_material);
        }

        //This one assumes source and target category are the same.
        void update_tinted_material(MaterialManager<SkinnedMeshRenderer> material_manager, MatCategories category, int idx, Color color)
        {
            update_tinted_material(material_manager, category, category, idx, color);
        }

        /// <summary>
        /// The untinted form: it loads the source material by index and swaps it into the target
        /// slot name for that index.
        /// </summary>
        void update_material(MaterialManager<SkinnedMeshRenderer> material_manager, MatCategories source_category, MatCategories target_category, int idx)
        {
            Material material = make_material(source_category, idx);
            string target_material_name = get_mat_category_name(target_category, idx);
            material_manager.SwapMaterial(target_material_name, material);
        }

        void update_material(MaterialManager<SkinnedMeshRenderer> material_manager, MatCategories category, int idx)
        {
            update_material(material_manager, category, category, idx);
        }

        /// <summary>
        /// Hides every hair object, then shows the one at HairStyleIdx. An empty array or an index
        /// out of range throws IndexOutOfRangeException after all hairs have been hidden.
        /// </summary>
        void show_hair(CharacterState character_state, GameObject[] hair)
        {
            for (int i = 0; i < hair.Length; i++)
            { hair[i].SetActive(false); }
            hair[character_state.HairStyleIdx].SetActive(true);
        }

        /// <summary>
        /// Same hide-all-then-show-one rule for hats, using HatStyleIdx. CreateCharacter sets this
        /// to 0 for non-custom drivers to match its one-element generic hat array.
        /// </summary>
        void show_hat(CharacterState character_state, GameObject[] hat)
        {
            for (int i = 0; i < hat.Length; i++)
            { hat[i].SetActive(false); }
            hat[character_state.HatStyleIdx].SetActive(true);
        }

        /// <summary>
        /// Same hide-all-then-show-one rule for glasses. GlassesIdx also selects the glasses
        /// material in update_materials.
        /// </summary>
        void show_glasses(CharacterState character_state, GameObject[] glasses)
        {
            for( int i = 0 ; i < glasses.Length ; i++)
                { glasses[i].SetActive( false ); }
            glasses[ character_state.GlassesIdx ].SetActive( true );
        }  

        /// <summary>
        /// Head shape j takes BlendshapeVals[j]. Hats and glasses read the same leading values, so
        /// they deform with the head. Eyelid shadows read from an offset of 6: shadow shape 0 takes
        /// BlendshapeVals[6], shape 1 takes BlendshapeVals[7]. Hair uses HairBlendshapeVals and
        /// skips hair objects with no SkinnedMeshRenderer, while hats, shadows and glasses must
        /// each have one. Each values array must be at least as long as the largest
        /// blendShapeCount, plus 6 for the shadows.
        /// </summary>
        void apply_blendshapes( UpdateCharacterParams ucp )
        {
            //Head
            SkinnedMeshRenderer header_smr = ucp.head.GetComponent<SkinnedMeshRenderer>();
            for (int i = 0; i < header_smr.sharedMesh.blendShapeCount; i++)
            { header_smr.SetBlendShapeWeight(i, ucp.characterState.BlendshapeVals[i]); }

            //Hairs
            for (int i = 0; i < ucp.hair.Length; i++)
            {
                SkinnedMeshRenderer hair_smr = ucp.hair[i].GetComponent<SkinnedMeshRenderer>();
                if (hair_smr != null)
                {
                    for (int j = 0; j < hair_smr.sharedMesh.blendShapeCount; j++)
                    { hair_smr.SetBlendShapeWeight(j, ucp.characterState.HairBlendshapeVals[j]); }
                }
            }

            //Hats
            for (int i = 0; i < ucp.hat.Length; i++)
            {
                SkinnedMeshRenderer hat_smr = ucp.hat[i].GetComponent<SkinnedMeshRenderer>();
                for( int j = 0 ; j < hat_smr.sharedMesh.blendShapeCount ; j++ )
                { hat_smr.SetBlendShapeWeight(j, ucp.characterState.BlendshapeVals[j]); }
            }

            //Eyelid Shadow
            for (int i = 0; i < ucp.eyelid_shadows.Length; i++)
            {
                SkinnedMeshRenderer eyelid_frm = ucp.eyelid_shadows[i].GetComponent<SkinnedMeshRenderer>();
                for( int j = 0 ; j < eyelid_frm.sharedMesh.blendShapeCount ; j++ )
                { eyelid_frm.SetBlendShapeWeight( j, ucp.characterState.BlendshapeVals[j + 6] ); }
            }

            //Glasses
            for (int i = 0; i < ucp.glasses.Length; i++)
            {
                SkinnedMeshRenderer glasses_smr = ucp.glasses[i].GetComponent<SkinnedMeshRenderer>();
                for (int j = 0; j < glasses_smr.sharedMesh.blendShapeCount; j++)
                { glasses_smr.SetBlendShapeWeight(j, ucp.characterState.BlendshapeVals[j]); }
            }

            //Body
            apply_body_blendshapes(ucp);
        }

        /// <summary>
        /// Skips a null body. Otherwise it writes exactly six weights, from
        /// BodyBlendshapeVals[0..5] into shapes 0 to 5, so the body mesh and that array must each
        /// hold at least six. CreateCharacter's star path calls this directly with only body and
        /// state set.
        /// </summary>
        void apply_body_blendshapes(UpdateCharacterParams ucp)
        {
            if (ucp.body != null)
            {
                SkinnedMeshRenderer body_smr = ucp.body.GetComponent<SkinnedMeshRenderer>();
                for (int j = 0; j < 6; j++)
                {
                    body_smr.SetBlendShapeWeight(j, ucp.characterState.BodyBlendshapeVals[j]);
                }
            }
        }

        /// <summary>
        /// For each mover layer, the Y slider picks the state from the seven-entry hash array. The
        /// other slider sets normalized time as 1 - slider / EyeNoseMouthMoverMax: with a max of 6,
        /// slider 0 gives time 1.0, slider 3 gives 0.5 and slider 6 gives 0.0. A layer that
        /// GetLayerIndex cannot find returns -1 and is skipped, and a null animator skips all three
        /// layers.
        /// </summary>
        void move_face_parts(UpdateCharacterParams ucp)
        {
            if (ucp.animator != null)
            {
                int eye_mover_index = ucp.animator.GetLayerIndex("Eye Mover");
                if (eye_mover_index >= 0)
                {
                    ucp.animator.Play(eye_layers[ucp.characterState.EyePosSliderY], eye_mover_index, 1.0f - ((float)ucp.characterState.EyePosSliderX / (float)CharacterStateConsts.EyeNoseMouthMoverMax));
                }

                int nose_mover_index = ucp.animator.GetLayerIndex("Nose Mover");
                if (nose_mover_index >= 0)
                {
                    ucp.animator.Play(nose_layers[ucp.characterState.NosePosSliderY], nose_mover_index, 1.0f - ((float)ucp.characterState.NosePosSliderZ / (float)CharacterStateConsts.EyeNoseMouthMoverMax));
                }

                int mouth_mover_index = ucp.animator.GetLayerIndex("Mouth Mover");
                if (mouth_mover_index >= 0)
                {
                    ucp.animator.Play(mouth_layers[ucp.characterState.MouthPosSliderY], mouth_mover_index, 1.0f - ((float)ucp.characterState.MouthPosSliderX / (float)CharacterStateConsts.EyeNoseMouthMoverMax));
                }
            }
        }

        /// <summary>
        /// An explicit interface method, reachable only through an ICharacterInstanceManager
        /// reference, such as the one given to CharacterEditInstance. It runs the full
        /// update_character sequence.
        /// </summary>
        void ICharacterInstanceManager.UpdateCharacter(UpdateCharacterParams ucp)
        {
            update_character(ucp);
        }
    }

    //This data type exists to present the *values* of our options to the user in an order that makes sense to the user, while actually using a different index. The UI lists
    //its sliders from low to high, while the indices used as shader params to determine how a material should look do not follow that order.
    //
    //idx = the idx to the array that the shader params were loaded into.
    //label = our name for that shader params.
    public struct CC_LabelMapPair
    {
        public int idx;
        public string label;
        public CC_LabelMapPair(int index, string our_label)
        {
            idx = index;
            label = our_label;
        }
    }

    //---------------------------
    // Consts (not quite statics...)
    //---------------------------
    //The UI lists options in a certain order, but the values are mapped to a separate structure of their own. (EG, given for eyes they all 5 correspond to indices 0-4 or whatever.)
    //Keeping the "idx" mapped to the param value for the shader keeps some ordering on the underlying code, while still giving the ability to get the params of shaders out of here in a predictable order.
    //
    // Structs are used because the string requires a copy method anyway.
    //
    //label = our reference to the value, the name we want
    //params_list_idx = the value (which may or may not actually be a shader params against the list provided at the create character screen)
    //
    public static class CharacterStateConsts
    {

        /// <summary>
        /// Maps a UI position to the stored asset index, with no bounds check. For example,
        /// HEAD_SHAPES position 3 gives idx 6. A position outside the array throws.
        /// </summary>
        public static int convert_selection_to_array_idx(int idx, CC_LabelMapPair[] array)
        {
            return array[idx].idx;
        }

        /// <summary>
        /// The plain-array form: the value stored at the UI position is the asset index. For
        /// example, BodySizeMap position 2 gives 1.
        /// </summary>
        public static int convert_selection_to_array_idx(int idx, int[] array)
        {
            return array[idx];
        }

        /// <summary>
        /// A linear search that maps an asset index back to its UI position. It returns the first
        /// match, or -1 when no entry has that index. For example, HAIR_STYLES index 7 gives
        /// position 3. Callers must handle -1 before using it as an array index.
        /// </summary>
        public static int convert_array_idx_to_selection(int idx, CC_LabelMapPair[] array)
        {
            for (int i = 0; i < array.Length ; ++i )
            {
                if (array[i].idx == idx)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// The same reverse search over a plain int table. For example, MouthSizeMap value 1 is
        /// found at position 5. It returns -1 when the value is absent.
        /// </summary>
        public static int convert_array_idx_to_selection(int idx, int[] array)
        {
            for (int i = 0; i < array.Length; ++i)
            {
                if (array[i] == idx)
                {
                    return i;
                }
            }

            return -1;
        }


        // UI Categories
        //Head
        public static readonly CC_LabelMapPair[] HEAD_SHAPES = new CC_LabelMapPair[6]
        {
            new CC_LabelMapPair(3, "Round" ),
            new CC_LabelMapPair(2, "Oval" ),
            new CC_LabelMapPair(1, "Heart" ),
            new CC_LabelMapPair(6, "Diamond" ),
            new CC_LabelMapPair(4, "Square" ),
            new CC_LabelMapPair(5, "Inverted Triangle" ),
        };

        //Body
        public static int[] BodySizeMap = new int[6]
        {
            3, 2, 1, 4, 5, 6,            
        };


        //Face Parts (Mouth, Eyes, Nose)
        public static int[] MouthSizeMap = new int[6]
        {
            6, 3, 4, 2, 5, 1
        };

        /// <summary>
        /// Each of 1 to 6 appears exactly once, so every asset index maps to a single UI position
        /// and a round trip through both converters returns the starting value.
        /// </summary>
        public static int[] EyeShapeMap = new int[6]
        {
            3, 4, 2, 6, 5, 1,
        };

        /// <summary>
        /// Also holds each of 1 to 6 exactly once, so the reverse search has one answer for every
        /// valid value.
        /// </summary>
        public static int[] NoseShapeMap = new int[6]
        {
            6, 2, 1, 5, 3, 4,
        };

        //Hair
        public static readonly CC_LabelMapPair[] HAIR_STYLES = new CC_LabelMapPair[]
        {
            new CC_LabelMapPair( 6, "Buzz Cut" ),
            new CC_LabelMapPair( 5, "Crew Cut" ),
            new CC_LabelMapPair( 4, "Mullet" ),
            new CC_LabelMapPair( 7, "Curly" ),
            new CC_LabelMapPair( 2, "Pixie" ),
            new CC_LabelMapPair( 0, "Messy Bangs" ),
            new CC_LabelMapPair( 3, "Bob Cut" ),
            new CC_LabelMapPair( 1, "Ponytail" ),
        };

        //Facial Hair
        public static readonly CC_LabelMapPair[] FACIAL_HAIRS = new CC_LabelMapPair[]
        {
            new CC_LabelMapPair( 0, "None" ),
            new CC_LabelMapPair( 9, "Sideburns" ),
            new CC_LabelMapPair( 10, "Stubble" ),
            new CC_LabelMapPair( 3, "Balbo" ),
            new CC_LabelMapPair( 2, "Goatee" ),
            new CC_LabelMapPair( 4,"Soulstache" ),
            new CC_LabelMapPair( 5, "Mustache" ),
            new CC_LabelMapPair( 1, "Full Goatee" ),
            new CC_LabelMapPair( 8, "Beard" ),
            new CC_LabelMapPair( 6, "Friendly Mutton Chops" ),
            new CC_LabelMapPair( 7, "Mutton Chops" ),
        };

        //Eyebrows
        public static readonly CC_LabelMapPair[] EYE_BROWS = new CC_LabelMapPair[]
        {
            new CC_LabelMapPair( 1, "High Arched" ),
            new CC_LabelMapPair( 2, "Straight" ),
            new CC_LabelMapPair( 3, "Bushy" ),
            new CC_LabelMapPair( 4, "Soft Rounded" ),
            new CC_LabelMapPair( 0, "Soft Angled" ),
            new CC_LabelMapPair( 5, "Flat" ),
            new CC_LabelMapPair( 6, "Thin Angled" ),
            new CC_LabelMapPair( 7, "High Thin" ),
        };

        //Driver

        //Hat
        public static readonly CC_LabelMapPair[] HAT_MODELS = new CC_LabelMapPair[]
        {
            new CC_LabelMapPair( 0, "Standard" ),
            new CC_LabelMapPair( 1, "Flat Bill" ),
            new CC_LabelMapPair( 2, "Relaxed" ),
        };

        /// <summary>
        /// The UI order matches the index order, except that positions 3 and 4 hold indices 4 and
        /// 3.
        /// </summary>
        public static readonly CC_LabelMapPair[] HAT_PINSTRIPES = new CC_LabelMapPair[]
        {
            new CC_LabelMapPair( 0, "Regular" ),
            new CC_LabelMapPair( 1, "Solid Color" ),
            new CC_LabelMapPair( 2, "Inverted" ),
            new CC_LabelMapPair( 4, "Three Color" ),
            new CC_LabelMapPair( 3, "Front Pattern" ),
            new CC_LabelMapPair( 5, "Camouflage" ),
            new CC_LabelMapPair( 6, "Flames" ),
            new CC_LabelMapPair( 7, "Fancy" ),
        };

        //Glasses
        public static readonly CC_LabelMapPair[] GLASSES_FRAMES = new CC_LabelMapPair[]
        {
            new CC_LabelMapPair( 0, "None" ),
            new CC_LabelMapPair( 1, "Classic" ),
            new CC_LabelMapPair( 2, "Square" ),
            new CC_LabelMapPair( 3, "Aviator" ),
        };

        /// <summary>
        /// The index equals the position for every entry, so both converters return their input for
        /// 0 to 5 here.
        /// </summary>
        public static readonly CC_LabelMapPair[] GLASSES_LENSES = new CC_LabelMapPair[]
        {
            new CC_LabelMapPair( 0, "Regular" ),
            new CC_LabelMapPair( 1, "Shaded" ),
            new CC_LabelMapPair( 2, "Gradient" ),
            new CC_LabelMapPair( 3, "Reflective" ),
            new CC_LabelMapPair( 4, "Reflective Blue" ),
            new CC_LabelMapPair( 5, "Reflective Pink" ),
        };

        /// <summary>
        /// Indices 0 to 5 each appear once, with indices 4 and 5 listed first.
        /// </summary>
        public static readonly CC_LabelMapPair[] SKIN_COMPLEXIONS = new CC_LabelMapPair[]
        {
            new CC_LabelMapPair( 4, "Smooth" ),
            new CC_LabelMapPair( 5, "Clear" ),
            new CC_LabelMapPair( 0, "Rough" ),
            new CC_LabelMapPair( 1, "Makeup" ),
            new CC_LabelMapPair( 2, "Aged" ),
            new CC_LabelMapPair( 3, "Rosy" ),
        };

        /// <summary>
        /// The divisor for the mover time in move_face_parts. Slider values 0 to 6 give times 1.0
        /// down to 0.0. The field is static but not readonly, so any code can change it, and 0
        /// would give an infinite or NaN time.
        /// </summary>
        public static int EyeNoseMouthMoverMax = 6;
    }

}
