/*
 * Holds the player's career character (appearance, outfit, hat, accessories, blendshapes and face
 * sliders) as one singleton and saves it, together with a picture of the character, through
 * MemCardSystem. Creating the object loads the first preset file or a built-in default, then
 * registers two savables: the character data and a nested snapshot object.
 * CharacterManager.CharacterState values enter through SetCharacterState and leave as fresh copies
 * from GetCharacterState. The memcard hooks store and restore only the year-agnostic data; the
 * year-dependent hooks do nothing. The snapshot savable stores the sprite's raw texture bytes as a
 * Base64 string and rebuilds the sprite from them on load.
 */
using UnityEngine;
using System;
using System.IO;
using DORNEMEX;
using DORNEMEX.Types;
using DORNEMEX.UI.PaintKitTextureBuilder;
using DORNEMEX.Utility.MemCard;

namespace DORNEMEX.GameState
{
    /// <summary>
    /// Static accessors reach the object through Instance, except the snapshot accessors, which
    /// read s_instance.
    /// </summary>
    public class CareerCharacterState : Singleton<CareerCharacterState>, IMemCardSavable
    {
        /// <summary>
        /// Passed as the version for both registrations in the constructor, so the character block
        /// and the snapshot block share one version number.
        /// </summary>
        private const int MEMCARD_VERSION = 18;

        /// <summary>
        /// Starts true, but reset_save_data overwrites it through SetCharacterState(..., true)
        /// before anything else can read it.
        /// </summary>
        private bool m_is_default_character = true;

        // appearance
        private int m_skin_mat_idx;
        private DORNEMEXColorPickerColor m_skin_tone;
        private int m_eye_mat_idx;
        private DORNEMEXColorPickerColor m_eye_color;
        private int m_eyelash_mat_idx;
        private int m_eyebrow_style_idx;
        private DORNEMEXColorPickerColor m_eyebrow_color;
        private int m_facial_hair_style_idx;
        private DORNEMEXColorPickerColor m_facial_hair_color;
        private int m_hair_style_idx;
        private DORNEMEXColorPickerColor m_hair_color;
        private int m_body_mat_idx;
        private int m_teeth_mat_idx;

        // outfit
        private int m_outfit_mat_idx;
        private DORNEMEXColorPickerColor m_outfit_color1;
        private DORNEMEXColorPickerColor m_outfit_color2;
        private DORNEMEXColorPickerColor m_outfit_color3;
        /// <summary>
        /// The one public field; the code always holds five slots here, and any slot may be null.
        /// </summary>
        public PaintKitCarTextureBuilder.SpriteFinderData[] m_outfit_decals;

        // hats and hair
        private int m_hat_style_idx;
        private int m_hat_mat_idx;
        private DORNEMEXColorPickerColor m_hat_color1;
        private DORNEMEXColorPickerColor m_hat_color2;
        private DORNEMEXColorPickerColor m_hat_color3;

        // accessories
        private int m_glasses_idx;
        private int m_lenses_idx;

        // blendshapes
        private float[] m_blendshape_vals;
        private float[] m_hair_blendshape_vals;
        private float[] m_body_blendshape_vals;

        // sliders
        private int m_eye_pos_slider_X;
        private int m_eye_pos_slider_Y;
        private int m_nose_pos_slider_Y;
        private int m_nose_pos_slider_Z;
        private int m_mouth_pos_slider_X;
        private int m_mouth_pos_slider_Y;

        /// <summary>
        /// Set to true by every SetCharacterState call, and otherwise changed only by loading a
        /// saved block.
        /// </summary>
        private bool m_is_valid;

        /// <summary>
        /// reset_save_data runs first, so the fields hold a character before either savable is
        /// registered with MemCardSystem.
        /// </summary>
        public CareerCharacterState()
        {
            reset_save_data();

            DORNEMEX.Utility.MemCard.MemCardSystem.RegisterSavable("CareerCharacterState", MEMCARD_VERSION, 0, this);
            // The snapshot lives in a separate savable under its own name, so the picture data is
            // saved and reset separately from the character block.
            m_snapshot = new CareerCharacterSnapshot();
            DORNEMEX.Utility.MemCard.MemCardSystem.RegisterSavable("CareerCharacterSnapshot", MEMCARD_VERSION, 0, m_snapshot);
        }

