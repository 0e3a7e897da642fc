/*
 * Static helpers for multiplayer screens. They search the event sets from the game or league data
 * providers, find the host or local user in a user list, map lobby types and tournament classes to
 * labels or sprites, and look up lap counts. Tournament disclaimer coroutines fetch the event info
 * from the net game model and present a popup only when the server message is well formed.
 */
using System.Collections.Generic;
using System.Collections;
using WebAPI;
using WebAPI.Responses;
using DORNEMEX.GameState;
using DORNEMEX;
using DORNEMEX.NG;
using DORNEMEX.UI;
using DORNEMEX.UI.Screens;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using DORNEMEX.Utility.Coroutines;
using DORNEMEX.Types;
using DORNEMEX.Globals;
using DORNEMEX.Debug;

namespace DORNEMEX.Utility {
    public static class MultiplayerUtil
    {
        public static readonly string[] DAMAGE_LABELS = { "Off", "On" };

        public static readonly TrackSettingsConfig.DamageSettings MP_DAMAGE_MODE = TrackSettingsConfig.DamageSettings.LIGHT_DAMAGE;

        /// <summary>
        /// Any setting other than NO_DAMAGE counts as enabled, so LIGHT_DAMAGE returns true.
        /// </summary>
        public static bool IsDamageEnabled( TrackSettingsConfig.DamageSettings d ) {
            return (d != TrackSettingsConfig.DamageSettings.NO_DAMAGE);
        }

        /// <summary>
        /// Linear search through the game data provider's multiplayer event sets. Returns the first
        /// set whose id matches, or null when none does.
        /// </summary>
        public static IEventSet FindEventSetGivenId( EventSetId event_set_id ) {
            IEventSet[] es = GSProxy.gameState.GetGameDataProvider().multiplayerEventSets;
            for( int i = 0; i < es.Length; ++i ) {
                if( es[i].id == event_set_id ) {
                    return es[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Same search, but over the event sets of the given league's data provider.
        /// </summary>
        public static IEventSet FindEventSetGivenId( EventSetId event_set_id, LeagueType league ) {
            IEventSet[] es = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueDataProvider( league ).multiplayerEventSets;
            for( int i = 0; i < es.Length; ++i ) {
                if( es[i].id == event_set_id ) {
                    return es[i];
                }
            }
            return null;
        }

        /// <summary>
        /// INVALID and any value without a case return null, so callers must handle a missing
        /// label.
        /// </summary>
        public static string ConvertLobbyTypeIntoString( NetGameSessionType sessionType ) {
            switch( sessionType ) {
                case NetGameSessionType.HOST:
                {
                    return "Hosted";
                }

                case NetGameSessionType.NORMAL:
                {
                    return "Normal";
                }

                case NetGameSessionType.NO_RULES:
                {
                    return "No Rules";
                }

                case NetGameSessionType.DUEL:
                {
                    return "Duel";
                }

                case NetGameSessionType.INVALID:
                default: {
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns true only when a single user carries both the local flag and the master flag. A
        /// local user and a separate master user give false.
        /// </summary>
        public static bool IsLocalUserAlsoHost( IList<DORNEMEX.GameState.INetUser> userList ) {
            foreach( DORNEMEX.GameState.INetUser user in userList ) {
                if( user.isLocalUser == true && user.isMasterUser == true ) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first user with the master flag, or null for an empty list or no match.
        /// </summary>
        public static DORNEMEX.GameState.INetUser FindHostUser( IList<DORNEMEX.GameState.INetUser> userList ) {
            foreach( DORNEMEX.GameState.INetUser user in userList ) {
                if( user.isMasterUser == true ) {
                    return user;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first user with the local flag, or null when none is found.
        /// </summary>
        public static DORNEMEX.GameState.INetUser FindLocalUser( IList<DORNEMEX.GameState.INetUser> userList ) {
            foreach( DORNEMEX.GameState.INetUser user in userList ) {
                if( user.isLocalUser == true ) {
                    return user;
                }
            }

            return null;
        }

        /// <summary>
        /// The race length chooses a length-info entry, and that entry gives the lap count for this
        /// event's id.
        /// </summary>
        public static int GetLapCount( IEventInfo ei, TrackSettingsConfig.RaceLengthType rl ) {

            var info = TrackSettingsConfig.GetRaceLengthInfo( rl );

            return info.GetLapCountForEvent( ei.id );
        }

        /// <summary>
        /// Only Final_A to Final_D have sprites. Any other class, including Invalid, returns null.
        /// </summary>
        public static UnityEngine.Sprite RetrieveMultiplayerCompetitionClassLogo( DORNEMEX.GameState.TournamentClass rs_class ) {
            switch ( rs_class ) {
                case DORNEMEX.GameState.TournamentClass.Final_A: {
                    return MachStyleSupplier.multiplayerCompetitionARankSprite;
                }

                case DORNEMEX.GameState.TournamentClass.Final_B: {
                    return MachStyleSupplier.multiplayerCompetitionBRankSprite;
                }

                case DORNEMEX.GameState.TournamentClass.Final_C: {
                    return MachStyleSupplier.multiplayerCompetitionCRankSprite;
                }

                case DORNEMEX.GameState.TournamentClass.Final_D: {
                    return MachStyleSupplier.multiplayerCompetitionDRankSprite;
                }

                default: {
                    return null;
                }
            }
        }

        public static List<int> GetRankCounts( TRNEventInfoResponse r ) {
            List<int> rankCounts = new List<int>( 3 );

            for( var i = rankCounts.Count; i < 3; i++ ) {
                rankCounts.Add(0);
            }

            return rankCounts;
        }

        /// <summary>
        /// Ends silently at each failed step: no net game model, no response value, an empty popup
        /// message, or a message that does not split into exactly two parts. Otherwise it waits
        /// until the popup screen finishes.
        /// </summary>
        public static IEnumerator ShowTournamentDisclaimer(LeagueType league) {
            INetGameModel ngm = GSProxy.gameState.GetNetGameModel();
            if(ngm == null) {
                yield break;
            }

            // The request coroutine is wrapped so its response can be read after the yield.
            ProductiveCoroutine<TRNEventInfoResponse> op = new ProductiveCoroutine<TRNEventInfoResponse>(ngm.GetTournamentEventInfo(ngm.GetTournamentIdForLeague(league)));
            yield return op;
            if(op.HasValue() == false) {
                yield break;
            }
            TRNEventInfoResponse eir = op.Value();

            string msg = eir.PopupMessage;

            if(string.IsNullOrEmpty(eir.PopupMessage)) {
                yield break;
            }

            // The message must have the form "title~message". "Prizes~Top three win" becomes the
            // title "Prizes" and the body "Top three win", while "a~b~c" splits into three parts
            // and nothing is shown.
            string[] parts = msg.Split('~');
            if(parts.Length != 2) {
                yield break;
            }

            string title = parts[0];
            string message = parts[1];

            var prizesPopup = new MachPopupHandler(UI.MachUI.HandlerAction.HA_PRESENT,title, message, true);
            yield return MachUIWindowManager.DoScreen(prizesPopup);
        }

        // Maybe show the tournament disclaimer, if we think we are in a tournament.
        public static IEnumerator MaybeShowTournamentDisclaimer(INetLobby lob) {
            // A null lobby or a lobby with an Invalid tournament class shows nothing. Otherwise
            // the lobby's league picks the tournament.
            if(lob == null) {
                yield break;
            }

            if(lob.tournamentClass == DORNEMEX.GameState.TournamentClass.Invalid) {
                // not a tournament
                yield break;
            }

            yield return ShowTournamentDisclaimer(lob.league);
        }
    }
}
