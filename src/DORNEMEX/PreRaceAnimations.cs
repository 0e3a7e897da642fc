/*
 * Runs the pre-race landing cutscene when Activate is called through the cut-scene activator
 * interface, and tears it down on Deactivate. Activate returns early unless the cut-scene manager
 * exists and reports itself OK. In single-player it first spawns an animated driver beside the
 * player's car, with the car's uniform texture and a small point light, then starts the landing
 * cutscene and keeps the returned director. Multiplayer cuts the last two camera clips by fixing
 * the timeline length, while single-player restores the clip-based length. Deactivate destroys the
 * spawned objects, stops the cutscene through the stored director and stops the music.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.Playables;
using DORNEMEX.CharacterManager;
using DORNEMEX.Types;
using DORNEMEX.AudioSystem;
using DORNEMEX.Utility;

namespace DORNEMEX
{
    public class PreRaceAnimations : Singleton<PreRaceAnimations>, ICutSceneActivator
    {
        /// <summary>
        /// Viewport 0 supplies the player car used for placement and the star-driver check.
        /// </summary>
        const int VIEWPORT = 0;
        /// <summary>
        /// Set only by hookup_driver_anim and nulled by destroy_driver_anim, so it stays null in
        /// multiplayer or spectator mode.
        /// </summary>
        GameObject m_driver_anim;
        GameObject m_character_light;
        PlayableDirector m_director;

        /// <summary>
        /// Returns false, so the single-clip truncation branch in Activate is never taken and
        /// single-player always untruncates.
        /// </summary>
        static bool skip_nonstar_driver_closeup()
        {
            return false;
        }

        /// <summary>
        /// Returns false, so the star-driver early exit at the top of hookup_driver_anim is never
        /// taken.
        /// </summary>
        static bool only_show_star_drivers_in_prerace()
        {
            return false;
        }

        void hookup_driver_anim()
        {
            if (only_show_star_drivers_in_prerace() &&
                (!CharacterManager.CharacterManager.PlayerIsStarDriver(VIEWPORT)))
            { return; }

            // dont show who you are racing against
            DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();
            if (gm.IsSpectatorMode())
            { return; }

            // instantiate controllable entity
            ICharacterInstance c = CharacterManager.CharacterManager.CreateCharacter(CharacterType.CT_ANIM, VIEWPORT);

            // calculate transform
            int car_idx = gm.GetPlayerCar(VIEWPORT);
            Rigidbody rb = DORNEMEXPhysXProvider.GetGlobal().GetRigidBody(car_idx);

            // place child
            Transform t = c.GetGameObject().transform;
            // Parenting to the car's rigidbody makes the local offsets and rotation below relative
            // to the car.
            t.SetParent(rb.transform);
          
            // this should be configured like every other asset on the track
            CarEntry entry = CarList.GetGlobal()[car_idx];
            ICarAppearance appearance = CarAppearanceManager.GetCarAppearance(entry.passport.appearance_id);

            // Both offsets are in the car's local space; dirt leagues use a different one.
            if (InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.CurrentLeagueMatches(LeagueType.DIRT))
            {
                t.localPosition = new Vector3(-1.67f, -0.518f, -0.065f);
            }
            else
            {
                t.localPosition = new Vector3(-1.516f, -0.376f, -0.047f);
            }
            Vector3 start_pos = t.position;
            // The ray starts 5 units above the driver and reaches 10 units, so terrain up to 5
            // units below is found; with no hit the driver keeps its offset position.
            start_pos.y += 5.0f;
            Ray ray = new Ray(start_pos, Vector3.down);
            RaycastHit info;

            // NameToLayer gives a layer index; shifting turns it into the single-bit mask that
            // Raycast expects.
            int terrainLayer = 1 << LayerMask.NameToLayer("Terrain");

            if (Physics.Raycast(ray, out info, 10.0f, terrainLayer, QueryTriggerInteraction.Ignore))
            {
                start_pos = info.point;
                t.position = start_pos;
            }

            // Identity local rotation makes the driver face the same way as the car.
            t.localRotation = Quaternion.identity;

            Texture win_body = appearance.uniform;
            if (win_body != null)
            {
                GameObject driver = c.GetGameObject();
                TextureSwapper texsw = driver.GetComponent<TextureSwapper>();
                if (texsw == null)
                { texsw = driver.AddComponent<TextureSwapper>(); }

                texsw.SetTexture("L_Body", win_body);
            }

            // ADDED TO SET THE LIGHT IN THE LANDING ANIM
            m_character_light = new GameObject("CharacterLight(TEMP)");
            Light light = m_character_light.AddComponent<Light>();
            light.range = 2f;
            light.type = LightType.Point;
            light.shadows = LightShadows.None;
            light.intensity = 0.65f;
            m_character_light.AddComponent<AlloyAreaLight>();

            // Parented to the driver so the local position places the light relative to it.
            m_character_light.transform.SetParent(t);
            m_character_light.transform.localPosition = new Vector3(-0.144f, 1.535f, 2.180f);
            m_character_light.transform.rotation = Quaternion.identity;
            m_character_light.transform.localScale = Vector3.one;
            m_driver_anim = c.GetGameObject();
            // Moving the driver up to the car's parent detaches it from the car while keeping its
            // world pose, so later car motion does not carry it along.
            t.parent = t.parent.parent;
        }

        void destroy_object(ref GameObject obj)
        {
            if (obj != null)
            {
                GameObject.Destroy(obj);
                // Nulling through ref clears the caller's field, so a second call does nothing.
                obj = null;
            }
        }

        void destroy_driver_anim()
        {
            destroy_object(ref m_driver_anim);
            destroy_object(ref m_character_light);
        }

        /// <summary>
        /// Cuts the last n clips by ending the timeline where the n-th latest clip starts; with
        /// start times 0, 3, 7, 12 and n = 2, the index is 4 - 2 = 2 and the duration becomes 7,
        /// dropping the clips at 7 and 12.
        /// </summary>
        void truncate_cutscene(int number_of_clips_to_truncate)
        {
            int num_clips = number_of_clips_to_truncate;
            if (num_clips <= 0) { return; }

            IEnumerator<TimelineCameraProxy> cams = CutSceneSupport.GetCameraAnimationProxys(m_director);
            List<double> durations = new List<double>(10);
            while (cams.MoveNext())
            {
                TimelineCameraProxy cam = cams.Current;
                AnimationTrack animtrk = cam.GetAnimationTrack();
                IEnumerable<TimelineClip> clips = animtrk.GetClips();
                foreach (TimelineClip clip in clips)
                {
                    durations.Add(clip.start);
                }
            }

            // With no more clip starts than clips to cut, the timeline is left as it is.
            if (num_clips >= durations.Count) { return; }
            durations.Sort();

            int index = durations.Count - num_clips;
            double new_duration = durations[index];

            TimelineAsset ta = m_director.playableAsset as TimelineAsset;
            if (ta != null)
            {
                // FixedLength makes the timeline end at fixedDuration instead of at its last clip.
                ta.durationMode = TimelineAsset.DurationMode.FixedLength;
                ta.fixedDuration = new_duration;

                // this forces the PD to reload the new values
                CutSceneSupport.RefreshTimeline(m_director);
            }
        }

        void untruncate_cutscene()
        {
            TimelineAsset ta = m_director.playableAsset as TimelineAsset;
            if (ta != null)
            {
                // Restores clip-based length, undoing any truncation a previous Activate left on
                // the same timeline asset.
                ta.durationMode = TimelineAsset.DurationMode.BasedOnClips;

                // this forces the PD to reload the new values
                CutSceneSupport.RefreshTimeline(m_director);
            }
        }

        void ICutSceneActivator.Activate()
        {
            if(BaseMonoSingleton<CutSceneManager,CutSceneManager>.isInstantiated == false)
            { return; }

            if (BaseMonoSingleton<CutSceneManager, CutSceneManager>.Instance.IsApparentlyOK() == false)
            { return; }

            bool multiplayer = Overlay.OverlayHelper.IsMultiplayer();

            // Only single-player spawns the driver; multiplayer plays the cutscene without it.
            if (multiplayer == false)
            { hookup_driver_anim(); }

            m_director = BaseMonoSingleton<CutSceneManager, CutSceneManager>.Instance.StartCutScene(CutSceneManager.CSType.LANDING);

            if (multiplayer) 
            {
                truncate_cutscene(2); // disables the last 2 clips in multiplayer
            } 
            else if (skip_nonstar_driver_closeup() && 
                !CharacterManager.CharacterManager.PlayerIsStarDriver(0) && 
                !CharacterManager.CharacterManager.PlayerIsCustomDriver(0))
            {
                truncate_cutscene(1);
            }
            else
            {
                untruncate_cutscene();
            }
        }

        void ICutSceneActivator.Deactivate()
        {
            destroy_driver_anim();
            // Needs the director stored by Activate, so it must be stopped before that field is
            // cleared.
            BaseMonoSingleton<CutSceneManager,CutSceneManager>.Instance.StopCutScene(m_director);
            m_director = null;
            DORNEMEXAudio.musicPlayer.Stop(4.5f, null);
        }
    }
}