        /// <summary>
        /// Fills the state from the file CharacterPresets/CharacterPreset000.txt under the Common
        /// streaming-assets path, and falls back to CharacterState.GetDefaultCharacter() when the
        /// folder or the file is missing. Either way the result is marked as the default character
        /// and as valid.
        /// </summary>
        private void reset_save_data()
        {
            bool is_first_character_state_loaded = false;
            string preset_character_file_path = Path.Combine(PlatformStreamingAssetsHelper.GetPath(PlatformStreamingAssetsHelper.Location.Common), "CharacterPresets");
            if (Directory.Exists(preset_character_file_path))
            {
                string filename = Path.Combine(preset_character_file_path, "CharacterPreset000.txt");

                if (File.Exists(filename))
                {
                    CharacterManager.CharacterState character_state = CharacterManager.CharacterState.LoadCharacterStateFromFile(filename);
                    // Goes through the static setter, which reaches the object via Instance rather
                    // than this.
                    SetCharacterState(character_state, true);

                    is_first_character_state_loaded = true;
                }
            }
            
            // Also covers the case where the preset folder exists but has no
            // CharacterPreset000.txt.
            if (!is_first_character_state_loaded)
            {
                SetCharacterState(CharacterManager.CharacterState.GetDefaultCharacter(), true);
            }
        }
        
