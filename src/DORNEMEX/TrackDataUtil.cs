/*
 * Helpers over TrackType flags: testing and clearing bit 16, and turning a type into a display
 * name, which a track's own list can override per league.
 */
using System.Collections.Generic;
using DORNEMEX.TrackData;

namespace DORNEMEX {
    public static class TrackDataUtil {


        public static bool IsTrackTypeDirt(TrackType tt) {
            // True only when every bit of DIRT_SHORT is present in tt.
            return (tt & TrackType.DIRT_SHORT) == TrackType.DIRT_SHORT;
        }

        public static TrackType GetTrackTypeIgnoringDirtBit(TrackType tt) {
            // Clears bit 16 and keeps all other bits; for tt equal to (1 << 16) | 2, the result is
            // 2.
            return tt & (TrackType) ~(1 << 16);
        }

        public static string GetTrackTypeName(TrackType type) {
            // Matches exact values only, so combined flags fall through to the empty string; dirt
            // and non-dirt variants can share a label.
            switch (type) {
                case TrackType.SHORT:
                    return "Short Track";
                case TrackType.SPEEDWAY:
                    return "Speedway";
                case TrackType.SUPERSPEEDWAY:
                    return "Super Speedway";
                case TrackType.ROAD:
                    return "Road Course";
                case TrackType.DIRT_SHORT:
                    return "Short Track";
                case TrackType.DIRT_LONG:
                    return "Long Track";
                case TrackType.DIRT_ROAD:
                    return "Road Course";
            }
            return string.Empty;
        }

        public static string GetTrackTypeNameForTrackAndLeague(ITrackInfo ti, LeagueType league) {
            IList<TrackTypeNameLeagueOverride> overrides = ti.trackTypeNameLeagueOverrides;
            if(overrides != null) {
                // The first override for the league wins; with no match or a null list, the
                // generic type name is used.
                for(int i = 0; i < overrides.Count; i++) {
                    TrackTypeNameLeagueOverride o = overrides[i];
                    if(o.league == league) {
                        return o.name;
                    }
                }
            }

            return GetTrackTypeName(ti.trackType);
        }
    }
}
