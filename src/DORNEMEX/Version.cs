using System;
using System.Reflection;

namespace DORNEMEX {

    #region DORNEMEXVersion class

    /// <summary>
    /// DORNEMEX version utility class
    /// </summary>
    public static class Version
    {
        #region constructors

        /// <summary>
        /// Get build DateTime
        /// </summary>
        /// <returns>DateTime</returns>
        public static DateTime GetBuildDateTime()
        {
            // Reflect the main assembly
            System.Version version = Assembly.GetExecutingAssembly().GetName().Version;

            // Base date for the build dates
            DateTime baseDate = new DateTime( 2000, 1, 1, 0, 0, 0 );

            // Calculate build date
            TimeSpan timeSince = new TimeSpan( version.Build, 0, 0, version.Revision * 2 );
            // Build counts days and Revision counts two-second steps from the base date. For
            // example, Build 100 with Revision 1800 gives 100 days and one hour after it.
            DateTime dateBuilt = baseDate.Add( timeSince );

            // Done
            return dateBuilt;
        }

        #endregion
    }

    #endregion

}