        /// <summary>
        /// Copies each field of the given state. Every colour is rebuilt from its colour, shading
        /// and rainbow values with a palette fixed by its slot: Skin for skin tone, Eye for eyes,
        /// Hair for eyebrows, facial hair and hair, and Outfit for the outfit and hat colours.
        /// </summary>
        private void set_character_state( CharacterManager.CharacterState character_state )
        {
            m_skin_mat_idx = character_state.SkinMatIdx;
            // The source colour's own palette is not read; the slot decides the PaletteType.
            m_skin_tone = new DORNEMEXColorPickerColor(character_state.SkinTone.color_idx, character_state.SkinTone.shading_idx, PaletteType.Skin, character_state.SkinTone.rainbow_color);
            m_eye_mat_idx = character_state.EyeMatIdx;
            m_eye_color = new DORNEMEXColorPickerColor(character_state.EyeColor.color_idx, character_state.EyeColor.shading_idx, PaletteType.Eye, character_state.EyeColor.rainbow_color);
            m_eyelash_mat_idx = character_state.EyelashMatIdx;
            m_eyebrow_style_idx = character_state.EyebrowStyleIdx;
            m_eyebrow_color = new DORNEMEXColorPickerColor(character_state.EyebrowColor.color_idx, character_state.EyebrowColor.shading_idx, PaletteType.Hair, character_state.EyebrowColor.rainbow_color);
            m_facial_hair_style_idx = character_state.FacialHairStyleIdx;
            m_facial_hair_color = new DORNEMEXColorPickerColor(character_state.FacialHairColor.color_idx, character_state.FacialHairColor.shading_idx, PaletteType.Hair, character_state.FacialHairColor.rainbow_color);
            m_hair_style_idx = character_state.HairStyleIdx;
            m_hair_color = new DORNEMEXColorPickerColor(character_state.HairColor.color_idx, character_state.HairColor.shading_idx, PaletteType.Hair, character_state.HairColor.rainbow_color);

            m_outfit_mat_idx = character_state.OutfitMatIdx;

            m_outfit_color1 = new DORNEMEXColorPickerColor(character_state.OutfitColor1.color_idx, character_state.OutfitColor1.shading_idx, PaletteType.Outfit, character_state.OutfitColor1.rainbow_color);
            m_outfit_color2 = new DORNEMEXColorPickerColor(character_state.OutfitColor2.color_idx, character_state.OutfitColor2.shading_idx, PaletteType.Outfit, character_state.OutfitColor2.rainbow_color);
            m_outfit_color3 = new DORNEMEXColorPickerColor(character_state.OutfitColor3.color_idx, character_state.OutfitColor3.shading_idx, PaletteType.Outfit, character_state.OutfitColor3.rainbow_color);

            // Reads decals[0] to decals[4], so the source must hold at least five entries; null
            // entries stay null through copy_sfd.
            m_outfit_decals = new PaintKitCarTextureBuilder.SpriteFinderData[5];
            for (int i = 0; i < 5; ++i)
            {
                m_outfit_decals[i] = copy_sfd(character_state.decals[i]);
            }

            m_hat_style_idx = character_state.HatStyleIdx;
            m_hat_mat_idx = character_state.HatMatIdx;
            m_hat_color1 = new DORNEMEXColorPickerColor(character_state.HatColor1.color_idx, character_state.HatColor1.shading_idx, PaletteType.Outfit, character_state.HatColor1.rainbow_color);
            m_hat_color2 = new DORNEMEXColorPickerColor(character_state.HatColor2.color_idx, character_state.HatColor2.shading_idx, PaletteType.Outfit, character_state.HatColor2.rainbow_color);
            m_hat_color3 = new DORNEMEXColorPickerColor(character_state.HatColor3.color_idx, character_state.HatColor3.shading_idx, PaletteType.Outfit, character_state.HatColor3.rainbow_color);

            m_glasses_idx = character_state.GlassesIdx;
            m_lenses_idx = character_state.LensesIdx;

            m_body_mat_idx = character_state.BodyMatIdx;
            m_teeth_mat_idx = character_state.TeethMatIdx;

            // Unlike the colours and decals, these arrays are assigned as they are, without a
            // copy.
            m_blendshape_vals = character_state.BlendshapeVals;
            m_hair_blendshape_vals = character_state.HairBlendshapeVals;
            m_body_blendshape_vals = character_state.BodyBlendshapeVals;

            m_eye_pos_slider_X = character_state.EyePosSliderX;
            m_eye_pos_slider_Y = character_state.EyePosSliderY;

            m_nose_pos_slider_Y = character_state.NosePosSliderY;
            m_nose_pos_slider_Z = character_state.NosePosSliderZ;

            m_mouth_pos_slider_X = character_state.MouthPosSliderX;
            m_mouth_pos_slider_Y = character_state.MouthPosSliderY;
        }

        /// <summary>
        /// is_default records whether the state came from a preset or default (true) or from the
        /// player; either way the state becomes valid.
        /// </summary>
        public static void SetCharacterState( CharacterManager.CharacterState character_state, bool is_default )
        {
            Instance.set_character_state(character_state);
            Instance.m_is_valid = true;
            Instance.m_is_default_character = is_default;
        }

