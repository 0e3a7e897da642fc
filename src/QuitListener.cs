/*
 * Quits the application in any frame where the debug input reports ESC hit.
 */
using UnityEngine;
using DORNEMEX.Globals;

using DORNEMEX;

public class QuitListener : MonoBehaviour {
    void Update() {
        if( InputSys.Global().Debug_GetKeyHit( DORNEMEX.Input.DORNEMEXKeyCode.ESC ) ) {
            Application.Quit();
        }
    }
}
