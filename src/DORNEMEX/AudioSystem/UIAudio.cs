/*
 * Names the one-shot UI sounds and the looping UI sounds. In UISound, MAX and COUNT sit one past
 * PracticeGoalHit, and the two trailing names reuse existing values, so they add no slots.
 */
using UnityEngine;
using DORNEMEX.AudioSystem;

namespace DORNEMEX.AudioSystem
{
    public enum UISound
    {
        Action,
        AltAction,
        Back,
        Bonk,
        Count,
        GoalPassed,
        PageFlip,
        Pause,
        PopupPresent,
        PopupUnpresent,
        PositionIncrease,
        PresentBig,
        PresentLong,
        Present,
        Purchase,
        Select,
        Tadah,
        Unpause,
        Unpresent,
        Warning,
        AdvanceBlock,
        BlockAdvance,
        BlockAppear,
        BlockDisappear,
        EventAppear,
        OfferReceived,
        PageFlipLeft,
        PageFlipRight,
        PhoneRing,
        ScreenTransitionIn,
        ScreenTransitionOut,
        Tick,
        NewsTicker,
        CountFast,
        InRaceUI,
        PracticeGoalHit,

        MAX,
        COUNT = MAX,

        // Names the career status display uses for the count-up and its last tick.
        MONEY_FIELD_UP = Count,
        COMPLETE_CAREER_RACE = Tadah
    }

    public enum UILoop
    {
        Typing,

        MAX,
        COUNT = MAX
    }
}