        /// <summary>
        /// Builds a new CharacterState from the stored fields, so the caller can edit the result
        /// without changing this singleton. The blendshape and body blendshape arrays must be
        /// non-null, because their lengths are read first.
        /// </summary>
        public static CharacterManager.CharacterState GetCharacterState()
        {
            // The constructor receives the face and body blendshape counts; the three arrays are
            // then replaced with clones further down.
            CharacterManager.CharacterState character_state = new CharacterManager.CharacterState(Instance.m_blendshape_vals.Length, Instance.m_body_blendshape_vals.Length);

            character_state.SkinMatIdx = Instance.m_skin_mat_idx;
            character_state.SkinTone = new DORNEMEXColorPickerColor( Instance.m_skin_tone.color_idx, Instance.m_skin_tone.shading_idx, PaletteType.Skin, Instance.m_skin_tone.rainbow_color);
            character_state.EyeMatIdx = Instance.m_eye_mat_idx;
            character_state.EyeColor = new DORNEMEXColorPickerColor(Instance.m_eye_color.color_idx, Instance.m_eye_color.shading_idx, PaletteType.Eye, Instance.m_eye_color.rainbow_color);
            character_state.EyelashMatIdx = Instance.m_eyelash_mat_idx;
            character_state.EyebrowStyleIdx = Instance.m_eyebrow_style_idx;
            character_state.EyebrowColor = new DORNEMEXColorPickerColor( Instance.m_eyebrow_color.color_idx, Instance.m_eyebrow_color.shading_idx, PaletteType.Hair, Instance.m_eyebrow_color.rainbow_color);
            character_state.FacialHairStyleIdx = Instance.m_facial_hair_style_idx;
            character_state.FacialHairColor = new DORNEMEXColorPickerColor(Instance.m_facial_hair_color.color_idx, Instance.m_facial_hair_color.shading_idx, PaletteType.Hair, Instance.m_facial_hair_color.rainbow_color);
            character_state.HairStyleIdx = Instance.m_hair_style_idx;
            character_state.HairColor = new DORNEMEXColorPickerColor(Instance.m_hair_color.color_idx, Instance.m_hair_color.shading_idx, PaletteType.Hair, Instance.m_hair_color.rainbow_color);

            character_state.OutfitMatIdx = Instance.m_outfit_mat_idx;

            character_state.OutfitColor1 = new DORNEMEXColorPickerColor(Instance.m_outfit_color1.color_idx, Instance.m_outfit_color1.shading_idx, PaletteType.Outfit, Instance.m_outfit_color1.rainbow_color);
            character_state.OutfitColor2 = new DORNEMEXColorPickerColor(Instance.m_outfit_color2.color_idx, Instance.m_outfit_color2.shading_idx, PaletteType.Outfit, Instance.m_outfit_color2.rainbow_color);
            character_state.OutfitColor3 = new DORNEMEXColorPickerColor(Instance.m_outfit_color3.color_idx, Instance.m_outfit_color3.shading_idx, PaletteType.Outfit, Instance.m_outfit_color3.rainbow_color);

            // Always five slots, matching the count used by every other decal copy in this class.
            character_state.decals = new PaintKitCarTextureBuilder.SpriteFinderData[5];

            for (int i = 0; i < 5; ++i)
            {
                character_state.decals[i] = copy_sfd(Instance.m_outfit_decals[i]);
            }

            character_state.HatStyleIdx = Instance.m_hat_style_idx;
            character_state.HatMatIdx = Instance.m_hat_mat_idx;
            character_state.HatColor1 = new DORNEMEXColorPickerColor(Instance.m_hat_color1.color_idx, Instance.m_hat_color1.shading_idx, PaletteType.Outfit, Instance.m_hat_color1.rainbow_color);
            character_state.HatColor2 = new DORNEMEXColorPickerColor(Instance.m_hat_color2.color_idx, Instance.m_hat_color2.shading_idx, PaletteType.Outfit, Instance.m_hat_color2.rainbow_color);
            character_state.HatColor3 = new DORNEMEXColorPickerColor(Instance.m_hat_color3.color_idx, Instance.m_hat_color3.shading_idx, PaletteType.Outfit, Instance.m_hat_color3.rainbow_color);

            character_state.GlassesIdx = Instance.m_glasses_idx;
            character_state.LensesIdx = Instance.m_lenses_idx;

            character_state.BodyMatIdx = Instance.m_body_mat_idx;
            character_state.TeethMatIdx = Instance.m_teeth_mat_idx;

            // Clone gives the caller its own arrays; for example, changing BlendshapeVals[0] on
            // the result leaves m_blendshape_vals[0] unchanged.
            character_state.BlendshapeVals = (float[])Instance.m_blendshape_vals.Clone();
            character_state.HairBlendshapeVals = (float[])Instance.m_hair_blendshape_vals.Clone();      
            character_state.BodyBlendshapeVals = (float[])Instance.m_body_blendshape_vals.Clone();

            character_state.EyePosSliderX   = Instance.m_eye_pos_slider_X;
            character_state.EyePosSliderY   = Instance.m_eye_pos_slider_Y;
            character_state.NosePosSliderY  = Instance.m_nose_pos_slider_Y;
            character_state.NosePosSliderZ  = Instance.m_nose_pos_slider_Z;
            character_state.MouthPosSliderX = Instance.m_mouth_pos_slider_X;
            character_state.MouthPosSliderY = Instance.m_mouth_pos_slider_Y;

            return character_state;
        }

