/// <summary>
/// The 3-2-1-Go countdown before the green flag. The rest of the race HUD waits until the countdown
/// has run out.
/// </summary>
public class VS321Go : VisualComponent
{
	public bool IsTimeToShowAllOverlays()
	{
		return DORNEMEXGameMaster.GetGlobal().GetApproxTimeToGreen() <= 0f;
	}
}
