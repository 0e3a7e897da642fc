/*
 * Holds inspector-assigned UI sprites and colors on a singleton component and serves them through
 * static getters that read the singleton instance. Race status button art comes from one of two
 * asset sets, chosen per event by whether that event sits in a chase bracket. One overload family
 * reads the player's live season progress; the other reads a championship season looked up by id.
 * Employee photos are indexed into a dictionary on first request, and all index and id lookups
 * rely on the caller passing a valid value.
 */
using DORNEMEX.GameState;
using DORNEMEX.Globals;
using DORNEMEX.Types;
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX.UI
{
    public class UIAssetWarehouse : MonoSingleton<UIAssetWarehouse>
    {
        /// <summary>
        /// One complete look for the race status button; the warehouse keeps one set for chase
        /// events and one for the rest, and every race status getter picks a whole set at once.
        /// </summary>
        [System.Serializable]
        struct UIAssets
        {
            public Sprite race_status_button_sprite;
            public Color race_status_button_title_color;
            public Color race_status_button_text_color;
            public Sprite race_status_logo_bg_sprite;
        };

        [SerializeField]
        UIAssets m_chase_assets;

        [SerializeField]
        UIAssets m_nochase_assets;

        [SerializeField]
        Sprite managerHeadshot;

        [SerializeField]
        Sprite nascarOfficial;

        [SerializeField]
        Sprite[] manufacturerLogos;

        [SerializeField]
        EventInfo[] fakeCareerEvents;

        [SerializeField]
        Sprite additionalPacksIcon;

        [SerializeField]
        Sprite femaleCustomHeadShot;

        [SerializeField]
        Sprite maleCustomHeadshot;

        [SerializeField]
        Sprite defaultDriverHeadShot;

        [SerializeField]
        Sprite genericCustomTeamLogo;

        [SerializeField]
        Sprite genericCarNumberIcon;

        [SerializeField]
        Sprite[] teamEmployeePhotos;

        /// <summary>
        /// Stays null until the first GetEmployeePhoto call, which fills it so that EmployeeId(i)
        /// maps to element i of teamEmployeePhotos.
        /// </summary>
        Dictionary<EmployeeId, Sprite> teamEmployeePhotoDB;

        /// <summary>
        /// Returns true only when the season has a chase, the bracket of the target event is
        /// flagged chase, and the player is still in that bracket. For example, a player whose
        /// furthest bracket is 2 while the current event is in bracket 2 counts as in.
        /// </summary>
        static bool event_idx_should_show_chase_graphics(int event_idx)
        {
            ISeasonProgress progress = GSProxy.gameState.GetSeasonProgress();
            ISeasonInfo season = progress.GetSeasonInfo();
            if (season.hasChase)
            {
                bool inChase;
                if (progress.IsSeasonFinished())
                {
                    // A finished season ignores the passed index and judges by the final event,
                    // for both the membership test and the bracket lookup below.
                    event_idx = season.seasonEventList.Count - 1;
                    inChase = (progress.GetParticipantSeasonInfo(progress.GetPlayerParticipantId()).furthestBracketReachedIdx ==
                               season.seasonEventList[event_idx].seasonBracketIdx);
                }
                else
                {
                    // While the season runs, membership is tested against the current event, not
                    // the passed one; at event 0 the player always counts as in.
                    inChase = (progress.GetCurrentEventIdx() == 0 ||
                               progress.GetParticipantSeasonInfo(progress.GetPlayerParticipantId()).furthestBracketReachedIdx ==
                               season.seasonEventList[progress.GetCurrentEventIdx()].seasonBracketIdx);
                }
                
                return season.seasonBracketList[season.seasonEventList[event_idx].seasonBracketIdx].isChase && inChase;
            }

            return false;
        }

        /// <summary>
        /// For a fixed championship season picked by id, only the bracket's chase flag decides; no
        /// player progress is consulted.
        /// </summary>
        static bool event_idx_should_show_chase_graphics(SeasonId season_id, int event_idx)
        {
            ISeasonList seasonList = DORNEMEX.GameState.GSProxy.gameState.GetGameDataProvider().championshipSeasonList;
            ISeasonInfo season = seasonList.GetById(season_id);
            if (season.hasChase)
            {
                return season.seasonBracketList[season.seasonEventList[event_idx].seasonBracketIdx].isChase;
            }
            return false;
        }
        /// <summary>
        /// The chosen set is a struct returned by value, so the getters below each read a copy of
        /// one field.
        /// </summary>
        static UIAssets asset_set_for_event_idx(int event_idx)
        {
            if (event_idx_should_show_chase_graphics(event_idx))
            {
                return MonoSingleton<UIAssetWarehouse>.Instance.m_chase_assets;
            }
            return MonoSingleton<UIAssetWarehouse>.Instance.m_nochase_assets;
        }

        static UIAssets asset_set_for_event_idx(SeasonId season_id, int event_idx)
        {
            if (event_idx_should_show_chase_graphics(season_id, event_idx))
            {
                return MonoSingleton<UIAssetWarehouse>.Instance.m_chase_assets;
            }
            return MonoSingleton<UIAssetWarehouse>.Instance.m_nochase_assets;
        }



        /// <summary>
        /// Each race status getter has two overloads: the index-only form follows the player's live
        /// season, the season-id form a fixed championship season.
        /// </summary>
        public static Sprite GetRaceStatusButtonTopGraphic(int event_idx) {
            return asset_set_for_event_idx(event_idx).race_status_button_sprite;
        }

        public static Sprite GetRaceStatusButtonTopGraphic(SeasonId season_id, int event_idx)
        {
            return asset_set_for_event_idx(season_id, event_idx).race_status_button_sprite;
        }

        public static Color GetRaceStatusButtonTrackTextColor(int event_idx) {
            return asset_set_for_event_idx(event_idx).race_status_button_text_color;
        }

        public static Color GetRaceStatusButtonTrackTextColor(SeasonId season_id, int event_idx)
        {
            return asset_set_for_event_idx(season_id, event_idx).race_status_button_text_color;
        }

        public static Color GetRaceStatusButtonTitleColor(int event_idx)
        {
            return asset_set_for_event_idx(event_idx).race_status_button_title_color;
        }

        public static Color GetRaceStatusButtonTitleColor(SeasonId season_id, int event_idx)
        {
            return asset_set_for_event_idx(season_id, event_idx).race_status_button_title_color;
        }

        public static Sprite GetRaceStatusButtonLogoBoxBackground(int event_idx) {
            return asset_set_for_event_idx(event_idx).race_status_logo_bg_sprite;
        }

        public static Sprite GetRaceStatusButtonLogoBoxBackground(SeasonId season_id, int event_idx)
        {
            return asset_set_for_event_idx(season_id, event_idx).race_status_logo_bg_sprite;
        }

        public static Sprite GetRaceManagerHeadshot()
        {
            return MonoSingleton<UIAssetWarehouse>.Instance.managerHeadshot;
        }

        public static Sprite GetNascarOfficialHeadshot()
        {
            return MonoSingleton<UIAssetWarehouse>.Instance.nascarOfficial;
        }

        /// <summary>
        /// No bounds check here; an index outside the serialized array makes the access throw.
        /// </summary>
        public static Sprite GetManufacturerLogo(int index)
        {
            return MonoSingleton<UIAssetWarehouse>.Instance.manufacturerLogos[index];
        }

        public static EventInfo GetFakeCareerEvent(int index)
        {
            return MonoSingleton<UIAssetWarehouse>.Instance.fakeCareerEvents[index];
        }

        public static Sprite GetAdditionalPackIcon()
        {
            return MonoSingleton<UIAssetWarehouse>.Instance.additionalPacksIcon;
        }

        public static Sprite GetCustomHeadshot()
        {
            return MonoSingleton<UIAssetWarehouse>.Instance.defaultDriverHeadShot;
        }

        public static Sprite GetCustomTeamLogo()
        {
            return MonoSingleton<UIAssetWarehouse>.Instance.genericCustomTeamLogo;
        }

        public static Sprite GetGenericCarNumberIcon()
        {
            return MonoSingleton<UIAssetWarehouse>.Instance.genericCarNumberIcon;
        }

        /// <summary>
        /// Builds the dictionary once, from array positions, and reuses it on later calls; an id
        /// with no matching entry makes the indexer throw.
        /// </summary>
        public static Sprite GetEmployeePhoto(EmployeeId employee_id)
        {
            if (MonoSingleton<UIAssetWarehouse>.Instance.teamEmployeePhotoDB == null)
            {
                MonoSingleton<UIAssetWarehouse>.Instance.teamEmployeePhotoDB = new Dictionary<EmployeeId, Sprite>();
                for (int i = 0; i < MonoSingleton<UIAssetWarehouse>.Instance.teamEmployeePhotos.Length; i++)
                {
                    MonoSingleton<UIAssetWarehouse>.Instance.teamEmployeePhotoDB.Add(new EmployeeId(i), MonoSingleton<UIAssetWarehouse>.Instance.teamEmployeePhotos[i]);
                }
            }
            return MonoSingleton<UIAssetWarehouse>.Instance.teamEmployeePhotoDB[employee_id];
        }

        [SerializeField]
        Sprite ProLeagueLogo;
        public static Sprite GetProLeagueLogo()
        {
            return MonoSingleton<UIAssetWarehouse>.Instance.ProLeagueLogo;
        }
    }
}
