/*
 * Plays movie files through Unity's VideoPlayer. The constructor creates a persistent
 * "VideoMaster" object, and each renderer from CreateMovieRenderer adds its own VideoPlayer
 * component to that one shared object. Movie paths resolve to StreamingAssets/Movies/<name>.mp4;
 * in the editor, the <name>.mp4.binary file is used instead and copied to temporary storage before
 * playback. Callers should return each renderer through DestroyMovieRenderer, which removes its
 * component and deletes any temporary copy, and should run InitiatePlayback as a coroutine to
 * start it.
 */
using System;
using System.IO;
using System.Collections;
using UnityEngine;
using UnityEngine.Video;
using DORNEMEX.Types;
using DORNEMEX.Utility;

namespace DORNEMEX.Platform
{
    public class UnityPlatformMoviePlayer : IPlatMoviePlayer
    {
        private GameObject m_video_obj = null;

        static VideoPlayer.ErrorEventHandler eom;

        public UnityPlatformMoviePlayer()
        {
            if (m_video_obj == null)
            {
                m_video_obj = new UnityEngine.GameObject("VideoMaster");
                // should_attach_resource_monitor returns false, so no monitor component is added
                // here.
                if (should_attach_resource_monitor())
                {
                    m_video_obj.AddComponent<UnityPlatformMovieResourceMonitor>();
                }
                // Made persistent so the shared object and its VideoPlayer components are not
                // destroyed with a scene.
                MonoPersister.MakePersistent(m_video_obj);
            }
        }

        private static void error_handler(VideoPlayer vid, string message)
        {
            // no-op
        }

        private static bool using_unity_audio()
        {
            return false;
        }

        private static string sanitize_file_name_for_unity(string s)
        {
            // Turns Windows separators into forward slashes, since the result is used as a
            // VideoPlayer URL.
            return s.Replace('\\', '/');
        }

        private static string make_original_file_name(string video_name)
        {
            // For example, "intro" becomes "intro.mp4", which is then joined under the Common
            // StreamingAssets path and a "Movies" folder.
            string file_name = string.Format("{0}{1}", video_name, ".mp4");
            file_name = StringUtil.CombineAllPaths(PlatformStreamingAssetsHelper.GetPath(PlatformStreamingAssetsHelper.Location.Common),
                                                   new string[] { "Movies", file_name });
            return sanitize_file_name_for_unity(file_name);
        }

        private class MovieRenderer : IPlatMovieRenderer
        {
            /// <summary>
            /// Set to null by Destroy, and every interface method checks for that, so calls made
            /// after Destroy do nothing.
            /// </summary>
            private VideoPlayer m_vid = null;
            /// <summary>
            /// Path of the editor-only temporary copy, which Destroy deletes.
            /// </summary>
            private string m_temp_file = null;
            public MovieRenderer(GameObject master,
                                 string video_name,
                                 RenderTexture target,
                                 PlatMoviePlaybackFlags flags,
                                 VideoPlayer.ErrorEventHandler error_handler)
            {
                m_vid = master.AddComponent<VideoPlayer>();
                if (error_handler != null)
                {
                    m_vid.errorReceived += error_handler;
                }
                init_vid(m_vid, video_name, target, flags);
            }

            /*
             * Returns %StreamingAssets%/Movies/name.mp4. In the editor, the
             * name.mp4.binary file is copied to a temporary location (if it
             * exists) and the path of that copy is returned instead.
             */
            private string make_file_name(string video_name)
            {
                string result = make_original_file_name(video_name);
                if (UnityEngine.Application.isEditor)
                {
                    string base_name = System.IO.Path.GetFileName(result);
                    // The name is assigned before the existence check, so m_temp_file is set in
                    // the editor even when no .binary file exists.
                    m_temp_file = System.IO.Path.Combine(PlatformProxy.platformFeatures.GetTemporaryStorage().GetSubdir("movies"),
                                                         base_name);
                    string cypto_result = string.Format("{0}.binary", result);
                    if (System.IO.File.Exists(cypto_result))
                    {
                        System.IO.File.Copy(cypto_result, m_temp_file, /* overwrite */ true);
                        System.IO.FileAttributes f = System.IO.File.GetAttributes(m_temp_file);
                        // Clears read-only on the copy so that File.Delete in Destroy can remove
                        // it, since .NET refuses to delete read-only files.
                        f &= ~System.IO.FileAttributes.ReadOnly;
                        System.IO.File.SetAttributes(m_temp_file, f);
                        result = m_temp_file;
                    }
                }
                return result;
            }

            private static bool has_flag(PlatMoviePlaybackFlags flags, PlatMoviePlaybackFlags f)
            {
                // True only when every bit of f is set in flags; with flags
                // LOOP|HAS_EXTERNAL_AUDIO, has_flag(flags, LOOP) is true.
                return (flags & f) == f;
            }