        /// <summary>
        /// Uses s_instance directly, so the singleton must already exist before a snapshot is set
        /// or read.
        /// </summary>
        public static void SetCharacterSnapshot(Texture2D snapshot)
        {
            s_instance.m_snapshot.SetSnapshot(snapshot);
        }

        /// <summary>
        /// Returns null until a snapshot has been set or loaded, and again after the snapshot
        /// savable is reset.
        /// </summary>
        public static Sprite GetCharacterSnapshot()
        {
            return s_instance.m_snapshot.GetSnapshot();
        }

        /// <summary>
        /// True once any character state has been set, including the preset or default applied at
        /// construction; a loaded block can set it back to false.
        /// </summary>
        public static bool IsValid()
        {
            return Instance.m_is_valid;
        }

        /// <summary>
        /// True for a preset or default character and false after SetCharacterState(..., false);
        /// restored from the save on load.
        /// </summary>
        public static bool IsDefaultCharacter()
        {
            return Instance.m_is_default_character;
        }

        /// <summary>
        /// Flat, serializable copy of every character field plus the two flags; the memcard hooks
        /// fill it when saving and read it back on load.
        /// </summary>
        [Serializable]
        private class CharacterStateMemcardBlock
        {
            public int skinMatIdx;
            public DORNEMEXColorPickerColor skinTone;
            public int eyeMatIdx;
            public DORNEMEXColorPickerColor eyeColor;
            public int eyelashMatIdx;
            public int eyebrowStyleIdx;
            public DORNEMEXColorPickerColor eyebrowColor;
            public int facialHairStyleIdx;
            public DORNEMEXColorPickerColor facialHairColor;
            public int hairStyleIdx;
            public DORNEMEXColorPickerColor hairColor;

            public int outfitMatIdx;
            public DORNEMEXColorPickerColor outfitColor1;
            public DORNEMEXColorPickerColor outfitColor2;
            public DORNEMEXColorPickerColor outfitColor3;

            public PaintKitCarTextureBuilder.SpriteFinderData[] decals;

            public int hatStyleIdx;
            public int hatMatIdx;
            public DORNEMEXColorPickerColor hatColor1;
            public DORNEMEXColorPickerColor hatColor2;
            public DORNEMEXColorPickerColor hatColor3;

            public int glassesIdx;
            public int lensesIdx;

            public int bodyMatIdx;
            public int teethMatIdx;

            public float[] blendshapeVals;
            public float[] hairBlendshapeVals;
            public float[] bodyBlendshapeVals;

            public int eyePosSliderX;
            public int eyePosSliderY;

            public int nosePosSliderY;
            public int nosePosSliderZ;

            public int mouthPosSliderX;
            public int mouthPosSliderY;

            public bool isValid;

            public bool isDefaultCharacter;
        }

        /// <summary>
        /// The character has no year-dependent data, so there is nothing to reset.
        /// </summary>
        void IMemCardSavable.ResetSaveDataGameYearDependent()
        {
            // noop
        }

        /// <summary>
        /// Reloads the preset or default character, which also sets the valid and default flags
        /// back to true.
        /// </summary>
        void IMemCardSavable.ResetSaveDataGameYearAgnostic()
        {
            reset_save_data();
        }

        /// <summary>
        /// Accepts any year-dependent data without reading it, because none is saved.
        /// </summary>
        bool IMemCardSavable.NotifyLoadGameYearDependent(object data)
        {
            return true;
        }

