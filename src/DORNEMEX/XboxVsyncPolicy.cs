/*
 * Switches vsync on entering and leaving a track. The constructor and NotifyLeaveTrack turn vsync
 * off, and NotifyEnterTrack sets a count of 2 when should_lock_vsync allows it.
 */
using UnityEngine;
using DORNEMEX.Types;
using DORNEMEX.GameState;

namespace DORNEMEX
{
    public class XboxVsyncPolicy : DORNEMEX.IPlatformVsyncPolicy
    {
        public XboxVsyncPolicy()
        {
            QualitySettings.vSyncCount = 0;
        }

        /// <summary>
        /// Locks unless the platform is enhanced and patch data exists with an optimization setting
        /// other than QUALITY. So a non-enhanced platform, or an enhanced one with no patch data,
        /// locks, while an enhanced one set to anything but QUALITY does not.
        /// </summary>
        private static bool should_lock_vsync()
        {
            PlatformType p = PlatformProxy.platformFeatures.GetPlatformType();
            if (p.isEnhanced)
            {
                DORNEMEX.GameState.SettingsAddenda.Day1PatchData d =
                    GSProxy.playerState.GetSettingsAddenda().GetDay1PatchData();
                if (d != null)
                {
                    return d.gfxOptimization == Settings.GfxOptimizationSetting.QUALITY;
                }
            }
            return true;
        }

        void IPlatformVsyncPolicy.NotifyEnterTrack()
        {
            if (should_lock_vsync()) 
            {
                // A count of 2 waits for every second vertical blank, which caps frame rate at
                // half the display refresh, for example 30 fps on a 60 Hz display.
                QualitySettings.vSyncCount = 2;
            }
        }

        void IPlatformVsyncPolicy.NotifyLeaveTrack()
        {
            QualitySettings.vSyncCount = 0;
        }
    }
}
