/*
 * Shared platform-facing data types: per-platform marketplace product IDs, user identity, keyboard
 * results and privilege kinds. It also defines the contracts for movie playback, movie audio and a
 * source of league info.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

namespace DORNEMEX
{
    public struct MarketplaceProductPlatformId
    {
        public string xb1_id;
        public string ps4_id;
        public string steam_id;
    };

    public struct PlatformUserInfo
    {
        public string name;
        public int ps4_user_id;
        public int xb1_user_id;
        public string xb1_uid;
    }

    public enum PlatformKeyboardExitState
    {
        ACCEPTED,
        CANCELED
    };

    public struct PlatformKeyboardResult
    {
        public string text;
        public PlatformKeyboardExitState exit_state;
    }

    public enum PlatformPrivilegeTypes
    {
        MULTIPLAYER,            // Can play MP mode
        VOICE_CHAT,             // Can use voice chat in MP
    }

    public enum RenderEvent
    {
        LOAD,
        GBUFFER,
    }

    /// <summary>
    /// Because this derives from IDisposable, whoever creates a movie audio source must Dispose it
    /// when finished.
    /// </summary>
    public interface IMovieAudioSource : IDisposable
    {
        void Play();
        void Stop();
        void Pause();
        double GetTime();
        bool IsPlaying();
    }

    public interface IMovieInstance : IDisposable
    {
        void Create();
        /// <summary>
        /// Play returns an IEnumerator to be run as a Unity coroutine; the overload also takes
        /// on_play_cb, a callback.
        /// </summary>
        System.Collections.IEnumerator Play();
        System.Collections.IEnumerator Play(System.Action on_play_cb);
        void Stop();
        void Pause();
        bool IsPlaying();
        Texture GetInternalTexture();
    }

    public interface ILeagueInfoWarehouse
    {
        List<LeagueInfo> GetLeagueInfos();
    }
}
