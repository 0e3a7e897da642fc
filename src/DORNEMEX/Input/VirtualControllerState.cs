/*
 * Has the same shape as the game controller state, but for the virtual controller enums. Each
 * typed setter and getter casts its enum member to int and hands storage to the base, which is
 * constructed with 55 and 20.
 */
using UnityEngine;

namespace DORNEMEX.Input
{
    public class VirtualControllerState:BaseControllerState{

        public VirtualControllerState():base(55,20){

        }

        public void SetButton(ControllerDigitalControlType c, bool val){
            this.set_button((int)c,val);
        }

        public void SetAnalog(ControllerAnalogControlType c, float val){
            this.set_analog((int)c,val);
        }

        public bool GetButton(ControllerDigitalControlType c){
            return this.get_button((int)c);
        }

        public float GetAnalog(ControllerAnalogControlType c){
            return this.get_analog((int)c);
        }
    }
}
