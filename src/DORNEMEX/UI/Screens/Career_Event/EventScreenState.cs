/*
 * States of the career event screen, running from hiding through the workplan, car selection and
 * race to offers and hot-seat races.
 */
namespace DORNEMEX.UI.Screens.Career_Event {
    public enum EventScreenState
    {
        HIDE,
        WORKPLAN,
        CAR_SELECTION,
        STRAIGHT_TO_RACE,
        RACE,
        RACE_COMPLETE,
        CHECK_OFFER,
        VIEW_NO_OFFER_RESULTS,
        VIEW_NO_OFFER_RESULTS_COMPLETE,
        HOT_SEAT_RACE,
        HOT_SEAT_COMPLETE,
        // Names the event handler uses for the results animations.
        POST_RACE_RESULTS = RACE_COMPLETE,
        /// <summary>
        /// Aliases share their value, so a switch cannot list both names as cases.
        /// </summary>
        HOT_SEAT_POST_RESULTS = HOT_SEAT_COMPLETE
    }
}
