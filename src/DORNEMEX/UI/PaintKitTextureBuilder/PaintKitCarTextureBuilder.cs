/*
 * Holds the data and render targets for the car paint kit and driver outfit editors.
 * EnablePaintKit picks the mode and creates either a car target or an outfit and hat pair. A Build
 * call then records the definition and its decals, and a keep step stores a texture from the
 * target under the mode, and for cars the league as well. Pinstripes are addressed by index in one
 * list, while decals are addressed in their sets. Live textures for the editing screens are
 * created and destroyed separately from the targets. DisablePaintKit releases only the targets, so
 * finished textures stay available.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using DORNEMEX.CarManager;
using DORNEMEX.GameState;
using DORNEMEX.Types;
using DORNEMEX.UI.Screens.Common_PaintKit;

namespace DORNEMEX.UI.PaintKitTextureBuilder
{
    /// <summary>
    /// Builds the paint kit textures: a car body from a PaintKitDefinition (base colour, a
    /// pinstripe scheme with up to three colour stripes, five decals and the car number) and a
    /// driver outfit and hat from an OutfitDefinition. It is enabled for a league, a set of car
    /// models and a mode; the built textures are kept per mode and league until replaced.
    /// Decals are found by SpriteFinderData: the asset bundle the sprite came from, the decal set
    /// it belongs to and its index in that set. The finished textures outlive scene loads.
    /// </summary>
    public class PaintKitCarTextureBuilder : MonoPersistentLazySingleton<PaintKitCarTextureBuilder>
    {
        /// <summary>
        /// CAREER is an alias with the same value as CareerSinglePlayer, so the two compare equal
        /// and share dictionary keys.
        /// </summary>
        public enum PaintkitMode
        {
            Singleplayer,
            CareerSinglePlayer,
            Multiplayer,
            OutfitBuilder,
            DecalsOnly,
            PAINT_KIT_ONLY,
            CAREER = CareerSinglePlayer
        }

        /// <summary>
        /// The order gives each group its slot in a kit's decals array. MAX is only the count, five
        /// here, and SetOneCarDecal ignores it.
        /// </summary>
        public enum DecalCarGraphicGroups
        {
            HOOD,
            DECKLID,
            REAR_TV,
            FRONT_WHEEL,
            REAR_WHEEL,
            MAX
        }

        /// <summary>
        /// The same pattern for the outfit: HAT is slot 4, and MAX (5) sizes
        /// OutfitDefinition.decals.
        /// </summary>
        public enum DecalOutfitGraphicGroups
        {
            CHEST,
            R_SHOULDER,
            L_SHOULDER,
            BACK,
            HAT,
            MAX
        }

        [Serializable]
        public class SpriteFinderData
        {
            /// <summary>
            /// All three indices start at -1, so an instance made with the parameterless
            /// constructor refers to no sprite.
            /// </summary>
            public int asset_bundle_idx = -1;
            public int set = -1;
            public int idx_in_set = -1;

            public SpriteFinderData()
            {
            }

            public SpriteFinderData(int asset_bundle_idx, int set, int idx_in_set)
            {
                this.asset_bundle_idx = asset_bundle_idx;
                this.set = set;
                this.idx_in_set = idx_in_set;
            }

            /// <summary>
            /// A field-by-field copy, so the new instance shares no state with copy. copy must not
            /// be null.
            /// </summary>
            public SpriteFinderData(SpriteFinderData copy)
            {
                asset_bundle_idx = copy.asset_bundle_idx;
                set = copy.set;
                idx_in_set = copy.idx_in_set;
            }

            /// <summary>
            /// No sprite: a negative bundle index.
            /// </summary>
            public void ClearData()
            {
                asset_bundle_idx = -1;
                set = -1;
                idx_in_set = -1;
            }

            /// <summary>
            /// Compares the three indices. A null other counts as unequal rather than raising an
            /// error.
            /// </summary>
            public bool IsEqual(SpriteFinderData other)
            {
                return other != null && asset_bundle_idx == other.asset_bundle_idx && set == other.set && idx_in_set == other.idx_in_set;
            }
        }

        [Serializable]
        public class PaintKitDefinition
        {
            /// <summary>
            /// The fields are public, so Newtonsoft.Json writes all of them in SerializeToJSON,
            /// model and league included.
            /// </summary>
            public CarModel model;
            public LeagueType league;
            public SpriteFinderData[] decals;
            public SpriteFinderData pinstripe;
            public DORNEMEXColorPickerColor base_color;
            public DORNEMEXColorPickerColor pinstripe1_start;
            public DORNEMEXColorPickerColor pinstripe1_end;
            public DORNEMEXColorPickerColor pinstripe2_start;
            public DORNEMEXColorPickerColor pinstripe2_end;
            public DORNEMEXColorPickerColor pinstripe3_start;
            public DORNEMEXColorPickerColor pinstripe3_end;
            public int rim_style;
            public int wrap_or_decal;
            public CareerCarNumberId car_number;
            public DORNEMEXColorPickerColor car_number_color;

            public PaintKitDefinition(CarModel model, LeagueType league)
            {
                this.model = model;
                this.league = league;
                // Always five decal slots, each a fresh no-sprite finder, so IsValid's length
                // check passes for a new kit.
                decals = new SpriteFinderData[(int)DecalCarGraphicGroups.MAX];
                for (int i = 0; i < decals.Length; i++)
                {
                    decals[i] = new SpriteFinderData();
                }
                pinstripe = new SpriteFinderData();
                base_color = default_color();
                pinstripe1_start = default_color();
                pinstripe1_end = default_color();
                pinstripe2_start = default_color();
                pinstripe2_end = default_color();
                pinstripe3_start = default_color();
                pinstripe3_end = default_color();
                car_number = new CareerCarNumberId();
                car_number_color = default_color();
            }

            static DORNEMEXColorPickerColor default_color()
            {
                return new DORNEMEXColorPickerColor(7, DORNEMEXColorPickerColor.SHADE_STEPS, PaletteType.Car, false);
            }

            static DORNEMEXColorPickerColor copy_color(DORNEMEXColorPickerColor c)
            {
                return c == null ? null : new DORNEMEXColorPickerColor(c);
            }

            /// <summary>
            /// Copies everything from other except the model and league, which stay this kit's own.
            /// </summary>
            public void CopyPaintKitDefinition(PaintKitDefinition other)
            {
                // Copies only as many decal slots as both arrays have. A null slot in other
                // becomes a no-sprite finder, never null.
                for (int i = 0; i < decals.Length && i < other.decals.Length; i++)
                {
                    decals[i] = other.decals[i] == null ? new SpriteFinderData() : new SpriteFinderData(other.decals[i]);
                }
                // other.pinstripe must not be null. The colours may be null, since copy_color
                // passes null through.
                pinstripe = new SpriteFinderData(other.pinstripe);
                base_color = copy_color(other.base_color);
                pinstripe1_start = copy_color(other.pinstripe1_start);
                pinstripe1_end = copy_color(other.pinstripe1_end);
                pinstripe2_start = copy_color(other.pinstripe2_start);
                pinstripe2_end = copy_color(other.pinstripe2_end);
                pinstripe3_start = copy_color(other.pinstripe3_start);
                pinstripe3_end = copy_color(other.pinstripe3_end);
                rim_style = other.rim_style;
                wrap_or_decal = other.wrap_or_decal;
                car_number = other.car_number;
                car_number_color = copy_color(other.car_number_color);
            }

            /// <summary>
            /// A kit another player sent is usable when it names a racing model, has every decal
            /// slot and a known rim.
            /// </summary>
            public bool IsValid()
            {
                // MAX is the league the builder starts with before any enable, so a kit whose
                // league was never set fails here.
                if (!CarManager.CarManager.IsValidRacingCarModel(model) || league == LeagueType.MAX)
                {
                    return false;
                }
                if (decals == null || decals.Length != (int)DecalCarGraphicGroups.MAX || pinstripe == null || base_color == null)
                {
                    return false;
                }
                // rim_style must be a defined value of RIM_MAT_NAMES. Enum.IsDefined checks the
                // int against the enum's members.
                return Enum.IsDefined(typeof(TireLoader.RIM_MAT_NAMES), rim_style);
            }

            public void Randomize(System.Random rnd, LeagueType league)
            {
                this.league = league;
                // rnd.Next(MAX) yields 0 to MAX-1, so any model below MAX can be picked, not only
                // the ones AllCarModels lists.
                model = (CarModel)rnd.Next((int)CarModel.MAX);
                base_color = random_color(rnd);
                pinstripe1_start = random_color(rnd);
                pinstripe1_end = random_color(rnd);
                pinstripe2_start = random_color(rnd);
                pinstripe2_end = random_color(rnd);
                pinstripe3_start = random_color(rnd);
                pinstripe3_end = random_color(rnd);
                car_number_color = random_color(rnd);
                rim_style = rnd.Next(Enum.GetValues(typeof(TireLoader.RIM_MAT_NAMES)).Length);
                // Goes through the singleton Instance, so randomizing uses the builder's
                // serialized pinstripe schemes and decal sets.
                PaintKitCarTextureBuilder pkb = Instance;
                int pinstripes = pkb.GetTotalPinstripes();
                // With no pinstripe schemes the kit gets a no-sprite finder. Otherwise it gets
                // bundle 0, set 0 and a random scheme index.
                pinstripe = pinstripes > 0 ? pkb.GetPinstripeSpriteFinder(rnd.Next(pinstripes)) : new SpriteFinderData();
                for (int i = 0; i < decals.Length; i++)
                {
                    // random_car_decal is private to the builder, but nested classes may call
                    // their outer class's private members.
                    decals[i] = pkb.random_car_decal(rnd);
                }
            }

            static DORNEMEXColorPickerColor random_color(System.Random rnd)
            {
                return new DORNEMEXColorPickerColor(rnd.Next(15), rnd.Next(15), PaletteType.Car, false);
            }

            public string SerializeToJSON()
            {
                return JsonConvert.SerializeObject(this);
            }

            /// <summary>
            /// The league is the one the receiver races in, not whatever the sender wrote.
            /// </summary>
            public static PaintKitDefinition DeserializeFromJSON(string json, LeagueType league)
            {
                PaintKitDefinition pkd = JsonConvert.DeserializeObject<PaintKitDefinition>(json);
                // Overwriting the league after deserializing means IsValid's league check sees the
                // receiver's league.
                pkd.league = league;
                return pkd;
            }
        }

        [Serializable]
        public class OutfitDefinition
        {
            public SpriteFinderData[] decals;
            public DORNEMEXColorPickerColor pinstripe1_start;
            public DORNEMEXColorPickerColor pinstripe2_start;
            public DORNEMEXColorPickerColor pinstripe3_start;
            public DORNEMEXColorPickerColor hat_pinstripe1_start;
            public DORNEMEXColorPickerColor hat_pinstripe2_start;
            public DORNEMEXColorPickerColor hat_pinstripe3_start;
            public int outfit_pinstripe_idx;
            public int outfit_hat_idx;
            public int outfit_hat_pinstripe_idx;
            public int outfit_glasses_idx;
            public int outfit_lenses_idx;

            public OutfitDefinition()
            {
                // Five slots, one per DecalOutfitGraphicGroups value below MAX. The colours start
                // null here, unlike a new car kit's.
                decals = new SpriteFinderData[(int)DecalOutfitGraphicGroups.MAX];
                for (int i = 0; i < decals.Length; i++)
                {
                    decals[i] = new SpriteFinderData();
                }
            }
        }

        /// <summary>
        /// One page of decal sprites, all from one asset bundle.
        /// </summary>
        [Serializable]
        public class DecalSpriteSet
        {
            public string name;
            /// <summary>
            /// Copied into every SpriteFinderData the set produces, alongside the set's own
            /// position in m_decal_sets.
            /// </summary>
            public int asset_bundle_idx;
            public Sprite[] sprites;
        }

        /// <summary>
        /// A pinstripe scheme and, per stripe, how many colours it blends (1 solid, 2 start to end).
        /// </summary>
        [Serializable]
        public class PinstripeScheme
        {
            public Sprite sprite;
            /// <summary>
            /// Indexed by stripe number. GetColorLayersOfPinstripe returns 0 for any stripe beyond
            /// this array's length.
            /// </summary>
            public int[] color_layers;
        }

        /// <summary>
        /// Square edge in pixels for the car target, the live car texture and their copies.
        /// </summary>
        private const int CAR_TEXTURE_SIZE = 2048;
        private const int OUTFIT_TEXTURE_SIZE = 1024;

        [SerializeField]
        private DecalSpriteSet[] m_decal_sets = new DecalSpriteSet[0];
        [SerializeField]
        private PinstripeScheme[] m_pinstripes = new PinstripeScheme[0];
        [SerializeField]
        private PaintKitOutfitTextures m_outfit_textures;

        /// <summary>
        /// Set by EnablePaintKit and cleared by DisablePaintKit. ReadyToBuildOutfit reads it.
        /// </summary>
        private bool m_enabled;
        private PaintkitMode m_mode;
        /// <summary>
        /// MAX stands for no league until EnablePaintKit sets one.
        /// </summary>
        private LeagueType m_league = LeagueType.MAX;
        private CarModel[] m_models = new CarModel[0];
        /// <summary>
        /// Chooses the mode key for finished car textures: CareerSinglePlayer when set,
        /// Singleplayer otherwise.
        /// </summary>
        private bool m_career_mode;
        /// <summary>
        /// Index into m_decal_sets. SetCurrentDecalSet, NextDecalSet and PrevDecalSet keep it
        /// within range while any sets exist, and each enable resets it to 0.
        /// </summary>
        private int m_current_decal_set;

        private RenderTexture m_car_target;
        private RenderTexture m_outfit_target;
        private RenderTexture m_hat_target;
        private RenderTexture m_live_car_texture;
        private RenderTexture m_live_outfit_texture;
        private RenderTexture m_live_hat_texture;

        /// <summary>
        /// The kits last built. CopyRenderTextureToLiveTexture hands these references on to
        /// m_live_car or m_live_outfit.
        /// </summary>
        private PaintKitDefinition m_built_car;
        private OutfitDefinition m_built_outfit;
        private PaintKitDefinition m_live_car;
        private OutfitDefinition m_live_outfit;
        /// <summary>
        /// Slots stay null until a decal is set. SetOneCarDecal stores copies, so later edits to
        /// the caller's finder do not reach here.
        /// </summary>
        private SpriteFinderData[] m_car_decals = new SpriteFinderData[(int)DecalCarGraphicGroups.MAX];
        private SpriteFinderData[] m_outfit_decals = new SpriteFinderData[(int)DecalOutfitGraphicGroups.MAX];

        // Finished textures: one car per (mode, league), one outfit and hat per mode.
        private Dictionary<KeyValuePair<PaintkitMode, LeagueType>, Texture> m_car_textures = new Dictionary<KeyValuePair<PaintkitMode, LeagueType>, Texture>();
        /// <summary>
        /// Outfit and hat entries are replaced by new textures on every keep. Car entries are
        /// instead written over when they already hold a RenderTexture.
        /// </summary>
        private Dictionary<PaintkitMode, Texture> m_outfit_textures_done = new Dictionary<PaintkitMode, Texture>();
        private Dictionary<PaintkitMode, Texture> m_hat_textures_done = new Dictionary<PaintkitMode, Texture>();

        //////////////////////////////////////////////////////////////////////////////
        // ENABLE / MODE

        public CarModel[] AllCarModels()
        {
            // Returns a new array on every call, so callers may modify it.
            return new CarModel[] { CarModel.FORD, CarModel.CHEVY, CarModel.TOYOTA };
        }

        /// <summary>
        /// Sets up the render targets for a league and set of models. A decals-only enable only
        /// makes the decal sprites available; nothing is rendered.
        /// </summary>
        public IEnumerator EnablePaintKit(LeagueType league, CarModel[] models, PaintkitMode mode)
        {
            m_enabled = true;
            m_league = league;
            m_models = models;
            m_mode = mode;
            // Each enable starts decal browsing at the first set.
            m_current_decal_set = 0;
            if (mode != PaintkitMode.DecalsOnly)
            {
                // Only one kind of target is created per enable. OutfitBuilder makes the outfit
                // and hat pair, and every other mode except DecalsOnly makes the car target.
                if (mode == PaintkitMode.OutfitBuilder)
                {
                    m_outfit_target = new RenderTexture(OUTFIT_TEXTURE_SIZE, OUTFIT_TEXTURE_SIZE, 0);
                    m_hat_target = new RenderTexture(OUTFIT_TEXTURE_SIZE, OUTFIT_TEXTURE_SIZE, 0);
                }
                else
                {
                    // The constructor only describes the texture. Unity creates the GPU resource
                    // when the texture is first used or when Create is called.
                    m_car_target = new RenderTexture(CAR_TEXTURE_SIZE, CAR_TEXTURE_SIZE, 0);
                }
            }
            // Yields once, so the caller resumes on a later frame.
            yield return null;
        }

        public IEnumerator DisablePaintKit()
        {
            // Only the targets are destroyed. Live textures and the finished textures in the three
            // dictionaries survive a disable.
            destroy(ref m_car_target);
            destroy(ref m_outfit_target);
            destroy(ref m_hat_target);
            m_built_car = null;
            m_built_outfit = null;
            m_enabled = false;
            yield return null;
        }

        /// <summary>
        /// Unity's Object.Destroy takes effect later in the frame, but the field is nulled at once
        /// so no later call here uses the texture.
        /// </summary>
        static void destroy(ref RenderTexture rt)
        {
            if (rt != null)
            {
                UnityEngine.Object.Destroy(rt);
            }
            rt = null;
        }

        public void SwitchToCareerMode(bool career)
        {
            m_career_mode = career;
        }

        public bool IsInCareerMode()
        {
            return m_career_mode;
        }

        /// <summary>
        /// Mode under which a finished car texture of the current kind is kept.
        /// </summary>
        PaintkitMode car_texture_mode()
        {
            // With career mode on, a car for league L is stored and found under
            // (CareerSinglePlayer, L). Switching the mode makes GetRenderedCarTexture look under
            // the other key.
            return m_career_mode ? PaintkitMode.CareerSinglePlayer : PaintkitMode.Singleplayer;
        }

        //////////////////////////////////////////////////////////////////////////////
        // SAVED KITS

        /// <summary>
        /// True when a finished texture for the league is already kept, so nothing has to be built.
        /// </summary>
        public bool LoadCachedPaintKitTexture(LeagueType league, PaintkitMode mode)
        {
            // Only tests for an entry under (mode, league); it neither loads nor copies anything.
            return m_car_textures.ContainsKey(new KeyValuePair<PaintkitMode, LeagueType>(mode, league));
        }

        /// <summary>
        /// Builds the player's saved kit for the league and keeps the result.
        /// </summary>
        public IEnumerator LoadSavedPaintKits(LeagueType league, PaintkitMode mode)
        {
            // The saved kit for the league comes from the player state and is built at once. One
            // frame passes before the target is kept.
            PaintKitDefinition def = GSProxy.playerState.GetPaintKitDefinition(league);
            BuildCarTexture(def);
            yield return null;
            // Kept under the mode passed in, which can differ from car_texture_mode().
            // GetRenderedCarTexture finds it only when the two agree.
            keep_car(mode, league);
        }

        /// <summary>
        /// Copies the render target into the finished texture kept for the league. A texture kept
        /// before is written over, not replaced: the custom car appearances built from it show the
        /// kit last saved.
        /// </summary>
        void keep_car(PaintkitMode mode, LeagueType league)
        {
            KeyValuePair<PaintkitMode, LeagueType> key = new KeyValuePair<PaintkitMode, LeagueType>(mode, league);
            Texture kept;
            // The is-RenderTexture test guards the blit: a kept texture of any other type is
            // replaced rather than written into.
            if (m_car_textures.TryGetValue(key, out kept) && kept is RenderTexture)
            {
                // Blit writes into the existing object, so anything already holding that reference
                // sees the new image.
                Graphics.Blit(m_car_target, (RenderTexture)kept);
            }
            else
            {
                // The first keep for a key adds a new texture, which the dictionary holds from
                // then on.
                m_car_textures[key] = new RenderTexture(m_car_target);
            }
        }

        /// <summary>
        /// Builds the player's saved outfit and hat from the career character and keeps them.
        /// </summary>
        public IEnumerator LoadSavedOutfit(PaintkitMode mode)
        {
            CharacterManager.CharacterState cs = CareerCharacterState.GetCharacterState();
            OutfitDefinition def = new OutfitDefinition();
            // Copies only the slots both arrays have. A null decals array on the character, or a
            // null slot, leaves no-sprite finders in place.
            for (int i = 0; i < def.decals.Length && cs.decals != null && i < cs.decals.Length; i++)
            {
                def.decals[i] = cs.decals[i] == null ? new SpriteFinderData() : new SpriteFinderData(cs.decals[i]);
            }
            // Colours are assigned by reference, not copied, unlike the copy_color calls in
            // CopyPaintKitDefinition.
            def.pinstripe1_start = cs.OutfitColor1;
            def.pinstripe2_start = cs.OutfitColor2;
            def.pinstripe3_start = cs.OutfitColor3;
            def.outfit_pinstripe_idx = cs.OutfitMatIdx;
            def.outfit_hat_idx = cs.HatStyleIdx;
            def.outfit_hat_pinstripe_idx = cs.HatMatIdx;
            def.hat_pinstripe1_start = cs.HatColor1;
            def.hat_pinstripe2_start = cs.HatColor2;
            def.hat_pinstripe3_start = cs.HatColor3;
            def.outfit_glasses_idx = cs.GlassesIdx;
            def.outfit_lenses_idx = cs.LensesIdx;
            // Build runs before the yield and keep after it, the same order LoadSavedPaintKits
            // uses.
            BuildOutfitTexture(def);
            yield return null;
            keep_outfit(mode);
        }

        void keep_outfit(PaintkitMode mode)
        {
            // Needs the outfit and hat targets, which exist only after an OutfitBuilder enable.
            m_outfit_textures_done[mode] = new RenderTexture(m_outfit_target);
            m_hat_textures_done[mode] = new RenderTexture(m_hat_target);
        }

        /// <summary>
        /// Keeps what the render target shows as the finished texture for the kit's league.
        /// </summary>
        public IEnumerator SaveCurrentCamTargetTexture(PaintKitDefinition def)
        {
            yield return null;
            // Kept under the current career or single-player mode, the same key
            // GetRenderedCarTexture reads.
            keep_car(car_texture_mode(), def.league);
        }

        public IEnumerator SaveCurrentCamTargetTexture(OutfitDefinition def)
        {
            yield return null;
            // Always kept under OutfitBuilder, the only mode the outfit and hat getters read.
            keep_outfit(PaintkitMode.OutfitBuilder);
        }

        public Texture GetRenderedCarTexture(LeagueType league)
        {
            Texture t;
            // TryGetValue leaves t null on a miss, so a league that was never kept returns null.
            m_car_textures.TryGetValue(new KeyValuePair<PaintkitMode, LeagueType>(car_texture_mode(), league), out t);
            return t;
        }

        public Texture GetRenderedOutfitTexture()
        {
            Texture t;
            m_outfit_textures_done.TryGetValue(PaintkitMode.OutfitBuilder, out t);
            return t;
        }

        public Texture GetRenderedHatTexture()
        {
            Texture t;
            m_hat_textures_done.TryGetValue(PaintkitMode.OutfitBuilder, out t);
            return t;
        }

        /// <summary>
        /// Builds another player's kit and yields the finished texture last; the caller owns it.
        /// </summary>
        public IEnumerator CreateMultiplayerPaintKitCar(PaintKitDefinition def)
        {
            BuildCarTexture(def);
            yield return null;
            // The texture is the second value yielded. A caller stepping the enumerator finds it
            // in Current after the second MoveNext.
            yield return new RenderTexture(m_car_target);
        }

        //////////////////////////////////////////////////////////////////////////////
        // BUILDING

        /// <summary>
        /// Lays out base colour, pinstripe, number and decals on the car target. Nothing is drawn
        /// in this build; the target records which kit it shows.
        /// </summary>
        public void BuildCarTexture(PaintKitDefinition def)
        {
            // Builds a separate kit from def's model and league and copies the rest across, so
            // later edits to def do not change m_built_car.
            m_built_car = new PaintKitDefinition(def.model, def.league);
            m_built_car.CopyPaintKitDefinition(def);
            UpdateAllDecals(def);
        }

        public void UpdateAllDecals(PaintKitDefinition def)
        {
            // Bounded by both lengths, so a short def.decals leaves the remaining slots as they
            // were.
            for (int i = 0; i < m_car_decals.Length && i < def.decals.Length; i++)
            {
                SetOneCarDecal((DecalCarGraphicGroups)i, def.decals[i]);
            }
        }

        public void SetOneCarDecal(DecalCarGraphicGroups group, SpriteFinderData sfd)
        {
            if (group == DecalCarGraphicGroups.MAX)
            {
                return;
            }
            // A null finder clears the slot; any other finder is copied into it.
            m_car_decals[(int)group] = sfd == null ? null : new SpriteFinderData(sfd);
        }

        public void SetOneOutfitDecal(DecalOutfitGraphicGroups group, SpriteFinderData sfd)
        {
            if (group == DecalOutfitGraphicGroups.MAX)
            {
                return;
            }
            m_outfit_decals[(int)group] = sfd == null ? null : new SpriteFinderData(sfd);
        }

        public bool ReadyToBuildOutfit()
        {
            // True only after an OutfitBuilder enable with no DisablePaintKit since, because a
            // disable clears the flag and nulls the target.
            return m_enabled && m_mode == PaintkitMode.OutfitBuilder && m_outfit_target != null;
        }

        public void BuildOutfitTexture(OutfitDefinition def)
        {
            // def is held by reference, not copied, unlike in BuildCarTexture.
            m_built_outfit = def;
            for (int i = 0; i < m_outfit_decals.Length && i < def.decals.Length; i++)
            {
                SetOneOutfitDecal((DecalOutfitGraphicGroups)i, def.decals[i]);
            }
        }

        public int GetOutfitStyleCount()
        {
            // Returns 0 when no outfit textures asset is assigned.
            return m_outfit_textures == null ? 0 : m_outfit_textures.outfit_pinstripe_sprite.Length;
        }

        public int GetHatStyleCount()
        {
            return m_outfit_textures == null ? 0 : m_outfit_textures.hat_pinstripe_sprite.Length;
        }

        //////////////////////////////////////////////////////////////////////////////
        // LIVE TEXTURES (what the editing screens show)

        public void CreateLiveCarTexture()
        {
            // Creates a new texture on every call. CleanupLiveCarTexture destroys it.
            m_live_car_texture = new RenderTexture(CAR_TEXTURE_SIZE, CAR_TEXTURE_SIZE, 0);
        }

        public void CleanupLiveCarTexture()
        {
            destroy(ref m_live_car_texture);
        }

        public Texture GetLiveCarTexture()
        {
            return m_live_car_texture;
        }

        public void CreateLiveOutfitTexture()
        {
            m_live_outfit_texture = new RenderTexture(OUTFIT_TEXTURE_SIZE, OUTFIT_TEXTURE_SIZE, 0);
            m_live_hat_texture = new RenderTexture(OUTFIT_TEXTURE_SIZE, OUTFIT_TEXTURE_SIZE, 0);
        }

        public void CleanupLiveOutfitTexture()
        {
            destroy(ref m_live_outfit_texture);
            destroy(ref m_live_hat_texture);
        }

        public Texture GetLiveOutfitTexture()
        {
            return m_live_outfit_texture;
        }

        public Texture GetLiveHatTexture()
        {
            return m_live_hat_texture;
        }

        /// <summary>
        /// Copies the render target into the live texture of whichever kind is being edited, so
        /// the live texture shows the kit last built.
        /// </summary>
        public void CopyRenderTextureToLiveTexture()
        {
            // Only definition references move: the live kit is set to the one last built, and no
            // texture is touched. The enabled mode decides which kind is set.
            if (m_mode == PaintkitMode.OutfitBuilder)
            {
                m_live_outfit = m_built_outfit;
            }
            else
            {
                m_live_car = m_built_car;
            }
        }

        //////////////////////////////////////////////////////////////////////////////
        // PINSTRIPES

        public int GetTotalPinstripes()
        {
            return m_pinstripes.Length;
        }

        public SpriteFinderData GetPinstripeSpriteFinder(int pinstripe_idx)
        {
            // Every pinstripe finder uses bundle 0 and set 0 with the scheme index in idx_in_set,
            // and FindPinstripeSpriteIdx reads it back from there.
            return new SpriteFinderData(0, 0, pinstripe_idx);
        }

        /// <summary>
        /// The scheme index of the kit's pinstripe, or -1 when it has none.
        /// </summary>
        public int FindPinstripeSpriteIdx(PaintKitDefinition def, SpriteFinderData sfd)
        {
            // With 4 schemes, a finder from GetPinstripeSpriteFinder(2) gives 2. A cleared finder
            // gives -1 through its bundle index, and idx_in_set 4 gives -1 as well.
            if (sfd == null || sfd.asset_bundle_idx < 0 || sfd.idx_in_set >= m_pinstripes.Length)
            {
                return -1;
            }
            return sfd.idx_in_set;
        }

        /// <summary>
        /// A scheme whose color_layers is {2, 1} gives 2 for stripe 0, 1 for stripe 1, and 0 for
        /// stripe 2.
        /// </summary>
        public int GetColorLayersOfPinstripe(int pinstripe_idx, int stripe)
        {
            if (pinstripe_idx < 0 || pinstripe_idx >= m_pinstripes.Length)
            {
                return 0;
            }
            int[] layers = m_pinstripes[pinstripe_idx].color_layers;
            return (layers != null && stripe >= 0 && stripe < layers.Length) ? layers[stripe] : 0;
        }

        //////////////////////////////////////////////////////////////////////////////
        // DECAL SETS

        public int GetTotalDecalSets()
        {
            return m_decal_sets.Length;
        }

        public int GetCurrentDecalSet()
        {
            return m_current_decal_set;
        }

        public void SetCurrentDecalSet(int set)
        {
            // Out-of-range values are ignored and leave the current set in place.
            if (set >= 0 && set < m_decal_sets.Length)
            {
                m_current_decal_set = set;
            }
        }

        public void NextDecalSet()
        {
            if (m_decal_sets.Length > 0)
            {
                // Wraps around: with 3 sets, set 2 goes to 0.
                m_current_decal_set = (m_current_decal_set + 1) % m_decal_sets.Length;
            }
        }

        public void PrevDecalSet()
        {
            if (m_decal_sets.Length > 0)
            {
                // Adds Length before subtracting one so the modulus never sees a negative value.
                // With 3 sets, 0 goes to (0+3-1)%3 = 2.
                m_current_decal_set = (m_current_decal_set + m_decal_sets.Length - 1) % m_decal_sets.Length;
            }
        }

        public int GetTotalDecalsInSet()
        {
            // Returns 0 when there are no sets, just as GetDecalSetString returns an empty name.
            return m_current_decal_set < m_decal_sets.Length ? m_decal_sets[m_current_decal_set].sprites.Length : 0;
        }

        public string GetDecalSetString()
        {
            return m_current_decal_set < m_decal_sets.Length ? m_decal_sets[m_current_decal_set].name : string.Empty;
        }

        /// <summary>
        /// set and idx must be valid indices into m_decal_sets and into that set's sprites; neither
        /// is checked here.
        /// </summary>
        PaintKitSpriteChooserData make_chooser(int set, int idx)
        {
            DecalSpriteSet s = m_decal_sets[set];
            PaintKitSpriteChooserData data = new PaintKitSpriteChooserData();
            // The finder records the bundle, the set's position and the sprite index, the same
            // fields random_car_decal fills.
            data.sfd = new SpriteFinderData(s.asset_bundle_idx, set, idx);
            data.sprite = s.sprites[idx];
            // A missing sprite gives an empty name rather than an exception.
            data.name = data.sprite == null ? string.Empty : data.sprite.name;
            return data;
        }

        public PaintKitSpriteChooserData GetDecalFromCurrentSet(int idx)
        {
            return make_chooser(m_current_decal_set, idx);
        }

        /// <summary>
        /// Every decal of every set, in set order.
        /// </summary>
        public List<PaintKitSpriteChooserData> GetDecalIconList()
        {
            // Sets of 3 and 2 sprites give 5 entries, with the second set's entries starting at
            // list index 3.
            List<PaintKitSpriteChooserData> list = new List<PaintKitSpriteChooserData>();
            for (int s = 0; s < m_decal_sets.Length; s++)
            {
                for (int i = 0; i < m_decal_sets[s].sprites.Length; i++)
                {
                    list.Add(make_chooser(s, i));
                }
            }
            return list;
        }

        SpriteFinderData random_car_decal(System.Random rnd)
        {
            if (m_decal_sets.Length == 0)
            {
                return new SpriteFinderData();
            }
            // Picks a set first, then a sprite within it, so each set is equally likely whatever
            // its size. An empty set gives a no-sprite finder.
            int set = rnd.Next(m_decal_sets.Length);
            int count = m_decal_sets[set].sprites.Length;
            return count == 0 ? new SpriteFinderData() : new SpriteFinderData(m_decal_sets[set].asset_bundle_idx, set, rnd.Next(count));
        }
    }
}
