/*
 * Holds fixed balance tables for team facilities in four leagues (cup, xfinity, truck and dirt)
 * and hands them out through static getters. Static field initializers build per-league arrays at
 * type initialization: chassis lists, facility and department upgrade costs, employee and pit crew
 * training costs, a 64-entry employee roster, and three preset facility configs per league keyed
 * by star rank. The instance constructor bundles each league's tables with a price and a freshly
 * generated employee pool, gathers the ranked presets, and stores a logo list, all in static
 * fields. GetStaticDataByLeague, GetFacilityConfigForTeam and GetCustomTeamLogoList read those
 * constructor-filled fields, so they only have data once an instance exists.
 * GetFilteredEmployeeInfos and GetCustomTeamNameList read initializer-built arrays and work before
 * that.
 */
using DORNEMEX.GameState;
using DORNEMEX.Types;
using UnityEngine;

namespace DORNEMEX.Game
{
    /// <summary>
    /// Every member a caller uses is static, and the instance exists so the constructor can fill
    /// the league bundles and logo list. Building a second instance rebuilds both bundles,
    /// generates four new employee pools, and replaces the logo list for every caller at once.
    /// </summary>
    public class TeamDataLibrary : Singleton<TeamDataLibrary>
    {
        /// <summary>
        /// Team prices per league. The constructor passes each one as the first argument of that
        /// league's StaticTeamFacilityData, and it is used nowhere else in this class. Each league
        /// is far cheaper than the one above it: cup's 500000 is 12.5 times xfinity's 40000, which
        /// is 20 times truck's 2000, which is 8 times dirt's 250.
        /// </summary>
        private const int CUP_TEAM_PRICE = 500000;
        private const int XFINITY_TEAM_PRICE = 40000;
        private const int TRUCK_TEAM_PRICE = 2000;
        private const int DIRT_TEAM_PRICE = 250;

        /// <summary>
        /// Rating thresholds for the three star ranks. The preset configs below spell out the same
        /// numbers as literals (81 for three-star, 89 for four-star, 98 for five-star) instead of
        /// referring to these constants, so changing a constant here leaves those presets as they
        /// are.
        /// </summary>
        public const int RANK_A_RATING = 98;
        public const int RANK_B_RATING = 89;
        public const int RANK_C_RATING = 81;

        /// <summary>
        /// Per-employee skill caps. Every preset TeamEmployee below passes three of these as its
        /// last three arguments, mixed in different orders from entry to entry. The high cap of 12
        /// equals the top value in the second column of every employee training table. For example,
        /// a five-star entry with values 10, 6, 3 is paired with the high, medium and low caps 12,
        /// 6 and 3.
        /// </summary>
        public const int EMPLOYEE_HIGH_SKILL_CAP = 12;
        public const int EMPLOYEE_MED_SKILL_CAP = 6;
        public const int EMPLOYEE_LOW_SKILL_CAP = 3;

        /// <summary>
        /// Per-league bundle of shared tables, filled only by the constructor. Until an instance
        /// has been built it holds nothing the getters can return.
        /// </summary>
        private static LeagueBundle<StaticTeamFacilityData> m_league_static_data;

        /// <summary>
        /// One RankedBundle of three preset configs per league. The constructor points each league
        /// at the matching static field rather than copying it, because RankedBundle is a class, so
        /// the bundles stored here are the same objects the initializers built.
        /// </summary>
        private static LeagueBundle<RankedBundle<TeamFacilityConfig>> m_team_facility_configs;


        /// <summary>
        /// Logo list supplied to the constructor. It is static so GetCustomTeamLogoList can return
        /// it without an instance, and it is replaced whenever another instance is built.
        /// </summary>
        private static ICustomTeamLogoList m_custom_team_logo_list;

        /// <summary>
        /// By the time this body runs, every static field initializer in the class has already run
        /// in declaration order. The chassis, upgrade and training arrays and the ranked presets
        /// are therefore populated and can be passed straight in. The four league blocks repeat one
        /// pattern: generate a pool, then wrap price, tables, the shared roster and that pool into
        /// a StaticTeamFacilityData.
        /// </summary>
        public TeamDataLibrary( ICustomTeamLogoList custom_team_logo_list )
        {
            //Static Team Facility Data
            m_league_static_data = new LeagueBundle<StaticTeamFacilityData>();

            // An empty exclusion array is passed, and the call is repeated for each league, so
            // each league's data gets the result of its own call. The local variable is reassigned
            // each time rather than shared. All four leagues receive the same
            // m_team_employee_infos roster array.
            TeamEmployee[] employee_pool = TeamFacility.GenerateEmployeePool( new TeamEmployee[] { } );
            // Arguments go in this order: price, full chassis list, facility upgrades, department
            // upgrades, roster, employee training table, pit crew training table, pool. The
            // xfinity, truck and dirt blocks below keep the same order with their own tables.
            m_league_static_data.cup = new StaticTeamFacilityData( CUP_TEAM_PRICE, m_cup_chassis_types, m_cup_facility_upgrades,
                                                                    m_cup_department_upgrades, m_team_employee_infos,
                                                                    m_cup_employee_training_table, m_cup_pit_crew_training_table, employee_pool );

            employee_pool = TeamFacility.GenerateEmployeePool( new TeamEmployee[] { } );
            m_league_static_data.xfinity = new StaticTeamFacilityData( XFINITY_TEAM_PRICE, m_xfinity_chassis_types, m_xfinity_facility_upgrades,
                                                                    m_xfinity_department_upgrades, m_team_employee_infos,
                                                                    m_xfinity_employee_training_table, m_xfinity_pit_crew_training_table, employee_pool );

            employee_pool = TeamFacility.GenerateEmployeePool( new TeamEmployee[] { } );
            m_league_static_data.truck = new StaticTeamFacilityData( TRUCK_TEAM_PRICE, m_truck_chassis_types, m_truck_facility_upgrades,
                                                                    m_truck_department_upgrades, m_team_employee_infos,
                                                                    m_truck_employee_training_table, m_truck_pit_crew_training_table, employee_pool );

            employee_pool = TeamFacility.GenerateEmployeePool( new TeamEmployee[] { } );
            // Dirt passes a pit crew training table with a single row, where each of the other
            // three leagues passes six rows.
            m_league_static_data.dirt = new StaticTeamFacilityData( DIRT_TEAM_PRICE, m_dirt_chassis_types, m_dirt_facility_upgrades,
                                                                    m_dirt_department_upgrades, m_team_employee_infos,
                                                                    m_dirt_employee_training_table, m_dirt_pit_crew_training_table, employee_pool );

            // Collects the four ranked preset bundles. GetFacilityConfigForTeam looks up the
            // league here first, then the rank inside the returned bundle.
            m_team_facility_configs = new LeagueBundle<RankedBundle<TeamFacilityConfig>>();
            m_team_facility_configs.cup = m_cup_team_facility_config;
            m_team_facility_configs.xfinity = m_xfinity_team_facility_config;
            m_team_facility_configs.truck = m_truck_team_facility_config;
            m_team_facility_configs.dirt = m_dirt_team_facility_config;

            // Stored last; nothing above reads it.
            m_custom_team_logo_list = custom_team_logo_list;
        }


