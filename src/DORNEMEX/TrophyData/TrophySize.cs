namespace DORNEMEX.TrophyData
{
/// <summary>
/// Size choice for trophy display.
/// </summary>
public enum TrophySize
{
    TS_X_SMALL, //use for "tiny offset" for fitting multiple in one place (ie. winning bonuses)
    TS_SMALL,   //use for single items in basic menus
    TS_MEDIUM,  //use for closeups
    TS_LARGE    //use for backgrounds
};
}
