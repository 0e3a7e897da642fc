using UnityEngine;

/// <summary>
/// The simulation's console: lines it prints go to the game's log.
/// </summary>
public class DORNEMEXConsoleProvider : MonoBehaviour
{
    public void Print(string s)
    {
        Debug.Log("[phys] " + s);
    }
}