            void init_vid(VideoPlayer vid, string video_name, RenderTexture target,
                PlatMoviePlaybackFlags flags)
            {
                vid.playOnAwake = false;
                if (!using_unity_audio())
                {
                    // using_unity_audio returns false, so the VideoPlayer never outputs audio.
                    vid.audioOutputMode = VideoAudioOutputMode.None;
                }
                if (target != null)
                {
                    vid.renderMode = VideoRenderMode.RenderTexture;
                    vid.targetTexture = target;
                }
                else
                {
                    // With no target texture, the video is drawn by overriding a material rather
                    // than into a texture.
                    vid.renderMode = VideoRenderMode.MaterialOverride;
                }

                if (has_flag(flags, PlatMoviePlaybackFlags.HAS_EXTERNAL_AUDIO))
                {
                    // With external time, playback follows externalReferenceTime, which SyncTime
                    // sets.
                    vid.timeReference = VideoTimeReference.ExternalTime;
                }
                else
                {
                    vid.timeReference = VideoTimeReference.InternalTime;
                }
                vid.source = VideoSource.Url;
                vid.isLooping = has_flag(flags, PlatMoviePlaybackFlags.LOOP);
                // The URL is set after every other setting; in the editor this call also creates
                // the temporary copy.
                vid.url = make_file_name(video_name);
            }

            public void Destroy()
            {
                if (m_vid != null)
                {
                    m_vid.Stop();
                    // Removed immediately, not at the end of the frame, because other renderers
                    // share the same GameObject.
                    UnityEngine.Object.DestroyImmediate(m_vid);
                    m_vid = null;
                }
                if (m_temp_file != null)
                {
                    System.IO.File.Delete(m_temp_file);
                    m_temp_file = null;
                }
            }

            /// <summary>
            /// Yields one frame per check until prop is true or max_iterations frames have passed;
            /// on timeout it ends without any error, so callers must not assume the condition holds
            /// afterwards.
            /// </summary>
            static IEnumerator wait_for(Func<bool> prop, int max_iterations, string what)
            {
                while (!prop())
                {
                    yield return null;
                    if (--max_iterations <= 0)
                    {
                        break;
                    }
                }
            }

            /// <summary>
            /// Meant to run as a Unity coroutine, where yielding a nested enumerator waits for it
            /// to finish. In the editor it first waits 50 frames, then calls Play and waits up to
            /// 1000 frames for preparation and then up to 1000 more for playback to start.
            /// </summary>
            IEnumerator IPlatMovieRenderer.InitiatePlayback()
            {
                if (UnityEngine.Application.isEditor)
                {
                    int l = 50;
                    while (l-- > 0)
                    {
                        yield return null;
                    }
                }
                m_vid.Play();
                yield return wait_for(() => m_vid.isPrepared, 1000, "isPrepared");
                yield return wait_for(() => m_vid.isPlaying, 1000, "isPlaying");
            }

            void IPlatMovieRenderer.Stop()
            {
                if (m_vid != null)
                {
                    m_vid.Stop();
                }
            }

            void IPlatMovieRenderer.Pause()
            {
                if (m_vid != null)
                {
                    m_vid.Pause();
                }
            }

            void IPlatMovieRenderer.Unpause()
            {
                if (m_vid != null)
                {
                    m_vid.Play();
                }
            }

            bool IPlatMovieRenderer.IsPlaying()
            {
                // Reports false only when a player exists and is not playing; after Destroy it
                // reports true.
                if (m_vid != null && !m_vid.isPlaying)
                {
                    return false;
                }
                return true;
            }

            void IPlatMovieRenderer.SyncTime(double time)
            {
                if (m_vid != null)
                {
                    m_vid.externalReferenceTime = time;
                }
            }

            Texture IPlatMovieRenderer.GetInternalTexture()
            {
                if (m_vid != null)
                {
                    return m_vid.texture;
                }
                return null;
            }
        }

        private static bool should_attach_resource_monitor()
        {
            return false;
        }

        /*
         * Version of the file check that works during play AND during editing.
         */
        private static bool does_movie_exist(string name)
        {
            // In the editor, this checks the .binary file rather than the .mp4, matching the file
            // that make_file_name copies from.
            string f = make_original_file_name(name);
            if (UnityEngine.Application.isEditor)
            {
                f = string.Format("{0}.binary", f);
            }
            return System.IO.File.Exists(f);
        }

        IPlatMovieRenderer IPlatMoviePlayer.CreateMovieRenderer(string movie_name, RenderTexture target,
                PlatMoviePlaybackFlags flags)
        {
            // A missing file gives a NullMovieRenderer, so callers always receive a renderer.
            if (!does_movie_exist(movie_name))
            {
                return new DORNEMEX.Platform.Null.NullMovieRenderer();
            }
            return new MovieRenderer(m_video_obj, movie_name, target, flags,
                                     error_handler);
        }

        void IPlatMoviePlayer.DestroyMovieRenderer(IPlatMovieRenderer mr)
        {
            // Only MovieRenderer instances need cleanup; null renderers and other types are
            // ignored.
            MovieRenderer m = mr as MovieRenderer;
            if (m != null)
            {
                m.Destroy();
            }
        }

        bool IPlatMoviePlayer.DoesMovieExist(string name)
        {
            return does_movie_exist(name);
        }
    }
}