        /// <summary>
        /// Returns false, leaving the current state untouched, when the data is null or is not a
        /// CharacterStateMemcardBlock; otherwise copies every field in and returns true.
        /// </summary>
        bool IMemCardSavable.NotifyLoadGameYearAgnostic(object data)
        {
            if (data == null)
            {
                return false;
            }

            // A cast with as yields null for a wrong type instead of throwing, so the check below
            // handles both bad cases.
            CharacterStateMemcardBlock blocks = (data as CharacterStateMemcardBlock);
            if (blocks == null)
            {
                return false;
            }

            m_skin_mat_idx = blocks.skinMatIdx;
            // Colours from the block are assigned directly, not rebuilt with a slot palette as
            // set_character_state does.
            m_skin_tone = blocks.skinTone;
            m_eye_mat_idx = blocks.eyeMatIdx;
            m_eye_color = blocks.eyeColor;
            m_eyelash_mat_idx = blocks.eyelashMatIdx;
            m_eyebrow_style_idx = blocks.eyebrowStyleIdx;
            m_eyebrow_color = blocks.eyebrowColor;
            m_facial_hair_style_idx = blocks.facialHairStyleIdx;
            m_facial_hair_color = blocks.facialHairColor;
            m_hair_style_idx = blocks.hairStyleIdx;
            m_hair_color = blocks.hairColor;

            m_outfit_mat_idx = blocks.outfitMatIdx;
            m_outfit_color1 = blocks.outfitColor1;
            m_outfit_color2 = blocks.outfitColor2;
            m_outfit_color3 = blocks.outfitColor3;

            // Reads five decal entries from the block, so the saved decals array must have at
            // least five elements.
            m_outfit_decals = new DORNEMEX.UI.PaintKitTextureBuilder.PaintKitCarTextureBuilder.SpriteFinderData[5];
            for (int i = 0; i < 5; ++i)
            {
                m_outfit_decals[i] = copy_sfd(blocks.decals[i]);
            }

            m_hat_style_idx = blocks.hatStyleIdx;
            m_hat_mat_idx = blocks.hatMatIdx;
            m_hat_color1 = blocks.hatColor1;
            m_hat_color2 = blocks.hatColor2;
            m_hat_color3 = blocks.hatColor3;

            m_glasses_idx = blocks.glassesIdx;
            m_lenses_idx = blocks.lensesIdx;

            m_body_mat_idx = blocks.bodyMatIdx;
            m_teeth_mat_idx = blocks.teethMatIdx;

            // Blendshape arrays are taken from the block as they are, without cloning.
            m_blendshape_vals = blocks.blendshapeVals;
            m_hair_blendshape_vals = blocks.hairBlendshapeVals;
            m_body_blendshape_vals = blocks.bodyBlendshapeVals;

            m_eye_pos_slider_X = blocks.eyePosSliderX;
            m_eye_pos_slider_Y = blocks.eyePosSliderY;

            m_nose_pos_slider_Y = blocks.nosePosSliderY;
            m_nose_pos_slider_Z = blocks.nosePosSliderZ;

            m_mouth_pos_slider_X = blocks.mouthPosSliderX;
            m_mouth_pos_slider_Y = blocks.mouthPosSliderY;

            // Both flags come from the save, so a loaded character may be neither valid nor
            // default.
            m_is_valid = blocks.isValid;
            m_is_default_character = blocks.isDefaultCharacter;

            return true;
        }

        /// <summary>
        /// No year-dependent data is saved for the character.
        /// </summary>
        object IMemCardSavable.GetSaveDataGameYearDependent()
        {
            return null;
        }

        /// <summary>
        /// Packs the current fields into a new block. Decals are copied slot by slot, while the
        /// colours and blendshape arrays are passed by reference.
        /// </summary>
        object IMemCardSavable.GetSaveDataGameYearAgnostic()
        {
            CharacterStateMemcardBlock block = new CharacterStateMemcardBlock();

