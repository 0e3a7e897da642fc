using System.Collections;
using UnityEngine;

namespace DORNEMEX.UI.MachUI {
    /// <summary>
    /// Screen queried and driven by string action names.
    /// </summary>
    public interface IMachScreen {
        void Init();

        //This should not make any changes, only return if this screen is able to process this action
        bool HasImmediateAction(string action);
        /// <summary>
        /// The generic forms pass one typed argument with the action.
        /// </summary>
        bool HasImmediateAction<T>(string action, T t);

        //This should not make any changes, only return if this screen is able to process this action
        bool HasAction(string action);
        bool HasAction<T>(string action, T t);
        void DoImmediateAction(string action);
        void DoImmediateAction<T>(string action, T t);
        /// <summary>
        /// The deferred form returns a coroutine the caller must run.
        /// </summary>
        IEnumerator DoAction(string action);
        IEnumerator DoAction<T>(string action, T t);

        /// <summary>
        /// Returns a typed value for the named action.
        /// </summary>
        TResult GetValue<TResult>(string return_action);
        TResult GetValue<T, TResult>(string return_action, T t);

        bool SkipAnimation();
        void SetSkipTransitionOff(bool skip_transition_off);

        GameObject GetGameObject();
        void OverridePopup(bool is_popup);
        bool IsPopup();
        bool IsSilent();
    }
}
