/*
 * Stage points drop by one per place and never go below zero: place 1 earns 9, and place 10 or
 * worse earns 0.
 */
using DORNEMEX;

public static class StagePointsHelper
{
	public static int GetPointsForPlace(int place)
	{
		return DORNEMEXMath.iMax(10 - place, 0);
	}
}
