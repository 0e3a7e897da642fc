/*
 * Spawns a character for a cutscene timeline, parents it under this proxy and binds it to the
 * proxy's animation and activation tracks. The cast member is chosen by name: "None" spawns
 * nothing, "Driver" creates an animated character, and any other name clones the first pre-race
 * object child with that exact name. Initialize, Refresh and PostSave all call restart. restart
 * destroys the current member, rescans bound tracks and creates the member again, so those three
 * calls behave the same.
 */
using DORNEMEX.CharacterManager;
using DORNEMEX.Utility;
using UnityEngine;
using UnityEngine.Timeline;

namespace DORNEMEX
{
    public class TimelineCharacterProxy : BaseTimelineTargetProxy
    {
        const int VIEWPORT_IDX = 0;

        const string NONE = "None";

        GameObject m_cast_member_object;

        [SerializeField] string m_cast_member_name = NONE;
        [SerializeField, HideInInspector] string m_base_name = string.Empty;

        public TimelineCharacterProxy()
        {
        }

        /// <summary>
        /// Fixed switch; while it returns true, create_driver skips the star driver check.
        /// </summary>
        static bool allow_non_star_drivers()
        {
            return true;
        }

        void create_cast_member()
        {
            // Renamed on every create, using the base name stored by SetName followed by the
            // member name in brackets.
            name = string.Format("{0} [{1}]", m_base_name, m_cast_member_name);

            if (m_cast_member_name == NONE)
            {
                return;
            }

            if (m_cast_member_name == "Driver")
            {
                this.create_driver();
            }
            else
            {
                create_from_prerace_objects();
            }

            if (m_cast_member_object == null)
            {
                return;
            }

            // The player's car appearance supplies a uniform texture, which is swapped onto the
            // L_Body slot. A TextureSwapper is added when the member has none.
            var gm = DORNEMEXGameMaster.GetGlobal();
            var player_car_idx = gm.GetPlayerCarOrAnyCar(0);
            var entry = CarList.GetGlobal()[player_car_idx];
            var car_appearance = CarAppearanceManager.GetCarAppearance(entry.passport.appearance_id);
            var uniform = car_appearance.uniform;

            if (uniform != null)
            {
                var ets = m_cast_member_object.GetComponent<TextureSwapper>();
                if (ets == null)
                {
                    ets = m_cast_member_object.AddComponent<TextureSwapper>();
                }
                ets.SetTexture("L_Body", uniform);
            }

            // worldPositionStays false keeps the member's local pose, so it sits relative to the
            // proxy.
            m_cast_member_object.transform.SetParent(this.transform, worldPositionStays: false);

            // invisibly instanced objects need animators attached
            var animator = m_cast_member_object.GetComponentInChildren<Animator>();
            if (animator == null)
            {
                animator = m_cast_member_object.AddComponent<Animator>();
            }

            // The animation track binds to the object holding the Animator, which may be a child,
            // while the activation track toggles the root.
            if (animator != null)
            {
                bind_object_to_timeline<AnimationTrack>(animator.gameObject);
                bind_object_to_timeline<ActivationTrack>(m_cast_member_object);
            }
        }

        void create_driver()
        {
            if (!allow_non_star_drivers())
            {
                var is_star = DORNEMEX.CharacterManager.CharacterManager.PlayerIsStarDriver(0);

                if (!is_star)
                {
                    return;
                }
            }

            var gm = DORNEMEXGameMaster.GetGlobal();
            // No driver is made in spectator mode; the member stays null, so create_cast_member
            // stops before texturing or binding.
            if (gm.IsSpectatorMode())
            {
                return;
            }

            var driver = CharacterManager.CharacterManager.CreateCharacter(CharacterType.CT_ANIM, 0);
            m_cast_member_object = driver.GetGameObject();
        }

        /// <summary>
        /// Only direct children are searched, and the first exact name match is cloned; with no
        /// match the member stays null.
        /// </summary>
        void create_from_prerace_objects()
        {
            var pv_obj = VictorySequenceManager.VictorySequenceManager.GetPreraceObjects();

            var child_count = pv_obj.transform.childCount;
            for (int i = 0; i < child_count; i++)
            {
                var child_go = pv_obj.transform.GetChild(i).gameObject;
                if (child_go.name != m_cast_member_name)
                {
                    continue;
                }

                m_cast_member_object = Instantiate(child_go);
                break;
            }
        }

        void destroy_cast_member()
        {
            this.unbind_tracks_in_timeline<AnimationTrack>();
            this.unbind_tracks_in_timeline<ActivationTrack>();

            if (m_cast_member_object == null)
            {
                return;
            }

            DestroyImmediate(m_cast_member_object);
            m_cast_member_object = null;
        }

        void restart()
        {
            this.destroy_cast_member();
            this.find_bound_tracks();

            if (m_cast_member_name == NONE)
            {
                return;
            }

            this.create_cast_member();
        }

        public override TrackTypeFlags GetRequiredTracks()
        {
            return (TrackTypeFlags.ACTIVATION | TrackTypeFlags.ANIMATION);
        }

        public override void Initialize()
        {
            this.restart();
        }

        public override void PrepForDestruction()
        {
            this.destroy_cast_member();
        }

        public override void SetName(string n)
        {
            m_base_name = n;
            base.SetName(n);
        }

        public override void Refresh()
        {
            this.restart();
        }

        public override void PreSave()
        {
            // Unbinds tracks of every type before the save, not only the two this proxy binds.
            this.unbind_tracks_in_timeline<TrackAsset>();
            this.destroy_cast_member();
        }

        public override void PostSave()
        {
            this.restart();
        }
    }
}