        /// <summary>
        /// Gets the top skill for a league by reading the last row of that league's employee
        /// training table. This relies on the table being listed in ascending order with the
        /// highest row last, and all four tables are. An empty table would make Length - 1 equal -1
        /// and throw IndexOutOfRangeException. Pit crew tables are not consulted here.
        /// </summary>
        private int get_max_skill_for_employees( LeagueType league )
        {
            switch ( league )
            {
                case LeagueType.CUP:
                    return m_cup_employee_training_table[m_cup_employee_training_table.Length - 1].skillLevel;
                case LeagueType.XFINITY:
                    return m_xfinity_employee_training_table[m_xfinity_employee_training_table.Length - 1].skillLevel;
                case LeagueType.TRUCK:
                    return m_truck_employee_training_table[m_truck_employee_training_table.Length - 1].skillLevel;
                case LeagueType.DIRT:
                    return m_dirt_employee_training_table[m_dirt_employee_training_table.Length - 1].skillLevel;
                // Any LeagueType other than the four named cases yields a max skill of 0.
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Forwards to the bundle built in the constructor. Which stored entry answers a given
        /// league is decided by LeagueBundle.GetByLeague.
        /// </summary>
        public static StaticTeamFacilityData GetStaticDataByLeague( LeagueType league )
        {
            return m_league_static_data.GetByLeague( league );
        }

        /// <summary>
        /// Two-step lookup: team.league picks the league's RankedBundle, then team.ranking picks a
        /// preset within it. For a cup team with ranking 4 it returns the four-star preset: rating
        /// 89, five chassis types, ten employees. A ranking such as 0 or 6 falls back to the
        /// three-star preset inside GetByRank. A null team throws when team.league is read.
        /// </summary>
        public static TeamFacilityConfig GetFacilityConfigForTeam( ITeamDisplay team )
        {
            return m_team_facility_configs.GetByLeague( team.league ).GetByRank( team.ranking );
        }

        /// <summary>
        /// Returns the master roster minus every entry whose id matches an employee in
        /// excluded_employees, keeping the roster's order. The result length is fixed up front as
        /// roster length minus excluded count. Worked case: 64 entries with excluded ids 3 and 10
        /// gives 62 slots. Entries 0 to 2 fill slots 0 to 2, entry 4 goes to slot 3, entry 11 to
        /// slot 9, and entry 63 to slot 61. This reads only the initializer-built roster, so it
        /// works before any instance exists.
        /// </summary>
        public static TeamEmployeeInfo[] GetFilteredEmployeeInfos( TeamEmployee[] excluded_employees )
        {
            // The size assumes each excluded employee matches exactly one roster entry. Each
            // excluded employee with no match, or two excluded employees sharing one id, leaves
            // the array one slot short. The last writes then fall past its end with
            // IndexOutOfRangeException. A null excluded_employees throws here when .Length is
            // read.
            TeamEmployeeInfo[] info_list = new TeamEmployeeInfo[m_team_employee_infos.Length - excluded_employees.Length];
            int removed_count = 0;
            // Work grows as roster size times excluded count, because every roster entry triggers
            // a linear search of the exclusion list.
            for ( int i = 0; i < m_team_employee_infos.Length; i++ )
            {
                // Array.Find runs the lambda immediately, so it always sees the current i. When no
                // excluded id matches, Find returns the element type's default, which the check
                // below treats as "keep this entry".
                TeamEmployee exclude = System.Array.Find( excluded_employees, e => ( e.id == m_team_employee_infos[i].id ) );
                if ( exclude == null )
                {
                    // i - removed_count is the next free slot. Each exclusion so far shifts later
                    // entries one place left, so the kept entries stay packed with no gaps.
                    info_list[i - removed_count] = m_team_employee_infos[i];
                }
                else
                {
                    removed_count++;
                }
            }

            // The array is new on every call, so callers can reorder or resize their copy without
            // touching the roster itself.
            return info_list;
        }

        /// <summary>
        /// Returns whatever the most recent constructor call stored. Before any instance has been
        /// built it returns null, the default for an interface-typed static field.
        /// </summary>
        public static ICustomTeamLogoList GetCustomTeamLogoList()
        {
            return m_custom_team_logo_list;
        }

        /// <summary>
        /// Returns the static array itself, not a copy, so writing into the returned array changes
        /// the names every later caller sees. The array comes from a field initializer, so it is
        /// available before any instance exists.
        /// </summary>
        public static string[] GetCustomTeamNameList()
        {
            return m_custom_team_name_list;
        }

        /// <summary>
        /// Master roster of 64 employees. Each entry sits at the index equal to its EmployeeId, 0
        /// to 63, and every entry's third argument is null. The presets below rely on that match:
        /// they index this array by the id they want and copy its id and name. Reordering or
        /// removing entries would change which employee a preset names. An index of 64 or more
        /// would throw during type initialization.
        /// </summary>
        private static TeamEmployeeInfo[] m_team_employee_infos = new TeamEmployeeInfo[] {
            new TeamEmployeeInfo( new EmployeeId(0), "Sergue Santos", null, GenderPresentation.MASC ), //ID 0
            new TeamEmployeeInfo( new EmployeeId(1), "Carol West", null, GenderPresentation.FEMME ), //ID 1
            new TeamEmployeeInfo( new EmployeeId(2), "Mark Finnigan", null, GenderPresentation.MASC), //ID 2
            new TeamEmployeeInfo( new EmployeeId(3), "Jillian Judd", null, GenderPresentation.FEMME),  //ID 3
            new TeamEmployeeInfo( new EmployeeId(4), "Jerome Higgins", null, GenderPresentation.MASC),  //ID 4
            new TeamEmployeeInfo( new EmployeeId(5), "Erin Voss", null, GenderPresentation.FEMME),   //ID 5
            new TeamEmployeeInfo( new EmployeeId(6), "Blake Baxter", null, GenderPresentation.MASC),  //ID 6
            new TeamEmployeeInfo( new EmployeeId(7), "Maggie Huxley", null, GenderPresentation.FEMME),   //ID 7
            new TeamEmployeeInfo( new EmployeeId(8), "Andrew Wexford", null, GenderPresentation.MASC ), //ID 8
            new TeamEmployeeInfo( new EmployeeId(9), "Andrea Jenkins", null, GenderPresentation.FEMME ), //ID 9
            new TeamEmployeeInfo( new EmployeeId(10), "Matt Brown", null, GenderPresentation.MASC), //ID 10
            new TeamEmployeeInfo( new EmployeeId(11), "Carol Williams", null, GenderPresentation.FEMME),  //ID 11
            new TeamEmployeeInfo( new EmployeeId(12), "David Peterson", null, GenderPresentation.MASC),  //ID 12
            new TeamEmployeeInfo( new EmployeeId(13), "Milly Weiss", null, GenderPresentation.FEMME),   //ID 13
            new TeamEmployeeInfo( new EmployeeId(14), "Chris Harris", null, GenderPresentation.MASC),  //ID 14
            new TeamEmployeeInfo( new EmployeeId(15), "Holly Mavel", null, GenderPresentation.FEMME),   //ID 15
            new TeamEmployeeInfo( new EmployeeId(16), "Robert Westerson", null, GenderPresentation.MASC), //ID 16
            new TeamEmployeeInfo( new EmployeeId(17), "Harriet Hilf", null, GenderPresentation.FEMME ), //ID 17
            new TeamEmployeeInfo( new EmployeeId(18), "Quentin Hicks", null, GenderPresentation.MASC), //ID 18
            new TeamEmployeeInfo( new EmployeeId(19), "May Sanders", null, GenderPresentation.FEMME),  //ID 19
            new TeamEmployeeInfo( new EmployeeId(20), "Roy Baxter", null, GenderPresentation.MASC),  //ID 20
            new TeamEmployeeInfo( new EmployeeId(21), "Maggie Palmer", null, GenderPresentation.FEMME),   //ID 21
            new TeamEmployeeInfo( new EmployeeId(22), "Dyllan Henderson", null, GenderPresentation.MASC),  //ID 22
            new TeamEmployeeInfo( new EmployeeId(23), "Stella Jones", null, GenderPresentation.FEMME),   //ID 23
            new TeamEmployeeInfo( new EmployeeId(24), "Jake Wiggins", null, GenderPresentation.MASC), //ID 24
            new TeamEmployeeInfo( new EmployeeId(25), "Doreen Black", null, GenderPresentation.FEMME ), //ID 25
            new TeamEmployeeInfo( new EmployeeId(26), "Harrison Blake", null, GenderPresentation.MASC), //ID 26
            new TeamEmployeeInfo( new EmployeeId(27), "Sarah Belladeaux", null, GenderPresentation.FEMME),  //ID 27
            new TeamEmployeeInfo( new EmployeeId(28), "Mark Santos", null, GenderPresentation.MASC),  //ID 28
            new TeamEmployeeInfo( new EmployeeId(29), "Midge Cullins", null, GenderPresentation.FEMME),   //ID 29
            new TeamEmployeeInfo( new EmployeeId(30), "Carlos Garcia", null, GenderPresentation.MASC),  //ID 30
            new TeamEmployeeInfo( new EmployeeId(31), "Marcie Kim", null, GenderPresentation.FEMME),   //ID 31
            new TeamEmployeeInfo( new EmployeeId(32), "Bryan Swanson", null, GenderPresentation.MASC), //ID 32
            new TeamEmployeeInfo( new EmployeeId(33), "Ellie Marsters", null, GenderPresentation.FEMME ), //ID 33
            new TeamEmployeeInfo( new EmployeeId(34), "Gus Walsh", null, GenderPresentation.MASC), //ID 34
            new TeamEmployeeInfo( new EmployeeId(35), "Tammy Masterson", null, GenderPresentation.FEMME),  //ID 35
            new TeamEmployeeInfo( new EmployeeId(36), "Ryan Briggs", null, GenderPresentation.MASC),  //ID 36
            new TeamEmployeeInfo( new EmployeeId(37), "Wendy Ammons", null, GenderPresentation.FEMME),   //ID 37
            new TeamEmployeeInfo( new EmployeeId(38), "Max Harris", null, GenderPresentation.MASC),  //ID 38
            new TeamEmployeeInfo( new EmployeeId(39), "Marie Milano", null, GenderPresentation.FEMME),   //ID 39
            new TeamEmployeeInfo( new EmployeeId(40), "Andrew Mavis", null, GenderPresentation.MASC), //ID 40
            new TeamEmployeeInfo( new EmployeeId(41), "Janice Holden", null, GenderPresentation.FEMME ), //ID 41
            new TeamEmployeeInfo( new EmployeeId(42), "William Scott", null, GenderPresentation.MASC), //ID 42
            new TeamEmployeeInfo( new EmployeeId(43), "Janelle Mathers", null, GenderPresentation.FEMME),  //ID 43
            new TeamEmployeeInfo( new EmployeeId(44), "Hector Santos", null, GenderPresentation.MASC),  //ID 44
            new TeamEmployeeInfo( new EmployeeId(45), "Siri Sandoval", null, GenderPresentation.FEMME),   //ID 45
            new TeamEmployeeInfo( new EmployeeId(46), "Isaac Findlay", null, GenderPresentation.MASC),  //ID 46
            new TeamEmployeeInfo( new EmployeeId(47), "Kaci Fellows", null, GenderPresentation.FEMME),   //ID 47
            new TeamEmployeeInfo( new EmployeeId(48), "Barry Lees", null, GenderPresentation.MASC), //ID 48
            new TeamEmployeeInfo( new EmployeeId(49), "Lauryn English", null, GenderPresentation.FEMME ), //ID 49
            new TeamEmployeeInfo( new EmployeeId(50), "Eddie Bonilla", null, GenderPresentation.MASC), //ID 50
            new TeamEmployeeInfo( new EmployeeId(51), "Olivia Palmer", null, GenderPresentation.FEMME),  //ID 51
            new TeamEmployeeInfo( new EmployeeId(52), "Chris Allan", null, GenderPresentation.MASC),  //ID 52
            new TeamEmployeeInfo( new EmployeeId(53), "Catherine Daniels", null, GenderPresentation.FEMME),   //ID 53
            new TeamEmployeeInfo( new EmployeeId(54), "Brendan Squires", null, GenderPresentation.MASC),  //ID 54
            new TeamEmployeeInfo( new EmployeeId(55), "Melissa Cameron", null, GenderPresentation.FEMME),   //ID 55
            new TeamEmployeeInfo( new EmployeeId(56), "Frankie Mercer", null, GenderPresentation.MASC), //ID 56
            new TeamEmployeeInfo( new EmployeeId(57), "Aleena Rowe", null, GenderPresentation.FEMME ), //ID 57
            new TeamEmployeeInfo( new EmployeeId(58), "Miles Snow", null, GenderPresentation.MASC), //ID 58
            new TeamEmployeeInfo( new EmployeeId(59), "Jordan Burrows", null, GenderPresentation.FEMME),  //ID 59
            new TeamEmployeeInfo( new EmployeeId(60), "Rory Klein", null, GenderPresentation.MASC),  //ID 60
            new TeamEmployeeInfo( new EmployeeId(61), "Cora Jacobsen", null, GenderPresentation.FEMME),   //ID 61
            new TeamEmployeeInfo( new EmployeeId(62), "Camron Denton", null, GenderPresentation.MASC),  //ID 62
            new TeamEmployeeInfo( new EmployeeId(63), "Rachel Le", null, GenderPresentation.FEMME)   //ID 63
        };

        /// <summary>
        /// Full chassis list for cup, passed whole into the league's static data. Each cup preset
        /// lists a subset of these six: four at three-star, five at four-star, and all six at
        /// five-star, not always in this order.
        /// </summary>
        private static TeamChassisType[] m_cup_chassis_types = new TeamChassisType[] {
            TeamChassisType.TCT_SPEEDWAY,
            TeamChassisType.TCT_SHORT_TRACK,
            TeamChassisType.TCT_SPEEDWAY_2,
            TeamChassisType.TCT_SHORT_TRACK_2,
            TeamChassisType.TCT_SUPER_SPEEDWAY,
            TeamChassisType.TCT_ROAD_COURSE
        };

        /// <summary>
        /// Cup facility upgrade steps, starting from a row of zeros. In every row the second
        /// argument is twice the third, so 1 pairs with 2 and 6 with 12. The first argument doubles
        /// on the final step, from 9300000 to 18600000. The xfinity table is exactly a quarter of
        /// this one in every row.
        /// </summary>
        private static FacilityUpgradeNode[] m_cup_facility_upgrades = new FacilityUpgradeNode[] {
            new FacilityUpgradeNode(0, 0, 0),
            new FacilityUpgradeNode(1000000, 2, 1),
            new FacilityUpgradeNode(1600000, 4, 2),
            new FacilityUpgradeNode(2750000, 6, 3),
            new FacilityUpgradeNode(4900000, 8, 4),
            new FacilityUpgradeNode(9300000, 10, 5),
            new FacilityUpgradeNode(18600000, 12, 6)
        };

        /// <summary>
        /// Cup department upgrade steps. The second argument climbs from 75 to 100 in steps of 5,
        /// the same ladder the six-row pit crew tables use. The first argument climbs from 0 to
        /// 8000000.
        /// </summary>
        private static DepartmentUpgradeNode[] m_cup_department_upgrades = new DepartmentUpgradeNode[] {
            new DepartmentUpgradeNode(0, 75),
            new DepartmentUpgradeNode(487500, 80),
            new DepartmentUpgradeNode(775000, 85),
            new DepartmentUpgradeNode(1800000, 90),
            new DepartmentUpgradeNode(4050000, 95),
            new DepartmentUpgradeNode(8000000, 100)
        };

        /// <summary>
        /// Cup employee training: 13 rows, with the second argument running 0 to 12. Each step in
        /// the first argument is about 1.67 times the one before, e.g. 1450 to 2425 and 254050 to
        /// 425875. get_max_skill_for_employees reads the last row.
        /// </summary>
        private static EmployeeTrainingNode[] m_cup_employee_training_table = new EmployeeTrainingNode[] {
            new EmployeeTrainingNode(0, 0),
            new EmployeeTrainingNode(1450, 1),
            new EmployeeTrainingNode(2425, 2),
            new EmployeeTrainingNode(4075, 3),
            new EmployeeTrainingNode(6825, 4),
            new EmployeeTrainingNode(11450, 5),
            new EmployeeTrainingNode(19200, 6),
            new EmployeeTrainingNode(32175, 7),
            new EmployeeTrainingNode(53925, 8),
            new EmployeeTrainingNode(90400, 9),
            new EmployeeTrainingNode(151550, 10),
            new EmployeeTrainingNode(254050, 11),
            new EmployeeTrainingNode(425875, 12)
        };

        /// <summary>
        /// Cup pit crew training on the 75 to 100 ladder. After the free first row the first
        /// argument doubles each step: 48750, 97500, 195000, 390000, 780000.
        /// </summary>
        private static EmployeeTrainingNode[] m_cup_pit_crew_training_table = new EmployeeTrainingNode[] {
            new EmployeeTrainingNode(0, 75),
            new EmployeeTrainingNode(48750, 80),
            new EmployeeTrainingNode(97500, 85),
            new EmployeeTrainingNode(195000, 90),
            new EmployeeTrainingNode(390000, 95),
            new EmployeeTrainingNode(780000, 100)
        };

        /// <summary>
        /// Three cup presets, given in three-star, four-star, five-star order to match
        /// RankedBundle's constructor. This initializer, like those of the other three leagues,
        /// reads m_team_employee_infos. That works only because the roster is declared higher up
        /// and so is initialized first; moved below, it would still be null here and type
        /// initialization would fail. Going up a rank adds one chassis type and two employees (8,
        /// 10, 12) and raises rating and parking spots (4, 5, 6). The three level values go 1, 3,
        /// 5.
        /// </summary>
        private static RankedBundle<TeamFacilityConfig> m_cup_team_facility_config = new RankedBundle<TeamFacilityConfig>(
            new TeamFacilityConfig(  //3-Star on Journey 5 Level 1 (GW-01)
                //Facility Data
                new TeamChassisType[] {
                    TeamChassisType.TCT_SPEEDWAY,
                    TeamChassisType.TCT_SHORT_TRACK,
                    TeamChassisType.TCT_ROAD_COURSE,
                    TeamChassisType.TCT_SUPER_SPEEDWAY
                },
                new TeamEmployee[] {
                            new TeamEmployee( m_team_employee_infos[0].id, m_team_employee_infos[0].name, 1, 1, 1, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP),   //ID 0
                            new TeamEmployee( m_team_employee_infos[2].id, m_team_employee_infos[2].name, 5, 0, 0, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP),   //ID 2
                            new TeamEmployee( m_team_employee_infos[3].id, m_team_employee_infos[3].name, 2, 4, 3, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP), //ID 3
                            new TeamEmployee( m_team_employee_infos[5].id, m_team_employee_infos[5].name, 4, 3, 2, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP), //ID 5
                            //Pit Crew
                            new TeamEmployee( m_team_employee_infos[1].id, m_team_employee_infos[1].name, 3, 2, 4, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP),    //ID 1
                            new TeamEmployee( m_team_employee_infos[4].id, m_team_employee_infos[4].name, 0, 5, 0, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP),  //ID 4
                            new TeamEmployee( m_team_employee_infos[6].id, m_team_employee_infos[6].name, 1, 1, 1, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP),   //ID 6
                            new TeamEmployee( m_team_employee_infos[7].id, m_team_employee_infos[7].name, 0, 0, 5, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP)    //ID 7
                },
                    81,  //Rating
                    81,  //Speedway
                    81,  //Short Track
                    4,   //Parking Spots
                    1,   //Facility Level
                    1,   //Pit Crew Level
                    1,   //Employee Level
                    0,   //Money
                    0,   //Using 3D Facility
                    LeagueType.CUP
            ),
            new TeamFacilityConfig(  //4-Star on Journey 5 Level 8 (GW-10)
                //Facility Data
                new TeamChassisType[] {
                    TeamChassisType.TCT_SPEEDWAY,
                    TeamChassisType.TCT_SHORT_TRACK,
                    TeamChassisType.TCT_SPEEDWAY_2,
                    TeamChassisType.TCT_ROAD_COURSE,
                    TeamChassisType.TCT_SUPER_SPEEDWAY
                },
                    new TeamEmployee[] {
                            //Pit Crew
                            new TeamEmployee( m_team_employee_infos[8].id, m_team_employee_infos[8].name, 3, 5, 4, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP),  //ID 8
                            new TeamEmployee( m_team_employee_infos[11].id, m_team_employee_infos[11].name, 7, 4, 2, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP),    //ID 11
                            new TeamEmployee( m_team_employee_infos[13].id, m_team_employee_infos[13].name, 5, 3, 6, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP),    //ID 13
                            new TeamEmployee( m_team_employee_infos[15].id, m_team_employee_infos[15].name, 8, 2, 3, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP),    //ID 15
                            //Employees
                            new TeamEmployee( m_team_employee_infos[14].id, m_team_employee_infos[14].name, 2, 7, 4, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP),    //ID 14
                            new TeamEmployee( m_team_employee_infos[9].id, m_team_employee_infos[9].name, 6, 3, 6, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP),   //ID 9
                            new TeamEmployee( m_team_employee_infos[16].id, m_team_employee_infos[16].name, 4, 2, 7, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP),   //ID 16
                            new TeamEmployee( m_team_employee_infos[12].id, m_team_employee_infos[12].name, 3, 8, 2, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP),   //ID 12
                            new TeamEmployee( m_team_employee_infos[17].id, m_team_employee_infos[17].name, 4, 6, 3, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP),   //ID 17
                            new TeamEmployee( m_team_employee_infos[10].id, m_team_employee_infos[10].name, 2, 3, 8, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP)    //ID 10
                },
                    89,  //Rating
                    89,  //Speedway
                    89,  //Short Track
                    5,   //Parking Spots
                    3,   //Facility Level
                    3,   //Pit Crew Level
                    3,   //Employee Level
                    2,   //Money
                    2,   //Using 3D Facility
                    LeagueType.CUP
            ),
            new TeamFacilityConfig(  //5-Star on Journey 5 Level 14 (GW-17)
                //Facility Data
                new TeamChassisType[] {
                    TeamChassisType.TCT_SPEEDWAY,
                    TeamChassisType.TCT_SHORT_TRACK,
                    TeamChassisType.TCT_SPEEDWAY_2,
                    TeamChassisType.TCT_SHORT_TRACK_2,
                    TeamChassisType.TCT_SUPER_SPEEDWAY,
                    TeamChassisType.TCT_ROAD_COURSE
                },
                    new TeamEmployee[] {
                            //Pit Crew
                            new TeamEmployee( m_team_employee_infos[26].id, m_team_employee_infos[26].name, 10, 6, 3, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP),  //ID 26
                            new TeamEmployee( m_team_employee_infos[23].id, m_team_employee_infos[23].name, 12, 6, 3, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP),    //ID 23
                            new TeamEmployee( m_team_employee_infos[21].id, m_team_employee_infos[21].name, 6, 11, 3, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP),    //ID 21
                            new TeamEmployee( m_team_employee_infos[22].id, m_team_employee_infos[22].name, 10, 3, 6, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP),    //ID 22
                            //Employees
                            new TeamEmployee( m_team_employee_infos[24].id, m_team_employee_infos[24].name, 6, 3, 11, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP),   //ID 24
                            new TeamEmployee( m_team_employee_infos[20].id, m_team_employee_infos[20].name, 3, 6, 9, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP),   //ID 20
                            new TeamEmployee( m_team_employee_infos[25].id, m_team_employee_infos[25].name, 6, 3, 12, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP),   //ID 25
                            new TeamEmployee( m_team_employee_infos[27].id, m_team_employee_infos[27].name, 11, 3, 6, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP),   //ID 27
                            new TeamEmployee( m_team_employee_infos[28].id, m_team_employee_infos[28].name, 6, 10, 3, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP),    //ID 28
                            new TeamEmployee( m_team_employee_infos[18].id, m_team_employee_infos[18].name, 3, 9, 6, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP),    //ID 18
                            new TeamEmployee( m_team_employee_infos[29].id, m_team_employee_infos[29].name, 3, 6, 11, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP),    //ID 29
                            new TeamEmployee( m_team_employee_infos[19].id, m_team_employee_infos[19].name, 3, 12, 6, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP)   //ID 19
                },
                    98,  //Rating
                    98,  //Speedway
                    98,  //Short Track
                    6,   //Parking Spots
                    5,   //Facility Level
                    5,   //Pit Crew Level
                    5,   //Employee Level
                    4,   //Money
                    4,   //Using 3D Facility
                    LeagueType.CUP
            )
        );

        /// <summary>
        /// Xfinity chassis list, the same six entries in the same order as cup's. The xfinity
        /// presets again use four, five and six of them.
        /// </summary>
        private static TeamChassisType[] m_xfinity_chassis_types = new TeamChassisType[] {
            TeamChassisType.TCT_SPEEDWAY,
            TeamChassisType.TCT_SHORT_TRACK,
            TeamChassisType.TCT_SPEEDWAY_2,
            TeamChassisType.TCT_SHORT_TRACK_2,
            TeamChassisType.TCT_SUPER_SPEEDWAY,
            TeamChassisType.TCT_ROAD_COURSE
        };

        /// <summary>
        /// Exactly one quarter of the cup facility cost in every row, e.g. 18600000 / 4 = 4650000
        /// and 1000000 / 4 = 250000. The second and third arguments match cup's.
        /// </summary>
        private static FacilityUpgradeNode[] m_xfinity_facility_upgrades = new FacilityUpgradeNode[] {
            new FacilityUpgradeNode(0, 0, 0),
            new FacilityUpgradeNode(250000, 2, 1),
            new FacilityUpgradeNode(400000, 4, 2),
            new FacilityUpgradeNode(687500, 6, 3),
            new FacilityUpgradeNode(1225000, 8, 4),
            new FacilityUpgradeNode(2325000, 10, 5),
            new FacilityUpgradeNode(4650000, 12, 6)
        };

        /// <summary>
        /// Each xfinity department cost is 7.5 times truck's in the same row, e.g. 15000 × 7.5 =
        /// 112500 and 270000 × 7.5 = 2025000. The last step doubles from 1012500.
        /// </summary>
        private static DepartmentUpgradeNode[] m_xfinity_department_upgrades = new DepartmentUpgradeNode[] {
            new DepartmentUpgradeNode(0, 75),
            new DepartmentUpgradeNode(112500, 80),
            new DepartmentUpgradeNode(180000, 85),
            new DepartmentUpgradeNode(450000, 90),
            new DepartmentUpgradeNode(1012500, 95),
            new DepartmentUpgradeNode(2025000, 100)
        };

        /// <summary>
        /// Same 13-row, 0 to 12 second column as cup, at lower costs ending at 149050.
        /// </summary>
        private static EmployeeTrainingNode[] m_xfinity_employee_training_table = new EmployeeTrainingNode[] {
            new EmployeeTrainingNode(0, 0),
            new EmployeeTrainingNode(500, 1),
            new EmployeeTrainingNode(850, 2),
            new EmployeeTrainingNode(1400, 3),
            new EmployeeTrainingNode(2375, 4),
            new EmployeeTrainingNode(4000, 5),
            new EmployeeTrainingNode(6675, 6),
            new EmployeeTrainingNode(11200, 7),
            new EmployeeTrainingNode(18775, 8),
            new EmployeeTrainingNode(31500, 9),
            new EmployeeTrainingNode(52900, 10),
            new EmployeeTrainingNode(88800, 11),
            new EmployeeTrainingNode(149050, 12)
        };

        /// <summary>
        /// Xfinity pit crew training on the 75 to 100 ladder, doubling from 15000 to 240000 after
        /// the free first row.
        /// </summary>
        private static EmployeeTrainingNode[] m_xfinity_pit_crew_training_table = new EmployeeTrainingNode[] {
            new EmployeeTrainingNode(0, 75),
            new EmployeeTrainingNode(15000, 80),
            new EmployeeTrainingNode(30000, 85),
            new EmployeeTrainingNode(60000, 90),
            new EmployeeTrainingNode(120000, 95),
            new EmployeeTrainingNode(240000, 100)
        };

        /// <summary>
        /// Xfinity presets use roster indices 30 to 59 only. Each index appears once across the
        /// three ranks. They follow cup's shape: 8, 10 and 12 employees, ratings 81, 89 and 98,
        /// parking spots 4, 5 and 6.
        /// </summary>
        private static RankedBundle<TeamFacilityConfig> m_xfinity_team_facility_config = new RankedBundle<TeamFacilityConfig>(
            new TeamFacilityConfig(  //3-Star on Journey 4 Level 1 (AR-01)
                //Facility Data
                new TeamChassisType[] {
                    TeamChassisType.TCT_SPEEDWAY,
                    TeamChassisType.TCT_SHORT_TRACK,
                    TeamChassisType.TCT_SUPER_SPEEDWAY,
                    TeamChassisType.TCT_ROAD_COURSE
                },
                    new TeamEmployee[] {
                        new TeamEmployee( m_team_employee_infos[30].id, m_team_employee_infos[30].name, 1, 1, 1, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP),  //ID 30
                        new TeamEmployee( m_team_employee_infos[34].id, m_team_employee_infos[34].name, 5, 0, 0, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP),  //ID 34
                        new TeamEmployee( m_team_employee_infos[33].id, m_team_employee_infos[33].name, 2, 4, 3, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP), //ID 33
                        new TeamEmployee( m_team_employee_infos[32].id, m_team_employee_infos[32].name, 4, 3, 2, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP),  //ID 32
                        //Employees
                        new TeamEmployee( m_team_employee_infos[35].id, m_team_employee_infos[35].name, 3, 2, 4, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP),  //ID 35
                        new TeamEmployee( m_team_employee_infos[31].id, m_team_employee_infos[31].name, 0, 5, 0, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP),  //ID 31
                        new TeamEmployee( m_team_employee_infos[36].id, m_team_employee_infos[36].name, 1, 1, 1, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP),  //ID 36
                        new TeamEmployee( m_team_employee_infos[37].id, m_team_employee_infos[37].name, 0, 0, 5, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP)   //ID 37
                },
                    81,  //Rating
                    81,  //Speedway
                    81,  //Short Track
                    4,   //Parking Spots
                    1,   //Facility Level
                    1,   //Pit Crew Level
                    1,   //Employee Level
                    0,   //Money
                    0,   //Using 3D Facility
                    LeagueType.XFINITY
            ),
            new TeamFacilityConfig(  //4-Star on Journey 4 Level 8 (AR-10)
                //Facility Data
                new TeamChassisType[] {
                    TeamChassisType.TCT_SPEEDWAY,
                    TeamChassisType.TCT_SHORT_TRACK,
                    TeamChassisType.TCT_SPEEDWAY_2,
                    TeamChassisType.TCT_SUPER_SPEEDWAY,
                    TeamChassisType.TCT_ROAD_COURSE
                },
                    new TeamEmployee[] {
                        new TeamEmployee( m_team_employee_infos[43].id, m_team_employee_infos[43].name, 3, 5, 4, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP),  //ID 43
                        new TeamEmployee( m_team_employee_infos[40].id, m_team_employee_infos[40].name, 7, 4, 2, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP),  //ID 40
                        new TeamEmployee( m_team_employee_infos[39].id, m_team_employee_infos[39].name, 5, 3, 6, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP),  //ID 39
                        new TeamEmployee( m_team_employee_infos[42].id, m_team_employee_infos[42].name, 8, 2, 3, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP),  //ID 42
                        //Employees
                        new TeamEmployee( m_team_employee_infos[41].id, m_team_employee_infos[41].name, 2, 7, 4, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP),  //ID 41
                        new TeamEmployee( m_team_employee_infos[47].id, m_team_employee_infos[47].name, 6, 3, 6, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP),  //ID 47
                        new TeamEmployee( m_team_employee_infos[46].id, m_team_employee_infos[46].name, 4, 2, 7, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP),  //ID 46
                        new TeamEmployee( m_team_employee_infos[44].id, m_team_employee_infos[44].name, 3, 8, 2, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP),  //ID 44
                        new TeamEmployee( m_team_employee_infos[38].id, m_team_employee_infos[38].name, 4, 6, 3, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP),  //ID 38
                        new TeamEmployee( m_team_employee_infos[45].id, m_team_employee_infos[45].name, 2, 3, 8, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP)   //ID 45
                },
                    89,  //Rating
                    89,  //Speedway
                    89,  //Short Track
                    5,   //Parking Spots
                    3,   //Facility Level
                    3,   //Pit Crew Level
                    3,   //Employee Level
                    2,   //Money
                    2,   //Using 3D Facility
                    LeagueType.XFINITY
            ),
            new TeamFacilityConfig(  //5-Star on Journey 4 Level 14 (AR-17)
                //Facility Data
                new TeamChassisType[] {
                    TeamChassisType.TCT_SPEEDWAY,
                    TeamChassisType.TCT_SHORT_TRACK,
                    TeamChassisType.TCT_SPEEDWAY_2,
                    TeamChassisType.TCT_SHORT_TRACK_2,
                    TeamChassisType.TCT_SUPER_SPEEDWAY,
                    TeamChassisType.TCT_ROAD_COURSE
                },
                    new TeamEmployee[] {
                        new TeamEmployee( m_team_employee_infos[48].id, m_team_employee_infos[48].name, 6, 8, 3, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP),  //ID 48
                        new TeamEmployee( m_team_employee_infos[50].id, m_team_employee_infos[50].name, 12, 6, 3, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP),  //ID 50
                        new TeamEmployee( m_team_employee_infos[51].id, m_team_employee_infos[51].name, 6, 11, 3, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP),  //ID 51
                       new TeamEmployee( m_team_employee_infos[49].id, m_team_employee_infos[49].name, 10, 3, 6, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP),  //ID 49
                       //Employees
                       new TeamEmployee( m_team_employee_infos[56].id, m_team_employee_infos[56].name, 6, 3, 10, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP),  //ID 56
                       new TeamEmployee( m_team_employee_infos[55].id, m_team_employee_infos[55].name, 3, 6, 9, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP),  //ID 55
                       new TeamEmployee( m_team_employee_infos[58].id, m_team_employee_infos[58].name, 6, 3, 12, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP),  //ID 58
                       new TeamEmployee( m_team_employee_infos[52].id, m_team_employee_infos[52].name, 11, 3, 6, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP),  //ID 52
                       new TeamEmployee( m_team_employee_infos[54].id, m_team_employee_infos[54].name, 6, 10, 3, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP),  //ID 54
                       new TeamEmployee( m_team_employee_infos[53].id, m_team_employee_infos[53].name, 3, 9, 6, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP),  //ID 53
                       new TeamEmployee( m_team_employee_infos[57].id, m_team_employee_infos[57].name, 3, 6, 11, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP),  //ID 57
                       new TeamEmployee( m_team_employee_infos[59].id, m_team_employee_infos[59].name, 3, 12, 6, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP)   //ID 59
                 },
                    98,  //Rating
                    98,  //Speedway
                    98,  //Short Track
                    6,   //Parking Spots
                    5,   //Facility Level
                    5,   //Pit Crew Level
                    5,   //Employee Level
                    4,   //Money
                    4,   //Using 3D Facility
                    LeagueType.XFINITY
            )
        );

        /// <summary>
        /// Truck chassis list, the same six entries as cup and xfinity. The truck presets use four,
        /// five and six of them.
        /// </summary>
        private static TeamChassisType[] m_truck_chassis_types = new TeamChassisType[] {
            TeamChassisType.TCT_SPEEDWAY,
            TeamChassisType.TCT_SHORT_TRACK,
            TeamChassisType.TCT_SPEEDWAY_2,
            TeamChassisType.TCT_SHORT_TRACK_2,
            TeamChassisType.TCT_SUPER_SPEEDWAY,
            TeamChassisType.TCT_ROAD_COURSE
        };

        /// <summary>
        /// Truck facility costs, with the final step doubling from 280000 to 560000. The second and
        /// third arguments keep the 2:1 pattern of the other leagues.
        /// </summary>
        private static FacilityUpgradeNode[] m_truck_facility_upgrades = new FacilityUpgradeNode[] {
            new FacilityUpgradeNode(0, 0, 0),
            new FacilityUpgradeNode(30000, 2, 1),
            new FacilityUpgradeNode(48000, 4, 2),
            new FacilityUpgradeNode(81500, 6, 3),
            new FacilityUpgradeNode(147000, 8, 4),
            new FacilityUpgradeNode(280000, 10, 5),
            new FacilityUpgradeNode(560000, 12, 6)
        };

        /// <summary>
        /// Each truck department cost is 15 times dirt's in the same row, e.g. 1000 × 15 = 15000
        /// and 18000 × 15 = 270000. That makes this table the base the xfinity table scales by 7.5.
        /// </summary>
        private static DepartmentUpgradeNode[] m_truck_department_upgrades = new DepartmentUpgradeNode[] {
            new DepartmentUpgradeNode(0, 75),
            new DepartmentUpgradeNode(15000, 80),
            new DepartmentUpgradeNode(24000, 85),
            new DepartmentUpgradeNode(60000, 90),
            new DepartmentUpgradeNode(135000, 95),
            new DepartmentUpgradeNode(270000, 100)
        };

        /// <summary>
        /// Truck employee training on the same 0 to 12 second column, with costs from 150 up to
        /// 41600.
        /// </summary>
        private static EmployeeTrainingNode[] m_truck_employee_training_table = new EmployeeTrainingNode[] {
            new EmployeeTrainingNode(0, 0),
            new EmployeeTrainingNode(150, 1),
            new EmployeeTrainingNode(250, 2),
            new EmployeeTrainingNode(400, 3),
            new EmployeeTrainingNode(700, 4),
            new EmployeeTrainingNode(1150, 5),
            new EmployeeTrainingNode(1950, 6),
            new EmployeeTrainingNode(3225, 7),
            new EmployeeTrainingNode(5375, 8),
            new EmployeeTrainingNode(8975, 9),
            new EmployeeTrainingNode(14950, 10),
            new EmployeeTrainingNode(24950, 11),
            new EmployeeTrainingNode(41600, 12)
        };

        /// <summary>
        /// Truck pit crew training on the 75 to 100 ladder, doubling from 1125 to 18000.
        /// </summary>
        private static EmployeeTrainingNode[] m_truck_pit_crew_training_table = new EmployeeTrainingNode[] {
            new EmployeeTrainingNode(0, 75),
            new EmployeeTrainingNode(1125, 80),
            new EmployeeTrainingNode(2250, 85),
            new EmployeeTrainingNode(4500, 90),
            new EmployeeTrainingNode(9000, 95),
            new EmployeeTrainingNode(18000, 100)
        };

        /// <summary>
        /// Truck presets use roster indices 0 to 25 and 60 to 63. Indices 0 to 25 also appear in
        /// the cup presets, so one employee id can belong to presets of more than one league. The
        /// three-star list mixes indices 60 to 63 with 0 to 3.
        /// </summary>
        private static RankedBundle<TeamFacilityConfig> m_truck_team_facility_config = new RankedBundle<TeamFacilityConfig>(
            new TeamFacilityConfig(  //3-Star on Journey 3 Level 1 (TR-01)
                //Facility Data
                new TeamChassisType[] {
                    TeamChassisType.TCT_SPEEDWAY,
                    TeamChassisType.TCT_SHORT_TRACK,
                    TeamChassisType.TCT_SUPER_SPEEDWAY,
                    TeamChassisType.TCT_ROAD_COURSE
                },
                    new TeamEmployee[] {
                        new TeamEmployee( m_team_employee_infos[60].id, m_team_employee_infos[60].name, 1, 1, 1, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP),  //ID 60
                        new TeamEmployee( m_team_employee_infos[63].id, m_team_employee_infos[63].name, 5, 0, 0, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP),  //ID 63
                        new TeamEmployee( m_team_employee_infos[62].id, m_team_employee_infos[62].name, 2, 4, 3, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP),  //ID 62
                        new TeamEmployee( m_team_employee_infos[1].id, m_team_employee_infos[1].name, 4, 3, 2, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP),    //ID 1
                        //Employees
                        new TeamEmployee( m_team_employee_infos[0].id, m_team_employee_infos[0].name, 3, 2, 4, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP),  //ID 0
                        new TeamEmployee( m_team_employee_infos[61].id, m_team_employee_infos[61].name, 0, 5, 0, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP),  //ID 61
                        new TeamEmployee( m_team_employee_infos[2].id, m_team_employee_infos[2].name, 1, 1, 1, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP),  //ID 2
                        new TeamEmployee( m_team_employee_infos[3].id, m_team_employee_infos[3].name, 0, 0, 5, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP)   //ID 3
                },
                    81,  //Rating
                    81,  //Speedway
                    81,  //Short Track
                    4,   //Parking Spots
                    1,   //Facility Level
                    1,   //Pit Crew Level
                    1,   //Employee Level
                    0,   //Money
                    0,   //Using 3D Facility
                    LeagueType.TRUCK
            ),
            new TeamFacilityConfig(  //4-Star on Journey 3 Level 8 (TR-10)
                //Facility Data
                new TeamChassisType[] {
                    TeamChassisType.TCT_SPEEDWAY,
                    TeamChassisType.TCT_SHORT_TRACK,
                    TeamChassisType.TCT_SPEEDWAY_2,
                    TeamChassisType.TCT_SUPER_SPEEDWAY,
                    TeamChassisType.TCT_ROAD_COURSE
                },
                    new TeamEmployee[] {
                        new TeamEmployee( m_team_employee_infos[4].id, m_team_employee_infos[4].name, 3, 5, 4, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP),  //ID 4
                        new TeamEmployee( m_team_employee_infos[9].id, m_team_employee_infos[9].name, 7, 4, 2, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP),    //ID 9
                        new TeamEmployee( m_team_employee_infos[8].id, m_team_employee_infos[8].name, 5, 3, 6, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP),    //ID 8
                        new TeamEmployee( m_team_employee_infos[10].id, m_team_employee_infos[10].name, 8, 2, 3, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP),   //ID 10
                        //Employees 
                        new TeamEmployee( m_team_employee_infos[7].id, m_team_employee_infos[7].name, 2, 7, 4, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP),  //ID 7
                        new TeamEmployee( m_team_employee_infos[12].id, m_team_employee_infos[12].name, 6, 3, 6, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP),  //ID 12
                        new TeamEmployee( m_team_employee_infos[11].id, m_team_employee_infos[11].name, 4, 2, 7, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP),  //ID 11
                        new TeamEmployee( m_team_employee_infos[6].id, m_team_employee_infos[6].name, 3, 8, 2, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP),  //ID 6
                        new TeamEmployee( m_team_employee_infos[5].id, m_team_employee_infos[5].name, 4, 6, 3, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP),   //ID 5
                        new TeamEmployee( m_team_employee_infos[13].id, m_team_employee_infos[13].name, 2, 3, 8, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP)   //ID 13
                },
                    89,  //Rating
                    89,  //Speedway
                    89,  //Short Track
                    5,   //Parking Spots
                    3,   //Facility Level
                    3,   //Pit Crew Level
                    3,   //Employee Level
                    2,   //Money
                    2,   //Using 3D Facility
                    LeagueType.TRUCK
            ),
            new TeamFacilityConfig(  //5-Star on Journey 3 Level 14 (TR-17)
                //Facility Data
                new TeamChassisType[] {
                    TeamChassisType.TCT_SPEEDWAY,
                    TeamChassisType.TCT_SHORT_TRACK,
                    TeamChassisType.TCT_SPEEDWAY_2,
                    TeamChassisType.TCT_SHORT_TRACK_2,
                    TeamChassisType.TCT_SUPER_SPEEDWAY,
                    TeamChassisType.TCT_ROAD_COURSE
                },
                    new TeamEmployee[] {
                        new TeamEmployee( m_team_employee_infos[14].id, m_team_employee_infos[14].name, 6, 8, 3, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP),  //ID 14
                        new TeamEmployee( m_team_employee_infos[18].id, m_team_employee_infos[18].name, 12, 6, 3, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP),  //ID 18
                        new TeamEmployee( m_team_employee_infos[23].id, m_team_employee_infos[23].name, 6, 11, 3, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP),  //ID 23
                        new TeamEmployee( m_team_employee_infos[19].id, m_team_employee_infos[19].name, 10, 3, 6, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP),  //ID 19
                        //Employees
                        new TeamEmployee( m_team_employee_infos[24].id, m_team_employee_infos[24].name, 6, 3, 10, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP),  //ID 24
                        new TeamEmployee( m_team_employee_infos[15].id, m_team_employee_infos[15].name, 3, 6, 9, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP),  //ID 15
                        new TeamEmployee( m_team_employee_infos[20].id, m_team_employee_infos[20].name, 6, 3, 12, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP),  //ID 20
                        new TeamEmployee( m_team_employee_infos[16].id, m_team_employee_infos[16].name, 11, 3, 6, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP),  //ID 16
                        new TeamEmployee( m_team_employee_infos[21].id, m_team_employee_infos[21].name, 6, 10, 3, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP),  //ID 21
                        new TeamEmployee( m_team_employee_infos[17].id, m_team_employee_infos[17].name, 3, 9, 6, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP),  //ID 17
                        new TeamEmployee( m_team_employee_infos[22].id, m_team_employee_infos[22].name, 3, 6, 11, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP),  //ID 22
                        new TeamEmployee( m_team_employee_infos[25].id, m_team_employee_infos[25].name, 3, 12, 6, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP)   //ID 25
                 },
                    98,  //Rating
                    98,  //Speedway
                    98,  //Short Track
                    6,   //Parking Spots
                    5,   //Facility Level
                    5,   //Pit Crew Level
                    5,   //Employee Level
                    4,   //Money
                    4,   //Using 3D Facility
                    LeagueType.TRUCK
            )
        );

        /// <summary>
        /// Dirt has its own six chassis types, none of them in the other leagues' lists. Its
        /// presets use three, five and six of them.
        /// </summary>
        private static TeamChassisType[] m_dirt_chassis_types = new TeamChassisType[] {
            TeamChassisType.TCT_DIRT_BANKED,
            TeamChassisType.TCT_DIRT_BANKED_2,
            TeamChassisType.TCT_DIRT_FLAT,
            TeamChassisType.TCT_DIRT_FLAT_2,
            TeamChassisType.TCT_DIRT_ROAD,
            TeamChassisType.TCT_DIRT_BANKED_3
        };

        /// <summary>
        /// Dirt facility costs, the lowest of the four leagues, with the final step doubling from
        /// 18500 to 37000.
        /// </summary>
        private static FacilityUpgradeNode[] m_dirt_facility_upgrades = new FacilityUpgradeNode[] {
            new FacilityUpgradeNode(0, 0, 0),
            new FacilityUpgradeNode(2000, 2, 1),
            new FacilityUpgradeNode(3200, 4, 2),
            new FacilityUpgradeNode(5400, 6, 3),
            new FacilityUpgradeNode(10000, 8, 4),
            new FacilityUpgradeNode(18500, 10, 5),
            new FacilityUpgradeNode(37000, 12, 6)
        };

        /// <summary>
        /// Dirt department costs on the same 75 to 100 ladder. Truck's table is exactly 15 times
        /// this one.
        /// </summary>
        private static DepartmentUpgradeNode[] m_dirt_department_upgrades = new DepartmentUpgradeNode[] {
            new DepartmentUpgradeNode(0, 75),
            new DepartmentUpgradeNode(1000, 80),
            new DepartmentUpgradeNode(1600, 85),
            new DepartmentUpgradeNode(4000, 90),
            new DepartmentUpgradeNode(9000, 95),
            new DepartmentUpgradeNode(18000, 100)
        };

        /// <summary>
        /// Dirt employee training on the same 13-row, 0 to 12 second column as the other leagues,
        /// with costs from 25 up to 8500.
        /// </summary>
        private static EmployeeTrainingNode[] m_dirt_employee_training_table = new EmployeeTrainingNode[] {
            new EmployeeTrainingNode(0, 0),
            new EmployeeTrainingNode(25, 1),
            new EmployeeTrainingNode(50, 2),
            new EmployeeTrainingNode(75, 3),
            new EmployeeTrainingNode(125, 4),
            new EmployeeTrainingNode(200, 5),
            new EmployeeTrainingNode(350, 6),
            new EmployeeTrainingNode(600, 7),
            new EmployeeTrainingNode(1025, 8),
            new EmployeeTrainingNode(1750, 9),
            new EmployeeTrainingNode(2950, 10),
            new EmployeeTrainingNode(5000, 11),
            new EmployeeTrainingNode(8500, 12)
        };

        /// <summary>
        /// Unlike the six-row pit crew tables of the other leagues, this one holds a single row.
        /// The constructor passes it as dirt's pit crew training table.
        /// </summary>
        private static EmployeeTrainingNode[] m_dirt_pit_crew_training_table = new EmployeeTrainingNode[]
        {
            new EmployeeTrainingNode(0, 0)
        };

        /// <summary>
        /// Dirt presets use roster indices 26 to 51, with 6, 8 and 12 employees and parking spots
        /// 3, 5 and 6. The second and third literals are labelled banked and flat track. The money
        /// and 3D facility values are 0 at every rank, where the other leagues use 0, 2 and 4.
        /// </summary>
        private static RankedBundle<TeamFacilityConfig> m_dirt_team_facility_config = new RankedBundle<TeamFacilityConfig>(
            new TeamFacilityConfig(  //3-Star on Journey 2 Level 1 (DR-01)
                //Facility Data
                new TeamChassisType[] {
                    TeamChassisType.TCT_DIRT_BANKED,
                    TeamChassisType.TCT_DIRT_FLAT,
                    TeamChassisType.TCT_DIRT_ROAD
                },
                    new TeamEmployee[] {
                        new TeamEmployee( m_team_employee_infos[26].id, m_team_employee_infos[26].name, 5, 0, 1, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP),  //ID 26
                        new TeamEmployee( m_team_employee_infos[29].id, m_team_employee_infos[29].name, 2, 4, 3, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP),  //ID 29
                        new TeamEmployee( m_team_employee_infos[27].id, m_team_employee_infos[27].name, 4, 3, 2, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP),  //ID 27
                        new TeamEmployee( m_team_employee_infos[30].id, m_team_employee_infos[30].name, 3, 2, 4, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP),  //ID 30
                        new TeamEmployee( m_team_employee_infos[28].id, m_team_employee_infos[28].name, 1, 5, 0, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP),  //ID 28
                        new TeamEmployee( m_team_employee_infos[31].id, m_team_employee_infos[31].name, 0, 1, 5, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP)   //ID 31
                },
                    81,  //Rating
                    81,  //Banked Track
                    81,  //Flat Track
                    3,   //Parking Spots
                    1,   //Facility Level
                    1,   //Pit Crew Level
                    1,   //Employee Level
                    0,   //Money
                    0,   //Using 3D Facility
                    LeagueType.DIRT
            ),
            new TeamFacilityConfig(  //4-Star on Journey 2 Level 8 (DR-10)
                //Facility Data
                new TeamChassisType[] {
                    TeamChassisType.TCT_DIRT_BANKED,
                    TeamChassisType.TCT_DIRT_FLAT,
                    TeamChassisType.TCT_DIRT_BANKED_2,
                    TeamChassisType.TCT_DIRT_FLAT_2,
                    TeamChassisType.TCT_DIRT_ROAD
                },
                    new TeamEmployee[] {
                        new TeamEmployee( m_team_employee_infos[32].id, m_team_employee_infos[32].name, 7, 4, 2, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP),  //ID 32
                        new TeamEmployee( m_team_employee_infos[34].id, m_team_employee_infos[34].name, 5, 3, 5, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP),  //ID 34
                        new TeamEmployee( m_team_employee_infos[37].id, m_team_employee_infos[37].name, 8, 2, 3, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP),  //ID 37
                        new TeamEmployee( m_team_employee_infos[35].id, m_team_employee_infos[35].name, 2, 7, 4, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP),  //ID 35
                        new TeamEmployee( m_team_employee_infos[38].id, m_team_employee_infos[38].name, 3, 6, 6, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP),  //ID 38
                        new TeamEmployee( m_team_employee_infos[36].id, m_team_employee_infos[36].name, 4, 2, 7, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP),  //ID 36
                        new TeamEmployee( m_team_employee_infos[33].id, m_team_employee_infos[33].name, 3, 8, 2, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP),  //ID 33
                        new TeamEmployee( m_team_employee_infos[39].id, m_team_employee_infos[39].name, 2, 3, 8, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP)   //ID 39
                },
                    89,  //Rating
                    89,  //Banked Track
                    89,  //Flat Track
                    5,   //Parking Spots
                    3,   //Facility Level
                    3,   //Pit Crew Level
                    3,   //Employee Level
                    0,   //Money
                    0,   //Using 3D Facility
                    LeagueType.DIRT
            ),
            new TeamFacilityConfig(  //5-Star on Journey 2 Level 14 (DR-17)
                //Facility Data
                new TeamChassisType[] {
                    TeamChassisType.TCT_DIRT_BANKED,
                    TeamChassisType.TCT_DIRT_FLAT,
                    TeamChassisType.TCT_DIRT_BANKED_2,
                    TeamChassisType.TCT_DIRT_FLAT_2,
                    TeamChassisType.TCT_DIRT_BANKED_3,
                    TeamChassisType.TCT_DIRT_ROAD
                },
                    new TeamEmployee[] {
                        new TeamEmployee( m_team_employee_infos[40].id, m_team_employee_infos[40].name, 6, 8, 3, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP),  //ID 40
                        new TeamEmployee( m_team_employee_infos[47].id, m_team_employee_infos[47].name, 12, 6, 3, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP),  //ID 47
                        new TeamEmployee( m_team_employee_infos[42].id, m_team_employee_infos[42].name, 6, 11, 3, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP),  //ID 42
                        new TeamEmployee( m_team_employee_infos[48].id, m_team_employee_infos[48].name, 10, 3, 6, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP),  //ID 48
                        new TeamEmployee( m_team_employee_infos[45].id, m_team_employee_infos[45].name, 6, 3, 10, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP),  //ID 45
                        new TeamEmployee( m_team_employee_infos[41].id, m_team_employee_infos[41].name, 3, 6, 9, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP),  //ID 41
                        new TeamEmployee( m_team_employee_infos[46].id, m_team_employee_infos[46].name, 6, 3, 12, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP),  //ID 46
                        new TeamEmployee( m_team_employee_infos[49].id, m_team_employee_infos[49].name, 11, 3, 6, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP),  //ID 49
                        new TeamEmployee( m_team_employee_infos[43].id, m_team_employee_infos[43].name, 6, 10, 3, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP),  //ID 43
                        new TeamEmployee( m_team_employee_infos[50].id, m_team_employee_infos[50].name, 3, 9, 6, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP),  //ID 50
                        new TeamEmployee( m_team_employee_infos[44].id, m_team_employee_infos[44].name, 3, 6, 11, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP),  //ID 44
                        new TeamEmployee( m_team_employee_infos[51].id, m_team_employee_infos[51].name, 3, 12, 6, TeamDataLibrary.EMPLOYEE_LOW_SKILL_CAP, TeamDataLibrary.EMPLOYEE_HIGH_SKILL_CAP, TeamDataLibrary.EMPLOYEE_MED_SKILL_CAP)   //ID 51
                 },
                    98,  //Rating
                    98,  //Banked Track
                    98,  //Flat Track
                    6,   //Parking Spots
                    5,   //Facility Level
                    5,   //Pit Crew Level
                    5,   //Employee Level
                    0,   //Money
                    0,   //Using 3D Facility
                    LeagueType.DIRT
            )
    );

        /// <summary>
        /// Four preset team names, handed out as-is by GetCustomTeamNameList.
        /// </summary>
        private static string[] m_custom_team_name_list = new string[]
        {
            "Small Town Racing",
            "Midtown Motorsports",
            "Unicorn Racing Ventures",
            "Team Brick House"
        };

        /// <summary>
        /// Holds one value per star rank and returns one by number. It is private to this class, so
        /// only the preset tables build it.
        /// </summary>
        private class RankedBundle<T>
        {
            /// <summary>
            /// Set only by the three-argument constructor and never reassigned afterwards.
            /// </summary>
            private T threeStar;
            private T fourStar;
            private T fiveStar;

            /// <summary>
            /// Leaves all three fields at default(T), so GetByRank on a bundle built this way
            /// returns the default for every rank.
            /// </summary>
            public RankedBundle() { }

            /// <summary>
            /// Argument order is three-star, four-star, five-star. Swapping two arguments would
            /// swap which preset each rank returns.
            /// </summary>
            public RankedBundle( T three_star, T four_star, T five_star )
            {
                threeStar = three_star;
                fourStar = four_star;
                fiveStar = five_star;
            }

            /// <summary>
            /// Ranks 3, 4 and 5 each map to their own field. Any other value, e.g. 0, 1, 2 or 6,
            /// returns the three-star value instead of failing.
            /// </summary>
            public T GetByRank( int rank )
            {
                switch ( rank )
                {
                    case 3:
                        return threeStar;
                    case 4:
                        return fourStar;
                    case 5:
                        return fiveStar;
                    default:
                        return threeStar;
                }
            }
        }
    }
}