            block.skinMatIdx = m_skin_mat_idx;
            block.skinTone = m_skin_tone;
            block.eyeMatIdx = m_eye_mat_idx;
            block.eyeColor = m_eye_color;
            block.eyelashMatIdx = m_eyelash_mat_idx;
            block.eyebrowStyleIdx = m_eyebrow_style_idx;
            block.eyebrowColor = m_eyebrow_color;
            block.facialHairStyleIdx = m_facial_hair_style_idx;
            block.facialHairColor = m_facial_hair_color;
            block.hairStyleIdx = m_hair_style_idx;

            block.outfitMatIdx = m_outfit_mat_idx;
            block.outfitColor1 = m_outfit_color1;
            block.outfitColor2 = m_outfit_color2;
            block.outfitColor3 = m_outfit_color3;

            // Five new decal slots, each a copy of the matching field slot or null.
            block.decals = new DORNEMEX.UI.PaintKitTextureBuilder.PaintKitCarTextureBuilder.SpriteFinderData[5];
            for (int i = 0; i < 5; ++i)
            {
                block.decals[i] = copy_sfd(m_outfit_decals[i]);
            }

            block.hatStyleIdx = m_hat_style_idx;
            block.hatMatIdx = m_hat_mat_idx;
            block.hatColor1 = m_hat_color1;
            block.hatColor2 = m_hat_color2;
            block.hatColor3 = m_hat_color3;

            block.glassesIdx = m_glasses_idx;
            block.lensesIdx = m_lenses_idx;

            block.hairColor = m_hair_color;
            block.bodyMatIdx = m_body_mat_idx;
            block.teethMatIdx = m_teeth_mat_idx;

            // Assigned without cloning, unlike GetCharacterState.
            block.blendshapeVals = m_blendshape_vals;
            block.hairBlendshapeVals = m_hair_blendshape_vals;
            block.bodyBlendshapeVals = m_body_blendshape_vals;

            block.eyePosSliderX = m_eye_pos_slider_X;
            block.eyePosSliderY = m_eye_pos_slider_Y;

            block.nosePosSliderY = m_nose_pos_slider_Y;
            block.nosePosSliderZ = m_nose_pos_slider_Z;

            block.mouthPosSliderX = m_mouth_pos_slider_X;
            block.mouthPosSliderY = m_mouth_pos_slider_Y;

            // The flags travel with the data, so IsValid and IsDefaultCharacter survive a save and
            // load.
            block.isValid = m_is_valid;
            block.isDefaultCharacter = m_is_default_character;
            return block;
        }

        /// <summary>
        /// Returns null for null, otherwise builds a new SpriteFinderData from the given one, so
        /// the two slots do not share the same object.
        /// </summary>
        private static PaintKitCarTextureBuilder.SpriteFinderData copy_sfd(PaintKitCarTextureBuilder.SpriteFinderData sfd)
        {
            return (sfd == null) ? null : new PaintKitCarTextureBuilder.SpriteFinderData(sfd);
        }

        // snapshot
        private CareerCharacterSnapshot m_snapshot;

        /// <summary>
        /// Owns the single snapshot sprite and saves it as its own memcard block, holding the raw
        /// texture bytes as Base64 text.
        /// </summary>
        private class CareerCharacterSnapshot : IMemCardSavable
        {
            /// <summary>
            /// Marks "no snapshot" in the saved block: saving writes it when there is no sprite or
            /// texture, and loading skips texture creation when it finds it.
            /// </summary>
            private const string EMPTY_STR = "";

            [Serializable]
            private class CharacterSnapshotMemcardBlock
            {
                public string snapshot;
            }

            /// <summary>
            /// Null until a snapshot is set or loaded, and set back to null on reset.
            /// </summary>
            private Sprite m_snapshot_sprite;
            
            public CareerCharacterSnapshot()
            {
            }

            public Sprite GetSnapshot()
            {
                return m_snapshot_sprite;
            }

            /// <summary>
            /// Compresses the texture in place, then replaces the current sprite with one built on
            /// it; the texture must not be null.
            /// </summary>
            public void SetSnapshot(Texture2D t)
            {
                // The saved bytes come from this texture's raw data, so whatever format Compress
                // leaves it in is the format that gets stored.
                t.Compress(false);
                create_sprite(t);
            }

