/*
 * Receives a race results handler through HandleResults and keeps it in the public results
 * property for later reads.
 */
using UnityEngine;
using DORNEMEX.Globals;
using DORNEMEX.Game;

namespace DORNEMEX.UI {
    public class SimpleUIRaceEntryHandler : IUIRaceEntryHandler {

        public SimpleUIRaceEntryHandler() {
            
        }

        public RaceResultsHandler results {
            get; set;
        }

        public void HandleResults(RaceResultsHandler rh) {
            results = rh;      
        }
    }
}
