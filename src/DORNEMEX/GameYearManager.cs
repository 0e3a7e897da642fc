using System;
using DORNEMEX.Types;


namespace DORNEMEX
{
    public class GameYearManager : LazySingleton<GameYearManager> 
    {
        public enum GameYear 
        {
            PRESENT,
            FUTURE,
            MAX,
            AGNOSTIC,
            INVALID
        };

        private class GameYearDisplayInfo
        {
            public readonly GameYear gameYear;
            public readonly string displayString;
            public readonly string shortDisplayString;

            public GameYearDisplayInfo(GameYear gy, string ds, string short_ds)
            {
                gameYear = gy;
                displayString = ds;
                shortDisplayString = short_ds;
            }
        };

        private static GameYearDisplayInfo[] s_disp_info = {	new GameYearDisplayInfo(GameYear.PRESENT, "2018", "'18"),
                                                                new GameYearDisplayInfo(GameYear.FUTURE, "2019", "'19") };

        private GameYear m_cur_year;

        public GameYearManager()
        {
            m_cur_year = GameYear.PRESENT;
        }

        private static GameYearDisplayInfo get_disp_info(GameYear y)
        {
            GameYearDisplayInfo ret = Array.Find(s_disp_info, x => x.gameYear == y);

            if(ret != null)
            { 
                return ret;
            }
            else
            {//if we are here, we should probably send an error. 
                return new GameYearDisplayInfo(GameYear.INVALID, String.Empty, String.Empty);
            }
        }

        private static String get_year_string( GameYear y )
        {
            switch(y)
            {
                case GameYear.AGNOSTIC:
                case GameYear.PRESENT:
                    return String.Empty;
                case GameYear.FUTURE:
                    return "Future";
                default:
                    return "INVALID";
            }
        }

        public static bool FutureYearIsEnabled()
        {
#if DORNEMEX_ENABLE_FUTURE_CONTENT
            return true;
#else
            return false;
#endif
        }

        public static bool FutureYearIsAvailable()
        {
            if(!FutureYearIsEnabled())
            {
                return false;
            }

            return DLCUnlockManager.Instance.IsUnlocked( "GameYearManager", "FutureContent" );
        }

        public GameYear GetCurrentYear()
        {
            return m_cur_year;
        }

        public System.Collections.IEnumerator SetCurrentYear( GameYear y )
        {
            m_cur_year = y;

            yield return LeagueManager.Instance.Reload();
        }

        public static String GetYearResourceSuffix(GameYear y)
        {
            String ret = get_year_string(y);

            if( ret.Length > 0)
            {
                return String.Format("_{0}", ret);
            }

            return String.Empty;
        }

        public static String GetYearDisplayString(GameYear y)
        {
            GameYearDisplayInfo info = get_disp_info(y);

            return info.displayString;
        }

        public static String GetYearShortDisplayString(GameYear y)
        {
            GameYearDisplayInfo info = get_disp_info(y);

            return info.shortDisplayString;
        }

        public static String GetYearSubdir(GameYear y)
        {
            return get_year_string( y );
        }

        public String GetCurrentYearResourceSuffix()
        {
            return GetYearResourceSuffix(GameYearManager.Instance.GetCurrentYear());
        }

        public String GetCurrentYearSubdir()
        {
            return GetYearSubdir(GameYearManager.Instance.GetCurrentYear());
        }
    }
}
