/*
 * Declares empty virtual hooks for screen registration, transition-off and background state, which
 * derived controllers may override.
 */
using UnityEngine;
using UnityEngine.UI;


namespace DORNEMEX.UI.ElementControllers
{
    public abstract class ABaseElementController : MonoBehaviour
    {
        public virtual void DoPostScreenRegister(){}
        public virtual void DoPreScreenTransitionOff(){}
        public virtual void DoPostScreenTransitionOff(){}
        public virtual void SetInBackground( bool in_background ){}
    }
}
