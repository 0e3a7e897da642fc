/*
 * Career persona list: the player's own persona at index 0, followed by the league's career
 * personas. One league persona may be left out when it owns the car appearance the player is
 * using. The list also answers ISelectedDrivers with a single fixed career driver info for every
 * player and league. The player persona reads its names from career progress on each access, and
 * its car number is set from outside.
 */
using DORNEMEX;
using DORNEMEX.GameState;
using DORNEMEX.Types;
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX
{
    public class CareerPersonaList : SimplePersonaList, ISelectedDrivers
    {
        /// <summary>
        /// Every player index and league gets this same object, carrying the career persona and
        /// career appearance ids.
        /// </summary>
        private class CareerPlayerDriverInfo : ISelectedDriverInfo
        {
            public PersonaId base_persona_id { get { return PersonaId.CAREER_PERSONA_ID; } }
            public CarAppearanceId appearance_id { get { return CarAppearanceId.CAREER_ID; } }
        }

        private CareerPlayerDriverInfo m_driver_info = new CareerPlayerDriverInfo();

        // This needs to be kept up-to-date with the player education/etc.
        //
        private class CareerPlayerPersona : IPersona
        {
            /// <summary>
            /// Stays 0 until SetPlayerCarNumber is called.
            /// </summary>
            private int m_car_number;

            public void SetCarNumber( int n )
            {
                m_car_number = n;
            }

            /// <summary>
            /// Reads career progress on every call, so the name follows the current save; the cast
            /// requires the progress object to be a CareerProgress.
            /// </summary>
            private static string first_name()
            {
                var progress = (CareerProgress)GSProxy.gameState.GetCareerProgress();
                return progress.GetCharacterFirstName();
            }

            private static string last_name()
            {
                var progress = (CareerProgress)GSProxy.gameState.GetCareerProgress();
                return progress.GetCharacterLastName();
            }

            private static string driver_name()
            {
                return string.Format( "{0} {1}", first_name(), last_name() );
            }

            private static string twitter_handle()
            {
                return string.Format( "@{0}{1}", first_name().Replace( ' ', '_' ), last_name().Replace( ' ', '_' ) );
            }

            public PersonaId id { get { return PersonaId.CAREER_PERSONA_ID; } }
            public PersonaId assetId { get { return PersonaId.CAREER_PERSONA_ID; } }
            public string driverName { get { return driver_name(); } }
            public string firstName { get { return first_name(); } }
            public string lastName { get { return last_name(); } }
            public string twitterHandle { get { return twitter_handle(); } }
            public bool isVerifiedPlayer { get { return false; } }
            public string homeTown { get { return "####INVALID####"; } }
            public int carNumber { get { return m_car_number; } }
            public string carNumberString { get { return m_car_number.ToString(); } }
            public string starDriverAssetName { get { return string.Empty; } }
            public TextAsset characterPreset { get { return null; } }
            public AISkill aiSkill { get { return AISkill.CreateBogus(); } }
            public string unlockKey { get { return null; } }
        }

        private CareerPlayerPersona m_player_persona = new CareerPlayerPersona();

        private List<IPersona> m_list;

        /// <summary>
        /// Adds the player persona first so it always sits at index 0; with no appearance to
        /// exclude, the league list is added as it stands.
        /// </summary>
        public CareerPersonaList( LeagueType league ) : base( null )
        {
            m_list = new List<IPersona>();

            m_list.Add( m_player_persona );

            add_career_personas_minus_player_car( league, null );

            SetList( m_list );
        }

        public CareerPersonaList( LeagueType league, CarAppearanceId car_appearance_to_remove ) : base( null )
        {
            m_list = new List<IPersona>();

            m_list.Add( m_player_persona );

            add_career_personas_minus_player_car( league, car_appearance_to_remove );

            SetList( m_list );
        }

        /// <summary>
        /// Adds every league career persona and removes the one with the lowest chaseWeight; strict
        /// less-than keeps the first on ties. m_list must already hold exactly the player persona,
        /// so that position i in rl is i + 1 in m_list.
        /// </summary>
        private void add_career_personas_minus_lowest_chase_ranked_driver( LeagueType league )
        {
            var rl = InterfaceSingleton< LeagueManager, ILeagueManager >.Instance.GetLeagueDataProvider( league ).careerPersonaList;
            int lowest_chase = int.MaxValue;
            int lowest_id = -1;

            for( int i = 0; i < rl.Count; ++i )
            {
                m_list.Add( rl[ i ] );

                if( rl[ i ].aiSkill.chaseWeight < lowest_chase )
                {
                    lowest_chase = rl[ i ].aiSkill.chaseWeight;
                    lowest_id = i + 1; // Account for removal of the player persona.
                }
            }

            m_list.RemoveAt( lowest_id );
        }

        /// Remove the player car persona from the list.
        ///
        private void add_career_personas_minus_player_car( LeagueType league, CarAppearanceId car_appearance_to_remove )
        {
            var pil = InterfaceSingleton< LeagueManager, ILeagueManager >.Instance.GetLeagueDataProvider( league ).careerPersonaList;
            PersonaId personaToRemove = null;
            if( car_appearance_to_remove != null )
            {
                personaToRemove = CarAppearanceManager.GetPersonaForCarAppearance( car_appearance_to_remove );
            }

            for( int i = 0; i < pil.Count; ++i )
            {
                if( pil[ i ].assetId != personaToRemove )
                {
                    m_list.Add( pil[ i ] );
                }
            }
        }

        /// <summary>
        /// Changes the persona already held in the list in place, so readers see the new number
        /// without the list being rebuilt.
        /// </summary>
        public void SetPlayerCarNumber( int n )
        {
            m_player_persona.SetCarNumber( n );
        }

        #region ISelectedDrivers
        /// <summary>
        /// All lookups return the one shared info whatever index or league is asked for, and Set
        /// ignores its arguments.
        /// </summary>
        ISelectedDriverInfo ISelectedDrivers.this[ int player_idx ] { get { return m_driver_info; } }
        ISelectedDriverInfo ISelectedDrivers.GetForLeague( LeagueType t, int player_idx ) { return m_driver_info; }
        void ISelectedDrivers.Set( int player_idx, PersonaId p, CarAppearanceId c ) { }
        #endregion

        /// <summary>
        /// The same instance that sits at index 0 of the list.
        /// </summary>
        public IPersona GetPlayerPersona()
        {
            return m_player_persona;
        }
    }
}