            /// <summary>
            /// Destroys the previous sprite object (not its texture) before building the new one,
            /// so only one snapshot sprite exists at a time.
            /// </summary>
            private void create_sprite(Texture2D t)
            {
                // The implicit bool test on a UnityEngine.Object is false for null and for objects
                // already destroyed.
                if (m_snapshot_sprite)
                {
                    GameObject.DestroyImmediate(m_snapshot_sprite);
                }
                // The rect covers the whole texture, the pivot is its centre, and 100 pixels make
                // one world unit; for example, a 256 by 256 texture gives a sprite 2.56 units
                // wide.
                m_snapshot_sprite = Sprite.Create(t, new Rect(0.0f, 0.0f, t.width, t.height), new Vector2(0.5f, 0.5f), 100);
                m_snapshot_sprite.name = "CharacterSnapshotSprite";
            }

            void IMemCardSavable.ResetSaveDataGameYearDependent()
            {
                // noop
            }
            
            /// <summary>
            /// Drops the snapshot; the next save then writes EMPTY_STR.
            /// </summary>
            void IMemCardSavable.ResetSaveDataGameYearAgnostic()
            {
                if (m_snapshot_sprite)
                {
                    GameObject.DestroyImmediate(m_snapshot_sprite);
                }
                // Set explicitly, because destroying leaves a destroyed object reference rather
                // than null.
                m_snapshot_sprite = null;
            }

            object IMemCardSavable.GetSaveDataGameYearDependent()
            {
                return null;
            }

            /// <summary>
            /// Writes EMPTY_STR unless both the sprite and its texture exist.
            /// </summary>
            object IMemCardSavable.GetSaveDataGameYearAgnostic()
            {
                CharacterSnapshotMemcardBlock block = new CharacterSnapshotMemcardBlock();

                // serialize the snapshot
                string serialized_snapshot = EMPTY_STR;
                if (m_snapshot_sprite != null)
                {
                    if (m_snapshot_sprite.texture != null)
                    {                    
                        // Raw bytes in the texture's own format, with no image header, so loading
                        // needs a texture of the same size and format.
                        byte[] imagebytes = m_snapshot_sprite.texture.GetRawTextureData();
                        // Base64 turns every 3 bytes into 4 characters, so 262144 bytes become
                        // 349528 characters.
                        serialized_snapshot = Convert.ToBase64String(imagebytes);
                    }
                }

                block.snapshot = serialized_snapshot;
                
                return block;
            }

            bool IMemCardSavable.NotifyLoadGameYearDependent(object data)
            {
                return true;
            }

            /// <summary>
            /// Returns false for null or a wrong block type. An empty snapshot string is still a
            /// successful load, but it leaves the current sprite as it is.
            /// </summary>
            bool IMemCardSavable.NotifyLoadGameYearAgnostic(object data)
            {
                if (data == null)
                {
                    return false;
                }

                CharacterSnapshotMemcardBlock blocks = data as CharacterSnapshotMemcardBlock;
                if (blocks == null)
                {
                    return false;
                }

                // EMPTY_STR means nothing was saved, so no texture is created.
                if (blocks.snapshot != EMPTY_STR)
                {
                    // The texture made for TextureUsage.LOAD must match the size and format of the
                    // saved texture, because LoadRawTextureData fills it byte for byte.
                    Texture2D snapshot = CharacterSnapshotCamera.CreateSnapshotTexture(CharacterSnapshotCamera.TextureUsage.LOAD);
                    byte[] imagebytes = Convert.FromBase64String(blocks.snapshot);
                    snapshot.LoadRawTextureData(imagebytes);
                    // Apply uploads the loaded bytes to the GPU so the sprite built next can be
                    // drawn.
                    snapshot.Apply();

                    create_sprite(snapshot);
                }

                return true;
            }
        }
    }
}
