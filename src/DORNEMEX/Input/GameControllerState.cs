/*
 * Gives the shared base controller state typed accessors for game controls. Each setter or getter
 * casts a game control enum value to an int and forwards it to the matching base routine.
 */
using UnityEngine;

namespace DORNEMEX.Input
{
	public class GameControllerState:BaseControllerState, IGameControllerState{

        public GameControllerState():base(57,19){

        }

        public void SetButton(GameDigitalControlType c, bool val){
            this.set_button((int)c,val);
        }

        public void SetAnalog(GameAnalogControlType c, float val){
            this.set_analog((int)c,val);
        }

        public bool GetButton(GameDigitalControlType c){
            return this.get_button((int)c);
        }

        public float GetAnalog(GameAnalogControlType c){
            return this.get_analog((int)c);
        }

    }
}
