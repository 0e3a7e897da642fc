/*
 * Maps a track name to a factory for a track data object. GetAllTrackData builds a fresh array of
 * name and constructor-delegate pairs on each call. GetTrackData scans that array in order with a
 * case-insensitive comparison and invokes only the matched delegate, so each lookup returns a new
 * instance and no other track is built. A name with no match is logged and asserted on, and the
 * caller gets null.
 */
using System;
using UnityEngine;
using System.Xml.Schema;
using DORNEMEX;
using GarneVio;

namespace GarneVio
{
    public class Finder
    {
        /// <summary>
        /// Inside Finder, this nested type hides DORNEMEX.TrackData for unqualified uses, so
        /// TrackData here means this name and factory pair.
        /// </summary>
        public class TrackData
        {
            public string name;
            /// <summary>
            /// Deferred constructor: no track object exists until GetTrackData invokes this
            /// delegate for the matched entry.
            /// </summary>
            public Func<ID2DConvertedTrackData> ctor;
        }

        /// <summary>
        /// Uses the current culture's case rules, so which names compare equal can depend on the
        /// thread's culture. A null a throws NullReferenceException because Equals is called on it,
        /// while a null b just gives false.
        /// </summary>
        static bool case_insensitive_equal(string a, string b)
        {
            return a.Equals(b, StringComparison.CurrentCultureIgnoreCase);
        }


        /// <summary>
        /// Allocates the array and every entry again on each call. Entries such as indianapolis and
        /// midohio are lowercase but still match any casing of the same letters.
        /// </summary>
        public static TrackData[] GetAllTrackData()
        {
            return new TrackData[]
            {
                new TrackData { name= "Atlanta", ctor = ()   => { return new Atlanta(); } },
                new TrackData { name= "Bristol", ctor = ()   => { return new Bristol(); } },
                new TrackData { name= "BristolDirt", ctor = ()   => { return new BristolDirt(); } },
                new TrackData { name= "California", ctor = ()   => { return new California(); } },
                new TrackData { name= "CanadianTire", ctor = ()   => { return new CanadianTire(); } },
                new TrackData { name= "Charlotte", ctor = ()   => { return new Charlotte(); } },
                new TrackData { name= "Charlotte_Roval", ctor = ()   => { return new Charlotte_Roval(); } },
                new TrackData { name= "CharlotteDirt", ctor = ()   => { return new CharlotteDirt(); } },
                new TrackData { name= "Chicagoland", ctor = ()   => { return new Chicagoland(); } },
                new TrackData { name= "Darlington", ctor = ()   => { return new Darlington(); } },
                new TrackData { name= "Daytona", ctor = ()   => { return new Daytona(); } },
                new TrackData { name= "Dover_Downs", ctor = ()   => { return new Dover_Downs(); } },
                new TrackData { name= "Eldora", ctor = ()   => { return new Eldora(); } },
                new TrackData { name= "Gateway", ctor = ()   => { return new Gateway(); } },
                new TrackData { name= "indianapolis", ctor = ()   => { return new Indianapolis(); } },
                new TrackData { name= "Iowa", ctor = ()   => { return new Iowa(); } },
                new TrackData { name= "Jefferson", ctor = ()   => { return new Jefferson(); } },
                new TrackData { name= "Kansas_City", ctor = ()   => { return new Kansas_City(); } },
                new TrackData { name= "Kentucky", ctor = ()   => { return new Kentucky(); } },
                new TrackData { name= "Las_Vegas", ctor = ()   => { return new Las_Vegas(); } },
                new TrackData { name= "LasVegasDirt", ctor = ()   => { return new LasVegasDirt(); } },
                new TrackData { name= "Martinsville", ctor = ()   => { return new Martinsville(); } },
                new TrackData { name= "Miami", ctor = ()   => { return new Miami(); } },
                new TrackData { name= "Michigan", ctor = ()   => { return new Michigan(); } },
                new TrackData { name= "midohio", ctor = ()   => { return new MidOhio(); } },
                new TrackData { name= "New_Hampshire", ctor = ()   => { return new New_Hampshire(); } },
                new TrackData { name= "Phoenix", ctor = ()   => { return new Phoenix(); } },
                new TrackData { name= "Pocono", ctor = ()   => { return new Pocono(); } },
                new TrackData { name= "RedRidge", ctor = ()   => { return new RedRidge(); } },
                new TrackData { name= "Richmond", ctor = ()   => { return new Richmond(); } },
                new TrackData { name= "RichmondDirt", ctor = ()   => { return new RichmondDirt(); } },
                new TrackData { name= "RoadAmerica", ctor = ()   => { return new RoadAmerica(); } },
                new TrackData { name= "Sears_Point", ctor = ()   => { return new Sears_Point(); } },
                new TrackData { name= "Solebury", ctor = ()   => { return new Solebury(); } },
                new TrackData { name= "Talladega", ctor = ()   => { return new Talladega(); } },
                new TrackData { name= "Texas", ctor = ()   => { return new Texas(); } },
                new TrackData { name= "TexasDirt", ctor = ()   => { return new TexasDirt(); } },
                new TrackData { name= "Watkins_Glen", ctor = ()   => { return new Watkins_Glen(); } },
            };
        }

        public static ID2DConvertedTrackData GetTrackData(string trackname)
        {
            var all_track_data = GetAllTrackData();
            // Linear scan in which the first matching entry wins, so entry order would matter only
            // if two names ever compared equal.
            for (int i=0; i<all_track_data.Length; ++i)
            {
                if (case_insensitive_equal(trackname, all_track_data[i].name))
                {
                    return all_track_data[i].ctor();
                }
            }
            // Reached only when no entry matches. After the log line and the assert, the method
            // returns null, which the caller has to check.
            Debug.Log("can't find type for " + trackname);
            DORNEMEXDebug.Assert(false);
            return null;
        }

    }
}
